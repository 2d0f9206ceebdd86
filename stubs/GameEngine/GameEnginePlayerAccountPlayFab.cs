// Stand-in for the maker's framework: the player's account on the PlayFab backend. It logs in anonymously with
// the device's id (kept in storage), then reads title data, account info and statistics, the catalog and the
// inventory (which the game's item definitions read) and then user data, calling the game's hooks in that order.
// Currencies, purchases, grants, user data, leaderboards, profiles, friends, events and cloud script go through
// the backend, whose callbacks run at once.
using System;
using System.Collections.Generic;
using System.Linq;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Json;
using PlayFab.ServerModels;
using UnityEngine;

public class GameEnginePlayerAccountPlayFab : MonoBehaviour
{
    // The logged-in account, whose catalog and inventory the item definitions read.
    public static GameEnginePlayerAccountPlayFab current;

    public static event Action onReLoginRequired;
    public static event Action onPlayerLogin;
    public static event Action onAccountInfoUpdated;
    public static event Action onInventoryUpdated;

    public Sprite userDefaultProfilePicture;

    [NonSerialized] public PlayerAccountProfile userProfile = new PlayerAccountProfile();
    [NonSerialized] public PlayerAccountTitleData titleData = new PlayerAccountTitleData();
    [NonSerialized] public List<CatalogItem> catalogItems = new List<CatalogItem>();
    [NonSerialized] public List<GameEnginePlayerAccountNotification> notifications = new List<GameEnginePlayerAccountNotification>();
    [NonSerialized] public List<GameEngineItemDefinition> itemDefinitions = new List<GameEngineItemDefinition>();

    readonly Dictionary<string, GameEnginePlayerAccountLeaderboardResults> leaderboards = new Dictionary<string, GameEnginePlayerAccountLeaderboardResults>();
    bool loggedIn;
    bool reLoginRequired;
    bool reLoggingIn;

    #region login
    public virtual void Awake()
    {
    }

    void Start()
    {
        Login();
    }

    public void Login(Action onDone = null)
    {
        var storage = GameEngineSingleton<GameEngineStorage>.Instance;
        string deviceID = storage.plist.getString("DeviceID");
        if (deviceID == null)
        {
            deviceID = Guid.NewGuid().ToString("N");
            storage.plist.setString("DeviceID", deviceID);
            storage.Save();
        }
        PlayFabClientAPI.LoginWithCustomID(new LoginWithCustomIDRequest { CustomId = deviceID, CreateAccount = true }, result =>
        {
            var loginResult = new GameEnginePlayerAccountLoginResult { playFabId = result.PlayFabId, newlyCreated = result.NewlyCreated };
            loggedIn = true;
            reLoginRequired = false;
            current = this;
            userProfile = new PlayerAccountProfile { userPlayerAccountID = result.PlayFabId, userProfilePicture = userDefaultProfilePicture };
            OnPlayerLoggedIn(loginResult);
            Action<GameEnginePlayerAccountError> failed = error => LoginFailed(error.playFabError);
            LoadTitleData(() => LoadAccountInfo(() =>
            {
                OnAccountInfoUpdated();
                LoadCatalog(() => LoadInventory(() =>
                {
                    OnCatalogItemsReceived();
                    LoadUserData(() =>
                    {
                        OnPlayerLogin(loginResult);
                        if (onDone != null)
                            onDone();
                    });
                }, failed));
            }, failed));
        }, LoginFailed);
    }

    void LoginFailed(PlayFabError error)
    {
        loggedIn = false;
        reLoginRequired = true;
        if (onReLoginRequired != null)
            onReLoginRequired();
    }

    void LoadTitleData(Action next)
    {
        PlayFabClientAPI.GetTitleData(new GetTitleDataRequest(), result =>
        {
            titleData = JsonWrapper.DeserializeObject<PlayerAccountTitleData>("{" + string.Join(",", result.Data.Select(d => JsonWrapper.SerializeObject(d.Key) + ":" + d.Value)) + "}");
            string json;
            notifications = result.Data.TryGetValue("Notifications", out json) ? JsonWrapper.DeserializeObject<List<GameEnginePlayerAccountNotification>>(json) : new List<GameEnginePlayerAccountNotification>();
            next();
        }, LoginFailed);
    }

