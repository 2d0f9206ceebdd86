/*
 * Runs the online battle flow in two stages: the player first picks a bet, then the menu connects
 * to the network, searches for an opponent, pays the entry fee and loads the match. FindPlayer
 * registers this menu as a NetworkManager listener and connects, and the network callbacks move
 * the flow forward. OnNetworkConnectedMaster starts or advances a MatchMaker, which Update drives
 * every frame, and OnNetworkPlayerJoined ends the search once both players are present.
 * PrepareStartGame then starts the fee payment and the server-side match request together, and the
 * paymentInProgress and matchReady flags make StartGame launch the level only after both have
 * finished.
 */
using UnityEngine;
using UnityEngine.UI;
using PlayFab;

public class MenuOnlineMatch : Menu {
    public Dialog prefabDialog;
    public Button buttonPrev;
    public Text labelSmallHeader;
    public PanelInfo panelInfo;
    public PanelPlayerNode playerNode;
    public PanelPlayerNode playerNodeOpponent;
    public RectTransform panelPlayers;
    public AudioSource audioSourceSearching;
    public AudioClip audioClipOpponentFound;
    public Text labelXP;

    /// <summary>
    /// Non-null only while a search is running: Update ticks it every frame,
    /// OnNetworkConnectedMaster and join failures iterate it, and setting it to null stops the
    /// search.
    /// </summary>
    public MatchMaker matchMaker = null;
    public PanelBet panelBet;
    public RectTransform panelVS;
    public Button buttonNext;
    public Button buttonHelp;
    public MenuOutOfCoinsPopup menuOutOfCoinsPopup;
    public PanelPriceInfo panelPriceInfo;
    public RectTransform panelTopPriceInfo;
    /// <summary>
    /// True from the start of the fee payment until OnPayFeeFinished runs; StartGame does nothing
    /// while it is set.
    /// </summary>
    bool paymentInProgress = false;
    /// <summary>
    /// Set by the match request's first callback and cleared by StartGame when the level loads, so
    /// one ready match loads the level only once.
    /// </summary>
    bool matchReady = false;

    public override void OnMenuOpening() {
        base.OnMenuOpening();
        ShowBet();
    }

    /// <summary>
    /// Puts the menu back in the bet stage: only the local player node and bet panel show, any
    /// matchmaker is dropped, and the player-count updater is stopped.
    /// </summary>
    public void ShowBet() {
        panelPlayers.gameObject.SetActive(true);
        playerNode.gameObject.SetActive(true);
        playerNodeOpponent.gameObject.SetActive(false);
        panelBet.gameObject.SetActive(true);
        panelVS.gameObject.SetActive(false);
        panelInfo.Hide();
        panelTopPriceInfo.gameObject.SetActive(false);
        matchMaker = null;

        labelSmallHeader.text = "PLACE YOUR BET";
        RankInfo rankInfo = GameEngineSingleton<GameProfile>.Instance.rankDefinition.GetRankInfo(GameEngineSingleton<PlayerAccount>.Instance.userProfile.xp);
        playerNode.SetTeam(GameEngineSingleton<GameProfile>.Instance.selectedTeam1);
        playerNode.SetPlayer(GameEngineSingleton<PlayerAccount>.Instance.userProfile.userDisplayName, rankInfo.rank, GameEngineSingleton<PlayerAccount>.Instance.userProfile.userProfilePicture, GameEngineSingleton<PlayerAccount>.Instance.userProfile.userCountryCode);
        panelBet.SetDefaultBet();

        buttonPrev.interactable = true;
        buttonNext.gameObject.SetActive(true);
        buttonHelp.gameObject.SetActive(true);

        audioSourceSearching.Stop();
        menuHeader.FadeInPanel(1.0f);
        // Whether the bet field can be edited comes from title data, so a false AllowEditBet keeps
        // the default bet.
        panelBet.inputBet.readOnly = !GameEngineSingleton<PlayerAccount>.Instance.titleData.OnlineBattles.AllowEditBet;

        CancelInvoke("UpdatePlayers");
    }

