/*
 * Lets the player pick a team for the division chosen on the season select menu, shows the price
 * and XP for that team at the current difficulty, and then starts the season. The last team picked
 * for each mode and division comes back from storage. When the options panel changes,
 * UpdateOptions refreshes the price and XP. OnNextClicked writes the team, the running flag and
 * the difficulty to SeasonManager. As a result, the season select menu then sends this division
 * straight to the season menu.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MenuSeasonTeamSelect : Menu {
	public Menu menuGameModeSelect;
	public Menu menuGameSettings;
	public Menu menuSeason;

	public Text labelHeader;

	public PanelSeasonInfo panelDivisionInfo;
	public PanelSeasonPrizeInfo panelSeasonPrizeInfo;
	public PanelSeasonSelectTeam panelSeasonSelectTeam;
	public PanelSeasonSelectTeamNode selectedTeam;
	public Button buttonNext;
	public PanelPriceInfo panelPriceInfo;
	public PanelOptions panelOptions;
	public Text labelXP;

	/// <summary>
	/// The options callback is connected before panelOptions.UpdateOptions runs at the end, so the
	/// last refresh goes through this menu's UpdateOptions.
	/// </summary>
	public override void OnMenuOpening() {
		base.OnMenuOpening();

		panelOptions.onOptionsChanged = UpdateOptions;
		panelOptions.panelEnergy.gameObject.SetActive(false);
		panelOptions.panelMatchTime.gameObject.SetActive(false);

		panelDivisionInfo.SetDivision(GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition);

		// Difficulty is set back to 1 each time the menu opens, before BuildTeams, so the first
		// price and XP are worked out at level 1.
		GameEngineSingleton<GameProfile>.Instance.gameSettingDifficultyLevel = 1;

		BuildTeams();
		VerifySelection();

		panelOptions.UpdateOptions();
	}

	private void BuildTeams() {
		List<TeamDefinition> teamDefs = null;

		// Teams are listed in the order the division's TeamsSortedName gives.
		teamDefs = GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition.TeamsSortedName;
		panelSeasonSelectTeam.SetTeams(teamDefs);
		panelSeasonSelectTeam.onTeamSelected = OnTeamSelected;

		// The saved team key combines mode and division. For example, mode League with seasonID
		// "7" gives "League_Division7_Team". An unknown or missing ID gives no node, so the first
		// team is used instead.
		TeamDefinition team = GameEngineSingleton<TeamManager>.Instance.GetTeamByUniqueId(GameEngineSingleton<GameEngineStorage>.Instance.plist.getString(
			"" + GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition.gameMode.ToString() + "_" + "Division" + GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition.seasonID + "_" + "Team",
			null));

		selectedTeam = panelSeasonSelectTeam.GetTeamNode(team);
		if(selectedTeam == null) {
			selectedTeam = panelSeasonSelectTeam.GetFirstTeamNode();
		}

		SelectTeam(selectedTeam);

		panelSeasonSelectTeam.scrollView.EnsureFirstVisible(selectedTeam.transform);
	}

	/// <summary>
	/// Selecting the same node again is ignored. Otherwise the choice is saved at once under the
	/// key that BuildTeams reads.
	/// </summary>
	public void OnTeamSelected(PanelSeasonSelectTeamNode teamNode) {
		if(selectedTeam == teamNode) {
			return;
		}

		GameEngineSingleton<GameEngineAudio>.Instance.Click();

		GameEngineSingleton<GameEngineStorage>.Instance.plist.setString(
			"" + GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition.gameMode.ToString() + "_" + "Division" + GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition.seasonID + "_" + "Team",
			teamNode.teamDefinition.uniqueID);
		GameEngineSingleton<GameEngineStorage>.Instance.Save();

		SelectTeam(teamNode);
	}

	/// <summary>
	/// SelectTeam assumes team is not null. Unlike UpdateOptions, it reads teamDefinition without
	/// checking.
	/// </summary>
	public void SelectTeam(PanelSeasonSelectTeamNode team) {
		selectedTeam = team;

		panelPriceInfo.SetPrice(GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition, null, GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition, selectedTeam.teamDefinition, null, GameEngineSingleton<GameProfile>.Instance.gameSettingDifficultyLevel, false);
		labelXP.text = "+" + GameEngineSingleton<GameProfile>.Instance.GetXP(GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition, null, GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition, selectedTeam.teamDefinition, null, GameEngineSingleton<GameProfile>.Instance.gameSettingDifficultyLevel) + "XP";
	}

	/// <summary>
	/// panelOptions calls this when a setting changes, for example the difficulty. It repeats
	/// SelectTeam's price and XP calculation but allows selectedTeam to be null.
	/// </summary>
	public void UpdateOptions() {
		panelPriceInfo.SetPrice(GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition, null, GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition, selectedTeam == null ? null : selectedTeam.teamDefinition, null, GameEngineSingleton<GameProfile>.Instance.gameSettingDifficultyLevel, false);
		labelXP.text = "+" + GameEngineSingleton<GameProfile>.Instance.GetXP(GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition, null, GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition, selectedTeam == null ? null : selectedTeam.teamDefinition, null, GameEngineSingleton<GameProfile>.Instance.gameSettingDifficultyLevel) + "XP";
	}

	private void VerifySelection() {
		if(selectedTeam == null) {
			buttonNext.interactable = false;
		} else {
			buttonNext.interactable = true;
		}
	}

	/// <summary>
	/// Unlike the season select menu, this checks neither the button state nor a null team. The
	/// season is set up in a fixed order: team, running flag, difficulty, then SaveDivision, which
	/// persists it before the analytics event is sent.
	/// </summary>
	public void OnNextClicked() {
		GameEngineSingleton<GameEngineAudio>.Instance.Click();

		GameEngineSingleton<SeasonManager>.Instance.SetSeasonTeam(GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition, GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition, selectedTeam.teamDefinition);
		GameEngineSingleton<SeasonManager>.Instance.SetSeasonRunning(GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition, true);
		GameEngineSingleton<SeasonManager>.Instance.SetSeasonDifficulty(GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition, GameEngineSingleton<GameProfile>.Instance.gameSettingDifficultyLevel);
		GameEngineSingleton<SeasonManager>.Instance.SaveDivision(GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition);
		GameEngineSingleton<GameProfile>.Instance.SendDivisionAnalytics(GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition, "Start");

		// selectedTeam1 is set before the season menu opens, which matches what MenuSeasonSelect
		// sets for a running season.
		GameEngineSingleton<GameProfile>.Instance.selectedTeam1 = selectedTeam.teamDefinition;
		menuManager.ShowMenu(menuSeason);
	}

	public void OnBackClicked() {
		GameEngineSingleton<GameEngineAudio>.Instance.Click();
		// Back returns through the menu manager's history instead of opening a fixed menu.
		menuManager.BackMenu();
	}

	public void OnHomeClicked() {
		GameEngineSingleton<GameEngineAudio>.Instance.Click();
		menuManager.ShowMenu(menuManager.menuGameMode);
	}

	public void OnTeamManagerClicked() {
		GameEngineSingleton<GameEngineAudio>.Instance.Click();
		// The editor is given the team before it is shown, and the players tab is chosen after
		// ShowMenu.
		menuManager.menuTeamEditor.Select(selectedTeam.teamDefinition);
		menuManager.ShowMenu(menuManager.menuTeamEditor);
		menuManager.menuTeamEditor.ShowTab(MenuTeamEditor.Tab.ChangePlayers);
	}
}