    void LoadAccountInfo(Action next, Action<GameEnginePlayerAccountError> onError)
    {
        Action<PlayFabError> failed = Failed(onError, "Account info not read");
        PlayFabClientAPI.GetAccountInfo(new GetAccountInfoRequest(), info =>
        {
            if (string.IsNullOrEmpty(info.AccountInfo.TitleInfo.DisplayName))
            {
                info.AccountInfo.TitleInfo.DisplayName = "PLAYER " + info.AccountInfo.PlayFabId.Substring(0, 4);
                PlayFabClientAPI.UpdateUserTitleDisplayName(new UpdateUserTitleDisplayNameRequest { DisplayName = info.AccountInfo.TitleInfo.DisplayName }, null, null);
            }
            userProfile.userAccountInfo = info.AccountInfo;
            userProfile.userDisplayName = info.AccountInfo.TitleInfo.DisplayName;
            userProfile.userAvatarURL = info.AccountInfo.TitleInfo.AvatarUrl;
            PlayFabClientAPI.GetPlayerStatistics(new GetPlayerStatisticsRequest(), statistics =>
            {
                SetStatistics(userProfile, statistics.Statistics.ToDictionary(s => s.StatisticName, s => s.Value));
                next();
            }, failed);
        }, failed);
    }

    static void SetStatistics(PlayerAccountProfile profile, Dictionary<string, int> statistics)
    {
        int value;
        profile.xp = statistics.TryGetValue("XP", out value) ? value : 0;
        profile.gamesPlayed = statistics.TryGetValue("GamesPlayed", out value) ? value : 0;
    }

    void LoadCatalog(Action next)
    {
        PlayFabClientAPI.GetCatalogItems(new GetCatalogItemsRequest(), result =>
        {
            catalogItems = result.Catalog;
            next();
        }, LoginFailed);
    }

    void LoadInventory(Action next, Action<GameEnginePlayerAccountError> onError)
    {
        PlayFabClientAPI.GetUserInventory(new GetUserInventoryRequest(), result =>
        {
            userProfile.userInventory = result.Inventory;
            userProfile.userVirtualCurrency = result.VirtualCurrency;
            var storage = GameEngineSingleton<GameEngineStorage>.Instance;
            foreach (ItemInstance item in result.Inventory)
                storage.plist.setBool("Unlocked_" + item.ItemId, true);
            storage.Save();
            next();
        }, Failed(onError, "Inventory not read"));
    }

    // The game's item definitions take their settings from the catalog just read; the shop panels list them.
    public void SetItemDefinitions(List<GameEngineItemDefinition> items)
    {
        itemDefinitions = items;
        foreach (GameEngineItemDefinition item in items)
            item.ParseAttributes();
    }

    void LoadUserData(Action next)
    {
        PlayFabClientAPI.GetUserData(new GetUserDataRequest(), userData =>
            PlayFabClientAPI.GetUserReadOnlyData(new GetUserDataRequest(), readOnlyData =>
            {
                UserDataRecord playedEvents;
                if (readOnlyData.Data.TryGetValue("PlayedEvents", out playedEvents))
                    userProfile.playedEvents = JsonWrapper.DeserializeObject<List<string>>(playedEvents.Value);
                OnUserDataReceived(userData.Data, readOnlyData.Data);
                next();
            }, LoginFailed), LoginFailed);
    }

    static Action<PlayFabError> Failed(Action<GameEnginePlayerAccountError> onError, string message)
    {
        return error =>
        {
            if (onError != null)
                onError(new GameEnginePlayerAccountError(message, error));
        };
    }

    public bool IsUserLoggedIn() => loggedIn;

    public bool IsGuest() => userProfile.userAccountInfo == null || userProfile.userAccountInfo.FacebookInfo == null;

    public bool IsReLoginRequired(bool unused1 = false, bool unused2 = false) => reLoginRequired;

    // Logs in again; the menu is shown once the account is back. A failed try asks for no new one while it runs.
    public void Relogin(GameEngineMenuManager menuManager, GameEngineMenu menu)
    {
        if (reLoggingIn)
            return;
        reLoggingIn = true;
        try { Login(() => menuManager.ShowMenu(menu)); }
        finally { reLoggingIn = false; }
    }

    // Leaves the account and logs in again as the device's guest.
    public void LogOut(Action<GameEnginePlayerAccountLogOutResult> onLoggedOut, Action<GameEnginePlayerAccountError> onError)
    {
        PlayFabClientAPI.ForgetAllCredentials();
        loggedIn = false;
        if (onLoggedOut != null)
            onLoggedOut(new GameEnginePlayerAccountLogOutResult());
        Login();
    }

    public void UpdateAccountData(Action onUpdated, Action<GameEnginePlayerAccountError> onError)
    {
        if (!loggedIn)
        {
            if (onError != null)
                onError(new GameEnginePlayerAccountError("Not logged in"));
            return;
        }
        LoadAccountInfo(() => LoadInventory(() =>
        {
            OnAccountInfoUpdated();
            if (onUpdated != null)
                onUpdated();
        }, onError), onError);
    }