    public override void OnMenuOpen() {
        base.OnMenuOpen();
    }

    /// <summary>
    /// Moves to the search stage; the chosen bet is stored in GameProfile so later screens can read
    /// it.
    /// </summary>
    public void FindPlayer() {
        GameEngineSingleton<GameProfile>.Instance.selectedBet = panelBet.bet;
        playerNode.SetBet(panelBet.bet);
        panelBet.gameObject.SetActive(false);
        buttonNext.gameObject.SetActive(false);
        buttonHelp.gameObject.SetActive(false);
        menuHeader.FadeOutPanel(0.3f);
        UpdatePlayers();
        // GetXP is called with null for its two middle arguments, so the XP shown depends only on
        // the game mode and the player's team.
        labelXP.text = "+" + GameEngineSingleton<GameProfile>.Instance.GetXP(GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition, null, null, GameEngineSingleton<GameProfile>.Instance.selectedTeam1) + "XP";

        // The listener is added before connecting so the connect, join and failure callbacks reach
        // this menu.
        GameEngineSingleton<NetworkManager>.Instance.AddListener(this);
        ConnectToServer();

        // Refreshes the player-count header once a second until ShowBet or OnMenuClosed cancels
        // it.
        InvokeRepeating("UpdatePlayers", 1.0f, 1.0f);

        panelVS.gameObject.SetActive(true);
    }

    public override void OnMenuClosed() {
        base.OnMenuClosed();
        CancelInvoke("UpdatePlayers");
    }

    public override void OnMenuOpened() {
        base.OnMenuOpened();
    }

    /// <summary>
    /// Leaves the header unchanged unless title data turns on ShowPlayerCount.
    /// </summary>
    public void UpdatePlayers() {
        if (GameEngineSingleton<PlayerAccount>.Instance.titleData.Network.ShowPlayerCount) {
            labelSmallHeader.text = "FINDING OPPONENT (" + PhotonNetwork.countOfPlayers + " PLAYERS ONLINE)";
        }
    }
   
    /// <summary>
    /// Disconnects first so every attempt, retries from the failure dialog included, starts from a
    /// fresh connection.
    /// </summary>
    public void ConnectToServer() {
        panelInfo.Show("CONNECTING...");
        GameEngineSingleton<NetworkManager>.Instance.Disconnect();
        GameEngineSingleton<NetworkManager>.Instance.Connect();
    }

    public override void OnMenuClose() {
        base.OnMenuClose();
    }

    /// <summary>
    /// Dropping the connection and the listener here keeps network callbacks from reaching a menu
    /// that is closing.
    /// </summary>
    public override void OnMenuClosing() {
        base.OnMenuClosing();
        GameEngineSingleton<NetworkManager>.Instance.Disconnect();
        GameEngineSingleton<NetworkManager>.Instance.RemoveListener(this);
    }

    /// <summary>
    /// An active bet panel means the bet stage, so Back leaves the menu; otherwise Back drops the
    /// search and returns to the bet stage.
    /// </summary>
    public void OnPrevClicked() {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        if (!panelBet.gameObject.activeSelf) {
            GameEngineSingleton<NetworkManager>.Instance.Disconnect();
            GameEngineSingleton<NetworkManager>.Instance.RemoveListener(this);
            ShowBet();
        }
        else {
            menuManager.BackMenu();
        }
    }

    public void OnHomeClicked() {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        menuManager.ShowMenu(menuManager.menuGameMode);
    }

    /// <summary>
    /// Starts searching: a new MatchMaker is created and asked for its first step while the
    /// opponent slot shows its searching state and the search audio loops.
    /// </summary>
    public void OnConnectedToServer() {
        panelInfo.Hide();
        playerNodeOpponent.gameObject.SetActive(true);
        playerNodeOpponent.SetLookingForOpponent();
        audioSourceSearching.Play();
        matchMaker = new MatchMaker();
        matchMaker.Iterate();
    }

