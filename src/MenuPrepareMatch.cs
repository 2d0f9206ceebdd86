/// <summary>
/// Pre-match screen that shows both teams and, for event matches, animates paying the entry fee
/// before loading the match. Opening schedules StartFeeEvent or StartEvent one second later, and
/// both lead to StartMatch, which either marks the match ready at once or asks PlayerAccount to
/// start it. Two flags gate StartGame: matchReady is set when the match is confirmed, and
/// paymentInProgress is cleared when the fee payment finishes. Whichever arrives last actually
/// starts the game. StartGame also waits for the fee coin animation to stop, polling every 0.2
/// seconds.
/// </summary>
public class MenuPrepareMatch : Menu {
    public UnityEngine.UI.Button buttonPrev;
    public Menu menuOnlineChallenges;
    public PanelTeamLeagueSelectTeamNode teamLeft;
    public PanelTeamLeagueSelectTeamNode teamRight;
    public PanelPriceInfo panelPriceInfo;
    public PanelFeePrizeInfo panelFeePrizeInfo;
    private bool paymentInProgress;
    private bool matchReady;
    public override void OnMenuOpening() {
        base.OnMenuOpening();
        // Resets the coin animations and hides the price labels before the menu shows, so
        // OnMenuOpened can fade them in from zero.
        this.panelFeePrizeInfo.panelFeeInfo.coinMover.Reset();
        this.panelPriceInfo.coinMover.Reset();
        this.panelFeePrizeInfo.panelFeeInfo.labelPrice.GetComponent<UnityEngine.CanvasGroup>().alpha = 0;
        this.panelFeePrizeInfo.panelPrizeInfo.labelPrice.GetComponent<UnityEngine.CanvasGroup>().alpha = 0;
    }

    public override void OnMenuOpen() {
        base.OnMenuOpen();

        if (GameEngineSingleton<GameProfile>.Instance.selectedEventConfiguration != null) {
            this.panelPriceInfo.gameObject.SetActive(false);
            this.panelFeePrizeInfo.gameObject.SetActive(true);
            // Event matches start the fee and prize panels at zero; the real amounts are handed to
            // Pay in StartFeeEvent.
            this.panelFeePrizeInfo.panelFeeInfo.SetPrice(0);
            this.panelFeePrizeInfo.panelPrizeInfo.SetPrice(0);
        } else {
            this.panelPriceInfo.gameObject.SetActive(true);
            this.panelFeePrizeInfo.gameObject.SetActive(false);
            this.panelPriceInfo.SetPrice(GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition, GameEngineSingleton<GameProfile>.Instance.selectedEventConfiguration, GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition, GameEngineSingleton<GameProfile>.Instance.selectedTeam1, GameEngineSingleton<GameProfile>.Instance.selectedTeam2, GameEngineSingleton<GameProfile>.Instance.gameSettingDifficultyLevel, false);
        }
        this.buttonPrev.gameObject.SetActive(false);
        // Multiplayer and logged-out play hide both price panels, overriding the choice above.
        if (GameEngineSingleton<GameProfile>.Instance.selectedNumberOfPlayers > 1 || !GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn()) {
            this.panelFeePrizeInfo.gameObject.SetActive(false);
            this.panelPriceInfo.gameObject.SetActive(false);
        }
        this.teamLeft.SetTeam(GameEngineSingleton<GameProfile>.Instance.selectedTeam1, false, this);
        this.teamRight.SetTeam(GameEngineSingleton<GameProfile>.Instance.selectedTeam2, false, this);
        // Reset on every open, because a previous visit may have left either flag set.
        this.paymentInProgress = false;
        this.matchReady = false;
        if (GameEngineSingleton<GameProfile>.Instance.selectedEventConfiguration != null) {
            // Set before the delayed call, so a StartGame reached through StartMatch waits for
            // OnPayFeeFinished.
            this.paymentInProgress = true;
            // Invoke looks the method up by its name string, so renaming StartFeeEvent or
            // StartEvent silently breaks these calls.
            this.Invoke("StartFeeEvent", 1);
        } else {
            this.Invoke("StartEvent", 1);
        }
        this.menuHeader.FadeOutPanel(0.4f);
    }