    public virtual void OnPlayerLoggedIn(GameEnginePlayerAccountLoginResult loginResult)
    {
    }

    public virtual void OnPlayerLogin(GameEnginePlayerAccountLoginResult result)
    {
        if (onPlayerLogin != null)
            onPlayerLogin();
    }

    public virtual void OnAccountInfoUpdated()
    {
        if (onAccountInfoUpdated != null)
            onAccountInfoUpdated();
    }

    public virtual void OnCatalogItemsReceived()
    {
    }

    public virtual void OnUserDataReceived(Dictionary<string, UserDataRecord> userData, Dictionary<string, UserDataRecord> userReadOnlyData)
    {
    }

    public void OnInventoryUpdated()
    {
        if (onInventoryUpdated != null)
            onInventoryUpdated();
    }
    #endregion

    #region currencies and items
    public int GetVirtualCurrencyBalance(string currency, Dictionary<string, int> balances = null)
    {
        int balance;
        return (balances ?? userProfile.userVirtualCurrency).TryGetValue(currency, out balance) ? balance : 0;
    }

    public bool CanPurchaseAnyItemWithCashVirtualCurrency(List<string> categories)
    {
        int cash = GetVirtualCurrencyBalance("CA");
        uint price;
        return catalogItems.Any(item => (categories == null || categories.Contains(item.ItemClass))
            && item.VirtualCurrencyPrices != null && item.VirtualCurrencyPrices.TryGetValue("CA", out price) && price <= cash);
    }

    // Buys the item at its catalog price in the currency; the backend refuses when the balance is too low.
    public void PurchaseItem(GameEngineItemDefinition item, string currency, Action<GameEngineItemDefinition> onPurchased, Action<GameEnginePlayerAccountError> onError)
    {
        uint price = 0;
        if (item.virtualCurrencyPrices != null)
            item.virtualCurrencyPrices.TryGetValue(currency, out price);
        PlayFabClientAPI.PurchaseItem(new PurchaseItemRequest { ItemId = item.itemID, VirtualCurrency = currency, Price = (int)price },
            result => ItemsChanged(() =>
            {
                OnItemPurchased(item);
                if (onPurchased != null)
                    onPurchased(item);
            }, onError),
            Failed(onError, "Purchase of " + item.itemID + " failed"));
    }

    public virtual void OnItemPurchased(GameEngineItemDefinition item)
    {
    }

    public void GrantItem(GameEngineItemDefinition item, Action<GameEngineItemDefinition> onGranted = null, Action<GameEnginePlayerAccountError> onError = null)
    {
        PlayFabServerAPI.GrantItemsToUser(new GrantItemsToUserRequest { PlayFabId = userProfile.userPlayerAccountID, ItemIds = new List<string> { item.itemID } },
            result => ItemsChanged(() =>
            {
                if (onGranted != null)
                    onGranted(item);
            }, onError),
            Failed(onError, "Grant of " + item.itemID + " failed"));
    }

    public void ConsumeItem(GameEngineItemDefinition.InventoryItem instance, Action onConsumed, Action<GameEnginePlayerAccountError> onError)
    {
        PlayFabClientAPI.ConsumeItem(new ConsumeItemRequest { ItemInstanceId = instance.instanceId, ConsumeCount = 1 },
            result => ItemsChanged(onConsumed, onError),
            Failed(onError, "Item " + instance.instanceId + " not consumed"));
    }

    // Reads the inventory and balances again after they changed.
    void ItemsChanged(Action next, Action<GameEnginePlayerAccountError> onError)
    {
        LoadInventory(() =>
        {
            OnInventoryUpdated();
            OnAccountInfoUpdated();
            if (next != null)
                next();
        }, onError);
    }
    #endregion

    #region user data and cloud script
    public void UpdatePlayerData(Dictionary<string, string> data, Action onUpdated, Action<GameEnginePlayerAccountError> onError)
    {
        PlayFabClientAPI.UpdateUserData(new UpdateUserDataRequest { Data = data }, result =>
        {
            if (onUpdated != null)
                onUpdated();
        }, Failed(onError, "User data not saved"));
    }

    public void UpdatePlayerData(string key, string value)
    {
        UpdatePlayerData(new Dictionary<string, string> { { key, value } }, null, null);
    }

    // True (and onError called) when the backend cannot be asked.
    public bool ErrorOnInvalidState(Action<GameEnginePlayerAccountErrorExecuteCloudScript> onError)
    {
        if (loggedIn)
            return false;
        if (onError != null)
            onError(new GameEnginePlayerAccountErrorExecuteCloudScript(null, "Not logged in"));
        return true;
    }