    public override void OnLeftRoom() {

    }
    /// <summary>
    /// Only error code 32760 sends the matchmaker to its next step; any other code is ignored here.
    /// </summary>
    public override void OnNetworkRoomJoinRandomFailed(int errorCode) {
        if (errorCode == 32760) {
            if (matchMaker != null) {
                matchMaker.Iterate();
            }
        }
    }

    /// <summary>
    /// Acts only once NetworkManager holds both a local and an opponent player; a join that leaves
    /// either missing changes nothing.
    /// </summary>
    public override void OnNetworkPlayerJoined(NetworkPlayer player) {
        if (GameEngineSingleton<NetworkManager>.Instance.localPlayer != null && GameEngineSingleton<NetworkManager>.Instance.opponentPlayer != null) {
            // Clearing the matchmaker stops Update from driving it now that an opponent is found.
            matchMaker = null;
            audioSourceSearching.Stop();
            GameEngineSingleton<GameEngineAudio>.Instance.PlayOneShot(audioClipOpponentFound);
            playerNodeOpponent.SetTeam(GameEngineSingleton<GameProfile>.Instance.selectedTeam2);
            playerNodeOpponent.SetPlayer(player.name, player.rank, player.spriteProfilePicture, player.location);
            playerNodeOpponent.SetBet(player.bet);

            // Fix colors if teams are both wearing home/away dresses
            if (GameEngineSingleton<GameProfile>.Instance.selectedTeam1.selectedMaterialTeam1 == GameEngineSingleton<GameProfile>.Instance.selectedTeam1.materialDresses[0] && GameEngineSingleton<GameProfile>.Instance.selectedTeam1.yellowUsedForHome) {
                GameEngineSingleton<GameProfile>.Instance.selectedTeam2.selectedMaterialTeam2 = GameEngineSingleton<GameProfile>.Instance.selectedTeam2.materialDresses[2];
            }
            else if (GameEngineSingleton<GameProfile>.Instance.selectedTeam1.selectedMaterialTeam1 == GameEngineSingleton<GameProfile>.Instance.selectedTeam1.materialDresses[1] && GameEngineSingleton<GameProfile>.Instance.selectedTeam1.yellowUsedForAway) {
                GameEngineSingleton<GameProfile>.Instance.selectedTeam2.selectedMaterialTeam2 = GameEngineSingleton<GameProfile>.Instance.selectedTeam2.materialDresses[2];
            }
            else if (GameEngineSingleton<GameProfile>.Instance.selectedTeam1.selectedMaterialTeam1 == GameEngineSingleton<GameProfile>.Instance.selectedTeam1.materialDresses[5]) {
                GameEngineSingleton<GameProfile>.Instance.selectedTeam2.selectedMaterialTeam2 = GameEngineSingleton<GameProfile>.Instance.selectedTeam2.materialDresses[2];
            }
            else {
                GameEngineSingleton<GameProfile>.Instance.selectedTeam2.selectedMaterialTeam2 = GameEngineSingleton<GameProfile>.Instance.selectedTeam2.materialDresses[5];
            }

            // Back is disabled so the player cannot leave during the one-second wait before
            // PrepareStartGame.
            buttonPrev.interactable = false;
            GameEngineSingleton<GameProfile>.Instance.matchResults.SetRemotePlayer(player);
            Invoke("PrepareStartGame", 1f);
        }
    }

