// Stand-in for the maker's framework: a panel listing the items of a store's categories as shop item
// nodes in its scroll view (a snap scroll view where it pages through them). The items are the game's
// item definitions that the account holds and that the backend's catalog sells.
using System;
using UnityEngine;

public class GameEngineShopPanel : MonoBehaviour
{
    public GameEngineMenuManager menuManager;
    public GameEngineShopItemInterface menuShopInterface;
    public Action onItemsChanged;
    public GameEngineScrollView scrollView;
    public GameEngineShopItem prefabShopItem;
    public string storeID;
    public string categories;

    public GameEngineSnapScrollView snapScrollView => scrollView as GameEngineSnapScrollView;

    public void SelectStore(string storeID_)
    {
        storeID = storeID_;
    }

    // One node per sold item of the categories (a comma-separated list), named after the item, whose
    // purchase button is named Buy<itemID>.
    public void Rebuild(string categories_)
    {
        categories = categories_;
        Clean();
        var account = GameEngineSingleton<GameEnginePlayerAccountPlayFab>.Instance;
        foreach (GameEngineItemDefinition itemDefinition in account.itemDefinitions)
        {
            if (!GameEngineMisc.CommaSeparatedStringMatches(categories, itemDefinition.itemCategory) || itemDefinition._catalogItem == null)
                continue;
            GameEngineShopItem item = Instantiate(prefabShopItem.gameObject, scrollView.content).GetComponent<GameEngineShopItem>();
            item.name = itemDefinition.itemID;
            item.buttonPurchase.name = "Buy" + itemDefinition.itemID;
            item.shopPanel = this;
            item.storeItem = new GameEngineShopItem.StoreItem { itemDefinition = itemDefinition };
            item.UpdateContent();
        }
        if (snapScrollView != null)
        {
            snapScrollView.RebuildContent();
            snapScrollView.ScrollTo(0, false);
        }
        if (onItemsChanged != null)
            onItemsChanged();
    }

    public void UpdateItems()
    {
        foreach (GameEngineShopItem item in scrollView.content.GetComponentsInChildren<GameEngineShopItem>())
        {
            item.UpdateContent();
        }
    }

    public void RebuildNavigation()
    {
        scrollView.RebuildFocusableNodesList();
    }

    public void Clean()
    {
        GameEngineMisc.DestroyChildGameObjects(scrollView.content);
    }
}
