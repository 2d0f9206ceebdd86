// Stand-in for the maker's framework: one item node of a shop panel, with its purchase button.
using System;
using UnityEngine;
using UnityEngine.UI;

public class GameEngineShopItem : MonoBehaviour
{
    public class StoreItem
    {
        public GameEngineItemDefinition itemDefinition;
    }

    public StoreItem storeItem;
    public Button buttonPurchase;

    public virtual void UpdateContent()
    {
    }

    public virtual void OnPurchaseClicked()
    {
        throw new NotImplementedException();
    }
}
