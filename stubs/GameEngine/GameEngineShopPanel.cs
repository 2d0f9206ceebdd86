// Stand-in for the maker's framework: a panel listing the items of a store's categories as shop item
// nodes in its scroll view (a snap scroll view where it pages through them).
using System;
using UnityEngine;

public class GameEngineShopPanel : MonoBehaviour
{
    public GameEngineMenuManager menuManager;
    public GameEngineShopItemInterface menuShopInterface;
    public Action onItemsChanged;
    public GameEngineScrollView scrollView;
    public string storeID;
    public string categories;

    public GameEngineSnapScrollView snapScrollView => scrollView as GameEngineSnapScrollView;

    public void SelectStore(string storeID_)
    {
        storeID = storeID_;
    }

    public void Rebuild(string categories_)
    {
        categories = categories_;
        throw new NotImplementedException();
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
