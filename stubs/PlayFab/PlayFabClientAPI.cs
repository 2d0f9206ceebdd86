// Stand-in for the PlayFab client SDK: the client calls, answered in-process by PlayFabBackend.
// Each callback runs at once, before the call returns.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PlayFab.ClientModels;
using static PlayFab.PlayFabBackend;

namespace PlayFab
{
    public static class PlayFabClientAPI
    {
        // Set for a machine without network (the host's --offline): every call fails.
        public static bool offline;

        static void Call<T>(Action<T> resultCallback, Action<PlayFabError> errorCallback, Func<Store, T> call)
        {
            if (offline)
            {
                errorCallback?.Invoke(new PlayFabError());
                return;
            }
            T result;
            try { result = Run(call); }
            catch (Refusal)
            {
                errorCallback?.Invoke(new PlayFabError());
                return;
            }
            resultCallback?.Invoke(result);
        }

        public static void ForgetAllCredentials() => session = null;

        public static void LoginWithCustomID(LoginWithCustomIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Call(resultCallback, errorCallback, store =>
            {
                var account = store.Accounts.Values.FirstOrDefault(a => a.CustomId == request.CustomId);
                bool created = account == null;
                if (created)
                {
                    if (request.CreateAccount != true)
                        throw new Refusal("No account for " + request.CustomId);
                    account = Create(store, request.CustomId);
                }
                session = account.PlayFabId;
                return new LoginResult { PlayFabId = account.PlayFabId, NewlyCreated = created };
            });
        }

        public static void GetAccountInfo(GetAccountInfoRequest request, Action<GetAccountInfoResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Call(resultCallback, errorCallback, store =>
            {
                var account = request.PlayFabId == null ? Player(store) : Find(store, request.PlayFabId);
                return new GetAccountInfoResult
                {
                    AccountInfo = new UserAccountInfo
                    {
                        PlayFabId = account.PlayFabId,
                        Created = account.Created,
                        TitleInfo = new UserTitleInfo { DisplayName = account.DisplayName, Created = account.Created },
                    }
                };
            });
        }

        public static void UpdateUserTitleDisplayName(UpdateUserTitleDisplayNameRequest request, Action<UpdateUserTitleDisplayNameResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Call(resultCallback, errorCallback, store =>
            {
                Player(store).DisplayName = request.DisplayName;
                return new UpdateUserTitleDisplayNameResult { DisplayName = request.DisplayName };
            });
        }

        public static void GetCatalogItems(GetCatalogItemsRequest request, Action<GetCatalogItemsResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Call(resultCallback, errorCallback, store => new GetCatalogItemsResult { Catalog = LoadTitle().Catalog });
        }

        public static void GetTitleData(GetTitleDataRequest request, Action<GetTitleDataResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Call(resultCallback, errorCallback, store => new GetTitleDataResult
            {
                Data = LoadTitleData().Where(d => request.Keys == null || request.Keys.Contains(d.Key)).ToDictionary(d => d.Key, d => d.Value)
            });
        }

        public static void GetUserInventory(GetUserInventoryRequest request, Action<GetUserInventoryResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Call(resultCallback, errorCallback, store =>
            {
                var account = Player(store);
                return new GetUserInventoryResult { Inventory = account.Inventory, VirtualCurrency = account.VirtualCurrency };
            });
        }

        public static void GetUserData(GetUserDataRequest request, Action<GetUserDataResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Call(resultCallback, errorCallback, store => new GetUserDataResult { Data = Select(Player(store).UserData, request.Keys) });
        }

        public static void GetUserReadOnlyData(GetUserDataRequest request, Action<GetUserDataResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Call(resultCallback, errorCallback, store => new GetUserDataResult { Data = Select(Player(store).ReadOnlyData, request.Keys) });
        }

        static Dictionary<string, UserDataRecord> Select(Dictionary<string, UserDataRecord> data, List<string> keys) =>
            data.Where(d => keys == null || keys.Contains(d.Key)).ToDictionary(d => d.Key, d => d.Value);

        public static void UpdateUserData(UpdateUserDataRequest request, Action<UpdateUserDataResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Call(resultCallback, errorCallback, store =>
            {
                var data = Player(store).UserData;
                foreach (var pair in request.Data ?? new Dictionary<string, string>())
                {
                    if (pair.Value == null)
                        data.Remove(pair.Key);
                    else
                        data[pair.Key] = new UserDataRecord { Value = pair.Value, LastUpdated = DateTime.UtcNow, Permission = UserDataPermission.Private };
                }
                foreach (string key in request.KeysToRemove ?? new List<string>())
                    data.Remove(key);
                return new UpdateUserDataResult();
            });
        }