    // The function's result reaches onResult as a dictionary (empty when it returned none).
    public void ExecuteCloudScript(string functionName, Dictionary<string, object> args, Action<ExecuteCloudScriptResult, Dictionary<string, object>> onResult, Action<GameEnginePlayerAccountErrorExecuteCloudScript> onError)
    {
        PlayFabClientAPI.ExecuteCloudScript(new ExecuteCloudScriptRequest { FunctionName = functionName, FunctionParameter = args }, result =>
        {
            if (result.Error != null)
            {
                if (onError != null)
                    onError(new GameEnginePlayerAccountErrorExecuteCloudScript(functionName, result.Error.Message));
                return;
            }
            var resultArguments = result.FunctionResult == null ? new Dictionary<string, object>()
                : JsonWrapper.DeserializeObject<Dictionary<string, object>>(JsonWrapper.SerializeObject(result.FunctionResult));
            ExecuteCloudScriptParseResultArguments(resultArguments);
            if (onResult != null)
                onResult(result, resultArguments);
        }, error =>
        {
            if (onError != null)
                onError(new GameEnginePlayerAccountErrorExecuteCloudScript(functionName, "Cloud script " + functionName + " failed", error));
        });
    }

    public virtual void ExecuteCloudScriptParseResultArguments(Dictionary<string, object> dictionary)
    {
    }

    public void CheckForNotifications(Action onChecked)
    {
        LoadTitleData(onChecked);
    }

    public void WritePlayerEvent(string eventName, Dictionary<string, object> body)
    {
        PlayFabClientAPI.WritePlayerEvent(new WriteClientPlayerEventRequest { EventName = eventName, Body = body }, null, null);
    }
    #endregion

    #region leaderboards, profiles and friends
    public GameEnginePlayerAccountLeaderboardResults GetCachedLeaderboardEntries(string leaderboard)
    {
        GameEnginePlayerAccountLeaderboardResults results;
        return leaderboard != null && leaderboards.TryGetValue(leaderboard, out results) ? results : null;
    }

    // Reads the leaderboard's top rows (all of them when complete) and keeps them before calling onResult.
    public void GetLeaderboardEntries(string leaderboard, bool complete, Action<GameEnginePlayerAccountLeaderboardResults> onResult, Action<GameEnginePlayerAccountError> onError)
    {
        PlayFabClientAPI.GetLeaderboard(new GetLeaderboardRequest { StatisticName = leaderboard, MaxResultsCount = complete ? 100 : 10 }, result =>
        {
            var results = new GameEnginePlayerAccountLeaderboardResults();
            foreach (PlayerLeaderboardEntry row in result.Leaderboard)
            {
                var entry = new GameEnginePlayerAccountLeaderboardEntry { playFabId = row.PlayFabId, userDisplayName = row.DisplayName, position = row.Position + 1, value = row.StatValue };
                results.entries.Add(entry);
                if (row.PlayFabId == userProfile.userPlayerAccountID)
                    results.playerEntry = entry;
            }
            leaderboards[leaderboard] = results;
            if (onResult != null)
                onResult(results);
        }, Failed(onError, "Leaderboard " + leaderboard + " not read"));
    }

    public void GetPlayerProfile(string playFabId, Action<PlayerAccountProfile> onResult, Action<GameEnginePlayerAccountError> onError)
    {
        PlayFabClientAPI.GetPlayerProfile(new GetPlayerProfileRequest { PlayFabId = playFabId }, result =>
        {
            var profile = new PlayerAccountProfile
            {
                userPlayerAccountID = result.PlayerProfile.PlayerId,
                userDisplayName = result.PlayerProfile.DisplayName,
                userAvatarURL = result.PlayerProfile.AvatarUrl,
                userProfilePicture = userDefaultProfilePicture,
            };
            SetStatistics(profile, result.PlayerProfile.Statistics.ToDictionary(s => s.Name, s => s.Value));
            if (onResult != null)
                onResult(profile);
        }, Failed(onError, "No profile of " + playFabId));
    }

    public string GetLocalUserAvatarURL() => userProfile.userAvatarURL;

    public void AddFriend(string playFabId, Action onAdded, Action<PlayFabError> onError)
    {
        PlayFabClientAPI.AddFriend(new AddFriendRequest { FriendPlayFabId = playFabId }, result =>
        {
            if (onAdded != null)
                onAdded();
        }, onError);
    }

    // Pictures from Facebook or the web are not loaded here: the callback gets none.
    public static void GetUserFacebookAvatar(string facebookId, Action<Sprite> onResult)
    {
        onResult(null);
    }

    public static void GetAvatarFromURL(string url, Action<Sprite> onResult)
    {
        onResult(null);
    }
    #endregion
}