    /// <summary>
    /// Checks the room again after the delay; if there are not exactly two players or either player
    /// is missing, it disconnects and reconnects after 3 seconds, and because the matchmaker is
    /// null the reconnect starts a new search.
    /// </summary>
    public void PrepareStartGame() {
        if (GameEngineSingleton<NetworkManager>.Instance.CountPlayers() != 2 || GameEngineSingleton<NetworkManager>.Instance.localPlayer == null || GameEngineSingleton<NetworkManager>.Instance.opponentPlayer == null) {
            GameEngineSingleton<NetworkManager>.Instance.Disconnect();
            GameEngineSingleton<NetworkManager>.Instance.Invoke("Connect", 3.0f);
            matchMaker = null;
            buttonPrev.interactable = true;
        }
        else {
            paymentInProgress = true;
            // Payment and the match request run at the same time, and StartGame waits for both. If
            // the match request finishes first, its StartGame call returns because payment is
            // still in progress and OnPayFeeFinished launches the level; if payment finishes
            // first, a spinner shows until the match callback calls StartGame.
            panelPriceInfo.Pay(panelBet.bet, menuHeader, OnPayFeeFinished);
            StartMatch();
        }
    }

    public void OnPayFeeFinished() {
        paymentInProgress = false;
        // If the menu closed during payment, the game is not started.
        if (IsOpen) {
            if (!matchReady) {
                ShowSpinner("PREPARING...");
            }

            StartGame();
        }
    }

    /// <summary>
    /// The first callback marks the match ready; the second, which gets a coin count, goes back one
    /// menu; the fourth, which gets a cloud-script error, clears the return-to-menu target and
    /// opens the main menu.
    /// </summary>
    public void StartMatch() {
        GameEngineSingleton<PlayerAccount>.Instance.StartMatch(panelBet.bet, delegate () {
            matchReady = true;
            StartGame();
        }, delegate (int requiredCoins) {
            HideSpinner();
            menuHeader.FadeInPanel(1.0f);
            buttonPrev.gameObject.SetActive(true);
            menuManager.BackMenu();
        }, null,  delegate (GameEnginePlayerAccountErrorExecuteCloudScript error) {
            HideSpinner();
            menuHeader.FadeInPanel(1.0f);
            buttonPrev.gameObject.SetActive(true);
            GameEngineSingleton<GameProfile>.Instance.returnToMenuAfterGame = null;
            menuManager.ShowMenu(menuManager.menuMain);
        });
    }

    /// <summary>
    /// All three conditions must hold, so the call that comes last, whether from payment, the match
    /// request or the retry below, is the one that loads the level.
    /// </summary>
    public void StartGame() {
        if (matchReady && !paymentInProgress && IsOpen) {
            // While the coin animation from the payment is running, this method runs itself again
            // every 0.2 seconds until the animation ends.
            if (panelPriceInfo.coinMover.IsActive()) {
                // if animation is on going, wait for it with delay
                Invoke("StartGame", 0.2f);
            }
            else {
                // Cleared first so that a later call cannot load the level a second time.
                matchReady = false;
                ShowSpinner("LOADING...");
                GameEngineSingleton<GameProfile>.Instance.returnToMenuAfterGame = "MenuMatchResult";
                GameEngineSingleton<GameProfile>.Instance.gameSettingDifficultyLevel = 1;
                GameEngineSingleton<GameProfile>.Instance.gameSettingMatchTime = 0;
                GameEngineSingleton<GameProfile>.Instance.selectedNumberOfPlayers = 1;

                // Network messages are paused and this listener removed so the menu stops handling
                // them while the level loads.
                GameEngineSingleton<NetworkManager>.Instance.PauseMessageQueue();
                GameEngineSingleton<NetworkManager>.Instance.RemoveListener(this);

                GameEngineSingleton<NetworkManager>.Instance.SetBackgroundTimeOut(GameEngineSingleton<PlayerAccount>.Instance.titleData.Network.PhotonBackgroundTimeout);

                menuManager.StartGame(this, "Level_Stadium1");
            }
        }
    }

