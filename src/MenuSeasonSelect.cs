/*
 * Shows the division picker for the current game mode (league, season or world cup) and the state
 * of the highlighted division's season. BuildDivisions fills the picker and restores the last
 * chosen division from storage. SelectDivision switches the info panels to one of three states:
 * not started, finished, or next round pending. VerifySelection and OnNextClicked share one rule:
 * a season that is already running always opens the season menu, while a new one needs to be
 * unlocked and first goes to team selection. A rewarded video can credit the division shown in the
 * start panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MenuSeasonSelect : Menu {
	public Menu menuGameModeSelect;
	public Menu menuGameSettings;
	public Menu menuSeasonTeamSelect;
	public Menu menuSeason;

	public Text labelHeader;

	public RectTransform[] panelSeasonInfos;
	public PanelSeasonStart panelSeasonStart;
	public PanelSeasonInfoNextGame panelSeasonNextRound;
	public PanelSeasonInfoComplete panelSeasonComplete;

	public PanelSeasonSelectSeason panelSeasonSelectSeason;
	public PanelSeasonSelectSeasonNode selectedDivision;
	public Button buttonNext;
	public Button buttonPrev;

	public PanelPriceInfo panelPriceInfo;
	public Text labelXPNextRound;

	public DivisionDefinition videoWatchDivisionDefinition;

	/// <summary>
	/// Hides every info panel first so that only the panel SelectDivision turns on stays visible.
	/// </summary>
	public override void OnMenuOpening() {
		base.OnMenuOpening();

		foreach(RectTransform rect in panelSeasonInfos) {
			rect.gameObject.SetActive(false);
		}

		BuildDivisions();
		VerifySelection();
	}

	private void SetPrizeInfoText() {
		switch(GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition.gameMode) {
			case GameMode.League:
				panelPriceInfo.labelText.text = "WIN THE LEAGUE TO GET THE COINS";
				break;
			case GameMode.Season:
				panelPriceInfo.labelText.text = "WIN THE SEASON TO GET THE COINS";
				break;
			case GameMode.Worldcup:
				panelPriceInfo.labelText.text = "WIN THE WORLDCUP TO GET THE COINS";
				break;
		}
	}

	/// <summary>
	/// The game mode picks both the header and the division list. A mode outside the three cases
	/// leaves divisionDefs null, and SetDivisions receives that null.
	/// </summary>
	private void BuildDivisions() {
		List<DivisionDefinition> divisionDefs = null;

		SetPrizeInfoText();

		switch(GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition.gameMode) {
			case GameMode.League:
				labelHeader.text = "SELECT LEAGUE";
				divisionDefs = GameEngineSingleton<GameProfile>.Instance.GetLeagueDefinitions();
				break;
			case GameMode.Season:
				labelHeader.text = "SELECT SEASON";
				divisionDefs = GameEngineSingleton<GameProfile>.Instance.GetSeasonDefinitions();
				break;
			case GameMode.Worldcup:
				labelHeader.text = "WORLDCUP RUSSIA 2018";
				divisionDefs = GameEngineSingleton<GameProfile>.Instance.GetWorldCupDefinitions();
				break;
		}

		panelSeasonSelectSeason.SetDivisions(divisionDefs);
		panelSeasonSelectSeason.onDivisionSelected = OnDivisionSelected;

		// The last choice is stored per mode under "<GameMode>_Division", for example
		// "League_Division", and OnDivisionSelected writes the same key. A missing or unmatched ID
		// gives no node, so the first node is used instead.
		DivisionDefinition division = GameEngineSingleton<GameProfile>.Instance.GetDivisionByID(GameEngineSingleton<GameEngineStorage>.Instance.plist.getString(
			"" + GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition.gameMode.ToString() + "_" + "Division",
			null));

		selectedDivision = panelSeasonSelectSeason.GetDivisionNode(division);
		if(selectedDivision == null) {
			selectedDivision = panelSeasonSelectSeason.GetFirstDivisionNode();
		}

		SelectDivision(selectedDivision);
		// The scroll view is adjusted only after SelectDivision has run, so it targets the node
		// that is actually selected.
		panelSeasonSelectSeason.scrollView.EnsureFirstVisible(selectedDivision.transform);
	}

	/// <summary>
	/// Tapping the node that is already selected does nothing: no click sound, no storage write and
	/// no panel rebuild.
	/// </summary>
	public void OnDivisionSelected(PanelSeasonSelectSeasonNode divisionNode) {
		if(selectedDivision == divisionNode) {
			return;
		}

		GameEngineSingleton<GameEngineAudio>.Instance.Click();

		GameEngineSingleton<GameEngineStorage>.Instance.plist.setString(
			"" + GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition.gameMode.ToString() + "_" + "Division",
			divisionNode.divisionDefinition.seasonID);
		// The choice is saved straight away, so BuildDivisions restores it the next time this menu
		// opens.
		GameEngineSingleton<GameEngineStorage>.Instance.Save();

		SelectDivision(divisionNode);
	}

	/// <summary>
	/// Chooses one of three panel states from SeasonManager. This can also change
	/// GameProfile.selectedTeam1: it is cleared when no season is running, or set to the stored
	/// season team when one is.
	/// </summary>
	public void SelectDivision(PanelSeasonSelectSeasonNode division) {
		selectedDivision = division;

		SetPrizeInfoText();

		foreach(RectTransform rect in panelSeasonInfos) {
			rect.gameObject.SetActive(false);
		}

		// No season is running yet. The prize is shown for the division alone, with no team and a
		// difficulty of -1, because the team and difficulty are only chosen on the team select
		// menu.
		if(GameEngineSingleton<SeasonManager>.Instance.isSeasonRunning(selectedDivision.divisionDefinition) == false) {
			panelPriceInfo.gameObject.SetActive(true);
			GameEngineSingleton<GameProfile>.Instance.selectedTeam1 = null;
			panelSeasonStart.gameObject.SetActive(true);
			panelSeasonStart.SetDivisionDefinition(division.divisionDefinition);
			panelPriceInfo.SetPrice(GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition, null, selectedDivision.divisionDefinition, null, null, -1, false);
		} else {
			// The stored team ID is turned back into a TeamDefinition, and both the complete panel
			// and the next-round panel use it.
			GameEngineSingleton<GameProfile>.Instance.selectedTeam1 = GameEngineSingleton<TeamManager>.Instance.GetTeamByUniqueId(GameEngineSingleton<SeasonManager>.Instance.GetSeasonTeam(selectedDivision.divisionDefinition, GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition));
			if(GameEngineSingleton<SeasonManager>.Instance.isSeasonFinished(selectedDivision.divisionDefinition)) {
				panelSeasonComplete.gameObject.SetActive(true);
				panelSeasonComplete.SetDivision(selectedDivision.divisionDefinition, GameEngineSingleton<GameProfile>.Instance.selectedTeam1);

				// For a finished season the prize panel stays visible only when the season was
				// won, and its text becomes a congratulation.
				if(GameEngineSingleton<SeasonManager>.Instance.DidWinSeason(selectedDivision.divisionDefinition)) {
					panelPriceInfo.gameObject.SetActive(true);
					panelPriceInfo.labelText.text = "CONGRATULATIONS!";
				} else {
					panelPriceInfo.gameObject.SetActive(false);
				}
				labelXPNextRound.text = string.Empty;
			} else {
				bool hasNext = true;
				bool canplay = false;

				panelPriceInfo.gameObject.SetActive(true);
				panelSeasonNextRound.gameObject.SetActive(true);

				// hasNext and canplay are passed by ref, but this method ignores the values they
				// come back with.
				TeamDefinition team2 = GameEngineSingleton<SeasonManager>.Instance.getOpponent(selectedDivision.divisionDefinition, GameEngineSingleton<GameProfile>.Instance.selectedTeam1, ref hasNext, ref canplay);

				// When no opponent comes back, a round is simulated with no opponent,
				// Game.Team.NotSet and a 0–0 score, and the opponent is then looked up again.
				if(team2 == null) {
					GameEngineSingleton<SeasonManager>.Instance.simuRound(selectedDivision.divisionDefinition, GameEngineSingleton<GameProfile>.Instance.selectedTeam1, team2, Game.Team.NotSet, 0, 0);
					team2 = GameEngineSingleton<SeasonManager>.Instance.getOpponent(selectedDivision.divisionDefinition, GameEngineSingleton<GameProfile>.Instance.selectedTeam1, ref hasNext, ref canplay);
				}

				panelSeasonNextRound.SetDivision(selectedDivision.divisionDefinition, GameEngineSingleton<GameProfile>.Instance.selectedTeam1, team2);

				// For example, if GetXP returns 50, the label reads "+50XP".
				labelXPNextRound.text = "+" + GameEngineSingleton<GameProfile>.Instance.GetXP(GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition, null, selectedDivision.divisionDefinition, GameEngineSingleton<GameProfile>.Instance.selectedTeam1, team2, -1) + "XP";
			}

			// Both running states show the price using the difficulty stored when the season was
			// started.
			panelPriceInfo.SetPrice(GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition, null, selectedDivision.divisionDefinition, GameEngineSingleton<GameProfile>.Instance.selectedTeam1, null, GameEngineSingleton<SeasonManager>.Instance.getSeasonDifficulty(selectedDivision.divisionDefinition), false);
		}
		VerifySelection();
	}

	/// <summary>
	/// A running season keeps Next enabled even if it is locked. Only a season that has not started
	/// is blocked by its lock, and with no selection Next is disabled.
	/// </summary>
	private void VerifySelection() {
		if(selectedDivision == null) {
			buttonNext.interactable = false;
		} else if(GameEngineSingleton<SeasonManager>.Instance.isSeasonRunning(selectedDivision.divisionDefinition)) {
			buttonNext.interactable = true;
		} else if(GameEngineSingleton<SeasonManager>.Instance.isSeasonLocked(selectedDivision.divisionDefinition)) {
			buttonNext.interactable = false;
		} else {
			buttonNext.interactable = true;
		}
	}

	/// <summary>
	/// Next may be clicked while it is disabled, so its state is checked again here. That check
	/// also keeps selectedDivision from being null below.
	/// </summary>
	public void OnNextClicked() {
		if(buttonNext.interactable == false) {
			return;
		}

		GameEngineSingleton<GameEngineAudio>.Instance.Click();

		// Both branches set the same profile fields and differ only in where they go next: a new
		// season goes to team selection, and a running one goes straight to the season menu.
		if(GameEngineSingleton<SeasonManager>.Instance.isSeasonRunning(selectedDivision.divisionDefinition) == false) {
			GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition = selectedDivision.divisionDefinition;
			GameEngineSingleton<GameProfile>.Instance.selectedEventConfiguration = null;
			GameEngineSingleton<GameProfile>.Instance.selectedNumberOfPlayers = 1;
			menuManager.ShowMenu(menuSeasonTeamSelect);
		} else {
			GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition = selectedDivision.divisionDefinition;
			GameEngineSingleton<GameProfile>.Instance.selectedEventConfiguration = null;
			GameEngineSingleton<GameProfile>.Instance.selectedNumberOfPlayers = 1;
			menuManager.ShowMenu(menuSeason);
		}
	}

	public void OnBackClicked() {
		GameEngineSingleton<GameEngineAudio>.Instance.Click();
		menuManager.ShowMenu(menuGameModeSelect);
	}

	public void OnHomeClicked() {
		GameEngineSingleton<GameEngineAudio>.Instance.Click();
		menuManager.ShowMenu(menuManager.menuGameMode);
	}

	/// <summary>
	/// The reward goes to the division captured in OnVideoClicked, not the current selection. Next
	/// is then checked again because VerifySelection depends on the lock state.
	/// </summary>
	public void OnVideoWatched() {
		GameEngineSingleton<SeasonManager>.Instance.WatchedVideo(videoWatchDivisionDefinition);
		panelSeasonStart.UpdatePanel();
		VerifySelection();
	}

	public void OnVideoClicked() {
		GameEngineSingleton<GameEngineAudio>.Instance.Click();
		if(GameEngineSingleton<GameEngineAds>.Instance.IsRewardedVideoAvailable()) {
			// The division is captured before the video starts, so the callback still credits it
			// if the player selects another division in the meantime.
			videoWatchDivisionDefinition = panelSeasonStart.divisionDefinition;
			GameEngineSingleton<GameEngineAds>.Instance.ShowRewardedVideo(this, "SeasonSelect", OnVideoWatched);
		}
	}

	public void OnGetPassClicked() {
		GameEngineSingleton<GameEngineAudio>.Instance.Click();

		// The filter and the return-after-collect flag are set after ShowMenu opens the items
		// menu.
		GameEngineMenuManager.menuManager.ShowMenu(GameEngineMenuManager.menuManager.menuItems);
		GameEngineMenuManager.menuManager.menuItems.OnlyShowCategoryFor("Energy", "Pass");
		GameEngineMenuManager.menuManager.menuItems.doMenuBackAfterCollect = true;
	}
}
