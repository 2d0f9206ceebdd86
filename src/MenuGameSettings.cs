/*
 * Pre-match settings menu showing both selected teams, their dresses, the difficulty and
 * match-time options, and the price or the fee and prize, with settings read and written through
 * the GameProfile singleton. OnMenuOpening builds the UI and dress choices, and OnMenuOpen loads
 * the saved options for the mode and applies event or division overrides. OnMenuOpened checks the
 * login and subscribes to the relogin event that OnMenuClose drops. PanelOptions calls back into
 * UpdateOptions and ReloadEnergy. Next saves the options and dresses and moves on to match
 * preparation, unless the energy gate sends the player to the energy shop.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Menu directly after pressing a mode. Contains the buttons to modify the game, such as difficulty level and time of match.
/// </summary>
public class MenuGameSettings : Menu
{
    public Menu menuPrepareMatch;
    public MenuTeamEditor menuTeamEditor;

    public Image imageTeamLogoLeft;
    public Image imageTeamLogoRight;
    public Text labelTeamNameLeft;
    public Text labelTeamNameRight;

    public Button buttonNext;
    public Button buttonPrev;
    public Button buttonEdit;
    public Button buttonTeamManager;

    public GameObject teamDressPreviewLeft, teamDressPreviewRight;
    public GameEngineAnimatedCharacter animatedCharacterLeft, animatedCharacterRight;

    public ChangeDress changeDressLeft, changeDressRight;

    public PanelPriceInfo panelPriceInfo;
    public PanelFeePrizeInfo panelFeePrizeInfo;
    public PanelOptions panelOptions;

    public Text labelSmallHeader;

    public Text labelXP;

    /// <summary>
    /// False when the account needs a relogin; used on open and by the relogin handler.
    /// </summary>
    bool SanityCheck()
    {
        if (GameEngineSingleton<PlayerAccount>.Instance.IsReLoginRequired(false, false))
        {
            return false;
        }

        return true;
    }

    public override void OnMenuOpening()
    {
        base.OnMenuOpening();

        // The small header shows only for single-player tutorial matches, with a different message
        // for online and offline players.
        if (GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition.gameMode == GameMode.Tutorial &&
            GameEngineSingleton<GameProfile>.Instance.selectedNumberOfPlayers <= 1)
        {
            labelSmallHeader.gameObject.SetActive(true);

            labelSmallHeader.text = GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn()
                ? "PLAY ON PRO FOR MOST PRIZE MONEY"
                : "GO ONLINE TO EARN PRIZE MONEY";
        }
        else
        {
            labelSmallHeader.gameObject.SetActive(false);
        }

        // The team manager and edit buttons are for logged-in players only.
        if (!GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn())
        {
            buttonTeamManager.gameObject.SetActive(false);
        }
        else
        {
            buttonTeamManager.gameObject.SetActive(true);
        }

        buttonEdit.gameObject.SetActive(GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn());

        // XP shows only when logged in and at most one player is selected, matching the price
        // panel rule in UpdateOptions.
        labelXP.gameObject.SetActive(GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn() && !(GameEngineSingleton<GameProfile>.Instance.selectedNumberOfPlayers > 1));

        // Assigned rather than added, so reopening the menu replaces the handlers instead of
        // stacking them.
        panelOptions.onOptionsChanged = UpdateOptions;
        panelOptions.onReloadEnergy = ReloadEnergy;

        // Difficulty comes from the season of a selected division first, else from the selected
        // event, which also fixes the minutes; with neither, both options are free. OnMenuOpen
        // applies the same order to the stored settings.
        if (GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition != null)
        {
            panelOptions.LockDifficulty(GameEngineSingleton<SeasonManager>.Instance.getSeasonDifficulty(GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition));
        }
        else if (GameEngineSingleton<GameProfile>.Instance.selectedEventConfiguration != null)
        {
            panelOptions.LockDifficulty(GameEngineSingleton<GameProfile>.Instance.selectedEventConfiguration.Difficulty);
            panelOptions.LockMinutes(GameEngineSingleton<GameProfile>.Instance.selectedEventConfiguration.Minutes);
        }
        else
        { 
            panelOptions.UnlockDifficulty();
            panelOptions.UnlockMinutes();
        }

        teamDressPreviewLeft.gameObject.SetActive(true);
        teamDressPreviewRight.gameObject.SetActive(true);

        GameEngineSingleton<GameProfile>.Instance.selectedTeam1.SetTeamLogo(imageTeamLogoLeft
            .GetComponent<GameEngineSpriteResource>());
        GameEngineSingleton<GameProfile>.Instance.selectedTeam2.SetTeamLogo(imageTeamLogoRight
            .GetComponent<GameEngineSpriteResource>());

        labelTeamNameLeft.text = GameEngineSingleton<GameProfile>.Instance.selectedTeam1.nameTeam;
        labelTeamNameRight.text = GameEngineSingleton<GameProfile>.Instance.selectedTeam2.nameTeam;

        changeDressLeft.teamDefinition = GameEngineSingleton<GameProfile>.Instance.selectedTeam1;
        changeDressRight.teamDefinition = GameEngineSingleton<GameProfile>.Instance.selectedTeam2;

        // A team with no stored dress falls back to its first material, so materialDresses must
        // not be empty; the chosen dresses are stored back on the teams in OnNextClicked.
        if (GameEngineSingleton<GameProfile>.Instance.selectedTeam1.selectedMaterialTeam1 == null)
        {
            changeDressLeft.SetSelectedDress(GameEngineSingleton<GameProfile>.Instance.selectedTeam1.materialDresses[0]);
        }
        else
        {
            changeDressLeft.SetSelectedDress(GameEngineSingleton<GameProfile>.Instance.selectedTeam1.selectedMaterialTeam1);
        }

        if (GameEngineSingleton<GameProfile>.Instance.selectedTeam2.selectedMaterialTeam2 == null)
        {
            changeDressRight.SetSelectedDress(GameEngineSingleton<GameProfile>.Instance.selectedTeam2.materialDresses[0]);
        }
        else
        {
            changeDressRight.SetSelectedDress(GameEngineSingleton<GameProfile>.Instance.selectedTeam2.selectedMaterialTeam2);
        }

        // Restores full opacity on the fee and prize labels, which OnNextClicked tweens toward 0
        // for event matches.
        panelFeePrizeInfo.panelFeeInfo.labelPrice.GetComponent<CanvasGroup>().alpha = 1.0f;
        panelFeePrizeInfo.panelPrizeInfo.labelPrice.GetComponent<CanvasGroup>().alpha = 1.0f;
    }

    public override void OnMenuClose()
    {
        base.OnMenuClose();
        // Drops the subscription added in OnMenuOpened.
        GameEnginePlayerAccount<PlayerAccount>.onReLoginRequired -= OnReLoginRequired;
    }

    public override void OnMenuClosed()
    {
        base.OnMenuClosed();

        // Hides the dress previews that OnMenuOpening turns on.
        teamDressPreviewLeft.gameObject.SetActive(false);
        teamDressPreviewRight.gameObject.SetActive(false);
    }

    public override void OnMenuOpen()
    {
        base.OnMenuOpen();

        // Clears the results of any earlier match so the next one starts from empty results.
        GameEngineSingleton<GameProfile>.Instance.matchResults.Reset();

        // Saved options for the mode are loaded first so the division or event values below
        // overwrite them: only difficulty is overridden for a division, and both difficulty and
        // minutes for an event.
        GameEngineSingleton<GameProfile>.Instance.LoadGameOptionsForGameMode(GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition);

        if (GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition != null)
        {
            GameEngineSingleton<GameProfile>.Instance.gameSettingDifficultyLevel = GameEngineSingleton<SeasonManager>.Instance.getSeasonDifficulty(GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition);
        }
        else if (GameEngineSingleton<GameProfile>.Instance.selectedEventConfiguration != null)
        {
            GameEngineSingleton<GameProfile>.Instance.gameSettingDifficultyLevel = GameEngineSingleton<GameProfile>.Instance.selectedEventConfiguration.Difficulty;
            GameEngineSingleton<GameProfile>.Instance.gameSettingMatchTime = GameEngineSingleton<GameProfile>.Instance.selectedEventConfiguration.Minutes;
        }

        // Refreshes the option panel after the settings above are final.
        panelOptions.UpdateOptions();
        panelOptions.UpdateEnergy();

        // Puts the dresses chosen in OnMenuOpening on the animated preview characters.
        animatedCharacterLeft.meshRenderer.material = changeDressLeft.selectedDress;
        animatedCharacterRight.meshRenderer.material = changeDressRight.selectedDress;
    }

    public override void OnMenuOpened()
    {
        base.OnMenuOpened();

        // A required relogin calls Relogin, passing the main menu; the relogin handler is
        // subscribed either way.
        if (!SanityCheck())
        {
            GameEngineSingleton<PlayerAccount>.Instance.Relogin(menuManager, menuManager.menuMain);
        }

        GameEnginePlayerAccount<PlayerAccount>.onReLoginRequired += OnReLoginRequired;
    }

    public void UpdateOptions()
    {
        // Event matches show the fee and prize from the event configuration; other matches show a
        // computed price, visible only to logged-in single-player sessions.
        if (GameEngineSingleton<GameProfile>.Instance.selectedEventConfiguration != null)
        {
            panelPriceInfo.gameObject.SetActive(false);
            panelFeePrizeInfo.gameObject.SetActive(true);
            panelFeePrizeInfo.panelFeeInfo.SetPrice(GameEngineSingleton<GameProfile>.Instance.selectedEventConfiguration.Fee);
            panelFeePrizeInfo.panelPrizeInfo.SetPrice(GameEngineSingleton<GameProfile>.Instance.selectedEventConfiguration.Prize);
        }
        else
        {
            panelPriceInfo.gameObject.SetActive(true);
            panelFeePrizeInfo.gameObject.SetActive(false);
            panelPriceInfo.SetPrice(GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition,
                                    GameEngineSingleton<GameProfile>.Instance.selectedEventConfiguration,
                                    GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition,
                                    GameEngineSingleton<GameProfile>.Instance.selectedTeam1,
                                    GameEngineSingleton<GameProfile>.Instance.selectedTeam2,
                                    GameEngineSingleton<GameProfile>.Instance.gameSettingDifficultyLevel,
                                    false);

            panelPriceInfo.gameObject.SetActive(GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn() && !(GameEngineSingleton<GameProfile>.Instance.selectedNumberOfPlayers > 1));
        }

        // Builds text such as +120XP when GetXP returns 120 for the current mode, teams and
        // difficulty.
        labelXP.text = "+" + GameEngineSingleton<GameProfile>.Instance.GetXP(GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition,
                        GameEngineSingleton<GameProfile>.Instance.selectedEventConfiguration,
                        GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition,
                        GameEngineSingleton<GameProfile>.Instance.selectedTeam1,
                        GameEngineSingleton<GameProfile>.Instance.selectedTeam2,
                        GameEngineSingleton<GameProfile>.Instance.gameSettingDifficultyLevel) + "XP";
    }

    public void OnNextClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();

        // The energy gate applies only when the energy system is on and no maxExpireItem is set;
        // with zero or negative energy the player goes to the energy shop and nothing is saved.
        if (GameEngineSingleton<PlayerAccount>.Instance.UseEnergySystem() && panelOptions.maxExpireItem == null)
        {
            int energy = GameEngineSingleton<PlayerAccount>.Instance.userProfile.energy;

            if (energy <= 0)
            {
                ReloadEnergy();
                return;
            }
        }

        // Options and dress choices are saved before moving on, so OnMenuOpen loads them on later
        // visits.
        GameEngineSingleton<GameProfile>.Instance.SaveGameOptionsForGameMode(GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition);

        GameEngineSingleton<GameProfile>.Instance.selectedTeam1.selectedMaterialTeam1 = changeDressLeft.selectedDress;
        GameEngineSingleton<GameProfile>.Instance.selectedTeam2.selectedMaterialTeam2 = changeDressRight.selectedDress;

        if (GameEngineSingleton<GameProfile>.Instance.selectedEventConfiguration != null)
        {
            // Event matches fade the fee and prize labels out; OnMenuOpening restores them on the
            // next visit.
            iTween.CanvasTo(panelFeePrizeInfo.panelFeeInfo.labelPrice.gameObject, 0, 0.2f);

            iTween.CanvasTo(panelFeePrizeInfo.panelPrizeInfo.labelPrice.gameObject, 0, 0.2f);
        }

        menuManager.ShowMenu(menuPrepareMatch);
    }

    public void OnBackClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();

        // Back and Home both save the current options, so changes survive leaving without starting
        // a match.
        GameEngineSingleton<GameProfile>.Instance.SaveGameOptionsForGameMode(GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition);

        menuManager.BackMenu();
    }

    public void OnHomeClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();

        GameEngineSingleton<GameProfile>.Instance.SaveGameOptionsForGameMode(GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition);

        menuManager.ShowMenu(menuManager.menuGameMode);
    }

    public void OnEditClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();

        // Edits the left team; the tab is chosen only after the editor is shown.
        menuTeamEditor.Select(GameEngineSingleton<GameProfile>.Instance.selectedTeam1);
        menuManager.ShowMenu(menuTeamEditor);
        menuTeamEditor.ShowTab(MenuTeamEditor.Tab.ChangePlayers);
    }

    public void OnReLoginRequired()
    {
        // Only acts while this menu is open and current; a failed sanity check returns to the main
        // menu.
        if (IsOpen && menuManager.CurrentMenu == this)
        {
            if (!SanityCheck())
            {
                menuManager.ShowMenu(menuManager.menuMain, true, -1f);
            }
        }
    }

    /// <summary>
    /// Opens the items menu filtered to the Energy category and sets its doMenuBackAfterCollect
    /// flag.
    /// </summary>
    public void ReloadEnergy()
    {
        GameEngineMenuManager.menuManager.ShowMenu(GameEngineMenuManager.menuManager.menuItems);
        GameEngineMenuManager.menuManager.menuItems.OnlyShowCategoryFor("Energy", string.Empty);
        GameEngineMenuManager.menuManager.menuItems.doMenuBackAfterCollect = true;
    }
}
