using UnityEngine;
using UnityEngine.UI;

public class ShopItemCharacter : GameEngineShopItem
{
    public Text labelOwnCount;
    public ParticleSystem particleOwn;
    public Button buttonArea;

    public override void UpdateContent()
    {
        base.UpdateContent();

        labelOwnCount.text = string.Empty + ((CharacterDefinition)storeItem.itemDefinition).deployableCount;
    }
}
