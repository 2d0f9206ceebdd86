using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Daily events, the profile and notifications, on the menu scene the host builds, logged in as a fresh guest.
public class EventTests : SceneTest
{
    static MenuOnlineChallenges OpenDailyEvents()
    {
        Click("buttonPlay");
        Click("MenuButtonDailyGame");
        return Menu<MenuOnlineChallenges>();
    }

    // Another player of the backend, on an event's leaderboard with the given score.
    static string Rival(string leaderboard, int score)
    {
        string id = null;
        PlayFabClientAPI.LoginWithCustomID(new LoginWithCustomIDRequest { CustomId = "rival", CreateAccount = true }, r => id = r.PlayFabId, null);
        PlayFabClientAPI.UpdateUserTitleDisplayName(new UpdateUserTitleDisplayNameRequest { DisplayName = "RIVAL" }, null, null);
        Score(id, leaderboard, score);
        return id;
    }

    // A player's value of a statistic, set in the backend's data file.
    static void Score(string playFabId, string statistic, int value)
    {
        string file = Path.Combine(Application.persistentDataPath, "playfab.json");
        var store = JsonNode.Parse(File.ReadAllText(file));
        store["Accounts"][playFabId]["Statistics"][statistic] = value;
        File.WriteAllText(file, store.ToJsonString());
    }

    [Fact]
    public void TheHubTickerShowsTheEventsAndScrolls()
    {
        Start();
        Click("buttonPlay");

        var ticker = UnityEngine.Object.FindObjectOfType<MenuButtonDailyGame>();
        Assert.Equal(3, ticker.scrollView.content.childCount);
        Assert.Equal("GERMANY", ticker.scrollView.content.GetChild(0).GetComponent<PanelDailyGame>().labelTeamHomeName.text);
        Assert.Equal("+50 XP", ticker.scrollView.content.GetChild(0).GetComponent<PanelDailyGame>().labelXP.text);
        Assert.True(ticker.panelTicker.gameObject.activeSelf);
        FrameLoop.Run(3.5f);
        Assert.Equal(1, ticker.scrollView.selectedPage);
    }

    [Fact]
    public void DailyEventsShowTheCollectionsTheirEventsAndPrizes()
    {
        Start();
        var menu = OpenDailyEvents();

        Assert.Same(menu, GameEngineMenuManager.menuManager.CurrentMenu);
        var daily = GameObject.Find("Daily").GetComponent<EventCollectionButton>();
        var weekly = GameObject.Find("Weekly").GetComponent<EventCollectionButton>();
        Assert.Equal("DAILY CHALLENGES", daily.labelEventName.text);
        Assert.True(daily.IsSelected());
        Assert.True(weekly.IsLocked());
        Assert.Equal("RANK 5", weekly.labelLockedRank.text);

        Assert.Equal(2, menu.scrollViewEvents.pages);
        Assert.Equal("GERMANY", menu.selectedEventNode.labelTeamHomeName.text);
        Assert.Equal("BRAZIL", menu.selectedEventNode.labelTeamAwayName.text);
        Assert.Null(Program.Run(new[] { "select", "scrollViewEvents", "2" }));
        Assert.Equal("+80 XP", menu.selectedEventNode.labelXP.text);

        Click("buttonInfo");
        var prizes = menu.panelEventInfo.scrollRectTable.content.GetComponentsInChildren<EventPrizeMoney>();
        Assert.Equal(new[] { "1", "2", "3" }, prizes.Select(p => p.labelRank.text));
        Assert.All(prizes, p => Assert.Equal("WAITING...", p.labelName.text));
        Click("buttonClose");
        Assert.False(menu.panelEventInfo.gameObject.activeSelf);

        Click("Weekly");
        Assert.True(menu.panelEventCollectionInfo.gameObject.activeSelf);
        Assert.Equal("The week's hardest match.", menu.panelEventCollectionInfo.labelCollectionInfo.text);
        Click("buttonClose");
        Assert.False(menu.panelEventCollectionInfo.gameObject.activeSelf);
    }

