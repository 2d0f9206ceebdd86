/*
 * Drives a four-tab editor for leagues, teams and a team's eleven player slots, and restores the
 * last league, team and tab from persistent storage each time the menu opens. On opening it builds
 * the league lists for the league and team tabs, wires panel callbacks back to this class, then
 * shows the remembered tab. Most edits refresh the shared selection fields and save the affected
 * team or division straight away. Logos, balls and kits are fetched from user-typed URLs through
 * one download panel, whose type field decides where the result is written. A league kit JSON
 * becomes a queue of image downloads handled one at a time, then batched team saves and a final
 * refresh.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PlayFab.Json;
using UnityEngine.UI;

/// <summary>
/// Besides being a menu, it acts as the shop host (purchase, insufficient funds, hosting menu) and
/// answers selection queries from the snap scroll views.
/// </summary>
public class MenuTeamEditor : Menu, GameEngineShopItemInterface, IGameEngineSnapScrollViewSelection
{
	/// <summary>
	/// ShowTab maps each tab to a panel layout and header text, and lastTab keeps one between
	/// openings.
	/// </summary>
	public enum Tab
	{
		EditLeague,
		EditTeam,
		EditPlayer,
		ChangePlayers
	}

	/// <summary>
	/// Holds the league kit parsed by OnDownloadDone; it is set to null before each parse.
	/// </summary>
	private DivisionKit downloadKit;

	public Dialog prefabDialog;
	public Menu menuGameModeSelect;
	public Menu menuGameSettings;
	public MenuOutOfCoinsPopup menuOutOfCoinsPopup;
	public MenuShop menuItems;
	public MenuPlayerEditor menuPlayerEditor;
	public Text labelHeader;
	public Text labelHeaderSmall;
	public PanelEditLeagues panelEditLeagues;
	public PanelEditTeams panelEditTeams;
	public PanelEditPlayer panelEditPlayer;
	public PanelChangePlayers panelChangePlayers;
	public Transform panelPlayerNodes;
	public PanelTeamLeagueSelectLeagueNode selectedLeagueEditTeam;
	public PanelTeamLeagueSelectLeagueNode selectedLeagueEditLeague;
	public PanelEditTeamNode selectedTeam;
	public PanelPriceInfo panelPriceInfo;
	public Button buttonResetTeam;
	public Button buttonResetLeague;
	public RectTransform scrollIndicatorTeams;
	public RectTransform scrollIndicatorLeagues;
	public RectTransform scrollIndicatorCharacters;
	public Button buttonEditLeague;
	public Button buttonEditTeam;
	public Button buttonChangePlayer;
	public Button buttonEditPlayer;
	public Button buttonDeployPlayer;
	/// <summary>
	/// Slots are indexed 0 to 10. Every loop here reads exactly eleven entries and pairs entry i
	/// with players[i] of the selected team, so the array needs at least eleven nodes.
	/// </summary>
	public PlayerNodeSmall[] playerNodes;
	/// <summary>
	/// Written by ShowTab and replayed by OnMenuOpening.
	/// </summary>
	public MenuTeamEditor.Tab lastTab;
	public AudioClip audioClipPurchased;
	public GameObject teamDressPreviewLeft;
	public GameObject teamDressPreviewRight;
	public GameObject ballPreview;
	public GameEngineAnimatedCharacter characterLeft;
	public GameEngineAnimatedCharacter characterRight;
	public PanelDownload panelDownload;
	/// <summary>
	/// Navigation target to the right of a shop item's button area when the deploy button is not
	/// interactable.
	/// </summary>
	public RectTransform playerNode1;
	/// <summary>
	/// Pending kit downloads. The head item is the one in flight and is removed only when its
	/// callback returns.
	/// </summary>
	public List<DivisionKitDownloadItem> downloadQueue;
	/// <summary>
	/// Count of finished queue items, failed ones included; it is the first number in the progress
	/// text.
	/// </summary>
	public int downloadedItems;
	/// <summary>
	/// The queue head now downloading, read by OnDownloadConfigurationImageDone to know where to
	/// write the image.
	/// </summary>
	public DivisionKitDownloadItem currentDownloadItem;
	/// <summary>
	/// Teams renamed by a kit, saved in batches of up to ten after all images are handled.
	/// </summary>
	public List<TeamDefinition> updatedTeams;

	/// <summary>
	/// Subscribes to the character shop's page changes so the deploy button and navigation follow
	/// the shop item in view.
	/// </summary>
	public void Awake()
	{
		base.Awake();
		this.panelChangePlayers.shopPanel.snapScrollView.onPageChange += this.OnCharacterPageChanged;
	}

	public override void OnMenuOpening()
	{
		base.OnMenuOpening();
		// The download panel always starts hidden, and both edit panels are activated before their
		// lists are built.
		this.panelDownload.gameObject.SetActive(false);
		this.panelEditLeagues.gameObject.SetActive(true);
		this.panelEditTeams.gameObject.SetActive(true);
		// Both league scroll views ask this menu for their selected index, through
		// GameEngineSnapScrollViewGetSelectedIndex.
		this.panelEditTeams.panelLeagueSelect.scrollView.selectionInterface = this;
		this.panelEditLeagues.panelLeagueSelect.scrollView.selectionInterface = this;
		this.panelChangePlayers.shopPanel.menuShopInterface = this;
		this.panelEditPlayer.onPlayerEdited = this.OnPlayerEdited;
		// League nodes must be built before ShowTab. Building selects a team, and the player tabs
		// read selectedTeam.teamDefinition.
		this.BuildLeagueNodes();
		this.ShowTab(this.lastTab);
		this.VerifySelection();
	}

	public override void OnMenuClose()
	{
		base.OnMenuClose();
	}

	public override void OnMenuClosed()
	{
		// The kit previews and ball preview are switched per tab, so they are hidden explicitly
		// when the menu closes.
		this.teamDressPreviewLeft.gameObject.SetActive(false);
		this.teamDressPreviewRight.gameObject.SetActive(false);
		this.ballPreview.gameObject.SetActive(false);
		base.OnMenuClosed();
	}

	/// <summary>
	/// Stores the division and team that contain the given definition as the editor's remembered
	/// selection, using the keys BuildLeagueNodes and SelectLeagueEditTeam read. For a division
	/// with seasonID "S1" the team key is "TeamEditorTeam_DivisionS1_Team". Storage is written but
	/// not saved here; if no division holds the team, nothing is written.
	/// </summary>
	public void Select(TeamDefinition teamDefinition)
	{
		List<DivisionDefinition> quickGameDefinitions = GameEngineSingleton<GameProfile>.Instance.GetQuickGameDefinitions();
		foreach (DivisionDefinition division in quickGameDefinitions)
		{
			foreach (TeamDefinition team in division.teams)
			{
				if (teamDefinition.uniqueID == team.uniqueID)
				{
					GameEngineSingleton<GameEngineStorage>.Instance.plist.setString("TeamEditorTeam_Division", division.seasonID);
					GameEngineSingleton<GameEngineStorage>.Instance.plist.setString("TeamEditorLeague_Division", division.seasonID);
					GameEngineSingleton<GameEngineStorage>.Instance.plist.setString("TeamEditorTeam_Division" + division.seasonID + "_Team", teamDefinition.uniqueID);
					break;
				}
			}
		}
	}

	public void ShowTab(MenuTeamEditor.Tab tab)
	{
		switch (tab)
		{
		case MenuTeamEditor.Tab.EditLeague:
			this.ShowEditLeague();
			this.labelHeader.text = "EDIT LEAGUES";
			break;
		case MenuTeamEditor.Tab.EditTeam:
			this.ShowEditTeam();
			this.labelHeader.text = "EDIT TEAM";
			break;
		case MenuTeamEditor.Tab.EditPlayer:
		{
			this.ShowEditPlayers();
			// The editing tab needs a selected slot, so GetPlayerToSelect keeps an existing
			// selection or picks a likely empty slot before SelecteEditPlayer marks it.
			int playerToSelect = this.GetPlayerToSelect();
			this.SelecteEditPlayer(this.playerNodes[playerToSelect]);
			this.labelHeader.text = "EDIT PLAYERS";
			break;
		}
		case MenuTeamEditor.Tab.ChangePlayers:
			this.labelHeader.text = "GET PLAYERS";
			this.ShowChangePlayers();
			break;
		}
		// Recorded last so OnMenuOpening reopens the same tab.
		this.lastTab = tab;
	}

	/// <summary>
	/// League editing layout: only the leagues panel and the ball preview show. The selected league
	/// is refreshed so the reset button matches its customized state.
	/// </summary>
	public void ShowEditLeague()
	{
		this.buttonEditLeague.targetGraphic.color = Color.white;
		this.buttonEditTeam.targetGraphic.color = Color.gray;
		this.buttonChangePlayer.targetGraphic.color = Color.gray;
		this.buttonEditPlayer.targetGraphic.color = Color.gray;
		this.panelEditLeagues.gameObject.SetActive(true);
		this.panelEditTeams.gameObject.SetActive(false);
		this.panelEditPlayer.gameObject.SetActive(false);
		this.panelChangePlayers.gameObject.SetActive(false);
		this.panelPlayerNodes.gameObject.SetActive(false);
		this.scrollIndicatorLeagues.gameObject.SetActive(true);
		this.scrollIndicatorTeams.gameObject.SetActive(true);
		this.scrollIndicatorCharacters.gameObject.SetActive(false);
		this.UpdateSelectedLeague();
		this.teamDressPreviewLeft.gameObject.SetActive(false);
		this.teamDressPreviewRight.gameObject.SetActive(false);
		this.ballPreview.gameObject.SetActive(true);
	}

	/// <summary>
	/// Team editing layout: the teams panel and both kit previews show, and UpdateSelectedTeam
	/// decides whether the reset button is visible.
	/// </summary>
	public void ShowEditTeam()
	{
		this.buttonEditLeague.targetGraphic.color = Color.gray;
		this.buttonEditTeam.targetGraphic.color = Color.white;
		this.buttonChangePlayer.targetGraphic.color = Color.gray;
		this.buttonEditPlayer.targetGraphic.color = Color.gray;
		this.panelEditLeagues.gameObject.SetActive(false);
		this.panelEditTeams.gameObject.SetActive(true);
		this.panelEditPlayer.gameObject.SetActive(false);
		this.panelChangePlayers.gameObject.SetActive(false);
		this.panelPlayerNodes.gameObject.SetActive(false);
		this.scrollIndicatorLeagues.gameObject.SetActive(true);
		this.scrollIndicatorTeams.gameObject.SetActive(true);
		this.scrollIndicatorCharacters.gameObject.SetActive(false);
		this.UpdateSelectedTeam();
		this.teamDressPreviewLeft.gameObject.SetActive(true);
		this.teamDressPreviewRight.gameObject.SetActive(true);
		this.ballPreview.gameObject.SetActive(false);
	}

	/// <summary>
	/// Character shop layout. It rebuilds the shop for the selected team and slot, then marks that
	/// slot, so selectedTeam must already be set. Both reset buttons are hidden because they belong
	/// only to the league and team tabs.
	/// </summary>
	public void ShowChangePlayers()
	{
		this.buttonEditLeague.targetGraphic.color = Color.gray;
		this.buttonEditTeam.targetGraphic.color = Color.gray;
		this.buttonChangePlayer.targetGraphic.color = Color.white;
		this.buttonEditPlayer.targetGraphic.color = Color.gray;
		this.panelEditLeagues.gameObject.SetActive(false);
		this.panelEditTeams.gameObject.SetActive(false);
		this.panelEditPlayer.gameObject.SetActive(false);
		this.panelPlayerNodes.gameObject.SetActive(true);
		this.panelChangePlayers.gameObject.SetActive(true);
		this.buttonResetTeam.gameObject.SetActive(false);
		this.buttonResetLeague.gameObject.SetActive(false);
		this.scrollIndicatorLeagues.gameObject.SetActive(false);
		this.scrollIndicatorTeams.gameObject.SetActive(false);
		this.scrollIndicatorCharacters.gameObject.SetActive(true);
		// The slot is chosen once and used for both RebuildShop and the node selection, so the
		// shop and the highlighted node refer to the same index.
		int playerIndex = this.GetPlayerToSelect();
		this.panelChangePlayers.RebuildShop(this.selectedTeam.teamDefinition, playerIndex);
		this.SelectChangePlayer(this.playerNodes[playerIndex]);
		this.teamDressPreviewLeft.gameObject.SetActive(false);
		this.teamDressPreviewRight.gameObject.SetActive(false);
		this.ballPreview.gameObject.SetActive(false);
	}

	/// <summary>
	/// Player editing layout; ShowTab makes the slot selection after this returns.
	/// </summary>
	public void ShowEditPlayers()
	{
		this.buttonEditLeague.targetGraphic.color = Color.gray;
		this.buttonEditTeam.targetGraphic.color = Color.gray;
		this.buttonChangePlayer.targetGraphic.color = Color.gray;
		this.buttonEditPlayer.targetGraphic.color = Color.white;
		this.panelEditLeagues.gameObject.SetActive(false);
		this.panelEditTeams.gameObject.SetActive(false);
		this.panelChangePlayers.gameObject.SetActive(false);
		this.panelPlayerNodes.gameObject.SetActive(true);
		this.panelEditPlayer.gameObject.SetActive(true);
		this.buttonResetTeam.gameObject.SetActive(false);
		this.buttonResetLeague.gameObject.SetActive(false);
		this.scrollIndicatorLeagues.gameObject.SetActive(false);
		this.scrollIndicatorTeams.gameObject.SetActive(false);
		this.scrollIndicatorCharacters.gameObject.SetActive(false);
		this.teamDressPreviewLeft.gameObject.SetActive(false);
		this.teamDressPreviewRight.gameObject.SetActive(false);
		this.ballPreview.gameObject.SetActive(false);
	}

	public void OnEditTeamClicked()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
		this.ShowTab(MenuTeamEditor.Tab.EditTeam);
	}

	public void OnEditLeagueClicked()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
		this.ShowTab(MenuTeamEditor.Tab.EditLeague);
	}

	/// <summary>
	/// Chooses which of the eleven slots to focus, and an already selected node wins. Otherwise
	/// characters are scanned from last to first, and the first with deployableCount above zero
	/// decides. A Striker takes the first empty slot among 9, 8, 10; a Midfielder the first among
	/// 6, 5, 7, 2, 3, 1, 4. If those are all filled, the scan goes on, and other types are passed
	/// over. Example: nothing selected, the last deployable character is a Striker, slot 9 is
	/// filled and 8 is empty, so the result is 8. With no match the result is 0.
	/// </summary>
	public int GetPlayerToSelect()
	{
		for (int i = 0; i < 11; i++)
		{
			if (this.playerNodes[i].selected)
			{
				return i;
			}
		}
		for (int j = GameEngineSingleton<GameProfile>.Instance.characterDefinitions.Count - 1; j >= 0; j--)
		{
			CharacterDefinition characterDefinition = GameEngineSingleton<GameProfile>.Instance.characterDefinitions[j];
			if (characterDefinition.deployableCount > 0)
			{
				if (characterDefinition.playerType == CharacterType.Striker)
				{
					int[] strikerSlots = new int[]
					{
						9,
						8,
						10
					};
					for (int k = 0; k < strikerSlots.Length; k++)
					{
						int slot = strikerSlots[k];
						// A slot counts as empty when its player has no purchased character.
						if (this.playerNodes[slot].playerDefinition.purchasedCharacterDefinition == null)
						{
							return slot;
						}
					}
				}
				else if (characterDefinition.playerType == CharacterType.Midfielder)
				{
					int[] midfielderSlots = new int[]
					{
						6,
						5,
						7,
						2,
						3,
						1,
						4
					};
					for (int l = 0; l < midfielderSlots.Length; l++)
					{
						int slot = midfielderSlots[l];
						if (this.playerNodes[slot].playerDefinition.purchasedCharacterDefinition == null)
						{
							return slot;
						}
					}
				}
			}
		}
		return 0;
	}

	/// <summary>
	/// Same scan as the first loop of GetPlayerToSelect, but with no fallback. It returns -1 when
	/// no node is selected, and callers check for that before indexing players.
	/// </summary>
	public int GetSelectedPlayer()
	{
		for (int i = 0; i < 11; i++)
		{
			if (this.playerNodes[i].selected)
			{
				return i;
			}
		}
		return -1;
	}

	public void OnChangePlayersClicked()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
		this.ShowTab(MenuTeamEditor.Tab.ChangePlayers);
	}

	public void OnEditPlayersClicked()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
		this.ShowTab(MenuTeamEditor.Tab.EditPlayer);
	}

	/// <summary>
	/// Fills both league lists from the quick game divisions and restores each tab's league from
	/// storage. A missing stored ID, or one that maps to no node, falls back to the first league
	/// node. Selecting the team-tab league also restores its team, which sets selectedTeam. Both
	/// lists are scrolled so the chosen league is visible.
	/// </summary>
	private void BuildLeagueNodes()
	{
		List<DivisionDefinition> quickGameDefinitions = GameEngineSingleton<GameProfile>.Instance.GetQuickGameDefinitions();
		this.panelEditTeams.panelLeagueSelect.SetLeagues(quickGameDefinitions);
		this.panelEditLeagues.panelLeagueSelect.SetLeagues(quickGameDefinitions);
		this.panelEditTeams.panelLeagueSelect.onLeagueSelected = this.OnLeagueSelectedEditTeam;
		this.panelEditTeams.panelTeamSelect.onTeamSelected = this.OnTeamSelected;
		this.panelEditLeagues.panelLeagueSelect.onLeagueSelected = this.OnLeagueSelectedEditDivision;
		// The league tab and the team tab keep separate remembered divisions, so each can show a
		// different league.
		DivisionDefinition leagueDivision = GameEngineSingleton<GameProfile>.Instance.GetDivisionByID(GameEngineSingleton<GameEngineStorage>.Instance.plist.getString("TeamEditorLeague_Division", null));
		DivisionDefinition teamDivision = GameEngineSingleton<GameProfile>.Instance.GetDivisionByID(GameEngineSingleton<GameEngineStorage>.Instance.plist.getString("TeamEditorTeam_Division", null));
		this.selectedLeagueEditTeam = this.panelEditTeams.panelLeagueSelect.GetLeagueNode(teamDivision);
		this.selectedLeagueEditLeague = this.panelEditLeagues.panelLeagueSelect.GetLeagueNode(leagueDivision);
		if (this.selectedLeagueEditTeam == null)
		{
			this.selectedLeagueEditTeam = this.panelEditTeams.panelLeagueSelect.GetFirstLeagueNode();
		}
		if (this.selectedLeagueEditLeague == null)
		{
			this.selectedLeagueEditLeague = this.panelEditLeagues.panelLeagueSelect.GetFirstLeagueNode();
		}
		this.SelectLeagueEditTeam(this.panelEditTeams, this.selectedLeagueEditTeam);
		this.SelectLeagueEditLeague(this.panelEditLeagues, this.selectedLeagueEditLeague);
		this.panelEditTeams.panelLeagueSelect.scrollView.EnsureFirstVisible(this.selectedLeagueEditTeam.transform, false);
		this.panelEditLeagues.panelLeagueSelect.scrollView.EnsureFirstVisible(this.selectedLeagueEditLeague.transform, false);
	}

	/// <summary>
	/// Saves the chosen team-tab league to storage at once, then selects it, which in turn restores
	/// that league's remembered team.
	/// </summary>
	public void OnLeagueSelectedEditTeam(PanelTeamLeagueSelectLeagueNode leagueNode)
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
		GameEngineSingleton<GameEngineStorage>.Instance.plist.setString("TeamEditorTeam_Division", leagueNode.divisionDefinition.seasonID);
		GameEngineSingleton<GameEngineStorage>.Instance.Save();
		this.SelectLeagueEditTeam(this.panelEditTeams, leagueNode);
	}

	/// <summary>
	/// Does the same for the league tab under its own storage key.
	/// </summary>
	public void OnLeagueSelectedEditDivision(PanelTeamLeagueSelectLeagueNode leagueNode)
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
		GameEngineSingleton<GameEngineStorage>.Instance.plist.setString("TeamEditorLeague_Division", leagueNode.divisionDefinition.seasonID);
		GameEngineSingleton<GameEngineStorage>.Instance.Save();
		this.SelectLeagueEditLeague(this.panelEditLeagues, leagueNode);
	}

	/// <summary>
	/// Makes leagueNode the team tab's league. It fills the team list sorted by name, wires the
	/// per-team callbacks, and selects the team remembered under that division's key, or the first
	/// team when GetTeamNode returns null. Example: seasonID "S1" reads
	/// "TeamEditorTeam_DivisionS1_Team". SelectTeam runs before the panel's own SelectTeam, so
	/// selectedTeam and the player nodes are current first.
	/// </summary>
	public void SelectLeagueEditTeam(PanelEditTeams league, PanelTeamLeagueSelectLeagueNode leagueNode)
	{
		this.selectedLeagueEditTeam = leagueNode;
		string teamKey = "TeamEditorTeam_Division" + this.selectedLeagueEditTeam.divisionDefinition.seasonID + "_Team";
		league.panelLeagueSelect.SelectLeague(leagueNode);
		TeamDefinition teamDefinition = GameEngineSingleton<TeamManager>.Instance.GetTeamByUniqueId(GameEngineSingleton<GameEngineStorage>.Instance.plist.getString(teamKey, null));
		league.panelTeamSelect.SetTeams(leagueNode.divisionDefinition.TeamsSortedName, this.panelEditTeams.panelLeagueSelect.GetComponent<Selectable>(), this.panelEditTeams.panelTeamSelect.GetComponent<Selectable>());
		league.panelTeamSelect.onTeamEdited = this.OnTeamEdited;
		league.panelTeamSelect.onTeamLogoEdit = this.OnTeamLogoEdit;
		league.panelTeamSelect.onDownloadKitHome = this.OnDownloadHomeDress;
		league.panelTeamSelect.onDownloadKitAway = this.OnDownloadAwayDress;
		PanelEditTeamNode teamNode = league.panelTeamSelect.GetTeamNode(teamDefinition);
		if (teamNode == null)
		{
			teamNode = league.panelTeamSelect.GetFirstTeamNode();
		}
		this.SelectTeam(league, teamNode);
		league.panelTeamSelect.SelectTeam(teamNode);
	}

	/// <summary>
	/// Makes leagueNode the league tab's league. It hands the division to the league panel, wires
	/// the edit and download callbacks, and refreshes the reset button state.
	/// </summary>
	public void SelectLeagueEditLeague(PanelEditLeagues league, PanelTeamLeagueSelectLeagueNode leagueNode)
	{
		this.selectedLeagueEditLeague = leagueNode;
		league.panelLeagueSelect.SelectLeague(leagueNode);
		league.SetDivision(leagueNode.divisionDefinition);
		league.onLeagueEdited = this.OnLeagueEdited;
		league.onLeagueLogoEdit = this.OnLeagueLogoEdit;
		league.onLeagueBallEdit = this.OnLeagueBallEdit;
		league.onLeagueDownloadConfiguration = this.OnDownloadLeagueConfiguration;
		this.UpdateSelectedLeague();
	}

	/// <summary>
	/// A click on the already selected team is ignored, so nothing is saved or reloaded again.
	/// Otherwise the team is stored under the current team-tab division's key before it is
	/// selected.
	/// </summary>
	public void OnTeamSelected(PanelEditTeamNode teamNode)
	{
		if (teamNode == this.selectedTeam)
		{
			return;
		}
		GameEngineSingleton<GameEngineStorage>.Instance.plist.setString("TeamEditorTeam_Division" + this.selectedLeagueEditTeam.divisionDefinition.seasonID + "_Team", teamNode.teamDefinition.uniqueID);
		GameEngineSingleton<GameEngineStorage>.Instance.Save();
		this.SelectTeam(this.panelEditTeams, teamNode);
	}

	/// <summary>
	/// Updates selectedTeam and the player nodes, then links controller navigation. Down from the
	/// league list and up from the team list both lead to the selected team's logo button.
	/// </summary>
	public void SelectTeam(PanelEditTeams league, PanelEditTeamNode teamNode)
	{
		this.selectedTeam = teamNode;
		this.UpdateSelectedTeam();
		this.VerifySelection();
		this.panelEditTeams.panelLeagueSelect.GetComponent<GameEngineFocusable>().SetNavigationDown(this.selectedTeam.buttonLogo.GetComponent<Selectable>());
		this.panelEditTeams.panelTeamSelect.GetComponent<GameEngineFocusable>().SetNavigationUp(this.selectedTeam.buttonLogo.GetComponent<Selectable>());
	}

	/// <summary>
	/// Refreshes everything derived from selectedTeam. It loads the kit textures, shows the reset
	/// button only for customized teams, binds each of the eleven nodes to players[i] and dresses
	/// the preview characters. All node selection and fading are cleared, so after a team change
	/// the player tabs fall back to GetPlayerToSelect's choice. With selectedTeam null it only
	/// hides the reset button.
	/// </summary>
	public void UpdateSelectedTeam()
	{
		this.buttonResetTeam.gameObject.SetActive(false);
		if (this.selectedTeam == null)
		{
			return;
		}
		this.selectedTeam.teamDefinition.LoadDressTextures();
		if (this.selectedTeam.teamDefinition.isCustomized)
		{
			this.buttonResetTeam.gameObject.SetActive(true);
		}
		this.scrollIndicatorTeams.gameObject.SetActive(true);
		this.selectedTeam.UpdateTeam();
		for (int i = 0; i < 11; i++)
		{
			this.playerNodes[i].SetPlayer(this.selectedTeam.teamDefinition.players[i]);
			this.playerNodes[i].onPlayerNodeClicked = this.OnPlayerNodeSmallClicked;
			this.playerNodes[i].selected = false;
			this.playerNodes[i].fadeIfNotSelected = false;
		}
		// Material 0 is the home kit and 1 the away kit, the same indices ApplyDownloadedDress
		// uses for Home and Away.
		this.characterLeft.meshRenderer.material = this.selectedTeam.teamDefinition.materialDresses[0];
		this.characterRight.meshRenderer.material = this.selectedTeam.teamDefinition.materialDresses[1];
	}

	/// <summary>
	/// Shows the league reset button only when the league panel holds a customized division, then
	/// redraws the panel. With no division it only hides the button.
	/// </summary>
	public void UpdateSelectedLeague()
	{
		this.buttonResetLeague.gameObject.SetActive(false);
		if (this.panelEditLeagues.divisionDefinition == null)
		{
			return;
		}
		if (this.panelEditLeagues.divisionDefinition.isCustomized)
		{
			this.buttonResetLeague.gameObject.SetActive(true);
		}
		this.panelEditLeagues.UpdateDivision();
	}

	/// <summary>
	/// Each download prompt below opens the shared panel in its input state, sets the text and
	/// type, and moves focus to the action button. The stored type decides later where a result is
	/// written and where focus returns.
	/// </summary>
	public void OnTeamLogoEdit()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
		this.panelDownload.gameObject.SetActive(true);
		this.panelDownload.ShowDownloading(false);
		this.panelDownload.labelText.text = "Type or paste download URL for " + this.selectedTeam.teamDefinition.nameTeam + " Team Logo";
		this.panelDownload.type = PanelDownload.DownloadType.Logo;
		this.panelDownload.labelHeader.text = "DOWNLOAD TEAM LOGO";
		GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject = this.panelDownload.buttonAction.gameObject;
	}

	public void OnLeagueLogoEdit()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
		this.panelDownload.gameObject.SetActive(true);
		this.panelDownload.ShowDownloading(false);
		this.panelDownload.labelText.text = "Type or paste download URL for " + this.selectedLeagueEditLeague.divisionDefinition.seasonName + " Logo";
		this.panelDownload.labelHeader.text = "DOWNLOAD LEAGUE LOGO";
		this.panelDownload.type = PanelDownload.DownloadType.LogoDivision;
		GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject = this.panelDownload.buttonAction.gameObject;
	}

	public void OnLeagueBallEdit()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
		this.panelDownload.gameObject.SetActive(true);
		this.panelDownload.ShowDownloading(false);
		this.panelDownload.labelText.text = "Type or paste download URL for " + this.selectedLeagueEditLeague.divisionDefinition.seasonName + " Ball";
		this.panelDownload.labelHeader.text = "DOWNLOAD LEAGUE BALL";
		this.panelDownload.type = PanelDownload.DownloadType.BallDivision;
		GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject = this.panelDownload.buttonAction.gameObject;
	}

	public void OnDownloadLeagueConfiguration()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
		this.panelDownload.gameObject.SetActive(true);
		this.panelDownload.ShowDownloading(false);
		this.panelDownload.labelText.text = "Type or paste download URL for " + this.selectedLeagueEditLeague.divisionDefinition.seasonName + " League Kit";
		this.panelDownload.type = PanelDownload.DownloadType.DivisionConfiguration;
		this.panelDownload.labelHeader.text = "DOWNLOAD LEAGUE KIT";
		GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject = this.panelDownload.buttonAction.gameObject;
	}

	public void OnDownloadHomeDress()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
		this.panelDownload.gameObject.SetActive(true);
		this.panelDownload.ShowDownloading(false);
		this.panelDownload.labelText.text = "Type or paste download URL for " + this.selectedTeam.teamDefinition.nameTeam + " home kit";
		this.panelDownload.type = PanelDownload.DownloadType.Home;
		this.panelDownload.labelHeader.text = "DOWNLOAD HOME KIT";
		GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject = this.panelDownload.buttonAction.gameObject;
	}

	public void OnDownloadAwayDress()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
		this.panelDownload.gameObject.SetActive(true);
		this.panelDownload.ShowDownloading(false);
		this.panelDownload.labelText.text = "Type or paste download URL for " + this.selectedTeam.teamDefinition.nameTeam + " away kit";
		this.panelDownload.type = PanelDownload.DownloadType.Away;
		this.panelDownload.labelHeader.text = "DOWNLOAD AWAY KIT";
		GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject = this.panelDownload.buttonAction.gameObject;
	}

	/// <summary>
	/// Redraws both league lists so a changed league logo or name shows on either tab.
	/// </summary>
	public void UpdateLeagueNodes()
	{
		this.panelEditLeagues.panelLeagueSelect.UpdateNodes();
		this.panelEditTeams.panelLeagueSelect.UpdateNodes();
	}

	/// <summary>
	/// Cancels the prompt and returns focus to the button that opened it, chosen from the stored
	/// type.
	/// </summary>
	public void OnDownloadClose()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
		this.panelDownload.ShowDownloading(false);
		this.panelDownload.gameObject.SetActive(false);
		switch (this.panelDownload.type)
		{
		case PanelDownload.DownloadType.Logo:
			GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject = this.selectedTeam.buttonLogo.gameObject;
			break;
		case PanelDownload.DownloadType.LogoDivision:
			GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject = this.panelEditLeagues.buttonLogo.gameObject;
			break;
		case PanelDownload.DownloadType.BallDivision:
			GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject = this.panelEditLeagues.buttonBall.gameObject;
			break;
		case PanelDownload.DownloadType.DivisionConfiguration:
			GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject = this.panelEditLeagues.buttonConfiguration.gameObject;
			break;
		case PanelDownload.DownloadType.Home:
			GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject = this.selectedTeam.buttonTeamHome.gameObject;
			break;
		case PanelDownload.DownloadType.Away:
			GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject = this.selectedTeam.buttonTeamAway.gameObject;
			break;
		}
	}

	/// <summary>
	/// Starts a download from the typed URL, with focus cleared while it runs. Image types go
	/// through DownloadImage and end in OnDownloadImageDone. A league kit is fetched as text and
	/// ends in OnDownloadDone.
	/// </summary>
	public void OnDownloadImage()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
		this.panelDownload.ShowDownloading(true);
		GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject = null;
		switch (this.panelDownload.type)
		{
		case PanelDownload.DownloadType.Logo:
		case PanelDownload.DownloadType.LogoDivision:
		case PanelDownload.DownloadType.BallDivision:
		case PanelDownload.DownloadType.Home:
		case PanelDownload.DownloadType.Away:
			this.panelDownload.SetText("Downloading " + this.panelDownload.inputURL.text);
			GameEngineSingleton<GameEngineDownload>.Instance.DownloadImage(this.panelDownload.inputURL.text, this.OnDownloadImageDone, true);
			break;
		case PanelDownload.DownloadType.DivisionConfiguration:
			this.panelDownload.SetText("Downloading " + this.panelDownload.inputURL.text);
			GameEngineSingleton<GameEngineDownload>.Instance.Download(this.panelDownload.inputURL.text, this.OnDownloadDone);
			break;
		}
	}

	/// <summary>
	/// Writes the PNG to persistent storage and loads it back as the team logo. The file is named
	/// by the team's no field, so for no 7 it is "TeamLogoPath_7.png", and File.WriteAllBytes
	/// replaces it on a later download.
	/// </summary>
	public void ApplyDownloadedTeamLogo(TeamDefinition teamDefinition, byte[] bytes)
	{
		string path = Application.persistentDataPath + "/TeamLogoPath_" + teamDefinition.no + ".png";
		System.IO.File.WriteAllBytes(path, bytes);
		teamDefinition.LoadCustomLogo(path);
	}

	/// <summary>
	/// Same pattern for a division logo, keyed by seasonID.
	/// </summary>
	public void ApplyDownloadedDivisionLogo(DivisionDefinition divisionDefinition, byte[] bytes)
	{
		string path = Application.persistentDataPath + "/DivisionLogoPath_" + divisionDefinition.seasonID + ".png";
		System.IO.File.WriteAllBytes(path, bytes);
		divisionDefinition.LoadCustomLogo(path);
	}

	/// <summary>
	/// Same pattern for a division ball image, keyed by seasonID.
	/// </summary>
	public void ApplyDownloadedDivisionBall(DivisionDefinition divisionDefinition, byte[] bytes)
	{
		string path = Application.persistentDataPath + "/DivisionBallPath_" + divisionDefinition.seasonID + ".png";
		System.IO.File.WriteAllBytes(path, bytes);
		divisionDefinition.LoadCustomBall(path);
	}

	/// <summary>
	/// Stores a kit image under the name of the chosen dress material (0 home, 1 away), then
	/// reloads that material's texture.
	/// </summary>
	public void ApplyDownloadedDress(TeamDefinition teamDefinition, int dressIndex, byte[] bytes)
	{
		string path = Application.persistentDataPath + "/TeamLogoDress_" + teamDefinition.materialDresses[dressIndex].name + ".png";
		System.IO.File.WriteAllBytes(path, bytes);
		teamDefinition.LoadDressTexture(teamDefinition.materialDresses[dressIndex]);
	}

	/// <summary>
	/// Handles a single image download from the prompt. A texture is re-encoded to PNG and written
	/// for the target the panel type selects. The affected view is then refreshed, the panel closed
	/// and focus returned to the opening button. A null texture opens the failure dialog and leaves
	/// the panel open so the URL can be corrected.
	/// </summary>
	public void OnDownloadImageDone(Texture2D texture2D)
	{
		this.panelDownload.ShowDownloading(false);
		if (texture2D != null)
		{
			byte[] bytes = texture2D.EncodeToPNG();
			switch (this.panelDownload.type)
			{
			case PanelDownload.DownloadType.Logo:
				this.ApplyDownloadedTeamLogo(this.selectedTeam.teamDefinition, bytes);
				this.UpdateSelectedTeam();
				break;
			case PanelDownload.DownloadType.LogoDivision:
				// League logo and ball changes also redraw both league lists.
				this.ApplyDownloadedDivisionLogo(this.panelEditLeagues.divisionDefinition, bytes);
				this.UpdateSelectedLeague();
				this.UpdateLeagueNodes();
				break;
			case PanelDownload.DownloadType.BallDivision:
				this.ApplyDownloadedDivisionBall(this.panelEditLeagues.divisionDefinition, bytes);
				this.UpdateSelectedLeague();
				this.UpdateLeagueNodes();
				break;
			case PanelDownload.DownloadType.Home:
				this.ApplyDownloadedDress(this.selectedTeam.teamDefinition, 0, bytes);
				this.UpdateSelectedTeam();
				break;
			case PanelDownload.DownloadType.Away:
				this.ApplyDownloadedDress(this.selectedTeam.teamDefinition, 1, bytes);
				this.UpdateSelectedTeam();
				break;
			}
			this.panelDownload.gameObject.SetActive(false);
			switch (this.panelDownload.type)
			{
			case PanelDownload.DownloadType.Logo:
				GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject = this.selectedTeam.buttonLogo.gameObject;
				break;
			case PanelDownload.DownloadType.LogoDivision:
				GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject = this.panelEditLeagues.buttonLogo.gameObject;
				break;
			case PanelDownload.DownloadType.BallDivision:
				GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject = this.panelEditLeagues.buttonBall.gameObject;
				break;
			case PanelDownload.DownloadType.Home:
				GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject = this.selectedTeam.buttonTeamHome.gameObject;
				break;
			case PanelDownload.DownloadType.Away:
				GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject = this.selectedTeam.buttonTeamAway.gameObject;
				break;
			}
		}
		else
		{
			this.DownloadFailed("Failed to download image, please check the specified URL");
		}
	}

	/// <summary>
	/// Shows a one-button dialog with the reason. Closing it returns focus to the download panel's
	/// action button for another try.
	/// </summary>
	public void DownloadFailed(string reason)
	{
		Dialog dialog = UnityEngine.Object.Instantiate<GameObject>(this.prefabDialog.gameObject).GetComponent<Dialog>();
		dialog.labelHeader.text = "DOWNLOAD";
		dialog.labelButtonLeft.text = "OK";
		dialog.labelTitle.text = reason;
		dialog.panelButtonRight.gameObject.SetActive(false);
		dialog.onRightButton = null;
		dialog.initialSelectedGameObject = dialog.panelButtonLeft;
		dialog.onCloseIsLeft = true;
		this.menuManager.PushMenu(dialog, null, null, null, delegate
		{
			GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject = this.panelDownload.buttonAction.gameObject;
		});
	}

	/// <summary>
	/// Writes a downloaded texture as the league panel's division logo without refreshing any view;
	/// a null texture is ignored.
	/// </summary>
	public void OnDownloadedKitLogo(Texture2D texture2D)
	{
		if (texture2D != null)
		{
			byte[] bytes = texture2D.EncodeToPNG();
			this.ApplyDownloadedDivisionLogo(this.panelEditLeagues.divisionDefinition, bytes);
		}
	}

	/// <summary>
	/// Callback for each queued kit image. The counter rises for every item, failed or not, so the
	/// progress total stays fixed. A null texture skips the item; otherwise the image is written
	/// for the item's type and target. Either way the head item is removed and the next started, so
	/// each callback advances the queue by exactly one.
	/// </summary>
	public void OnDownloadConfigurationImageDone(Texture2D texture2D)
	{
		this.downloadedItems++;
		if (texture2D == null)
		{
			this.downloadQueue.RemoveAt(0);
			this.currentDownloadItem = null;
			this.ProcessDownloadQueue();
		}
		else
		{
			switch (this.currentDownloadItem.type)
			{
			case PanelDownload.DownloadType.Logo:
				this.ApplyDownloadedTeamLogo(this.currentDownloadItem.teamDefinition, texture2D.EncodeToPNG());
				break;
			case PanelDownload.DownloadType.LogoDivision:
				this.ApplyDownloadedDivisionLogo(this.currentDownloadItem.divisionDefinition, texture2D.EncodeToPNG());
				break;
			case PanelDownload.DownloadType.BallDivision:
				this.ApplyDownloadedDivisionBall(this.currentDownloadItem.divisionDefinition, texture2D.EncodeToPNG());
				break;
			case PanelDownload.DownloadType.Home:
				this.ApplyDownloadedDress(this.currentDownloadItem.teamDefinition, 0, texture2D.EncodeToPNG());
				break;
			case PanelDownload.DownloadType.Away:
				this.ApplyDownloadedDress(this.currentDownloadItem.teamDefinition, 1, texture2D.EncodeToPNG());
				break;
			}
			this.downloadQueue.RemoveAt(0);
			this.currentDownloadItem = null;
			this.ProcessDownloadQueue();
		}
	}

	/// <summary>
	/// Runs the kit import as a chain of callbacks. While items remain, it downloads the head item
	/// and returns, and that item's callback calls back here. Once the queue is empty, renamed
	/// teams are saved up to ten at a time, with this method as the completion callback. When both
	/// lists are empty it closes the panel, refreshes all views and saves the league configuration.
	/// </summary>
	public void ProcessDownloadQueue()
	{
		if (this.downloadQueue != null && this.downloadQueue.Count > 0)
		{
			this.currentDownloadItem = this.downloadQueue[0];
			// The total is finished plus remaining, which stays constant over a run. A queue of 5
			// shows 0/5, then 1/5 after the first callback, with the URL and any team ID on the
			// next line.
			string progressText = "Downloading " + this.downloadedItems + "/" + (this.downloadQueue.Count + this.downloadedItems);
			progressText = progressText + "\n" + this.currentDownloadItem.URL;
			if (this.currentDownloadItem.teamDefinition != null)
			{
				progressText = progressText + " for team " + this.currentDownloadItem.teamDefinition.uniqueID;
			}
			this.panelDownload.SetText(progressText);
			GameEngineSingleton<GameEngineDownload>.Instance.DownloadImage(this.currentDownloadItem.URL, this.OnDownloadConfigurationImageDone, true);
		}
		else if (this.updatedTeams != null && this.updatedTeams.Count > 0)
		{
			// Example: 23 renamed teams are saved as batches of 10, 10 and 3. The first batch
			// shows "23 left", because the count adds the current batch to the rest.
			int batchSize = Math.Min(10, this.updatedTeams.Count);
			List<TeamDefinition> batch = this.updatedTeams.GetRange(0, batchSize);
			this.updatedTeams.RemoveRange(0, batchSize);
			if (batch != null && batch.Count > 0)
			{
				this.panelDownload.SetText("Saving configuration, " + (batch.Count + this.updatedTeams.Count) + " left");
				GameEngineSingleton<TeamManager>.Instance.SaveTeams(batch, this.ProcessDownloadQueue);
			}
		}
		else
		{
			this.panelDownload.ShowDownloading(false);
			this.panelDownload.gameObject.SetActive(false);
			this.UpdateSelectedLeague();
			this.UpdateSelectedTeam();
			this.UpdateLeagueNodes();
			// Name and image changes to the division are saved here, after every queued item is
			// handled.
			GameEngineSingleton<SeasonManager>.Instance.SaveDivisionConfiguration(this.selectedLeagueEditLeague.divisionDefinition);
			GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject = this.panelEditLeagues.buttonConfiguration.gameObject;
		}
	}

	/// <summary>
	/// Handles the league kit text, which is parsed as JSON into a DivisionKit; a parse error shows
	/// a dialog and stops. The queue is built in order: league logo, league ball, then each known
	/// team's logo, home and away kit, skipping empty URLs and team IDs TeamManager does not find.
	/// Names are set on the definitions at once, and only teams whose name or short name changed
	/// are queued for saving. Empty text shows a failure dialog; non-empty text for another panel
	/// type is ignored.
	/// </summary>
	public void OnDownloadDone(byte[] bytes, string text)
	{
		if (!string.IsNullOrEmpty(text))
		{
			if (this.panelDownload.type == PanelDownload.DownloadType.DivisionConfiguration)
			{
				this.downloadKit = null;
				try
				{
					this.downloadKit = JsonWrapper.DeserializeObject<DivisionKit>(text);
				}
				catch (Exception)
				{
					this.DownloadFailed("Failed to parse league configuration kit");
					this.panelDownload.ShowDownloading(false);
					return;
				}
				// Fresh lists and counter for each import, so items from an earlier run are not
				// carried over.
				this.downloadQueue = new List<DivisionKitDownloadItem>();
				this.updatedTeams = new List<TeamDefinition>();
				this.downloadedItems = 0;
				if (!string.IsNullOrEmpty(this.downloadKit.LeagueLogoURL))
				{
					this.downloadQueue.Add(new DivisionKitDownloadItem(PanelDownload.DownloadType.LogoDivision, this.downloadKit.LeagueLogoURL, this.panelEditLeagues.divisionDefinition));
				}
				if (!string.IsNullOrEmpty(this.downloadKit.LeagueBallURL))
				{
					this.downloadQueue.Add(new DivisionKitDownloadItem(PanelDownload.DownloadType.BallDivision, this.downloadKit.LeagueBallURL, this.panelEditLeagues.divisionDefinition));
				}
				foreach (KeyValuePair<string, DivisionKitTeam> entry in this.downloadKit.Teams)
				{
					string teamID = entry.Key;
					DivisionKitTeam kitTeam = entry.Value;
					if (!string.IsNullOrEmpty(teamID))
					{
						TeamDefinition team = GameEngineSingleton<TeamManager>.Instance.GetTeamByUniqueId(teamID);
						if (team != null)
						{
							if (!string.IsNullOrEmpty(kitTeam.TeamLogoURL))
							{
								this.downloadQueue.Add(new DivisionKitDownloadItem(PanelDownload.DownloadType.Logo, kitTeam.TeamLogoURL, team));
							}
							if (!string.IsNullOrEmpty(kitTeam.TeamHomeKitURL))
							{
								this.downloadQueue.Add(new DivisionKitDownloadItem(PanelDownload.DownloadType.Home, kitTeam.TeamHomeKitURL, team));
							}
							if (!string.IsNullOrEmpty(kitTeam.TeamAwayKitURL))
							{
								this.downloadQueue.Add(new DivisionKitDownloadItem(PanelDownload.DownloadType.Away, kitTeam.TeamAwayKitURL, team));
							}
							bool teamChanged = false;
							if (!string.IsNullOrEmpty(kitTeam.TeamName))
							{
								team.nameTeam = kitTeam.TeamName;
								teamChanged = true;
							}
							if (!string.IsNullOrEmpty(kitTeam.TeamShortName))
							{
								team.nameShort = kitTeam.TeamShortName;
								teamChanged = true;
							}
							if (teamChanged)
							{
								this.updatedTeams.Add(team);
							}
						}
					}
				}
				if (!string.IsNullOrEmpty(this.downloadKit.LeagueName))
				{
					// The league name changes in memory now and is saved when ProcessDownloadQueue
					// finishes.
					this.panelEditLeagues.divisionDefinition.seasonName = this.downloadKit.LeagueName;
				}
				this.ProcessDownloadQueue();
				return;
			}
		}
		else
		{
			this.panelDownload.ShowDownloading(false);
			this.DownloadFailed("Failed to download league kit, please check the specified URL and correct format");
		}
	}

	/// <summary>
	/// Resets the selected team's customization and saves it, then reloads both kit textures so the
	/// previews drop downloaded images before the views refresh. Focus goes back to the team list.
	/// </summary>
	public void OnResetTeamClicked()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
		this.selectedTeam.teamDefinition.ResetCustomize();
		GameEngineSingleton<TeamManager>.Instance.SaveTeam(this.selectedTeam.teamDefinition);
		this.selectedTeam.teamDefinition.LoadDressTexture(this.selectedTeam.teamDefinition.materialDresses[0]);
		this.selectedTeam.teamDefinition.LoadDressTexture(this.selectedTeam.teamDefinition.materialDresses[1]);
		this.UpdateSelectedTeam();
		GameEngineSingleton<GameEngineInput>.Instance.Select(this.panelEditTeams.panelTeamSelect.gameObject, true);
	}

	/// <summary>
	/// Resets the league tab's division and saves it, refreshes the panel and both league lists,
	/// then focuses the league list.
	/// </summary>
	public void OnResetLeagueClicked()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
		this.selectedLeagueEditLeague.divisionDefinition.ResetCustomize();
		GameEngineSingleton<SeasonManager>.Instance.SaveDivisionConfiguration(this.selectedLeagueEditLeague.divisionDefinition);
		this.UpdateSelectedLeague();
		this.UpdateLeagueNodes();
		GameEngineSingleton<GameEngineInput>.Instance.Select(this.panelEditLeagues.panelLeagueSelect.gameObject, true);
	}

	/// <summary>
	/// Called by the team panel after an edit in place; refreshes the team views, then saves the
	/// team.
	/// </summary>
	public void OnTeamEdited()
	{
		this.UpdateSelectedTeam();
		GameEngineSingleton<TeamManager>.Instance.SaveTeam(this.selectedTeam.teamDefinition);
	}

	/// <summary>
	/// Refreshes the league panel, and saves the division when one is loaded.
	/// </summary>
	public void OnLeagueEdited()
	{
		this.UpdateSelectedLeague();
		if (this.panelEditLeagues.divisionDefinition != null)
		{
			GameEngineSingleton<SeasonManager>.Instance.SaveDivisionConfiguration(this.panelEditLeagues.divisionDefinition);
		}
	}

	public void UpdateEditPlayerNode(PlayerNodeSmall playerNode)
	{
		this.panelEditPlayer.SetPlayer(playerNode.playerDefinition);
	}

	public void UpdateChangePlayerNode(PlayerNodeSmall playerNode)
	{
		this.panelChangePlayers.SetPlayer(playerNode.playerDefinition);
	}

	/// <summary>
	/// An edit can change what any node shows, so all eleven nodes are rebound before the whole
	/// team is saved.
	/// </summary>
	public void OnPlayerEdited(PlayerDefinition playerDefinition)
	{
		for (int i = 0; i < 11; i++)
		{
			this.playerNodes[i].SetPlayer(this.selectedTeam.teamDefinition.players[i]);
		}
		GameEngineSingleton<TeamManager>.Instance.SaveTeam(this.selectedTeam.teamDefinition);
	}

	/// <summary>
	/// Clears selection on all eleven nodes with fading on, so only playerNode stays highlighted,
	/// then loads it into the player editor.
	/// </summary>
	public void SelecteEditPlayer(PlayerNodeSmall playerNode)
	{
		for (int i = 0; i < 11; i++)
		{
			this.playerNodes[i].selected = false;
			this.playerNodes[i].fadeIfNotSelected = true;
		}
		playerNode.selected = true;
		this.UpdateEditPlayerNode(playerNode);
	}

	/// <summary>
	/// Applies the same selection rule for the shop tab, loads the slot into the shop panel and
	/// recomputes the deploy button for the shop item in view.
	/// </summary>
	public void SelectChangePlayer(PlayerNodeSmall playerNode)
	{
		for (int i = 0; i < 11; i++)
		{
			this.playerNodes[i].selected = false;
			this.playerNodes[i].fadeIfNotSelected = true;
		}
		playerNode.selected = true;
		this.UpdateChangePlayerNode(playerNode);
		this.UpdateChangePlayerSelectedCharacterStat(null);
	}

	/// <summary>
	/// Reacts to a slot click according to the visible panel. In the shop, the shop is rebuilt for
	/// that slot's index. In the player editor, the slot is simply selected. On the league or team
	/// tab, the shop layout is shown directly through ShowChangePlayers rather than ShowTab, so
	/// lastTab and the header text stay as they were.
	/// </summary>
	public void OnPlayerNodeSmallClicked(PlayerNodeSmall playerNode)
	{
		if (this.panelChangePlayers.gameObject.activeSelf)
		{
			this.panelChangePlayers.RebuildShop(this.selectedTeam.teamDefinition, playerNode.playerDefinition.index);
			this.SelectChangePlayer(playerNode);
		}
		else if (this.panelEditPlayer.gameObject.activeSelf)
		{
			this.SelecteEditPlayer(playerNode);
		}
		else
		{
			this.ShowChangePlayers();
			this.panelChangePlayers.RebuildShop(this.selectedTeam.teamDefinition, playerNode.playerDefinition.index);
			this.SelectChangePlayer(playerNode);
		}
	}

	private void VerifySelection()
	{
	}

	/// <summary>
	/// Next behaves exactly like Back.
	/// </summary>
	public void OnNextClicked()
	{
		this.OnBackClicked();
	}

	public void OnBackClicked()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
		this.menuManager.BackMenu();
	}

	public void OnHomeClicked()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
		this.menuManager.ShowMenu(this.menuManager.menuGameMode, null, null, null, null);
	}

	/// <summary>
	/// Passes the selected team to the player editor menu before showing it.
	/// </summary>
	public void OnPlayerEditorClicked()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
		this.menuPlayerEditor.selectedTeam = this.selectedTeam.teamDefinition;
		this.menuManager.ShowMenu(this.menuPlayerEditor, null, null, null, null);
	}

	/// <summary>
	/// After a purchase, the deploy button is recomputed, an analytics event names the item and a
	/// sound plays. The owned-count label then pulses through eight 0.25 s scale tweens, delayed 0
	/// to 1.75 s, that alternate between double and normal size. That gives four pulses over two
	/// seconds.
	/// </summary>
	public void ShopItemInterfaceOnItemPurchased(GameEngineShopItem item)
	{
		this.UpdateChangePlayerSelectedCharacterStat(null);
		GameEngineSingleton<GameEngineAnalytics>.Instance.DesignEvent("Player:Purchased:" + item.storeItem.itemDefinition.itemName);
		GameEngineSingleton<GameEngineAudio>.Instance.PlayOneShot(this.audioClipPurchased, true, 1f);
		Transform selectedTransform = this.panelChangePlayers.shopPanel.snapScrollView.selectedTransform;
		if (selectedTransform != null)
		{
			ShopItemCharacter shopItemCharacter = selectedTransform.GetComponent<ShopItemCharacter>();
			iTween.ScaleTo(shopItemCharacter.labelOwnCount.gameObject, iTween.Hash(new object[]
			{
				"x",
				2f,
				"y",
				2f,
				"time",
				0.25f,
				"easeType",
				iTween.EaseType.linear,
				"delay",
				0
			}));
			iTween.ScaleTo(shopItemCharacter.labelOwnCount.gameObject, iTween.Hash(new object[]
			{
				"x",
				1f,
				"y",
				1f,
				"time",
				0.25f,
				"easeType",
				iTween.EaseType.linear,
				"delay",
				0.25f
			}));
			iTween.ScaleTo(shopItemCharacter.labelOwnCount.gameObject, iTween.Hash(new object[]
			{
				"x",
				2f,
				"y",
				2f,
				"time",
				0.25f,
				"easeType",
				iTween.EaseType.linear,
				"delay",
				0.5f
			}));
			iTween.ScaleTo(shopItemCharacter.labelOwnCount.gameObject, iTween.Hash(new object[]
			{
				"x",
				1f,
				"y",
				1f,
				"time",
				0.25f,
				"easeType",
				iTween.EaseType.linear,
				"delay",
				0.75f
			}));
			iTween.ScaleTo(shopItemCharacter.labelOwnCount.gameObject, iTween.Hash(new object[]
			{
				"x",
				2f,
				"y",
				2f,
				"time",
				0.25f,
				"easeType",
				iTween.EaseType.linear,
				"delay",
				1f
			}));
			iTween.ScaleTo(shopItemCharacter.labelOwnCount.gameObject, iTween.Hash(new object[]
			{
				"x",
				1f,
				"y",
				1f,
				"time",
				0.25f,
				"easeType",
				iTween.EaseType.linear,
				"delay",
				1.25f
			}));
			iTween.ScaleTo(shopItemCharacter.labelOwnCount.gameObject, iTween.Hash(new object[]
			{
				"x",
				2f,
				"y",
				2f,
				"time",
				0.25f,
				"easeType",
				iTween.EaseType.linear,
				"delay",
				1.5f
			}));
			iTween.ScaleTo(shopItemCharacter.labelOwnCount.gameObject, iTween.Hash(new object[]
			{
				"x",
				1f,
				"y",
				1f,
				"time",
				0.25f,
				"easeType",
				iTween.EaseType.linear,
				"delay",
				1.75f
			}));
			// Switching the object off first makes the second SetActive a real activation, which
			// restarts the particle effect.
			shopItemCharacter.particleOwn.gameObject.SetActive(false);
			shopItemCharacter.particleOwn.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Tells the shop which menu hosts it.
	/// </summary>
	public Menu ShopItemInterfaceGetShopHostingMenu()
	{
		return this;
	}

	/// <summary>
	/// Opens the out-of-coins popup with the shortfall, the amount minus the current balance: a
	/// price of 500 with 320 held shows 180. Its action opens the shop at the coins or cash section
	/// for currency "CN" or "CA"; any other currency opens the shop as it is.
	/// </summary>
	public void ShopItemInterfaceOnInsufficientFunds(GameEngineShopItem item, string currency, int amount)
	{
		this.menuManager.PushMenu(this.menuOutOfCoinsPopup, null, null, null, null);
		this.menuOutOfCoinsPopup.Show(currency, amount - GameEngineSingleton<PlayerAccount>.Instance.GetVirtualCurrencyBalance(currency, null), delegate
		{
			this.menuManager.ShowMenu(this.menuItems, null, null, null, null);
			if (currency == "CN")
			{
				this.menuItems.ShowCurrency("CN", "INSUFFICIENT COINS");
			}
			else if (currency == "CA")
			{
				this.menuItems.ShowCurrency("CA", "INSUFFICIENT CASH");
			}
		});
	}

	/// <summary>
	/// Deploys the character in view into the selected slot, and does nothing when no slot is
	/// selected. A purchased slot is revoked first, so its current character is released before the
	/// first instance of the shop item is assigned. All nodes are then rebound and the selected
	/// node gets Deployed. The shop and deploy button refresh, the team is saved, TeamManager is
	/// notified and focus returns to the slot.
	/// </summary>
	public void OnChangePlayerClicked()
	{
		int selectedPlayer = this.GetSelectedPlayer();
		PlayerNodeSmall playerNodeSmall = null;
		if (selectedPlayer == -1)
		{
			return;
		}
		GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
		ShopItemCharacter shopItemCharacter = this.panelChangePlayers.shopPanel.snapScrollView.selectedTransform.GetComponent<ShopItemCharacter>();
		PlayerDefinition playerDefinition = this.selectedTeam.teamDefinition.players[selectedPlayer];
		if (playerDefinition.IsPurchased())
		{
			playerDefinition.Revoke();
		}
		playerDefinition.Assign(shopItemCharacter.storeItem.itemDefinition.instances[0].instanceId);
		for (int i = 0; i < 11; i++)
		{
			this.playerNodes[i].SetPlayer(this.selectedTeam.teamDefinition.players[i]);
			if (this.playerNodes[i].selected)
			{
				playerNodeSmall = this.playerNodes[i];
				this.playerNodes[i].Deployed();
			}
		}
		shopItemCharacter.UpdateContent();
		this.panelChangePlayers.UpdateAllCharacters(playerDefinition);
		this.UpdateChangePlayerSelectedCharacterStat(this.panelChangePlayers.shopPanel.snapScrollView.selectedTransform);
		GameEngineSingleton<TeamManager>.Instance.SaveTeam(this.selectedTeam.teamDefinition);
		GameEngineSingleton<TeamManager>.Instance.OnPlayerDeployed();
		if (playerNodeSmall != null)
		{
			GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject = playerNodeSmall.gameObject;
		}
	}

	/// <summary>
	/// Decides whether the deploy button is usable for a shop node, using the shop's current item
	/// when node is null. It is enabled only when the character's deployableCount is above zero and
	/// the selected slot does not already hold that same purchased character; with no node it is
	/// disabled. The swipe hint delay is 999999 while deploying is possible and 0.5 when it is not.
	/// Navigation around the item's button area is linked only while its purchase button shows,
	/// leading right to deploy when usable, otherwise to playerNode1.
	/// </summary>
	public void UpdateChangePlayerSelectedCharacterStat(Transform node)
	{
		ShopItemCharacter shopItemCharacter = null;
		if (node == null)
		{
			node = this.panelChangePlayers.shopPanel.snapScrollView.selectedTransform;
		}
		if (node == null)
		{
			this.buttonDeployPlayer.interactable = false;
			return;
		}
		shopItemCharacter = node.GetComponent<ShopItemCharacter>();
		if (((CharacterDefinition)shopItemCharacter.storeItem.itemDefinition).deployableCount > 0)
		{
			this.buttonDeployPlayer.interactable = true;
			this.buttonDeployPlayer.GetComponentInChildren<PanelTeachTouch>().delay = 0.5f;
			this.panelChangePlayers.GetComponentInChildren<PanelTeachSwipe>().delay = 999999f;
			int selectedPlayer = this.GetSelectedPlayer();
			if (selectedPlayer >= 0)
			{
				PlayerDefinition playerDefinition = this.selectedTeam.teamDefinition.players[selectedPlayer];
				if (playerDefinition.IsPurchased() && playerDefinition.characterDefinition == shopItemCharacter.storeItem.itemDefinition)
				{
					this.buttonDeployPlayer.interactable = false;
				}
			}
		}
		else
		{
			this.buttonDeployPlayer.interactable = false;
		}
		if (!this.buttonDeployPlayer.interactable)
		{
			this.panelChangePlayers.GetComponentInChildren<PanelTeachSwipe>().delay = 0.5f;
		}
		if (shopItemCharacter.buttonPurchase.gameObject.activeSelf)
		{
			this.panelChangePlayers.shopPanel.snapScrollView.GetComponent<GameEngineFocusable>().SetNavigationDown(shopItemCharacter.buttonArea.GetComponent<Selectable>());
			this.panelChangePlayers.shopPanel.snapScrollView.GetComponent<GameEngineFocusable>().SetNavigationConfirm(shopItemCharacter.buttonArea.GetComponent<Selectable>());
			shopItemCharacter.buttonArea.GetComponent<GameEngineFocusable>().SetNavigationUp(this.panelChangePlayers.shopPanel.snapScrollView.GetComponent<Selectable>());
			if (this.buttonDeployPlayer.interactable)
			{
				shopItemCharacter.buttonArea.GetComponent<GameEngineFocusable>().SetNavigationRight(this.buttonDeployPlayer.GetComponent<Selectable>());
			}
			else
			{
				shopItemCharacter.buttonArea.GetComponent<GameEngineFocusable>().SetNavigationRight(this.playerNode1.GetComponent<Selectable>());
			}
		}
		else
		{
			this.panelChangePlayers.shopPanel.snapScrollView.GetComponent<GameEngineFocusable>().SetNavigationDown(null);
			this.panelChangePlayers.shopPanel.snapScrollView.GetComponent<GameEngineFocusable>().SetNavigationConfirm(null);
			shopItemCharacter.buttonArea.GetComponent<GameEngineFocusable>().SetNavigationUp(null);
			shopItemCharacter.buttonArea.GetComponent<GameEngineFocusable>().SetNavigationRight(null);
		}
	}

	/// <summary>
	/// Each shop page change recomputes the deploy state for the node now in view.
	/// </summary>
	public void OnCharacterPageChanged(int page, Transform node)
	{
		this.UpdateChangePlayerSelectedCharacterStat(node);
	}

	/// <summary>
	/// Moves focus to the selected team's logo button.
	/// </summary>
	public void OnEnterEditModeClicked()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
		GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject = this.selectedTeam.buttonLogo.gameObject;
	}

	/// <summary>
	/// Reports which child of a league scroll view matches that tab's selected division, by a
	/// linear scan of the content transforms. If the selected league is the third child, the answer
	/// is 2. Any other scroll view, or no match, gives -1.
	/// </summary>
	public int GameEngineSnapScrollViewGetSelectedIndex(GameEngineSnapScrollView snapScrollView)
	{
		if (snapScrollView == this.panelEditTeams.panelLeagueSelect.scrollView)
		{
			int teamLeagueIndex = 0;
			foreach (Transform node in this.panelEditTeams.panelLeagueSelect.scrollView.content)
			{
				if (node.GetComponent<PanelTeamLeagueSelectLeagueNode>().divisionDefinition == this.selectedLeagueEditTeam.divisionDefinition)
				{
					return teamLeagueIndex;
				}
				teamLeagueIndex++;
			}
		}
		if (snapScrollView == this.panelEditLeagues.panelLeagueSelect.scrollView)
		{
			int leagueIndex = 0;
			foreach (Transform node in this.panelEditLeagues.panelLeagueSelect.scrollView.content)
			{
				if (node.GetComponent<PanelTeamLeagueSelectLeagueNode>().divisionDefinition == this.selectedLeagueEditLeague.divisionDefinition)
				{
					return leagueIndex;
				}
				leagueIndex++;
			}
		}
		return -1;
	}

	/// <summary>
	/// Starts a purchase of the shop item in view, and does nothing when none is selected.
	/// </summary>
	public void OnChangePlayerNodeClicked()
	{
		Transform selectedTransform = this.panelChangePlayers.shopPanel.snapScrollView.selectedTransform;
		if (selectedTransform == null)
		{
			return;
		}
		selectedTransform.GetComponent<ShopItemCharacter>().OnPurchaseClicked();
	}

	/// <summary>
	/// Writes the same three remembered-selection keys as Select, for a given division, without
	/// saving storage or touching the views. BuildLeagueNodes reads them on the next opening.
	/// </summary>
	public void SelectDivisionAndTeam(DivisionDefinition divisionDefinition, TeamDefinition teamDefinition)
	{
		GameEngineSingleton<GameEngineStorage>.Instance.plist.setString("TeamEditorTeam_Division", divisionDefinition.seasonID);
		GameEngineSingleton<GameEngineStorage>.Instance.plist.setString("TeamEditorLeague_Division", divisionDefinition.seasonID);
		GameEngineSingleton<GameEngineStorage>.Instance.plist.setString("TeamEditorTeam_Division" + divisionDefinition.seasonID + "_Team", teamDefinition.uniqueID);
	}

	/// <summary>
	/// Opens an external help web page with Application.OpenURL.
	/// </summary>
	public void OnCustomizeInfoClicked()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
		Application.OpenURL("http://www.gamestudio.example/ss18customize");
	}
}
