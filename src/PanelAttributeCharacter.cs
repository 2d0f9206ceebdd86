/*
 * Shows a shop item attribute as an upper-cased name and a signed bonus value, refreshing the
 * value through the base panel's UpdateValue.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelAttributeCharacter : GameEngineShopItemPanelAttribute
{
	public Text					label					= null;
	public Text					labelValue				= null;

    public override void SetAttribute(GameEngineItemAttribute attribute, GameEngineItemDefinition itemDefinition)
    {
        base.SetAttribute(attribute, itemDefinition);

		label.text = attribute.name.ToUpper();
    }

    public override void UpdateValue()
    {
        base.UpdateValue();

		if (itemDefinition_ == null || attribute_ == null)
			return;

		// Zero shows as "0"; any other value gets a "+" prefix, e.g. 5 becomes "+5".
		if (attribute_.value == 0.0f)
			labelValue.text = "0";
		else
			labelValue.text = "+" + attribute_.value;
    }
}
