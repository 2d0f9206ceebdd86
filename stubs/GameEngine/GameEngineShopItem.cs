// Stand-in for the maker's framework: one item node of a shop panel: the item's name, price (in a virtual
// currency, or in real money through billing), picture and attribute rows, and its purchase button.
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.UI;

public class GameEngineShopItem : MonoBehaviour
{
    public class StoreItem
    {
        public GameEngineItemDefinition itemDefinition;
    }

    public StoreItem storeItem;
    public GameEngineShopPanel shopPanel;
    public Text labelName;
    public Text labelPrice;
    public Image imageItem;
    public Button buttonPurchase;
    public RectTransform panelAttributes;
    public GameEngineShopItemPanelAttribute prefabAttribute;

    public virtual void UpdateContent()
    {
        GameEngineItemDefinition itemDefinition = storeItem.itemDefinition;
        labelName.text = itemDefinition.itemName;
        imageItem.sprite = itemDefinition.itemSprite;
        string currency = PriceCurrency();
        CatalogItem catalogItem = itemDefinition._catalogItem;
        if (currency != null)
            labelPrice.text = itemDefinition.virtualCurrencyPrices[currency].ToString("N0") + " " + currency;
        else if (catalogItem?.RealCurrencyPrices != null && catalogItem.RealCurrencyPrices.TryGetValue("RM", out uint cents))
            labelPrice.text = "$" + (cents / 100f).ToString("0.00");
        else
            labelPrice.text = string.Empty;

        GameEngineMisc.DestroyChildGameObjects(panelAttributes);
        foreach (GameEngineItemAttribute attribute in itemDefinition.attributes)
        {
            if (!attribute.display)
                continue;
            GameEngineShopItemPanelAttribute row = Instantiate(prefabAttribute.gameObject, panelAttributes).GetComponent<GameEngineShopItemPanelAttribute>();
            row.SetAttribute(attribute, itemDefinition);
            row.UpdateValue();
        }
    }

    // The virtual currency the item is sold for; null when it is sold for real money only.
    string PriceCurrency()
    {
        var prices = storeItem.itemDefinition.virtualCurrencyPrices;
        if (prices == null)
            return null;
        foreach (string currency in prices.Keys)
            return currency;
        return null;
    }

    // Buys the item: with a virtual currency through the account (the hosting menu hears of too low a
    // balance), else with real money through billing.
    public virtual void OnPurchaseClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        GameEngineItemDefinition itemDefinition = storeItem.itemDefinition;
        string currency = PriceCurrency();
        if (currency == null)
        {
            GameEngineSingleton<GameEngineInAppPurchase>.Instance.Purchase(itemDefinition, OnPurchased, null);
            return;
        }
        var account = GameEngineSingleton<GameEnginePlayerAccountPlayFab>.Instance;
        int price = (int)itemDefinition.virtualCurrencyPrices[currency];
        if (account.GetVirtualCurrencyBalance(currency) < price)
        {
            shopPanel.menuShopInterface.ShopItemInterfaceOnInsufficientFunds(this, currency, price);
            return;
        }
        account.PurchaseItem(itemDefinition, currency, OnPurchased, error => Debug.LogError(error.message));
    }

    void OnPurchased(GameEngineItemDefinition itemDefinition)
    {
        shopPanel.UpdateItems();
        shopPanel.menuShopInterface.ShopItemInterfaceOnItemPurchased(this);
        if (shopPanel.onItemsChanged != null)
            shopPanel.onItemsChanged();
    }
}
