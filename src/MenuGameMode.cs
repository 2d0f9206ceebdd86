/*
 * Game mode selection menu that drives its buttons, the background music, an offline notice and a
 * reward popup across the menu lifecycle. Opening clears the return-to-menu target, restarts the
 * standard music if another clip is set, refreshes every button and pushes an offline dialog when
 * logged out. Once opened, it subscribes to the relogin event, which RemoveCallbacks undoes when
 * the menu starts closing. It then either triggers a relogin or grants the training teams reward.
 * In autoplay it randomly clicks a weighted button or goes back.
 */
using UnityEngine;

/// <summary>
/// Game mode selection menu.
/// </summary>
public class MenuGameMode : Menu
{
    public Menu menuMain;
    public AudioClip audioClipStandard;
    public MenuButton[] menuButtons;
    public Dialog prefabDialog;

    /// <summary>
    /// Cleared on open and close, and set once OnMenuOpened runs.
    /// </summary>
    bool isOpened;

    public override void Awake()
    {
        base.Awake();
    }

    public override void OnMenuOpen()
    {
        base.OnMenuOpen();

        isOpened = false;

        GameEngineSingleton<GameProfile>.Instance.returnToMenuAfterGame = null;

        // Make sure standard background music is playing, since other sub-menus might have changed it.
        if (GameEngineSingleton<GameEngineAudio>.Instance.audioSourceBackground.clip != audioClipStandard)
        {
            GameEngineSingleton<GameEngineAudio>.Instance.audioSourceBackground.clip = audioClipStandard;
            GameEngineSingleton<GameEngineAudio>.Instance.audioSourceBackground.Play();
        }

        UpdateButtons();

        if (!GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn())
        {
            // Offline notice with only a left button; onCloseIsLeft makes closing the dialog act
            // like that button, and the dialog is pushed over this menu.
            Dialog dialog = Instantiate(prefabDialog.gameObject).GetComponent<Dialog>();

            dialog.labelHeader.text = "OFFLINE MODE";
            dialog.labelButtonLeft.text = "PLAY OFFLINE";

            dialog.labelTitle.text = "You are playing in Offline mode. Only Quick Game and Tutorial is available in this mode.\nBy going online you will be able to:\n\nPlay all seasons, leagues and cups\nEdit and manage your teams\nPlay daily events\nWin prize money to get new stuff\n\n and much more!";

            dialog.panelButtonRight.gameObject.SetActive(false);
            dialog.onRightButton = null;
            dialog.initialSelectedGameObject = dialog.panelButtonLeft;
            dialog.onCloseIsLeft = true;

            menuManager.PushMenu(dialog);
        }
    }

    public override void OnMenuClose()
    {
        isOpened = false;
        base.OnMenuClose();

        foreach (MenuButton menuButton in menuButtons)
        {
            menuButton.OnClose();
        }
    }

    public void UpdateButtons()
    {
        foreach (MenuButton menuButton in menuButtons)
        {
            menuButton.OnUpdate();
        }
    }

    public override void Update()
    {
        base.Update();
    }

    public override void UpdateAutoplay()
    {
        base.UpdateAutoplay();

        // Roughly one call in 100 does anything: Random.Range with ints excludes the upper bound,
        // so 0..99 is drawn and only 1 passes. Of those calls, 95 in 100 pick a button and the
        // rest go back.
        if (Random.Range(0, 100) == 1)
        {
            if (Random.Range(0, 100) < 95)
            {
                // Each enabled button other than MenuButtonFreeCoins is added autoPlayWeight
                // times, so the pick is weighted: with weights 30 and 10, the first fills 30 of 40
                // entries and is picked 75% of the time. A weight of 0 or less adds nothing.
                System.Collections.Generic.List<MenuButton> autoplayList = new System.Collections.Generic.List<MenuButton>();
                foreach (MenuButton menuGameButton in menuButtons)
                {
                    bool play = true;

                    if (!menuGameButton.isEnabled)
                    {
                        continue;
                    }

                    if (menuGameButton.GetType() == typeof(MenuButtonFreeCoins))
                    {
                        play = false;
                    }

                    if (play)
                    {
                        for (var j = 0; j < menuGameButton.autoPlayWeight; j++)
                        {
                            autoplayList.Add(menuGameButton);
                        }
                    }
                }

                // Nothing is clicked when every button is disabled or has no weight.
                if (autoplayList.Count > 0)
                {
                    int index = Random.Range(0, autoplayList.Count);
                    autoplayList[index].OnClicked();
                }
            }
            else
            {
                OnBackClicked();
            }
        }
    }

    public void OnBackClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();

        menuManager.ShowMenu(menuMain);
    }

    public void OnHomeClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        menuManager.ShowMenu(menuMain);
    }

    public void OnOptionsClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
    }

    public override void OnMenuOpened()
    {
        base.OnMenuOpened();
        isOpened = true;

        // Subscribed before the relogin check, so the handler is in place even on the early
        // return; RemoveCallbacks removes it.
        GameEnginePlayerAccount<PlayerAccount>.onReLoginRequired += OnReLoginRequired;
        if (GameEngineSingleton<PlayerAccount>.Instance.IsReLoginRequired(false, false))
        {
            GameEngineSingleton<PlayerAccount>.Instance.Relogin(menuManager, menuMain);
            return;
        }

        // First logged-in visit after the tutorial reward: grants the training teams pass and
        // shows it in the reward popup with notifications turned off. NotificationCanShow also
        // blocks notifications until that pass is unlocked.
        if (GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn() && menuManager.rewardPlayedTutorial.unlocked && !menuManager.rewardTrainingTeams.unlocked)
        {
            GameEngineSingleton<PlayerAccount>.Instance.GrantItem(menuManager.rewardTrainingTeams);
            notificationsEnabled = false;
            menuManager.PushMenu(menuManager.menuRewardPopup);
            menuManager.menuRewardPopup.labelTitle.text = "You got the Pass for the Junior Teams";
            menuManager.menuRewardPopup.labelDescription.text = "So, let's play soccer!";
            menuManager.menuRewardPopup.enableAnimation = false;
            menuManager.menuRewardPopup.ShowPurchasedItem(menuManager.rewardTrainingTeams);
        }
        else if (GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn())
        {
            notificationsEnabled = true;
        }
    }

    public void RemoveCallbacks()
    {
        // Cancels any pending Invoke calls on this component as well as the relogin subscription;
        // the tutorial button calls this before leaving.
        CancelInvoke();

        GameEnginePlayerAccount<PlayerAccount>.onReLoginRequired -= OnReLoginRequired;
    }

    public override void OnMenuClosing()
    {
        base.OnMenuClosing();

        RemoveCallbacks();
    }

    public override void OnNetworkRoomJoined()
    {
        Debug.Log("MenuGameMode::OnNetworkRoomJoined");
    }

    public void OnReLoginRequired()
    {
        // Only reacts while this menu is open and on top, and only relogs a user who is still
        // logged in.
        if (IsOpen && menuManager.CurrentMenu == this)
        {
            if (GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn())
            {
                GameEngineSingleton<PlayerAccount>.Instance.Relogin(menuManager, menuMain);
            }
        }
    }

    public override bool NotificationCanShow(GameEnginePlayerAccountNotification.NotificationType notificationType)
    {
        if (!base.NotificationCanShow(notificationType))
        {
            return false;
        }

        // Logged-in players see no notifications until the training teams reward is unlocked;
        // offline players fall through to true.
        if (GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn() && !menuManager.rewardTrainingTeams.unlocked)
        {
            return false;
        }

        return true;
    }
}