    [Fact]
    public void PlayingAnEventSelectsItChargesTheFeeAndStartsItsMatch()
    {
        Start();
        OpenDailyEvents();
        var profile = GameProfile.Instance;

        Click("buttonEventNode");

        Assert.Same(Menu<MenuGameSettings>(), Manager.CurrentMenu);
        Assert.Equal("Daily_GER_BRA", profile.selectedEventConfiguration.uniqueKey);
        Assert.Equal(GameMode.Event, profile.selectedGameModeDefinition.gameMode);
        Assert.Equal("100", Menu<MenuGameSettings>().panelFeePrizeInfo.panelFeeInfo.labelPrice.text);
        Assert.Equal("300", Menu<MenuGameSettings>().panelFeePrizeInfo.panelPrizeInfo.labelPrice.text);

        Click("buttonNext");
        var header = Manager.menuHeader;
        Assert.True(RunUntil(() => header.labelCoins.text == 900.ToString("N0"), 10));
        Assert.Contains(GameEngineSingleton<GameEngineAnalytics>.Instance.events, e => e.StartsWith("Currency:CN:-100:Game"));
        Assert.True(RunUntil(() => SceneManager.GetActiveScene().name == LevelScene.Name, 10));
        var game = Global.global.game;
        Assert.True(RunUntil(() => game.hud.labelTeamLeft.text != "", 5));
        Assert.Equal(profile.selectedEventConfiguration.Difficulty, (int)game.calculatedDifficultyLevel);
        Assert.Equal(("GER", "BRA"), (game.hud.labelTeamLeft.text, game.hud.labelTeamRight.text));
    }

    [Fact]
    public void AFeeAboveTheBalanceOpensTheOutOfCoinsPopup()
    {
        Start();
        var menu = OpenDailyEvents();
        menu.selectedEventNode.eventConfiguration.Fee = 5000;

        Click("buttonNext");

        Assert.Same(Menu<MenuOutOfCoinsPopup>(), Manager.CurrentMenu);
        Assert.Null(GameEngineSingleton<GameProfile>.Instance.selectedEventConfiguration);
        Assert.Equal("no button buttonNext", Program.Run(new[] { "click", "buttonNext" })); // the popup covers the menu
    }

    [Fact]
    public void AnEventCardShowsThePrizeOfThePlayersRank()
    {
        Start();
        Score(PlayerAccount.Instance.userProfile.userPlayerAccountID, "Daily_GER_BRA", 2);
        var menu = OpenDailyEvents();

        var node = menu.selectedEventNode;
        Assert.Equal("#1", node.labelEventRank.text);
        Assert.Equal("1,000 CN", node.labelEventPrize.label.text);
        Assert.Equal("1", menu.scrollViewLeaderboard.content.GetChild(0).GetComponent<LeaderboardEntry>().labelRank.text);
    }

    [Fact]
    public void TheProfileShowsRankAndXP()
    {
        Start();
        Score(PlayerAccount.Instance.userProfile.userPlayerAccountID, "XP", 300);
        Click("buttonPlay");
        Click("MenuButtonRanking");

        var panel = Menu<MenuPlayerProfile>().panelProfile;
        Assert.Equal("300 XP", panel.labelXP.text);
        Assert.Equal("3", panel.rankStatus.labelRank.text);
        Assert.Equal(PlayerAccount.Instance.userProfile.userDisplayName, panel.labelName.text);
        Assert.True(Menu<MenuPlayerProfile>().buttonLinkZendatorID.gameObject.activeSelf);
    }

