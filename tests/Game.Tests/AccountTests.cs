using Xunit;

// The account on the backend stand-in, with the game profile loaded from src/Data as the menu scene holds them.
public class AccountTests : SceneTest
{
    static GameProfile profile => GameProfile.Instance;

    [Fact]
    public void LoginRestoresSavedTeamEditAndStorage()
    {
        Start();
        Click("buttonPlay");
        Click("MenuButtonTeamEditor");
        Click("buttonEditTeam");
        var arg = TeamManager.Instance.GetTeamByUniqueId("ARG");
        Assert.Same(arg, Manager.menuTeamEditor.selectedTeam.teamDefinition);
        arg.players[9].playerName = "NUMBER TEN";
        arg.players[9].no = 30;
        TeamManager.Instance.SaveTeam(arg);
        GameEngineStorage.Instance.plist.setInt("QuickGame.Difficulty", 3);
        GameEngineStorage.Instance.Save();
        Assert.Null(Run("type inputTeamName STICK UNITED")); // the name as typed in the team editor

        Start();
        arg = TeamManager.Instance.GetTeamByUniqueId("ARG");
        Assert.Equal("STICK UNITED", arg.nameTeam);
        Assert.Equal("ARG", arg.nameShort);
        Assert.Equal("NUMBER TEN", arg.players[9].playerName);
        Assert.Equal(30, arg.players[9].no);
        Assert.Equal(1, arg.players[0].no);
        Assert.Equal("Stickman ARG", arg.players[8].playerName);
        profile.LoadGameOptionsForGameMode(profile.GetGameModeDefinition(GameMode.QuickGame));
        Assert.Equal(3, profile.gameSettingDifficultyLevel);
    }

    [Fact]
    public void WatchedVideoUnlocksTeamAcrossLogins()
    {
        Start();
        var esp = TeamManager.Instance.GetTeamByUniqueId("ESP");
        Assert.False(TeamManager.Instance.IsTeamLocked(TeamManager.Instance.GetTeamByUniqueId("GER")));
        Assert.True(TeamManager.Instance.IsTeamLocked(esp));
        Assert.Equal("1 LEFT", TeamManager.Instance.GetUnlockString(esp));
        TeamManager.Instance.WatchedVideo(esp);
        Start();
        Assert.False(TeamManager.Instance.IsTeamLocked(TeamManager.Instance.GetTeamByUniqueId("ESP")));
    }

    [Fact]
    public void QuickGameAndDivisionPrizeAndXP()
    {
        Start();
        var ger = TeamManager.Instance.GetTeamByUniqueId("GER");
        var bra = TeamManager.Instance.GetTeamByUniqueId("BRA");
        var quickGame = profile.GetGameModeDefinition(GameMode.QuickGame);
        // Equal teams (81 : 81) give the factor 1.25 at normal difficulty: 100 * 1.25 rounded down to 10, 20 * 1.25 to 5.
        Assert.Equal(120, profile.GetPrize(quickGame, null, null, ger, bra, 1));
        Assert.Equal(25, profile.GetXP(quickGame, null, null, ger, bra, 1));
        // League A's base 500 / 100 XP, team rating 81 of 40..90 gives 0.885, hard 1.5: 663.75 to 650, 132.75 to 130.
        var league = profile.GetGameModeDefinition(GameMode.League);
        var league1 = profile.GetDivisionByID("League1");
        Assert.Equal(650, profile.GetPrize(league, null, league1, ger, null, 2));
        Assert.Equal(130, profile.GetXP(league, null, league1, ger, null, 2));
    }

    [Fact]
    public void WinUnlocksMatchTrophiesButNotOtherDivisions()
    {
        Start();
        profile.selectedGameModeDefinition = profile.GetGameModeDefinition(GameMode.QuickGame);
        profile.selectedTeam1 = TeamManager.Instance.GetTeamByUniqueId("GER");
        profile.selectedTeam2 = TeamManager.Instance.GetTeamByUniqueId("BRA");
        var winGame = profile.trophyDefinitions.Find(t => t.itemID == "Trophy_WinGame");
        var league = profile.trophyDefinitions.Find(t => t.itemID == "Trophy_WinLeague1");
        Assert.Equal(profile.GetDivisionByID("League1"), league.division);

        profile.matchResults.score[1] = 0;
        profile.matchResults.score[2] = 1;
        Assert.False(profile.IsTrophyUnlockable(winGame, 1));
        profile.matchResults.score[1] = 2;
        Assert.True(profile.IsTrophyUnlockable(winGame, 1));
        Assert.False(profile.IsTrophyUnlockable(league, 1));
    }
}
