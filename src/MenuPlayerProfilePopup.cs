/// <summary>
/// Popup that loads the profile of the player in playerID and, for another player, offers to add
/// them as a friend. playerID must be set before the menu opens, since OnMenuOpen fetches it
/// straight away, and each fetch rebuilds the button's state and click handler.
/// </summary>
public class MenuPlayerProfilePopup : Menu
{
	public PanelProfile panelProfile;
	public string playerID;
	public UnityEngine.UI.Button buttonAddAsFriend;
	public UnityEngine.UI.Text labelAddFriends;

	public override void Awake ()
	{
		base.Awake();
	}

	public override void OnMenuOpen ()
	{
		base.OnMenuOpen();
		this.UpdateProfile();
	}

	public override void OnMenuClosed ()
	{
		base.OnMenuClosed();
	}

	public void OnBackClicked ()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
		this.menuManager.PopMenu(false);
	}

	public void UpdateProfile ()
	{
		// Hidden first and shown again only after a successful fetch for another player in a build
		// with friend support.
		this.buttonAddAsFriend.gameObject.SetActive(false);
		
		this.panelProfile.ShowLoading();
		// The fetch is asynchronous: a null result leaves the loading panel in place, and an error
		// shows the not-found panel.
		GameEngineSingleton<PlayerAccount>.Instance.GetPlayerProfile(this.playerID, delegate(PlayerAccountProfile result)
			{
				if (result != null)
				{
					this.panelProfile.ShowProfile(result);
					// Viewing your own profile never offers the add button.
					if (this.playerID != GameEngineSingleton<PlayerAccount>.Instance.userProfile.userPlayerAccountID)
					{
						if (GameEngine.buildConfiguration.HasFriendSupport)
						{
							this.buttonAddAsFriend.gameObject.SetActive(true);
						}
						// These lines run even when friend support is off and the button stays
						// hidden.
						if (GameEngineSingleton<NetworkManager>.Instance.GetChatFriend(this.playerID) != null)
						{
							this.buttonAddAsFriend.interactable = false;
							this.labelAddFriends.text = "FRIENDS";
						}
						else
						{
							this.buttonAddAsFriend.interactable = true;
							this.labelAddFriends.text = "ADD AS FRIEND";
							// Listeners are cleared before adding, so repeated refreshes do not
							// stack several AddFriend calls on one click.
							this.buttonAddAsFriend.onClick.RemoveAllListeners();
							this.buttonAddAsFriend.onClick.AddListener(delegate()
								{
									this.labelAddFriends.text = "ADDING...";
									GameEngineSingleton<PlayerAccount>.Instance.AddFriend(this.playerID, delegate()
										{
											this.buttonAddAsFriend.interactable = false;
											this.labelAddFriends.text = "NOW FRIENDS";
											GameEngineSingleton<NetworkManager>.Instance.AddChatFriend(this.playerID);
										}, 
										delegate(PlayFab.PlayFabError error)
										{
											// A failure only changes the label and leaves the
											// button enabled, so the click can be retried.
											this.labelAddFriends.text = "FAILED";
										});
								});
						}
					}
				}
			}, 
			delegate(GameEnginePlayerAccountError error)
			{
				this.panelProfile.ShowProfileNotFound();
			});
	}
}
