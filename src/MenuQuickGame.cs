/*
 * Runs the quick-game screen, where a home side and an away side each pick a division and then a
 * team from paired league and team panels. On opening it wires the panel callbacks and restores
 * the last picks from the storage plist. It falls back to the first entries when nothing stored
 * matches, then rebuilds controller navigation. The four selected* fields hold the shared state:
 * SelectLeague feeds SelectTeam, which refreshes price and XP, and VerifySelection enables Next
 * only when the selection is complete and unlocked. A re-login handler is subscribed in
 * OnMenuOpened and must be removed in OnMenuClose so it never outlives the open menu.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MenuQuickGame : Menu, IGameEngineSnapScrollViewSelection
{
    public Dialog       prefabDialog;

    public Menu         menuGameModeSelect;
    public Menu         menuGameSettings;

    public PanelTeamLeagueSelect panelTeamLeagueSelectLeagueHome;
    public PanelTeamLeagueSelect panelTeamLeagueSelectLeagueAway;
    public PanelTeamLeagueSelectLeagueNode selectedLeagueHome;
    public PanelTeamLeagueSelectLeagueNode selectedLeagueAway;
    public PanelTeamLeagueSelectTeamNode selectedTeamHome;
    public PanelTeamLeagueSelectTeamNode selectedTeamAway;

    public Button       buttonNext;
    public Button       buttonPrev;
    public Button       buttonTeamManager;

    public PanelPriceInfo panelPriceInfo;

    public Text         labelXP;
    public Text         labelSmallHeader;

    public Button       button2Players;
    public Image        image2Players;
    public Image        image1Player;

    /// <summary>
    /// Returns false when the account reports that a re-login is required, and true otherwise.
    /// </summary>
    private bool SanityCheck()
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

        // Results from any earlier match are cleared each time the screen opens.
        GameEngineSingleton<GameProfile>.Instance.matchResults.Reset();

        // Both league scroll views ask this menu which node is selected, through
        // GameEngineSnapScrollViewGetSelectedIndex.
        panelTeamLeagueSelectLeagueHome.panelLeagueSelect.scrollView.selectionInterface = this;
        panelTeamLeagueSelectLeagueAway.panelLeagueSelect.scrollView.selectionInterface = this;

        Update2Players();

        // BuildLeagueNodes must run before the navigation builders, because they dereference
        // selectedTeamHome and selectedTeamAway without a null check.
        BuildLeagueNodes();
        VerifySelection();

        BuildNavigationHome();
        BuildNavigationAway();

        UpdateHeaderText();

        // The team manager button is shown only to a logged-in user.
        if (!GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn())
        {
            buttonTeamManager.gameObject.SetActive(false);
        }
        else
        {
            buttonTeamManager.gameObject.SetActive(true);
        }
    }

    public void UpdateHeaderText()
    {
        // In two-player mode the header explains the two-controller match. Otherwise the text
        // depends on whether the user is logged in and can earn prize money.
        if (GameEngineSingleton<GameProfile>.Instance.selectedNumberOfPlayers == 2)
        {
            labelSmallHeader.text = "PLAY AGAINST EACH OTHER USING TWO CONTROLLERS";
        }
        else
        {
            labelSmallHeader.text = GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn() ? "THE BETTER YOUR OPPONENT THE MORE PRIZE MONEY" : "GO ONLINE TO EARN PRIZE MONEY";
        }
    }

    public override void OnMenuOpened()
    {
        base.OnMenuOpened();

        // If a re-login is needed on arrival, it starts at once, with the main menu passed along
        // with the menu manager.
        if (!SanityCheck())
        {
            GameEngineSingleton<PlayerAccount>.Instance.Relogin(menuManager, menuManager.menuMain);
        }

        // Subscribed here and removed in OnMenuClose, so the handler is attached only while the
        // menu is open.
        GameEnginePlayerAccount<PlayerAccount>.onReLoginRequired += OnReLoginRequired;
    }

    public override void OnMenuClose()
    {
        base.OnMenuClose();

        GameEnginePlayerAccount<PlayerAccount>.onReLoginRequired -= OnReLoginRequired;
    }

    private void BuildLeagueNodes()
    {
        List<DivisionDefinition> divisions = GameEngineSingleton<GameProfile>.Instance.GetQuickGameDefinitions();
        // Both panels receive the same division list, so the home and away sides offer identical
        // choices.
        panelTeamLeagueSelectLeagueHome.panelLeagueSelect.SetLeagues(divisions);
        panelTeamLeagueSelectLeagueAway.panelLeagueSelect.SetLeagues(divisions);

        panelTeamLeagueSelectLeagueHome.panelLeagueSelect.onLeagueSelected = OnLeagueSelectedHome;
        panelTeamLeagueSelectLeagueAway.panelLeagueSelect.onLeagueSelected = OnLeagueSelectedAway;

        panelTeamLeagueSelectLeagueHome.panelTeamSelect.onTeamSelected = OnTeamSelectedHome;
        panelTeamLeagueSelectLeagueAway.panelTeamSelect.onTeamSelected = OnTeamSelectedAway;

        panelTeamLeagueSelectLeagueHome.panelTeamSelect.onTeamUnlocked = OnTeamUnlockedHome;
        panelTeamLeagueSelectLeagueAway.panelTeamSelect.onTeamUnlocked = OnTeamUnlockedAway;

        // The stored division IDs are read with a null default. An unknown or missing ID leads to
        // a null node, which the fallback below replaces with the first league.
        DivisionDefinition homeDivision = GameEngineSingleton<GameProfile>.Instance.GetDivisionByID(GameEngineSingleton<GameEngineStorage>.Instance.plist.getString("QuickGame_HomeDivision", null));
        DivisionDefinition awayDivision = GameEngineSingleton<GameProfile>.Instance.GetDivisionByID(GameEngineSingleton<GameEngineStorage>.Instance.plist.getString("QuickGame_AwayDivision", null));

        selectedLeagueHome = panelTeamLeagueSelectLeagueHome.panelLeagueSelect.GetLeagueNode(homeDivision);
        selectedLeagueAway = panelTeamLeagueSelectLeagueAway.panelLeagueSelect.GetLeagueNode(awayDivision);

        // fall back on first division if nothing is selected
        if (selectedLeagueHome == null)
        {
            selectedLeagueHome = panelTeamLeagueSelectLeagueHome.panelLeagueSelect.GetFirstLeagueNode();
        }
        if (selectedLeagueAway == null)
        {
            selectedLeagueAway = panelTeamLeagueSelectLeagueAway.panelLeagueSelect.GetFirstLeagueNode();
        }

        // Home must be selected before away, because the away fallback in SelectLeague compares
        // against selectedTeamHome.teamDefinition.
        SelectLeague(panelTeamLeagueSelectLeagueHome, selectedLeagueHome);
        SelectLeague(panelTeamLeagueSelectLeagueAway, selectedLeagueAway);

        // This scrolls each restored league node into view so the saved choice is visible on open.
        panelTeamLeagueSelectLeagueHome.panelLeagueSelect.scrollView.EnsureFirstVisible(selectedLeagueHome.transform, false);
        panelTeamLeagueSelectLeagueAway.panelLeagueSelect.scrollView.EnsureFirstVisible(selectedLeagueAway.transform, false);
    }

    public void Update2Players()
    {
        button2Players.gameObject.SetActive(true);

        // Two-player mode hides the price panel and the XP label. One-player mode shows the price
        // panel and turns on XP only for a logged-in user.
        if (GameEngineSingleton<GameProfile>.Instance.selectedNumberOfPlayers == 2)
        {
            image2Players.gameObject.SetActive(true);
            image1Player.gameObject.SetActive(false);

            panelPriceInfo.gameObject.SetActive(false);
            labelXP.gameObject.SetActive(false);

            UpdateHeaderText();
        }
        else
        {
            image2Players.gameObject.SetActive(false);
            image1Player.gameObject.SetActive(true);

            panelPriceInfo.gameObject.SetActive(true);
            if (GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn())
            {
                labelXP.gameObject.SetActive(true);
            }

            UpdateHeaderText();
        }
    }

    public void OnLeagueSelectedHome(PanelTeamLeagueSelectLeagueNode leagueNode)
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();

        // The season ID is persisted and saved at once, so the choice survives a restart;
        // BuildLeagueNodes reads it back on the next open.
        GameEngineSingleton<GameEngineStorage>.Instance.plist.setString("QuickGame_HomeDivision", leagueNode.divisionDefinition.seasonID);
        GameEngineSingleton<GameEngineStorage>.Instance.Save();

        SelectLeague(panelTeamLeagueSelectLeagueHome, leagueNode);
        // Navigation is rebuilt because SelectLeague changes the selected team, and the unlock
        // buttons may appear or disappear with it.
        BuildNavigationHome();
    }


    public void OnLeagueSelectedAway(PanelTeamLeagueSelectLeagueNode leagueNode)
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();

        GameEngineSingleton<GameEngineStorage>.Instance.plist.setString("QuickGame_AwayDivision", leagueNode.divisionDefinition.seasonID);
        GameEngineSingleton<GameEngineStorage>.Instance.Save();

        SelectLeague(panelTeamLeagueSelectLeagueAway, leagueNode);
        BuildNavigationAway();
    }

    public void SelectLeague(PanelTeamLeagueSelect league, PanelTeamLeagueSelectLeagueNode leagueNode)
    {
        string selectionKey = null;
        if (league == panelTeamLeagueSelectLeagueHome)
        {
            selectedLeagueHome = leagueNode;
            // Each side remembers one team per division. For example, seasonID "S1" on the home
            // side gives the key "QuickGame_HomeDivisionS1_Team".
            selectionKey = "QuickGame_HomeDivision" + selectedLeagueHome.divisionDefinition.seasonID + "_Team";
        }
        else
        {
            selectedLeagueAway = leagueNode;
            selectionKey = "QuickGame_AwayDivision" + selectedLeagueAway.divisionDefinition.seasonID + "_Team";
        }

        league.panelLeagueSelect.SelectLeague(leagueNode);

        TeamDefinition teamDefinition = GameEngineSingleton<TeamManager>.Instance.GetTeamByUniqueId(GameEngineSingleton<GameEngineStorage>.Instance.plist.getString(selectionKey, null));

        league.panelTeamSelect.SetTeams(leagueNode.divisionDefinition.TeamsSortedName, this);

        // A stored team that is missing, or not in this league, yields a null node and falls
        // through to the default choice.
        PanelTeamLeagueSelectTeamNode teamNode = league.panelTeamSelect.GetTeamNode(teamDefinition);
        if (teamNode == null)
        {
            // The home side simply takes the first team. The away side takes the first team too,
            // unless it is the home team, in which case it moves to the second node so the default
            // pairing is not a team against itself.
            if (leagueNode == selectedLeagueHome)
            {
                teamNode = league.panelTeamSelect.GetFirstTeamNode();
            }
            else
            {
                teamNode = league.panelTeamSelect.GetFirstTeamNode();
                if (teamNode.teamDefinition == selectedTeamHome.teamDefinition)
                {
                    teamNode = league.panelTeamSelect.GetTeamNode(1);
                }
            }
        }

        // SelectTeam updates the selection fields, price and Next state, and then the panel
        // highlights the node.
        SelectTeam(league, teamNode);
        league.panelTeamSelect.SelectTeam(teamNode);
    }

    public void OnTeamSelectedHome(PanelTeamLeagueSelectTeamNode teamNode)
    {
        // Re-selecting the current node returns early, which skips a redundant save and navigation
        // rebuild.
        if (teamNode == selectedTeamHome)
        {
            return;
        }

        // The team's uniqueID is stored under the same per-division key that SelectLeague reads.
        GameEngineSingleton<GameEngineStorage>.Instance.plist.setString("QuickGame_HomeDivision" + selectedLeagueHome.divisionDefinition.seasonID + "_Team", teamNode.teamDefinition.uniqueID);
        GameEngineSingleton<GameEngineStorage>.Instance.Save();

        SelectTeam(panelTeamLeagueSelectLeagueHome, teamNode);
        BuildNavigationHome();
    }

    private void BuildNavigationHome()
    {
        // When the selected team shows its unlock panel with the video button, controller focus is
        // routed through the video and pass buttons. The order is league scroll down to video,
        // right to pass, then down to the team list, and pass right moves over to the away team
        // panel. Otherwise the league and team panels simply link to each other.
        if (selectedTeamHome.panelUnlock.activeSelf && selectedTeamHome.buttonVideo.gameObject.activeSelf)
        {
            panelTeamLeagueSelectLeagueHome.panelLeagueSelect.scrollView.GetComponent<GameEngineFocusable>().SetNavigationDown(selectedTeamHome.buttonVideo.GetComponent<Selectable>());
            panelTeamLeagueSelectLeagueHome.panelTeamSelect.scrollView.GetComponent<GameEngineFocusable>().SetNavigationUp(selectedTeamHome.buttonVideo.GetComponent<Selectable>());

            selectedTeamHome.buttonVideo.GetComponent<GameEngineFocusable>().SetNavigationDown(panelTeamLeagueSelectLeagueHome.panelTeamSelect.GetComponent<Selectable>());
            selectedTeamHome.buttonPass.GetComponent<GameEngineFocusable>().SetNavigationDown(panelTeamLeagueSelectLeagueHome.panelTeamSelect.GetComponent<Selectable>());

            selectedTeamHome.buttonVideo.GetComponent<GameEngineFocusable>().SetNavigationLeft(panelTeamLeagueSelectLeagueHome.panelTeamSelect.GetComponent<Selectable>());
            selectedTeamHome.buttonVideo.GetComponent<GameEngineFocusable>().SetNavigationRight(selectedTeamHome.buttonPass.GetComponent<Selectable>());

            selectedTeamHome.buttonPass.GetComponent<GameEngineFocusable>().SetNavigationLeft(selectedTeamHome.buttonVideo.GetComponent<Selectable>());
            selectedTeamHome.buttonPass.GetComponent<GameEngineFocusable>().SetNavigationRight(panelTeamLeagueSelectLeagueAway.panelTeamSelect.GetComponent<Selectable>());
        }
        else
        {
            panelTeamLeagueSelectLeagueHome.panelLeagueSelect.scrollView.GetComponent<GameEngineFocusable>().SetNavigationDown(panelTeamLeagueSelectLeagueHome.panelTeamSelect.GetComponent<Selectable>());
            panelTeamLeagueSelectLeagueHome.panelTeamSelect.scrollView.GetComponent<GameEngineFocusable>().SetNavigationUp(panelTeamLeagueSelectLeagueHome.panelLeagueSelect.GetComponent<Selectable>());
        }
    }

    public void OnTeamSelectedAway(PanelTeamLeagueSelectTeamNode teamNode)
    {
        if (teamNode == selectedTeamAway)
        {
            return;
        }

        GameEngineSingleton<GameEngineStorage>.Instance.plist.setString("QuickGame_AwayDivision" + selectedLeagueAway.divisionDefinition.seasonID + "_Team", teamNode.teamDefinition.uniqueID);
        GameEngineSingleton<GameEngineStorage>.Instance.Save();

        SelectTeam(panelTeamLeagueSelectLeagueAway, teamNode);
        BuildNavigationAway();
    }

    private void BuildNavigationAway()
    {
        // This mirrors BuildNavigationHome for the away side. Here the video button's left leads
        // to the home team panel, and the pass button's right returns to the away team panel.
        if (selectedTeamAway.panelUnlock.activeSelf && selectedTeamAway.buttonVideo.gameObject.activeSelf)
        {
            panelTeamLeagueSelectLeagueAway.panelLeagueSelect.scrollView.GetComponent<GameEngineFocusable>().SetNavigationDown(selectedTeamAway.buttonVideo.GetComponent<Selectable>());
            panelTeamLeagueSelectLeagueAway.panelTeamSelect.scrollView.GetComponent<GameEngineFocusable>().SetNavigationUp(selectedTeamAway.buttonVideo.GetComponent<Selectable>());

            selectedTeamAway.buttonVideo.GetComponent<GameEngineFocusable>().SetNavigationDown(panelTeamLeagueSelectLeagueAway.panelTeamSelect.GetComponent<Selectable>());
            selectedTeamAway.buttonPass.GetComponent<GameEngineFocusable>().SetNavigationDown(panelTeamLeagueSelectLeagueAway.panelTeamSelect.GetComponent<Selectable>());

            selectedTeamAway.buttonVideo.GetComponent<GameEngineFocusable>().SetNavigationLeft(panelTeamLeagueSelectLeagueHome.panelTeamSelect.GetComponent<Selectable>());
            selectedTeamAway.buttonVideo.GetComponent<GameEngineFocusable>().SetNavigationRight(selectedTeamAway.buttonPass.GetComponent<Selectable>());

            selectedTeamAway.buttonPass.GetComponent<GameEngineFocusable>().SetNavigationLeft(selectedTeamAway.buttonVideo.GetComponent<Selectable>());
            selectedTeamAway.buttonPass.GetComponent<GameEngineFocusable>().SetNavigationRight(panelTeamLeagueSelectLeagueAway.panelTeamSelect.GetComponent<Selectable>());
        }
        else
        {
            panelTeamLeagueSelectLeagueAway.panelLeagueSelect.scrollView.GetComponent<GameEngineFocusable>().SetNavigationDown(panelTeamLeagueSelectLeagueAway.panelTeamSelect.GetComponent<Selectable>());
            panelTeamLeagueSelectLeagueAway.panelTeamSelect.scrollView.GetComponent<GameEngineFocusable>().SetNavigationUp(panelTeamLeagueSelectLeagueAway.panelLeagueSelect.GetComponent<Selectable>());
        }
    }

    public void OnTeamUnlockedHome(TeamDefinition teamDefinition)
    {
        // Both panels list the same teams, so an unlock on one side refreshes that team's node on
        // the other side. The Next state and both navigation layouts are rebuilt because the lock
        // and unlock panels may have changed.
        panelTeamLeagueSelectLeagueAway.panelTeamSelect.UpdateTeam(teamDefinition);
        VerifySelection();
        BuildNavigationHome();
        BuildNavigationAway();
    }

    public void OnTeamUnlockedAway(TeamDefinition teamDefinition)
    {
        // This mirrors OnTeamUnlockedHome: an away-side unlock is reflected in the home panel.
        panelTeamLeagueSelectLeagueHome.panelTeamSelect.UpdateTeam(teamDefinition);
        VerifySelection();
        BuildNavigationHome();
        BuildNavigationAway();
    }

    public void SelectTeam(PanelTeamLeagueSelect league, PanelTeamLeagueSelectTeamNode teamNode)
    {
        if (league == panelTeamLeagueSelectLeagueHome)
        {
            selectedTeamHome = teamNode;
        }
        else
        {
            selectedTeamAway = teamNode;
        }

        // Price and XP are computed only once both sides have a node. Without a login they show
        // "+0 XP" and a price of 0.
        if (selectedTeamHome != null && selectedTeamAway != null)
        {
            if (GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn())
            {
                panelPriceInfo.SetPrice(GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition, null, null, selectedTeamHome.teamDefinition, selectedTeamAway.teamDefinition, -1, false);
                labelXP.text = "+" + GameEngineSingleton<GameProfile>.Instance.GetXP(GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition, null, null, selectedTeamHome.teamDefinition, selectedTeamAway.teamDefinition, -1) + "XP";
            }
            else
            {
                labelXP.text = "+0 XP";
                panelPriceInfo.SetPrice(0);
            }
        }

        // Next is re-checked after every team change, because either team may be locked.
        VerifySelection();
    }

    private void VerifySelection()
    {
        // The null checks come first, so IsTeamLocked is never reached with a missing node. Next
        // is enabled only when all four selections exist and neither team is locked.
        if (selectedLeagueHome == null || selectedLeagueAway == null || selectedTeamHome == null || selectedTeamAway == null)
        {
            buttonNext.interactable = false;
        }
        else if (GameEngineSingleton<TeamManager>.Instance.IsTeamLocked(selectedTeamHome.teamDefinition))
        {
            buttonNext.interactable = false;
        }
        else if (GameEngineSingleton<TeamManager>.Instance.IsTeamLocked(selectedTeamAway.teamDefinition))
        {
            buttonNext.interactable = false;
        }
        else
        {
            buttonNext.interactable = true;
        }
    }

    public void OnNextClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();

        // The chosen teams go to the profile as team 1 and team 2, with home set to true.
        GameEngineSingleton<GameProfile>.Instance.selectedTeam1 = selectedTeamHome.teamDefinition;
        GameEngineSingleton<GameProfile>.Instance.selectedTeam2 = selectedTeamAway.teamDefinition;
        GameEngineSingleton<GameProfile>.Instance.homeMatch = true;

        // The division and event configuration are cleared, so no values from an earlier flow
        // remain in the profile for this quick game.
        GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition = null;
        GameEngineSingleton<GameProfile>.Instance.selectedEventConfiguration = null;

        // The team editor is pointed at the home division and team before the settings menu opens.
        menuManager.menuTeamEditor.SelectDivisionAndTeam(selectedLeagueHome.divisionDefinition, selectedTeamHome.teamDefinition);

        menuManager.ShowMenu(menuGameSettings);
    }

    public void OnPrevClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        menuManager.ShowMenu(menuGameModeSelect);
    }

    public void OnHomeClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        menuManager.ShowMenu(menuManager.menuGameMode);
    }

    public int GameEngineSnapScrollViewGetSelectedIndex(GameEngineSnapScrollView snapScrollView)
    {
        // This walks the content children in order and returns the position of the node whose
        // division matches the side's selection by ==. For example, a match on the third child
        // returns 2.
        if (snapScrollView == panelTeamLeagueSelectLeagueHome.panelLeagueSelect.scrollView)
        {
            int index = 0;
            foreach (Transform node in panelTeamLeagueSelectLeagueHome.panelLeagueSelect.scrollView.content)
            {
                if (node.GetComponent<PanelTeamLeagueSelectLeagueNode>().divisionDefinition == selectedLeagueHome.divisionDefinition)
                {
                    return index;
                }
                ++index;
            }
        }
        else if (snapScrollView == panelTeamLeagueSelectLeagueAway.panelLeagueSelect.scrollView)
        {
            int index = 0;
            foreach (Transform node in panelTeamLeagueSelectLeagueAway.panelLeagueSelect.scrollView.content)
            {
                if (node.GetComponent<PanelTeamLeagueSelectLeagueNode>().divisionDefinition == selectedLeagueAway.divisionDefinition)
                {
                    return index;
                }
                ++index;
            }
        }

        // -1 is returned for a scroll view that is neither league scroll view, or when no node
        // matches.
        return -1;
    }

    public void On2PlayerButtonClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();

        // This toggles between one and two players. Switching to two requires at least two
        // connected controllers; otherwise a one-button dialog explains why, and the count stays
        // unchanged.
        if (GameEngineSingleton<GameProfile>.Instance.selectedNumberOfPlayers >= 2)
        {
            GameEngineSingleton<GameProfile>.Instance.selectedNumberOfPlayers = 1;
        }
        else
        {
            if (GameEngineSingleton<GameEngineInput>.Instance.ConnectedControllersCount() >= 2)
            {
                GameEngineSingleton<GameProfile>.Instance.selectedNumberOfPlayers = 2;
            }
            else
            {
                Dialog dialog = Instantiate(prefabDialog.gameObject).GetComponent<Dialog>();
                dialog.labelHeader.text = "2 PLAYER MODE";
                dialog.labelButtonLeft.text = "OK";
                dialog.labelTitle.text = "Connect 2 controllers or MFI controllers to play against each other";
                // The right button is hidden and its callback cleared, the left button gets
                // initial focus, and closing acts like pressing the left button.
                dialog.panelButtonRight.gameObject.SetActive(false);
                dialog.onRightButton = null;
                dialog.initialSelectedGameObject = dialog.panelButtonLeft;
                dialog.onCloseIsLeft = true;
                menuManager.PushMenu(dialog, null, null, null, null);
            }
        }

        // This always runs, so the icons, price panel and header reflect whichever count resulted.
        Update2Players();
    }

    public void OnTeamManagerClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();

        menuManager.menuTeamEditor.SelectDivisionAndTeam(selectedLeagueHome.divisionDefinition, selectedTeamHome.teamDefinition);

        menuManager.ShowMenu(menuManager.menuTeamEditor);

        // The tab is switched after ShowMenu has brought the team editor up.
        menuManager.menuTeamEditor.ShowTab(MenuTeamEditor.Tab.ChangePlayers);
    }

    public void OnReLoginRequired()
    {
        // The handler acts only while this menu is open and on top, and then returns to the main
        // menu if a re-login is still required.
        if (IsOpen && menuManager.CurrentMenu == this)
        {
            if (!SanityCheck())
            {
                menuManager.ShowMenu(menuManager.menuMain, true);
            }
        }
    }
}
