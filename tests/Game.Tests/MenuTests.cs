using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The menu scene as the host builds it, on a data folder of its own: a new start of the game.
public class MenuTests : SceneTest
{
    [Fact]
    public void StartShowsTheMainMenuWithTheCoins()
    {
        Start();
        Assert.Same(Manager.menuMain, Manager.CurrentMenu);
        Assert.True(PlayerAccount.Instance.IsUserLoggedIn());
        Assert.True(PlayerAccount.Instance.userProfile.coins > 0);
        Assert.Contains("coins " + PlayerAccount.Instance.userProfile.coins.ToString("N0"), MenuScene.Describe());
    }

    [Fact]
    public void HubTilesShowTheirTextsAndOpenTheirMenus()
    {
        Start();
        Click("buttonPlay");
        Assert.Same(Manager.menuGameMode, Manager.CurrentMenu);
        Assert.Contains("[MenuButtonSeasons] \"SEASONS\" \"PLAY A SEASON\"", MenuScene.Describe());
        foreach (var tile in Manager.menuGameMode.menuButtons.Where(b => b.menuToOpen != null))
        {
            Manager.ShowMenu(Manager.menuGameMode);
            Assert.True(tile.isEnabled);
            Assert.Null(Program.Run(new[] { "click", tile.name })); // as the host does: nothing to report, no exception
            Assert.Same(tile.menuToOpen, Manager.OpenMenus[0]);
        }
    }

    [Fact]
    public void AfterTheTutorialTheHubGivesTheJuniorTeamsPass()
    {
        Start();
        PlayerAccount.Instance.GrantItem(Manager.rewardPlayedTutorial);
        Click("buttonPlay");
        Assert.Same(Manager.menuRewardPopup, Manager.CurrentMenu);
        Assert.Equal("You got the Pass for the Junior Teams", Manager.menuRewardPopup.labelTitle.text);
        Assert.True(Manager.rewardTrainingTeams.unlocked);
    }

    [Fact]
    public void OfflineLocksTheOnlineTilesAndShowsTheOfflineDialog()
    {
        Start(offline: true);
        Click("buttonPlay");
        var dialog = Assert.IsType<Dialog>(Manager.CurrentMenu);
        Assert.Equal("OFFLINE MODE", dialog.labelHeader.text);
        Click("buttonLeft");
        Assert.Same(Manager.menuGameMode, Manager.CurrentMenu);
        Assert.False(dialog);
        var screen = MenuScene.Describe();
        Assert.Contains("[MenuButtonShop] \"SHOP\" \"ONLY ONLINE\" \"OFFLINE\" (locked)", screen);
        Assert.Contains("[MenuButtonQuickGame] \"QUICK GAME\" \"PLAY A FRIENDLY MATCH\"\n", screen);
    }

    [Fact]
    public void OptionsSetQualityAndSoundAndKeepThemForTheNextStart()
    {
        Start();
        Click("buttonPlay");
        Click("buttonOptions");
        Click("buttonQualityLow");
        Click("buttonSoundOff");
        Start();
        Click("buttonPlay");
        Click("buttonOptions");
        Assert.Equal(GameEngineQuality.QualityLevel.Low, GameEngineQuality.Instance.GetQualityLevelEnum());
        Assert.True(GameEngineAudio.Instance.muteAllAudio);
        var screen = MenuScene.Describe();
        Assert.Contains("[buttonQualityLow] \"LOW\"\n  [buttonQualityMedium] \"MEDIUM\" (dim)", screen);
        Assert.Contains("[buttonSoundOn] \"SOUND ON\" (dim)\n  [buttonSoundOff] \"SOUND OFF\"\n", screen);
        Click("buttonSoundOn");
        Assert.False(GameEngineAudio.Instance.muteAllAudio);
    }

    [Fact]
    public void PlayerEditorShowsTheTeamsElevenPlayers()
    {
        Start();
        var editor = Manager.menuTeamEditor.menuPlayerEditor;
        var team = GameProfile.Instance.teamDefinitions.First(t => t.uniqueID == "GER");
        editor.selectedTeam = team;
        Manager.ShowMenu(editor);
        Assert.Equal(team.players.Take(11).Select(p => p.playerName), editor.playerNodes.Select(n => n.labelPlayerName.text));
        Click("buttonBack");
        Assert.Same(Manager.menuMain, Manager.CurrentMenu);
    }