    /// <summary>
    /// The result argument is not used. When a cause is given it is added to the message in red
    /// rich text; Try Again and closing the dialog both call ConnectToServer, and Cancel returns to
    /// the game mode menu.
    /// </summary>
    public void OnConnectionFailed(GameEnginePlayerAccountLoginResult result, DisconnectCause? cause) {
        panelInfo.Hide();
        Dialog dialog = GameObject.Instantiate(prefabDialog.gameObject).GetComponent<Dialog>();
        dialog.labelHeader.text = "NO INTERNET CONNECTION";
        dialog.labelButtonLeft.text = "CANCEL";
        dialog.labelButtonRight.text = "TRY AGAIN";
        dialog.labelTitle.text = "Your internet connection is slower than usual or not working.";
        if (cause.HasValue) {
            dialog.labelTitle.text += "\n<color=red>" + cause.ToString() + "</color>";
        }
        dialog.labelText.text = string.Empty;
        dialog.onRightButton = delegate (Dialog dialog_) {
            ConnectToServer();
        };
        dialog.onLeftButton = delegate (Dialog dialog_) {
            menuManager.ShowMenu(menuManager.menuGameMode);
        };
        dialog.initialSelectedGameObject = dialog.panelButtonRight;
        dialog.onCloseIsRight = true;
        menuManager.PushMenu(dialog);
    }

    public override void OnNetworkConnectFailed(DisconnectCause cause) {
        base.OnNetworkConnectFailed(cause);
        OnConnectionFailed(null, cause);
    }

    public override void OnNetworkLobbyJoined(string name) {

    }

    /// <summary>
    /// Nothing happens unless the user is logged in; otherwise NetworkManager is reset and either a
    /// new search starts, when no matchmaker exists, or the current one moves to its next step.
    /// </summary>
    public override void OnNetworkConnectedMaster() {
        base.OnNetworkConnectedMaster();
        if (GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn()) {
            GameEngineSingleton<NetworkManager>.Instance.Reset();
            if (matchMaker == null) {
                OnConnectedToServer();
            }
            else {
                matchMaker.Iterate();
            }
        }
    }

    public override void OnNetworkDisconnected() {
        base.OnNetworkDisconnected();
    }

    public override void Update() {
        base.Update();
        if (matchMaker != null) {
            matchMaker.Update();
        }
    }

    /// <summary>
    /// A bet above the "CN" balance opens the out-of-coins popup with the shortfall, for example a
    /// bet of 500 against a balance of 300 shows 200; otherwise the search starts and the price
    /// panel shows the bet.
    /// </summary>
    public void OnNextClicked() {
        if (panelBet.bet > GameEngineSingleton<PlayerAccount>.Instance.GetVirtualCurrencyBalance("CN")) {
            menuManager.PushMenu(menuOutOfCoinsPopup);
            menuOutOfCoinsPopup.Show("CN", panelBet.bet - GameEngineSingleton<PlayerAccount>.Instance.GetVirtualCurrencyBalance("CN"), delegate () {
                menuManager.ShowMenu(menuManager.menuItems);
                menuManager.menuItems.ShowCurrency("CN", "INSUFFICIENT COINS");
            });
        }
        else {
            FindPlayer();
            panelTopPriceInfo.gameObject.SetActive(true);
            panelPriceInfo.SetPrice(panelBet.bet);
        }
    }

    /// <summary>
    /// Opens an information dialog with a single right button, and closing the dialog counts as
    /// that button.
    /// </summary>
    public void OnHelpClicked() {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        Dialog dialog = GameObject.Instantiate(prefabDialog.gameObject).GetComponent<Dialog>();
        dialog.labelHeader.text = "ONLINE BATTLE MODE";
        dialog.labelButtonRight.text = "GOT IT";
        dialog.labelTitle.text = "\n\nPlay against other players online. Play the offense parts with your team, let the computer do your defense and watch the offense of the opponent player. Player with the most goals wins the event and two times the bet coins.\n\n";
        dialog.labelText.text = string.Empty;
        dialog.initialSelectedGameObject = dialog.panelButtonRight;
        dialog.onCloseIsRight = true;
        menuManager.PushMenu(dialog);
    }
}
