// Stand-in for the PlayFab servers: the title (catalog, starting balances, title data, read from the JSON
// files shipped beside this file) and the players' accounts, kept in playfab.json under the persistent data path.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PlayFab.ClientModels;

namespace PlayFab
{
    internal static class PlayFabBackend
    {
        internal class Account
        {
            public string PlayFabId;
            public string CustomId;
            public DateTime Created;
            public string DisplayName;
            public Dictionary<string, int> VirtualCurrency = new Dictionary<string, int>();
            public List<ItemInstance> Inventory = new List<ItemInstance>();
            public Dictionary<string, UserDataRecord> UserData = new Dictionary<string, UserDataRecord>();
            public Dictionary<string, UserDataRecord> ReadOnlyData = new Dictionary<string, UserDataRecord>();
            public Dictionary<string, int> Statistics = new Dictionary<string, int>();
            public List<string> Friends = new List<string>();
        }

        internal class Store
        {
            public Dictionary<string, Account> Accounts = new Dictionary<string, Account>();
        }

        internal class Title
        {
            public Dictionary<string, int> StartingBalances;
            public List<CatalogItem> Catalog;
        }

        internal class Refusal : Exception
        {
            public Refusal(string message) : base(message) { }
        }

        // The logged-in player of this client.
        internal static string session;

        static string StorePath => Path.Combine(UnityEngine.Application.persistentDataPath, "playfab.json");

        static string Resource(string name)
        {
            using var stream = typeof(PlayFabBackend).Assembly.GetManifestResourceStream("PlayFab." + name);
            using var reader = new StreamReader(stream);
            return reader.ReadToEnd();
        }

        internal static Title LoadTitle() => JsonConvert.DeserializeObject<Title>(Resource("Catalog.json"));

        // Title data values are strings: JSON values are kept as their JSON text.
        internal static Dictionary<string, string> LoadTitleData() =>
            JObject.Parse(Resource("TitleData.json")).Properties().ToDictionary(p => p.Name,
                p => p.Value.Type == JTokenType.String ? (string)p.Value : p.Value.ToString(Formatting.None));

        // Runs one call on the stored accounts and saves them afterwards; a refusal leaves them unchanged.
        internal static T Run<T>(Func<Store, T> call)
        {
            var store = File.Exists(StorePath) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(StorePath)) : new Store();
            T result = call(store);
            Directory.CreateDirectory(Path.GetDirectoryName(StorePath));
            File.WriteAllText(StorePath, JsonConvert.SerializeObject(store, Formatting.Indented));
            return result;
        }

        internal static Account Player(Store store)
        {
            if (session == null || !store.Accounts.TryGetValue(session, out var account))
                throw new Refusal("Not logged in");
            account.Inventory.RemoveAll(i => i.Expiration != null && i.Expiration < DateTime.UtcNow);
            return account;
        }

        internal static Account Find(Store store, string playFabId)
        {
            if (playFabId == null || !store.Accounts.TryGetValue(playFabId, out var account))
                throw new Refusal("No account " + playFabId);
            return account;
        }

        internal static Account Create(Store store, string customId)
        {
            var title = LoadTitle();
            var account = new Account
            {
                PlayFabId = Guid.NewGuid().ToString("N").Substring(0, 16).ToUpperInvariant(),
                CustomId = customId,
                Created = DateTime.UtcNow,
                VirtualCurrency = new Dictionary<string, int>(title.StartingBalances),
            };
            store.Accounts[account.PlayFabId] = account;
            return account;
        }

        internal static CatalogItem CatalogItem(string itemId) =>
            LoadTitle().Catalog.FirstOrDefault(c => c.ItemId == itemId) ?? throw new Refusal("No catalog item " + itemId);

        // Grants a catalog item with what its bundle holds; a stackable item adds its uses to the instance owned.
        internal static List<ItemInstance> Grant(Account account, CatalogItem item)
        {
            var granted = new List<ItemInstance>();
            uint? uses = item.Consumable?.UsageCount;
            var instance = item.IsStackable ? account.Inventory.FirstOrDefault(i => i.ItemId == item.ItemId) : null;
            if (instance != null)
            {
                if (instance.RemainingUses != null && uses != null)
                    instance.RemainingUses += (int)uses;
            }
            else
            {
                instance = new ItemInstance
                {
                    ItemId = item.ItemId,
                    ItemInstanceId = Guid.NewGuid().ToString("N").Substring(0, 16).ToUpperInvariant(),
                    Expiration = item.Consumable?.UsagePeriod != null ? DateTime.UtcNow.AddSeconds(item.Consumable.UsagePeriod.Value) : (DateTime?)null,
                    RemainingUses = (int?)uses,
                };
                account.Inventory.Add(instance);
            }
            granted.Add(instance);
            if (item.Bundle != null)
            {
                foreach (string id in item.Bundle.BundledItems ?? new List<string>())
                    granted.AddRange(Grant(account, CatalogItem(id)));
                foreach (var currency in item.Bundle.BundledVirtualCurrencies ?? new Dictionary<string, uint>())
                    account.VirtualCurrency[currency.Key] = Balance(account, currency.Key) + (int)currency.Value;
            }
            return granted;
        }

        internal static int Balance(Account account, string currency) => account.VirtualCurrency.TryGetValue(currency, out int balance) ? balance : 0;

        internal static PlayerProfileModel Profile(Account account) => new PlayerProfileModel
        {
            PlayerId = account.PlayFabId,
            DisplayName = account.DisplayName,
            Created = account.Created,
            Statistics = account.Statistics.Select(s => new StatisticModel { Name = s.Key, Value = s.Value }).ToList(),
        };
    }
}