        public static void PurchaseItem(PurchaseItemRequest request, Action<PurchaseItemResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Call(resultCallback, errorCallback, store =>
            {
                var account = Player(store);
                var item = CatalogItem(request.ItemId);
                if (item.VirtualCurrencyPrices == null || !item.VirtualCurrencyPrices.TryGetValue(request.VirtualCurrency ?? "", out uint price))
                    throw new Refusal(item.ItemId + " is not sold for " + request.VirtualCurrency);
                if (request.Price != price)
                    throw new Refusal(item.ItemId + " costs " + price);
                if (Balance(account, request.VirtualCurrency) < price)
                    throw new Refusal("Insufficient funds");
                account.VirtualCurrency[request.VirtualCurrency] -= (int)price;
                return new PurchaseItemResult { Items = Grant(account, item) };
            });
        }

        public static void ConsumeItem(ConsumeItemRequest request, Action<ConsumeItemResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Call(resultCallback, errorCallback, store =>
            {
                var account = Player(store);
                var instance = account.Inventory.FirstOrDefault(i => i.ItemInstanceId == request.ItemInstanceId)
                    ?? throw new Refusal("No item instance " + request.ItemInstanceId);
                if (instance.RemainingUses == null || instance.RemainingUses < request.ConsumeCount)
                    throw new Refusal("Not enough uses left");
                instance.RemainingUses -= request.ConsumeCount;
                if (instance.RemainingUses == 0)
                    account.Inventory.Remove(instance);
                return new ConsumeItemResult { ItemInstanceId = instance.ItemInstanceId, RemainingUses = instance.RemainingUses.Value };
            });
        }

        public static void GetPlayerStatistics(GetPlayerStatisticsRequest request, Action<GetPlayerStatisticsResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Call(resultCallback, errorCallback, store => new GetPlayerStatisticsResult
            {
                Statistics = Player(store).Statistics.Where(s => request.StatisticNames == null || request.StatisticNames.Contains(s.Key))
                    .Select(s => new StatisticValue { StatisticName = s.Key, Value = s.Value }).ToList()
            });
        }

        public static void GetLeaderboard(GetLeaderboardRequest request, Action<GetLeaderboardResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Call(resultCallback, errorCallback, store =>
            {
                Player(store);
                var ranked = store.Accounts.Values.Where(a => a.Statistics.ContainsKey(request.StatisticName))
                    .OrderByDescending(a => a.Statistics[request.StatisticName]).ToList();
                return new GetLeaderboardResult
                {
                    Leaderboard = ranked.Select((a, position) => new PlayerLeaderboardEntry
                    {
                        PlayFabId = a.PlayFabId,
                        DisplayName = a.DisplayName,
                        StatValue = a.Statistics[request.StatisticName],
                        Position = position,
                        Profile = Profile(a),
                    }).Skip(request.StartPosition).Take(request.MaxResultsCount ?? 10).ToList()
                };
            });
        }

        public static void GetPlayerProfile(GetPlayerProfileRequest request, Action<GetPlayerProfileResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Call(resultCallback, errorCallback, store =>
            {
                Player(store);
                return new GetPlayerProfileResult { PlayerProfile = Profile(Find(store, request.PlayFabId)) };
            });
        }

        public static void AddFriend(AddFriendRequest request, Action<AddFriendResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Call(resultCallback, errorCallback, store =>
            {
                var account = Player(store);
                Find(store, request.FriendPlayFabId);
                if (account.Friends.Contains(request.FriendPlayFabId))
                    throw new Refusal("Already friends");
                account.Friends.Add(request.FriendPlayFabId);
                return new AddFriendResult { Created = true };
            });
        }

        public static void GetFriendsList(GetFriendsListRequest request, Action<GetFriendsListResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Call(resultCallback, errorCallback, store => new GetFriendsListResult
            {
                Friends = Player(store).Friends.Select(id => new FriendInfo { FriendPlayFabId = id }).ToList()
            });
        }

        public static void WritePlayerEvent(WriteClientPlayerEventRequest request, Action<WriteEventResponse> resultCallback, Action<PlayFabError> errorCallback)
        {
            Call(resultCallback, errorCallback, store =>
            {
                Player(store);
                return new WriteEventResponse { EventId = Guid.NewGuid().ToString("N") };
            });
        }

        // Cloud script is the server's own code, which is not here: the call succeeds and returns no result.
        // Its one act: a match that finished a division ends that division's saved season (user data
        // "Division_<DivisionName>" no longer running), so the game starts the division anew.
        public static void ExecuteCloudScript(ExecuteCloudScriptRequest request, Action<ExecuteCloudScriptResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Call(resultCallback, errorCallback, store =>
            {
                var account = Player(store);
                var args = request.FunctionParameter as Dictionary<string, object>;
                if (request.FunctionName == "FinishedMatch" && args.ContainsKey("DivisionFinished"))
                {
                    var record = account.UserData["Division_" + args["DivisionName"]];
                    var season = JObject.Parse(record.Value);
                    season["Running"] = false;
                    record.Value = season.ToString(Formatting.None);
                }
                return new ExecuteCloudScriptResult { FunctionName = request.FunctionName };
            });
        }
    }
}
