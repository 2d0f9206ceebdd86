using System.Collections.Generic;
using UnityEngine;

public class ShopCategoryNode : MonoBehaviour
{
    public string storeID;
    public string categories;
    public string headerText;
    public string headerTextSmall;
    public RectTransform panelItemsAvailable;
    public List<GameEngineItemDefinition> itemsForAvailableSign;
    public GameEngineShopPanel shopPanel;
}
