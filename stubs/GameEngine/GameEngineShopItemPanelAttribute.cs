// Stand-in for the maker's framework: a row showing one attribute of an item.
using UnityEngine;

public class GameEngineShopItemPanelAttribute : MonoBehaviour
{
    protected GameEngineItemAttribute attribute_;
    protected GameEngineItemDefinition itemDefinition_;

    public virtual void SetAttribute(GameEngineItemAttribute attribute, GameEngineItemDefinition itemDefinition)
    {
        attribute_ = attribute;
        itemDefinition_ = itemDefinition;
    }

    public virtual void UpdateValue()
    {
    }
}