    public override void OnMenuOpened() {
        base.OnMenuOpened();
        iTween.CanvasTo(this.panelFeePrizeInfo.panelFeeInfo.labelPrice.gameObject, 1, 0.2f);
        iTween.CanvasTo(this.panelFeePrizeInfo.panelPrizeInfo.labelPrice.gameObject, 1, 0.2f);
    }

    /// <summary>
    /// If the match is not ready yet, the spinner covers the wait and StartMatch's success path
    /// calls StartGame later. The IsOpen check keeps a finished payment from starting a game after
    /// the menu has closed.
    /// </summary>
    public void OnPayFeeFinished() {
        this.paymentInProgress = false;
        if (this.IsOpen) {
            if (!this.matchReady) {
                this.ShowSpinner("PREPARING...", -1);
            }
            this.StartGame();
        }
    }

    public void StartFeeEvent() {
        // The fee and prize panels both pay with this callback, but StartGame waits only on the
        // fee panel's coinMover.
        this.panelFeePrizeInfo.panelFeeInfo.Pay(GameEngineSingleton<GameProfile>.Instance.selectedEventConfiguration.Fee, this.menuHeader, this.OnPayFeeFinished, true, true, 2, 1);
        this.panelFeePrizeInfo.panelPrizeInfo.Pay(GameEngineSingleton<GameProfile>.Instance.selectedEventConfiguration.Prize, this.menuHeader, this.OnPayFeeFinished, false, false, 2, 1);
        // StartMatch runs at once, alongside the payment, so the match and the payment can finish
        // in either order.
        StartMatch();
    }

    public void StartEvent() {
        this.ShowSpinner("PREPARING...", -1);
        this.StartMatch();
    }

	public void StartMatch() {
        // No server start is requested for logged-out or multiplayer play, matching the panels
        // hidden on open.
        if (!GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn() || GameEngineSingleton<GameProfile>.Instance.selectedNumberOfPlayers > 1) {
            this.matchReady = true;
            this.StartGame();
        } else {
            // The last three callbacks take requiredCoins, requiredEnergy and an error. Each hides
            // the spinner and leaves this menu, and an event match lacking coins goes to
            // menuOnlineChallenges rather than back.
            GameEngineSingleton<PlayerAccount>.Instance.StartMatch(0, () =>
                {
                    this.matchReady = true;
                    this.StartGame();
                },
                (int requiredCoins) =>
                {
                    this.HideSpinner();
                    if (GameEngineSingleton<GameProfile>.Instance.selectedEventConfiguration != null) {
                        this.menuManager.ShowMenu(this.menuOnlineChallenges, null, null, null, null);
                    } else {
                        this.menuManager.BackMenu();
                    }
                },
                (int requiredEnergy) =>
                {
                    this.HideSpinner();
                    this.menuManager.BackMenu();
                },
                (GameEnginePlayerAccountErrorExecuteCloudScript error) =>
                {
                    this.HideSpinner();
                    this.menuHeader.FadeInPanel(1);
                    this.buttonPrev.gameObject.SetActive(true);
                    // Clears the pending after-game menu, restores the header and button, then
                    // goes to menuMain.
                    GameEngineSingleton<GameProfile>.Instance.returnToMenuAfterGame = null;
                    this.menuManager.ShowMenu(this.menuManager.menuMain, null, null, null, null);
                }
                );
        }
    }

    public void StartGame() {

        // For example, a fee event whose match is confirmed before the payment ends has matchReady
        // true but paymentInProgress true, so this returns. OnPayFeeFinished then clears the flag
        // and calls again.
        if (this.matchReady && !this.paymentInProgress && IsOpen) {
            if (this.panelFeePrizeInfo.panelFeeInfo.coinMover.IsActive()) {
                this.Invoke("StartGame", 0.2f);
            } else {
                // Cleared so a later call, such as from OnPayFeeFinished, cannot start the game a
                // second time.
                this.matchReady = false;
                this.ShowSpinner("LOADING...", -1);
                // The menu name given here is the one to return to after the match; the level name
                // is passed straight to menuManager.StartGame.
                GameEngineSingleton<GameProfile>.Instance.returnToMenuAfterGame = "MenuMatchResult";
                this.menuManager.StartGame(this, "Level_Stadium1", false);
            }

        }
    }

    public void OnBackClicked() {
        this.menuManager.BackMenu();
    }

    public void OnHomeClicked() {
        this.menuManager.ShowMenu(this.menuManager.menuGameMode, null, null, null, null);
    }
}
