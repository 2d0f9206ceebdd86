// Stand-in for the maker's framework: the menu that hosts a shop panel hears of its purchases.
public interface GameEngineShopItemInterface
{
    void ShopItemInterfaceOnItemPurchased(GameEngineShopItem item);
    void ShopItemInterfaceOnInsufficientFunds(GameEngineShopItem item, string currency, int amount);
    Menu ShopItemInterfaceGetShopHostingMenu();
}
