using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The menu scene as the host builds it, on a data folder of its own: a new start of the game.
public static class MenuHost
{
    public static MenuManager Manager => (MenuManager)GameEngineMenuManager.menuManager;

    public static void Start(bool offline = false)
    {
        foreach (var kept in new Component[] { UnityEngine.Object.FindObjectOfType<GameProfile>(true), UnityEngine.Object.FindObjectOfType<PlayerAccount>(true), UnityEngine.Object.FindObjectOfType<NetworkManager>(true), UnityEngine.Object.FindObjectOfType<Autoplay>(true) })
            if (kept) UnityEngine.Object.DestroyImmediate(kept.gameObject);
        Environment.SetEnvironmentVariable("GAME_DATA", Directory.CreateTempSubdirectory("menu-").FullName);
        PlayFab.PlayFabClientAPI.offline = offline;
        Program.Start();
    }

    // Presses the button of the screen named so, as the host's click does.
    public static void Click(string name)
    {
        MenuScene.VisibleButtons().First(b => MenuScene.Name(b.transform) == name).onClick.Invoke();
        FrameLoop.Step();
    }
}

public class MenuTests : SceneTest, IDisposable
{
    static MenuManager Manager => MenuHost.Manager;

    // The network comes back and the bot stops for the tests that follow.
    public void Dispose()
    {
        PlayFab.PlayFabClientAPI.offline = false;
        var autoplay = UnityEngine.Object.FindObjectOfType<Autoplay>(true);
        if (autoplay) UnityEngine.Object.DestroyImmediate(autoplay.gameObject);
    }

    [Fact]
    public void StartShowsTheMainMenuWithTheCoins()
    {
        MenuHost.Start();
        Assert.Same(Manager.menuMain, Manager.CurrentMenu);
        Assert.True(PlayerAccount.Instance.IsUserLoggedIn());
        Assert.True(PlayerAccount.Instance.userProfile.coins > 0);
        Assert.Contains("coins " + PlayerAccount.Instance.userProfile.coins.ToString("N0"), MenuScene.Describe());
    }

    [Fact]
    public void HubTilesShowTheirTextsAndOpenTheirMenus()
    {
        MenuHost.Start();
        MenuHost.Click("buttonPlay");
        Assert.Same(Manager.menuGameMode, Manager.CurrentMenu);
        Assert.Contains("[MenuButtonSeasons] \"SEASONS\" \"PLAY A SEASON\"", MenuScene.Describe());
        foreach (var tile in Manager.menuGameMode.menuButtons.Where(b => b.menuToOpen != null))
        {
            Manager.ShowMenu(Manager.menuGameMode);
            Assert.True(tile.isEnabled);
            Program.Run(new[] { "click", tile.name }); // as the host does: a menu's own failure is reported, not the tile's
            Assert.Same(tile.menuToOpen, Manager.OpenMenus[0]);
        }
    }

    [Fact]
    public void AfterTheTutorialTheHubGivesTheJuniorTeamsPass()
    {
        MenuHost.Start();
        PlayerAccount.Instance.GrantItem(Manager.rewardPlayedTutorial);
        MenuHost.Click("buttonPlay");
        Assert.Same(Manager.menuRewardPopup, Manager.CurrentMenu);
        Assert.Equal("You got the Pass for the Junior Teams", Manager.menuRewardPopup.labelTitle.text);
        Assert.True(Manager.rewardTrainingTeams.unlocked);
    }

    [Fact]
    public void OfflineLocksTheOnlineTilesAndShowsTheOfflineDialog()
    {
        MenuHost.Start(offline: true);
        MenuHost.Click("buttonPlay");
        var dialog = Assert.IsType<Dialog>(Manager.CurrentMenu);
        Assert.Equal("OFFLINE MODE", dialog.labelHeader.text);
        MenuHost.Click("buttonLeft");
        Assert.Same(Manager.menuGameMode, Manager.CurrentMenu);
        Assert.False(dialog);
        var screen = MenuScene.Describe();
        Assert.Contains("[MenuButtonShop] \"SHOP\" \"ONLY ONLINE\" \"OFFLINE\" (locked)", screen);
        Assert.Contains("[MenuButtonQuickGame] \"QUICK GAME\" \"PLAY A FRIENDLY MATCH\"\n", screen);
    }

    [Fact]
    public void OptionsSetQualityAndSound()
    {
        MenuHost.Start();
        MenuHost.Click("buttonPlay");
        MenuHost.Click("buttonOptions");
        MenuHost.Click("buttonQualityLow");
        MenuHost.Click("buttonSoundOff");
        Assert.Equal(GameEngineQuality.QualityLevel.Low, GameEngineQuality.Instance.GetQualityLevelEnum());
        Assert.True(GameEngineAudio.Instance.muteAllAudio);
        var screen = MenuScene.Describe();
        Assert.Contains("[buttonQualityLow] \"LOW\"\n  [buttonQualityMedium] \"MEDIUM\" (dim)", screen);
        Assert.Contains("[buttonSoundOn] \"SOUND ON\" (dim)\n  [buttonSoundOff] \"SOUND OFF\"\n", screen);
        MenuHost.Click("buttonSoundOn");
        Assert.False(GameEngineAudio.Instance.muteAllAudio);
    }

    [Fact]
    public void PlayerEditorShowsTheTeamsElevenPlayers()
    {
        MenuHost.Start();
        var editor = Manager.menuTeamEditor.menuPlayerEditor;
        var team = GameProfile.Instance.teamDefinitions.First(t => t.uniqueID == "GER");
        editor.selectedTeam = team;
        Manager.ShowMenu(editor);
        Assert.Equal(team.players.Take(11).Select(p => p.playerName), editor.playerNodes.Select(n => n.labelPlayerName.text));
        MenuHost.Click("buttonBack");
        Assert.Same(Manager.menuMain, Manager.CurrentMenu);
    }

    [Fact]
    public void HallOfFameCountsTrophiesPerCategoryAndListsTheChosenOne()
    {
        MenuHost.Start();
        var trophies = GameProfile.Instance.trophyDefinitions;
        var categories = trophies.Select(t => t.trophyCategoryFilter).Distinct().ToList();
        MenuHost.Click("buttonPlay");
        MenuHost.Click("MenuButtonHallOfFame");
        var menu = (MenuHallOfFame)Manager.OpenMenus[0];
        Assert.Equal(categories.Select(c => "0 / " + trophies.Count(t => t.trophyCategoryFilter == c)),
            menu.nodeTrophyOverviewPanel.Cast<Transform>().Select(n => n.GetComponent<TrophyOverviewNode>().labelState.text));
        menu.scrollViewTrophyOverview.ScrollTo(1, false);
        MenuHost.Click("trophyCategory");
        Assert.Equal(trophies.Count(t => t.trophyCategoryFilter == categories[1]), menu.nodePanel.childCount);
    }

    [Fact]
    public void AutoplayGoesThroughTheMenus()
    {
        MenuHost.Start();
        Autoplay.Instance.EnableAutoplay();
        var seen = new HashSet<string>();
        FrameLoop.RunUntil(() => { seen.Add(Manager.OpenMenus[0].name); return seen.Count >= 3; }, 60f);
        Assert.Contains("MenuGameMode", seen);
        Assert.True(seen.Count >= 3, string.Join(", ", seen));
    }
}
