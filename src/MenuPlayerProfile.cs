/// <summary>
/// Shows the signed-in player's profile and switches the link and unlink buttons between the guest
/// and logged-in states. While open it subscribes UpdateProfile and OnPlayerLogin to static account
/// events, and OnMenuClosed removes them, so opening and closing must stay paired. The account ID
/// is recorded on open, and if it has changed by the time back is pressed, navigation jumps to
/// menuGameModeSelect instead of returning. Linking pushes menuLoginZendator, and popping back to
/// this menu refreshes the profile.
/// </summary>
public class MenuPlayerProfile : Menu
{
	public MenuLoginZendator menuLoginZendator;

	public Menu menuGameModeSelect;

	public UnityEngine.UI.Text labelSubTitle;

	public UnityEngine.UI.Button buttonLinkToFacebook;

	public UnityEngine.UI.Button buttonLinkZendatorID;

	public UnityEngine.UI.Button buttonUnlinkZendatorID;

	public string lastLoggedInUserID;

	public PanelProfile panelProfile;

	public override void Awake ()
	{
		base.Awake();
	}

	public override void OnMenuOpen ()
	{
		base.OnMenuOpen();
		// Baseline for OnBackClicked: any login or logout while this menu is open makes the IDs
		// differ.
		this.lastLoggedInUserID = GameEngineSingleton<GameEnginePlayerAccountPlayFab>.Instance.userProfile.userPlayerAccountID;
		GameEnginePlayerAccount<PlayerAccount>.onPlayerLogin += this.OnPlayerLogin;
		GameEnginePlayerAccount<PlayerAccount>.onAccountInfoUpdated += this.UpdateProfile;
		// UpdateProfile is also called directly below, so the panel is filled without waiting on
		// any event.
		GameEngineSingleton<PlayerAccount>.Instance.UpdateAccountData(null, null);
		this.UpdateProfile();
	}

	public override void OnMenuClosed ()
	{
		// The events are static, so a closed menu left subscribed would keep being called and keep
		// this instance reachable.
		GameEnginePlayerAccount<PlayerAccount>.onPlayerLogin -= this.OnPlayerLogin;
		GameEnginePlayerAccount<PlayerAccount>.onAccountInfoUpdated -= this.UpdateProfile;
		base.OnMenuClosed();
	}

	public void OnBackClicked ()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click(false);

		if (this.lastLoggedInUserID != GameEngineSingleton<GameEnginePlayerAccountPlayFab>.Instance.userProfile.userPlayerAccountID)
		{
			this.menuManager.ShowMenu(this.menuGameModeSelect, null, null, null, null);
		}
		else
		{
			this.menuManager.BackMenu();
		}
	}

	public void OnHomeClicked ()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
		this.menuManager.ShowMenu(this.menuManager.menuGameMode, null, null, null, null);
	}

	public void OnPlayerLogin ()
	{
		// The success callback of LogOut in OnUnlinkZendatorID is empty, so on that path the
		// spinner stays up until this handler or the error callback hides it.
		this.HideSpinner();
		this.UpdateProfile();
	}

	public void UpdateProfile ()
	{
		this.panelProfile.ShowProfile(GameEngineSingleton<PlayerAccount>.Instance.userProfile);
		if (GameEngineSingleton<PlayerAccount>.Instance.IsGuest())
		{
			this.buttonLinkToFacebook.gameObject.SetActive(false);
			this.buttonLinkZendatorID.gameObject.SetActive(true);
			this.buttonUnlinkZendatorID.gameObject.SetActive(false);
			this.labelSubTitle.text = "LOGIN TO SAVE/RESTORE YOUR PROGRESS AND USE A PLAYER NAME AND AVATAR";
		}
		else
		{
			this.buttonLinkZendatorID.gameObject.SetActive(false);
			this.buttonUnlinkZendatorID.gameObject.SetActive(true);
			this.labelSubTitle.text = string.Empty;
			// For a logged-in user the Facebook link button shows only when the build supports the
			// SDK and the account is not already a Facebook account.
			if (!GameEngine.buildConfiguration.isFacebookSDKSupported)
			{
				this.buttonLinkToFacebook.gameObject.SetActive(false);
			}
			else if (GameEngineSingleton<PlayerAccount>.Instance.userProfile.IsFacebookAccount())
			{
				this.buttonLinkToFacebook.gameObject.SetActive(false);
			}
			else
			{
				this.buttonLinkToFacebook.gameObject.SetActive(true);
			}
		}
		// Runs on every refresh, including each onAccountInfoUpdated event and each return from a
		// popped menu.
		GameEngineSingleton<GameEngineInAppPurchase>.Instance.ProcessPendingPurchases();
	}

	public void OnLinkZendatorID ()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
		this.menuManager.PushMenu(this.menuLoginZendator, null, null, null, null);
	}

	public void OnUnlinkZendatorID ()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
		this.ShowSpinner(null, -1f);

		// Only the error callback hides the spinner here.
		GameEngineSingleton<PlayerAccount>.Instance.LogOut(delegate(GameEnginePlayerAccountLogOutResult result)
			{
			}, 
		delegate(GameEnginePlayerAccountError error)
			{
				this.HideSpinner();
			});
	}

	public override void OnMenuPoped (GameEngineMenu popedMenu = null)
	{
		base.OnMenuPoped(popedMenu);
		// Refreshes after a pushed menu such as menuLoginZendator is popped, so a link or login
		// done there shows at once.
		this.UpdateProfile();
	}

	public void OnLinkToFacebook ()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
		// PushMenu gets two callbacks: one starts the Facebook login on the pushed menu, and the
		// other hides the link button if the account is now a Facebook account and shows it
		// otherwise.
		this.menuManager.PushMenu(this.menuLoginZendator, null, delegate()
			{
				this.menuLoginZendator.OnLoginFacebook();
			}, null, delegate()
			{
				if (GameEngineSingleton<PlayerAccount>.Instance.userProfile.IsFacebookAccount())
				{
					this.buttonLinkToFacebook.gameObject.SetActive(false);
				}
				else
				{
					this.buttonLinkToFacebook.gameObject.SetActive(true);
				}
			});
	}
}