    [Fact]
    public void LogOutLogsInAgainAsTheDevicesGuest()
    {
        Start();
        string id = PlayerAccount.Instance.userProfile.userPlayerAccountID;
        Click("buttonPlay");
        Click("MenuButtonRanking");

        Menu<MenuPlayerProfile>().OnUnlinkZendatorID();

        Assert.True(PlayerAccount.Instance.IsUserLoggedIn());
        Assert.True(PlayerAccount.Instance.IsGuest());
        Assert.Equal(id, PlayerAccount.Instance.userProfile.userPlayerAccountID);
        Assert.False(Manager.spinnerActive);
        Assert.Equal(PlayerAccount.Instance.userProfile.userDisplayName, Menu<MenuPlayerProfile>().panelProfile.labelName.text);
    }

    [Fact]
    public void SigningInOrLinkingFacebookIsRefusedAndKeepsTheGuest()
    {
        Start();
        Click("buttonPlay");
        Click("MenuButtonRanking");
        var login = Menu<MenuLoginZendator>();

        Click("buttonLinkZendatorID");
        Click("buttonLogin");
        Assert.Equal("LOGIN FAILED: SIGN-IN NOT AVAILABLE", login.labelStatus.text);
        Click("buttonBack");
        Assert.Same(Menu<MenuPlayerProfile>(), Manager.CurrentMenu);

        Menu<MenuPlayerProfile>().OnLinkToFacebook();
        Assert.Equal("LOGIN FAILED: FACEBOOK NOT AVAILABLE", login.labelStatus.text);
        Assert.True(PlayerAccount.Instance.IsGuest());
    }

    [Fact]
    public void AnotherPlayersProfileFromALeaderboardAddsAFriend()
    {
        string rival = Rival("Daily_GER_BRA", 3);
        Start();
        var menu = OpenDailyEvents();

        Click("entry1");
        var popup = Menu<MenuPlayerProfilePopup>();
        Assert.Same(popup, Manager.CurrentMenu);
        Assert.Equal("RIVAL", popup.panelProfile.labelName.text);
        Assert.Equal("ADD AS FRIEND", popup.labelAddFriends.text);

        popup.buttonAddAsFriend.onClick.Invoke();

        Assert.Equal("NOW FRIENDS", popup.labelAddFriends.text);
        Assert.False(popup.buttonAddAsFriend.interactable);
        Assert.NotNull(GameEngineSingleton<NetworkManager>.Instance.GetChatFriend(rival));

        // After a new start the backend's friend is a chat friend again.
        Start();
        OpenDailyEvents();
        Click("entry1");
        Assert.Equal("FRIENDS", Menu<MenuPlayerProfilePopup>().labelAddFriends.text);
        popup.playerID = PlayerAccount.Instance.userProfile.userPlayerAccountID;
        popup.UpdateProfile();
        Assert.DoesNotContain("NOW FRIENDS", MenuScene.Describe()); // the label hides with its button
        popup = Menu<MenuPlayerProfilePopup>();
        popup.playerID = "NOBODY";
        popup.UpdateProfile();
        Assert.DoesNotContain("labelName \"RIVAL\"", MenuScene.Describe()); // the last profile hides with its details
    }

    [Fact]
    public void ANotificationShowsOnAMenuThatAllowsIt()
    {
        Start();
        FrameLoop.Step();
        Assert.Equal("menuMain", Manager.CurrentMenu.name);

        Click("buttonPlay");
        Click("MenuButtonHallOfFame");
        FrameLoop.Step();

        var popup = Menu<MenuNotificationPopup>();
        Assert.Same(popup, Manager.CurrentMenu);
        var news = popup.scrollView.content.GetComponentInChildren<NewsEntry>();
        Assert.Equal("NEWS - WELCOME", news.labelTitle.text);
        Assert.True(news.imageNew.gameObject.activeSelf);

        Click("buttonBack");
        FrameLoop.Step();
        Assert.Same(Menu<MenuHallOfFame>(), Manager.CurrentMenu);

        // Read, it stays read after a new start.
        Start();
        Click("buttonPlay");
        Click("MenuButtonHallOfFame");
        FrameLoop.Step();
        Assert.Same(Menu<MenuHallOfFame>(), Manager.CurrentMenu);
    }
}
