// Stand-in for the maker's framework: the base of every item the game defines as an asset (characters, packs,
// trophies, rewards, passes...), joined by itemID to its backend catalog entry (prices, bundle, custom data) and
// to the player's inventory.
using System;
using System.Collections.Generic;
using System.Linq;
using PlayFab.ClientModels;
using PlayFab.Json;
using UnityEngine;

public class GameEngineItemDefinition : ScriptableObject
{
    public enum ItemType { Default, Purchasable }

    // One instance of the item in the player's inventory.
    public class InventoryItem
    {
        public string instanceId;
        public int? remainingUses;
        public DateTime? expiration;
    }

    public string itemID;
    public string itemName;
    public string itemDescription;
    public string itemCategory;
    public ItemType itemType;
    public Sprite itemSprite;
    public Sprite itemSpriteBackground;
    public List<GameEngineItemAttribute> attributes = new List<GameEngineItemAttribute>();
    public GameEngineCatalogUpload catalogUpload;
    public bool omitSpinUpdate;
    public int availableInSeconds;

    // The item's entry in the backend's catalog and the player's instances of it, as the logged-in account last read them.
    static GameEnginePlayerAccountPlayFab Account => GameEnginePlayerAccountPlayFab.current;

    public CatalogItem _catalogItem => Account == null ? null : Account.catalogItems.FirstOrDefault(c => c.ItemId == itemID);
    public Dictionary<string, uint> virtualCurrencyPrices => _catalogItem?.VirtualCurrencyPrices;
    public Dictionary<string, uint> bundledVirtualCurrencies => _catalogItem?.Bundle?.BundledVirtualCurrencies;

    [NonSerialized] CatalogItem customDataOf;
    [NonSerialized] Dictionary<string, object> customData;

    public Dictionary<string, object> itemCustomStoreData
    {
        get
        {
            CatalogItem catalogItem = _catalogItem;
            if (catalogItem != customDataOf)
            {
                customDataOf = catalogItem;
                customData = string.IsNullOrEmpty(catalogItem?.CustomData) ? null : JsonWrapper.DeserializeObject<Dictionary<string, object>>(catalogItem.CustomData);
            }
            return customData;
        }
    }

    public List<InventoryItem> instances =>
        (Account?.userProfile.userInventory ?? new List<ItemInstance>()).Where(i => i.ItemId == itemID)
            .Select(i => new InventoryItem { instanceId = i.ItemInstanceId, remainingUses = i.RemainingUses, expiration = i.Expiration }).ToList();

    public int instancesCount => instances.Count;

    public bool unlocked => instancesCount > 0;

    // Unlocked now, or when the player was last online.
    public bool unlockedOrOfflineCacheUnlocked => unlocked || GameEngineSingleton<GameEngineStorage>.Instance.plist.getBool("Unlocked_" + itemID, false);

    // Reads the item's settings from the catalog's custom data (itemCustomStoreData).
    public virtual void ParseAttributes()
    {
    }

    // The catalog entry the tooling uploads for this item.
    public virtual CatalogItem GetCatalogItem(string catalogVersion)
    {
        return new CatalogItem
        {
            ItemId = itemID,
            ItemClass = itemCategory,
            DisplayName = itemName,
            Description = itemDescription,
            VirtualCurrencyPrices = virtualCurrencyPrices,
            CustomData = itemCustomStoreData == null ? null : JsonWrapper.SerializeObject(itemCustomStoreData),
        };
    }

    // The seconds left on the owned instance that lasts longest; 0 when none runs out.
    public int ExpiresInSeconds()
    {
        var ends = instances.Where(i => i.expiration != null).Select(i => i.expiration.Value).ToList();
        return ends.Count == 0 ? 0 : (int)(ends.Max() - DateTime.UtcNow).TotalSeconds;
    }
}
