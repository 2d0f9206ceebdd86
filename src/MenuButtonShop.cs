/*
 * Shop button that sets its online sliding text before the base update when the logged-in player
 * can afford any item with cash virtual currency, and shows the availability image on that
 * affordability check alone.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Menu button for the store.
/// </summary>
public class MenuButtonShop : MenuButton
{
	public Text labelScrollText;

	public RectTransform imageAvailable;

	public override void OnUpdate()
	{
		if (GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn() && GameEngineSingleton<PlayerAccount>.Instance.CanPurchaseAnyItemWithCashVirtualCurrency(null))
		{
			slidingTextOnline = "NEW STUFF AVAILABLE";
		}

		base.OnUpdate();

		if (GameEngineSingleton<PlayerAccount>.Instance.CanPurchaseAnyItemWithCashVirtualCurrency(null))
		{
			imageAvailable.gameObject.SetActive(true);
		}
		else
		{
			imageAvailable.gameObject.SetActive(false);
		}
	}

	public override void OnClicked()
	{
		base.OnClicked();

		// After the base click, the opened menu is cast to MenuShop and jumps to the character
		// pack category.
		if (menuToOpen != null)
		{
			((MenuShop)menuToOpen).ShowCategoryFor("CharacterPack");
		}
	}
}
