/*
 * Lets the player pick a league and a home team for online play, shows a preview of the team's
 * dress, and then fills GameProfile before opening the online match menu. The last chosen
 * division, and the team chosen within each division, are saved in plist storage and restored when
 * the menu opens. Choosing a league or team passes through SelectLeague and SelectTeam, which
 * update the selection fields, the dress preview and the Next button, and then BuildNavigationHome
 * rewires controller navigation. While the menu is open it subscribes to the re-login event and
 * goes back to the main menu when the account needs logging in again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MenuOnlineTeamSelect : Menu, IGameEngineSnapScrollViewSelection {
    public Dialog prefabDialog;
    public Menu menuGameModeSelect;
    public Menu menuGameSettings;
    public PanelTeamLeagueSelect panelTeamLeagueSelectLeagueHome;
    public PanelTeamLeagueSelectLeagueNode selectedLeagueHome;
    public PanelTeamLeagueSelectTeamNode selectedTeamHome;
    public Button buttonNext;
    public Button buttonPrev;
    public Button buttonTeamManager;
    public PanelPriceInfo panelPriceInfo;
    public Text labelXP;
    public Text labelSmallHeader;
    public GameObject teamDressPreview;
    public GameEngineAnimatedCharacter animatedCharacter;
    public ChangeDress changeDress;
    public MenuOnlineMatch menuOnlineMatch;
    public GameModeDefinition gameModeDefinitionOnline;

    /// <summary>
    /// Returns false only when the account reports that a re-login is required.
    /// </summary>
    bool SanityCheck() {
        if (GameEngineSingleton<PlayerAccount>.Instance.IsReLoginRequired()) {
            return false;
        }

        return true;
    }

    /// <summary>
    /// The scroll view's selection interface is set before the nodes are built so it can ask this
    /// menu for the selected index. BuildLeagueNodes must run before navigation is built, because
    /// BuildNavigationHome reads selectedTeamHome.
    /// </summary>
    public override void OnMenuOpening() {
        base.OnMenuOpening();

        panelTeamLeagueSelectLeagueHome.panelLeagueSelect.scrollView.selectionInterface = this;

        BuildLeagueNodes();
        VerifySelection();
        BuildNavigationHome();
        UpdateHeaderText();

        // The team manager button shows only for logged-in users.
        if (!GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn()) {
            buttonTeamManager.gameObject.SetActive(false);
        }
        else {
            buttonTeamManager.gameObject.SetActive(true);
        }

        teamDressPreview.gameObject.SetActive(true);
    }

    public void UpdateHeaderText() {
    }

    public override void OnMenuClosed() {
        base.OnMenuClosed();
        teamDressPreview.gameObject.SetActive(false);
    }

    public override void OnMenuOpened() {
        base.OnMenuOpened();

        // This could happen if user logout/login while leagues are opening.
        if (!SanityCheck()) {
            GameEngineSingleton<PlayerAccount>.Instance.Relogin(menuManager, menuManager.menuMain);
        }

        // Subscribed here and removed in OnMenuClose, so each open of the menu adds the handler
        // once and each close removes it.
        GameEnginePlayerAccount<PlayerAccount>.onReLoginRequired += OnReLoginRequired;
    }

    public override void OnMenuClose() {
        base.OnMenuClose();
        GameEnginePlayerAccount<PlayerAccount>.onReLoginRequired -= OnReLoginRequired;
    }

    /// <summary>
    /// Restores the saved division and falls back to the first league node when the saved ID
    /// matches no node, for example on first use.
    /// </summary>
    void BuildLeagueNodes() {
        List<DivisionDefinition> divisionDefinitions = GameEngineSingleton<GameProfile>.Instance.GetQuickGameDefinitions();
        panelTeamLeagueSelectLeagueHome.panelLeagueSelect.SetLeagues(divisionDefinitions);
        panelTeamLeagueSelectLeagueHome.panelLeagueSelect.onLeagueSelected = OnLeagueSelectedHome;
        panelTeamLeagueSelectLeagueHome.panelTeamSelect.onTeamSelected = OnTeamSelectedHome;
        panelTeamLeagueSelectLeagueHome.panelTeamSelect.onTeamUnlocked = OnTeamUnlockedHome;

        DivisionDefinition divisionDefinition = GameEngineSingleton<GameProfile>.Instance.GetDivisionByID(GameEngineSingleton<GameEngineStorage>.Instance.plist.getString("Online_HomeDivision"));
        selectedLeagueHome = panelTeamLeagueSelectLeagueHome.panelLeagueSelect.GetLeagueNode(divisionDefinition);
        if (selectedLeagueHome == null) {
            selectedLeagueHome = panelTeamLeagueSelectLeagueHome.panelLeagueSelect.GetFirstLeagueNode();
        }

        SelectLeague(panelTeamLeagueSelectLeagueHome, selectedLeagueHome);
        panelTeamLeagueSelectLeagueHome.panelLeagueSelect.scrollView.EnsureFirstVisible(selectedLeagueHome.transform, false);
    }

    public void OnLeagueSelectedHome(PanelTeamLeagueSelectLeagueNode leagueNode) {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        // The division's seasonID is saved at once, so the next opening of the menu restores this
        // league.
        GameEngineSingleton<GameEngineStorage>.Instance.plist.setString("Online_HomeDivision", leagueNode.divisionDefinition.seasonID);
        GameEngineSingleton<GameEngineStorage>.Instance.Save();

        SelectLeague(panelTeamLeagueSelectLeagueHome, leagueNode);
        BuildNavigationHome();
    }

    /// <summary>
    /// The team save key is built per division, for example seasonID "S1" gives
    /// "Online_HomeDivisionS1_Team", so each league remembers its own team. For any panel other
    /// than the home panel the key stays null.
    /// </summary>
    public void SelectLeague(PanelTeamLeagueSelect league, PanelTeamLeagueSelectLeagueNode leagueNode) {
        string saveKey = null;
        if (league == panelTeamLeagueSelectLeagueHome) {
            selectedLeagueHome = leagueNode;
            saveKey = "Online_HomeDivision" + selectedLeagueHome.divisionDefinition.seasonID + "_Team";
        }

        league.panelLeagueSelect.SelectLeague(leagueNode);

        TeamDefinition teamDefinition = GameEngineSingleton<TeamManager>.Instance.GetTeamByUniqueId(GameEngineSingleton<GameEngineStorage>.Instance.plist.getString(saveKey));
        league.panelTeamSelect.SetTeams(leagueNode.divisionDefinition.TeamsSortedName, this);
        PanelTeamLeagueSelectTeamNode teamNode = league.panelTeamSelect.GetTeamNode(teamDefinition);
        // When no saved team matches, the home league takes its first team; any other league also
        // takes its first team, but moves to index 1 when that team is the home team.
        if (teamNode == null) {
            if (leagueNode == selectedLeagueHome) {
                teamNode = league.panelTeamSelect.GetFirstTeamNode();
            }
            else {
                teamNode = league.panelTeamSelect.GetFirstTeamNode();
                // Ensure players are not playing the team against itself
                if (teamNode.teamDefinition == selectedTeamHome.teamDefinition) {
                    teamNode = league.panelTeamSelect.GetTeamNode(1);
                }
            }
        }

        // SelectTeam runs before the panel highlights the node, so selectedTeamHome and the dress
        // preview are already updated.
        SelectTeam(league, teamNode);
        league.panelTeamSelect.SelectTeam(teamNode);
    }

    /// <summary>
    /// Picking the team already selected returns early, so nothing is saved again and the dress
    /// textures are not reloaded.
    /// </summary>
    public void OnTeamSelectedHome(PanelTeamLeagueSelectTeamNode teamNode) {
        if (teamNode == selectedTeamHome) {
            return;
        }

        GameEngineSingleton<GameEngineStorage>.Instance.plist.setString("Online_HomeDivision" + selectedLeagueHome.divisionDefinition.seasonID + "_Team", teamNode.teamDefinition.uniqueID);
        GameEngineSingleton<GameEngineStorage>.Instance.Save();

        SelectTeam(panelTeamLeagueSelectLeagueHome, teamNode);
        BuildNavigationHome();
    }

    /// <summary>
    /// When the selected team shows its unlock panel, its video and pass buttons are placed in the
    /// controller navigation between the league and team scroll views. Otherwise the two scroll
    /// views are linked to each other directly.
    /// </summary>
    void BuildNavigationHome() {
        if (selectedTeamHome.panelUnlock.activeSelf) {
            panelTeamLeagueSelectLeagueHome.panelLeagueSelect.scrollView.GetComponent<GameEngineFocusable>().SetNavigationDown(selectedTeamHome.buttonVideo.GetComponent<Selectable>());
            panelTeamLeagueSelectLeagueHome.panelTeamSelect.scrollView.GetComponent<GameEngineFocusable>().SetNavigationUp(selectedTeamHome.buttonVideo.GetComponent<Selectable>());

            selectedTeamHome.buttonVideo.GetComponent<GameEngineFocusable>().SetNavigationUp(panelTeamLeagueSelectLeagueHome.panelLeagueSelect.GetComponent<Selectable>());
            selectedTeamHome.buttonVideo.GetComponent<GameEngineFocusable>().SetNavigationDown(panelTeamLeagueSelectLeagueHome.panelTeamSelect.GetComponent<Selectable>());
            selectedTeamHome.buttonVideo.GetComponent<GameEngineFocusable>().SetNavigationLeft(panelTeamLeagueSelectLeagueHome.panelTeamSelect.GetComponent<Selectable>());
            selectedTeamHome.buttonVideo.GetComponent<GameEngineFocusable>().SetNavigationRight(selectedTeamHome.buttonPass.GetComponent<Selectable>());

            selectedTeamHome.buttonPass.GetComponent<GameEngineFocusable>().SetNavigationUp(panelTeamLeagueSelectLeagueHome.panelLeagueSelect.GetComponent<Selectable>());
            selectedTeamHome.buttonPass.GetComponent<GameEngineFocusable>().SetNavigationDown(panelTeamLeagueSelectLeagueHome.panelTeamSelect.GetComponent<Selectable>());
            selectedTeamHome.buttonPass.GetComponent<GameEngineFocusable>().SetNavigationLeft(selectedTeamHome.buttonVideo.GetComponent<Selectable>());
            selectedTeamHome.buttonPass.GetComponent<GameEngineFocusable>().SetNavigationRight(panelTeamLeagueSelectLeagueHome.panelTeamSelect.GetComponent<Selectable>());
        }
        else {
            panelTeamLeagueSelectLeagueHome.panelLeagueSelect.scrollView.GetComponent<GameEngineFocusable>().SetNavigationDown(panelTeamLeagueSelectLeagueHome.panelTeamSelect.GetComponent<Selectable>());
            panelTeamLeagueSelectLeagueHome.panelTeamSelect.scrollView.GetComponent<GameEngineFocusable>().SetNavigationUp(panelTeamLeagueSelectLeagueHome.panelLeagueSelect.GetComponent<Selectable>());
        }
    }

    /// <summary>
    /// Only the home panel updates selectedTeamHome. The preview then loads that team's dress
    /// textures and resets to dress 0.
    /// </summary>
    public void SelectTeam(PanelTeamLeagueSelect league, PanelTeamLeagueSelectTeamNode teamNode) {
        if (league == panelTeamLeagueSelectLeagueHome) {
            selectedTeamHome = teamNode;
        }

        // Unity's object test is false both for null and for a destroyed node, so the preview is
        // skipped in either case.
        if (selectedTeamHome) {
            selectedTeamHome.teamDefinition.LoadDressTextures();
            changeDress.teamDefinition = selectedTeamHome.teamDefinition;
            changeDress.SetSelectedDress(changeDress.teamDefinition.materialDresses[0]);
        }

        VerifySelection();
    }

    public void OnTeamUnlockedHome(TeamDefinition teamDefinition) {
        VerifySelection();
        BuildNavigationHome();
    }

    /// <summary>
    /// Next stays disabled until both a league and a team are chosen and the team is not locked.
    /// </summary>
    void VerifySelection() {
        if (selectedLeagueHome == null || selectedTeamHome == null) {
            buttonNext.interactable = false;
        }
        else {
            if (GameEngineSingleton<TeamManager>.Instance.IsTeamLocked(selectedTeamHome.teamDefinition)) {
                buttonNext.interactable = false;
            }
            else {
                buttonNext.interactable = true;
            }
        }
    }

    /// <summary>
    /// Team 2 is left null for the match menu to fill in later, and the team's selected dress is
    /// taken from the preview.
    /// </summary>
    public void OnNextClicked() {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        GameEngineSingleton<GameProfile>.Instance.selectedTeam1 = selectedTeamHome.teamDefinition;
        GameEngineSingleton<GameProfile>.Instance.selectedTeam2 = null;
        GameEngineSingleton<GameProfile>.Instance.homeMatch = true;
        GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition = gameModeDefinitionOnline;
        GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition = null;
        GameEngineSingleton<GameProfile>.Instance.selectedEventConfiguration = null;
        GameEngineSingleton<GameProfile>.Instance.selectedTeam1.selectedMaterialTeam1 = changeDress.selectedDress;
        menuManager.ShowMenu(menuOnlineMatch);
    }

    public void OnPrevClicked() {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        menuManager.ShowMenu(menuGameModeSelect);
    }

    public void OnHomeClicked() {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        menuManager.ShowMenu(menuManager.menuGameMode);
    }

    /// <summary>
    /// Gives the position of the node whose division matches the selected league, counting the
    /// scroll content's children in order. It returns -1 for any other scroll view or when no node
    /// matches.
    /// </summary>
    public int GameEngineSnapScrollViewGetSelectedIndex(GameEngineSnapScrollView snapScrollView) {
        if (snapScrollView == panelTeamLeagueSelectLeagueHome.panelLeagueSelect.scrollView) {
            int i = 0;
            foreach (Transform node in panelTeamLeagueSelectLeagueHome.panelLeagueSelect.scrollView.content) {
                if (node.GetComponent<PanelTeamLeagueSelectLeagueNode>().divisionDefinition == selectedLeagueHome.divisionDefinition) {
                    return i;
                }

                ++i;
            }
        }

        return -1;
    }

    /// <summary>
    /// The division and team are chosen in the editor before it is shown, and the players tab is
    /// opened after that.
    /// </summary>
    public void OnTeamManagerClicked() {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        menuManager.menuTeamEditor.SelectDivisionAndTeam(selectedLeagueHome.divisionDefinition, selectedTeamHome.teamDefinition);
        menuManager.ShowMenu(menuManager.menuTeamEditor);
        menuManager.menuTeamEditor.ShowTab(MenuTeamEditor.Tab.ChangePlayers);
    }

    /// <summary>
    /// Acts only when this menu is open and is the current menu; a failed check sends the user to
    /// the main menu.
    /// </summary>
    public void OnReLoginRequired() {
        if (IsOpen && menuManager.CurrentMenu == this) {
            // This could happen if user logout/login while this menu is open.
            if (!SanityCheck()) {
                menuManager.ShowMenu(menuManager.menuMain, true);
            }
        }
    }
}
