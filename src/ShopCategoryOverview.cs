using UnityEngine;

public class ShopCategoryOverview : MonoBehaviour
{
    public ShopCategoryNode[] shopCategoryNodes;
}