    [Fact]
    public void HallOfFameCountsTrophiesPerCategoryAndListsTheChosenOne()
    {
        Start();
        var trophies = GameProfile.Instance.trophyDefinitions;
        var categories = trophies.Select(t => t.trophyCategoryFilter).Distinct().ToList();
        Click("buttonPlay");
        Click("MenuButtonHallOfFame");
        Click("buttonBack"); // the news popup over it
        var menu = (MenuHallOfFame)Manager.OpenMenus[0];
        Assert.Equal(categories.Select(c => "0 / " + trophies.Count(t => t.trophyCategoryFilter == c)),
            menu.nodeTrophyOverviewPanel.Cast<Transform>().Select(n => n.GetComponent<TrophyOverviewNode>().labelState.text));
        menu.scrollViewTrophyOverview.ScrollTo(1, false);
        Click("trophyCategory");
        Assert.Equal(trophies.Count(t => t.trophyCategoryFilter == categories[1]), menu.nodePanel.childCount);
        Assert.Contains("labelLocked \"LOCKED\"", MenuScene.Describe());
    }

    [Fact]
    public void AutoplayGoesThroughTheMenus()
    {
        Start();
        Autoplay.Instance.EnableAutoplay();
        var seen = new HashSet<string>();
        RunUntil(() => { seen.Add(Manager.OpenMenus[0].name); return seen.Count >= 3; }, 60f);
        Assert.Contains("MenuGameMode", seen);
        Assert.True(seen.Count >= 3, string.Join(", ", seen));
    }

    [Fact]
    public void QuickGameSetUpFromTheHostChoosesTeamsUnlocksOneAndStartsTheMatch()
    {
        Start();
        Run("click buttonPlay");
        Run("click MenuButtonQuickGame");
        Assert.Contains("panelTeamLeagueSelectLeagueHome.panelTeamSelect: page 1 of 4\n  labelTeamName \"ARGENTINA\"", MenuScene.Describe());
        Assert.True(MenuScene.Interactable(Menu<MenuQuickGame>().buttonNext));
        Assert.Null(Run("select panelTeamLeagueSelectLeagueAway.panelLeagueSelect 2"));
        Run("click panelTeamLeagueSelectLeagueAway.panelLeagueSelect");
        Run("select panelTeamLeagueSelectLeagueAway.panelTeamSelect 3");
        Assert.Contains("labelTeamNameSmall \"NETHERLANDS\"\n  labelVideoInfo \"1 LEFT\"", MenuScene.Describe());
        Assert.Equal("buttonNext is locked", Run("click buttonNext"));
        Run("click buttonVideo");
        Assert.Null(Run("click buttonNext"));
        Assert.Null(Run("click imageHard"));
        Assert.Equal(2, GameEngineSingleton<GameProfile>.Instance.gameSettingDifficultyLevel);
        Run("click buttonNext");
        Assert.Same(Menu<MenuPrepareMatch>(), Manager.CurrentMenu);
        Assert.DoesNotContain("[button", MenuScene.Describe()); // the game hides its way back there
        Run("wait 2");
        Assert.StartsWith("MATCH ARG 0 : 0 NED", MenuScene.Describe());
        Assert.True(Global.global.game.hud.panelEasyGameHint.gameObject.activeSelf);
        Assert.DoesNotContain("hint", MenuScene.Describe()); // its text is not known: a blank placeholder
    }

    [Fact]
    public void TheTypedBetIsTakenWithinTheTitleDatasBounds()
    {
        Start();
        foreach (var button in new[] { "buttonPlay", "MenuButtonOnline", "buttonNext" }) Run("click " + button);
        var panel = Menu<MenuOnlineMatch>().panelBet;
        Run("type inputBet 500");
        Assert.Equal(500, panel.bet);
        Run("type inputBet 5");
        Assert.Equal(50, panel.bet);
        Assert.Equal("50", panel.inputBet.text);
        Manager.PushMenu(Menu<MenuOnlineMatch>().menuOutOfCoinsPopup); // as a bet above the balance does
        Assert.Equal("no input field inputBet", Run("type inputBet 70")); // the popup covers the bet
    }
}
