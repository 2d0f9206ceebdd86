using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Leagues, seasons and the world cup: the season menus of the menu scene, logged in on a data folder of
// the test's own, with each match's end recorded as Game records it; then the round, table and knock-out rules.
public class SeasonTests : SceneTest
{
    public SeasonTests() => UnityEngine.Random.InitState(7);

    static GameProfile Profile => GameProfile.Instance;
    static SeasonManager Seasons => SeasonManager.Instance;

    // The hub's tile of a mode opens its season menu.
    static MenuSeasonSelect Open(string tile)
    {
        Click("buttonPlay");
        Click(tile);
        Assert.True(Menu<MenuSeasonSelect>().IsOpen);
        return Menu<MenuSeasonSelect>();
    }

    // Next on the season menu, then the team (its page in the team list) and difficulty chosen and Next: the season starts.
    static MenuSeasonSelect StartSeason(MenuSeasonSelect select, string team, int difficulty)
    {
        Click("buttonNext");
        var teamSelect = Menu<MenuSeasonTeamSelect>();
        Assert.True(teamSelect.IsOpen);
        teamSelect.panelSeasonSelectTeam.scrollView.ScrollTo(Profile.selectedDivisionDefinition.TeamsSortedName.FindIndex(t => t.uniqueID == team), false);
        Click(new[] { "imageEasy", "imageMedium", "imageHard", "imagePro" }[difficulty]);
        Assert.DoesNotContain("buttonEnergyReload", MenuScene.Describe());
        Click("buttonNext");
        Assert.True(select.IsOpen);
        return select;
    }

    // One round: Next to the game settings, the match's end as Game records it, Next on the result menu.
    static void Play(MenuSeasonSelect select, int goals1, int goals2)
    {
        Click("buttonNext");
        Assert.True(Menu<MenuGameSettings>().IsOpen);
        (Profile.matchResults.score[1], Profile.matchResults.score[2]) = (goals1, goals2);
        Game.Team won = goals1 > goals2 ? Game.Team.Team1 : goals2 > goals1 ? Game.Team.Team2 : Game.Team.NotSet;
        Seasons.simuRound(Profile.selectedDivisionDefinition, Profile.selectedTeam1, Profile.selectedTeam2, won, goals1, goals2);
        Seasons.SaveDivision(Profile.selectedDivisionDefinition);
        GameEngineMenuManager.menuManager.ShowMenu(Menu<MenuMatchResult>());
        Assert.True(RunUntil(() => MenuScene.Interactable(Menu<MenuMatchResult>().buttonNext), 10)); // once the prize is paid
        if (Menu<MenuNotificationPopup>().IsOpen) Click("buttonBack"); // the news over it
        Click("buttonNext");
        Assert.True(select.IsOpen);
    }

    static DivisionStats Stats(DivisionDefinition division) => Seasons.storage.Division(division);

    [Fact]
    public void StartALeague()
    {
        Start();
        var select = Open("MenuButtonLeagues");
        Assert.Equal("SELECT LEAGUE", select.labelHeader.text);
        Assert.True(select.panelSeasonStart.gameObject.activeSelf);
        Assert.True(select.buttonNext.interactable);
        Assert.DoesNotContain("buttonVideo", MenuScene.Describe());

        StartSeason(select, "GER", 2);
        var league = Profile.GetDivisionByID("League1");
        Assert.True(Seasons.isSeasonRunning(league));
        Assert.Equal("GER", Seasons.GetSeasonTeam(league, Profile.selectedGameModeDefinition));
        Assert.Equal(2, Seasons.getSeasonDifficulty(league));
        Assert.True(select.panelSeasonNextRound.gameObject.activeSelf);
        Assert.Equal("Round 1 / 6", select.panelSeasonNextRound.labelNextGame.text);
        Assert.Equal("GERMANY", select.panelSeasonNextRound.labelTeamNameLeft.text);
        Assert.Equal(Profile.selectedTeam2.nameTeam, select.panelSeasonNextRound.labelTeamNameRight.text);
    }

    [Fact]
    public void ARoundWithTheOthersSimulatedShowsInTheTableAndSurvivesARestart()
    {
        Start();
        var select = StartSeason(Open("MenuButtonLeagues"), "GER", 2);
        var league = Profile.selectedDivisionDefinition;
        Play(select, 3, 1);
        var first = Profile.selectedTeam2;
        var options = Menu<MenuGameSettings>().panelOptions;
        Assert.Equal(2, Profile.gameSettingDifficultyLevel);
        Assert.True(options.imageHard.gameObject.activeSelf && !options.imageMedium.gameObject.activeSelf);
        Assert.Equal("Round 2 / 6", select.panelSeasonNextRound.labelNextGame.text);

        Start();
        select = Open("MenuButtonLeagues");
        Assert.Equal(2, Stats(league).Round);
        Assert.All(Stats(league).Teams, t => Assert.Equal(1, t.W + t.D + t.L));
        var ger = Stats(league).Team(Profile.selectedTeam1);
        Assert.Equal(("GER", 3, 3, 1), (ger.ID, ger.P, ger.GF, ger.GA));
        var opponent = Stats(league).Team(Profile.selectedTeam2);
        Assert.Equal("Rank " + ger.R + " , 3 points", select.panelSeasonNextRound.labelTeamStatsLeft.text);
        Assert.Equal("Rank " + opponent.R + " , " + opponent.P + " points", select.panelSeasonNextRound.labelTeamStatsRight.text);
        Assert.NotEqual(first, Profile.selectedTeam2);
    }

    [Fact]
    public void FinishASeasonWithItsResultPrizeAndTrophyAndStartItAnewAfterARestart()
    {
        Start();
        var select = StartSeason(Open("MenuButtonLeagues"), "GER", 1);
        var league = Profile.selectedDivisionDefinition;
        for (int round = 0; round < 6; round++) Play(select, 5, 0);

        Assert.True(Seasons.isSeasonFinished(league));
        Assert.True(select.panelSeasonComplete.gameObject.activeSelf);
        Assert.Equal("WINNER", select.panelSeasonComplete.labelSeasonCompleteResult.text);
        Assert.Equal("CONGRATULATIONS!", select.panelPriceInfo.labelText.text);
        Assert.Equal(Profile.GetPrize(Profile.selectedGameModeDefinition, null, league, Profile.selectedTeam1, null, 1), select.panelPriceInfo.price);
        Assert.True(select.panelPriceInfo.price > 0);
        Assert.True(Profile.IsDivisionEnd(true));
        Assert.True(Profile.IsTrophyUnlockable(Profile.trophyDefinitions.Single(t => t.itemID == "Trophy_WinLeague1"), 1));

        // The last result told the backend that the division finished: after a restart it starts anew.
        Start();
        select = Open("MenuButtonLeagues");
        Assert.False(Seasons.isSeasonRunning(Profile.GetDivisionByID("League1")));
        Assert.True(select.panelSeasonStart.gameObject.activeSelf);
        StartSeason(select, "BRA", 1);
        Assert.Equal("Round 1 / 6", select.panelSeasonNextRound.labelNextGame.text);
    }

    [Fact]
    public void WorldCupRunsItsKnockOutPhaseToTheFinal()
    {
        Start();
        var select = Open("MenuButtonWorldCup");
        Assert.False(select.buttonNext.interactable);
        Assert.Equal("2 LEFT", select.panelSeasonStart.labelVideo.text);
        Click("buttonVideo");
        Click("buttonVideo");
        Assert.True(select.buttonNext.interactable);

        StartSeason(select, "BRA", 1);
        var cup = Profile.selectedDivisionDefinition;
        for (int round = 0; round < 3; round++) Play(select, 0, 1);
        Assert.True(Seasons.isKOPhase(cup, Profile.selectedTeam1));
        Assert.Equal("Knock Out Phase", select.panelSeasonNextRound.labelNextGame.text);
        Assert.Equal(8, Stats(cup).Knockout.Count);

        Play(select, 1, 0);
        Play(select, 2, 1);
        Assert.Equal("Knock Out - Finals", select.panelSeasonNextRound.labelNextGame.text);
        Play(select, 1, 0);
        Assert.True(Seasons.DidWinSeason(cup));
        Assert.Equal("WINNER", select.panelSeasonComplete.labelSeasonCompleteResult.text);
    }

    // The rules, on divisions made for the test from the data's teams.
    static DivisionDefinition Division(int rounds, int koTeams, int bestOf, params string[] teams)
    {
        Start();
        var division = ScriptableObject.CreateInstance<DivisionDefinition>();
        division.seasonID = "Test" + rounds + koTeams + bestOf + teams.Length;
        (division.rounds, division.KoTeams, division.KoBestof) = (rounds, koTeams, bestOf);
        division.teams = teams.Select(TeamManager.Instance.GetTeamByUniqueId).ToList();
        return division;
    }

    static TeamDefinition Opponent(DivisionDefinition division, TeamDefinition team)
    {
        bool hasNext = true, final = false;
        return Seasons.getOpponent(division, team, ref hasNext, ref final);
    }

    // A league-only division to its end: the pairings, then the table (3 points a win, 1 a draw; by points,
    // then goal difference) and the place it gives.
    [Fact]
    public void EveryTeamMeetsEveryOtherOnceInTeamsMinusOneRoundsAndTheTableRanksByPointsThenGoalDifference()
    {
        foreach (var ids in new[] { new[] { "GER", "BRA", "ARG", "FRA", "ESP", "ITA" }, new[] { "GER", "BRA", "ARG", "FRA", "ESP" } })
        {
            var division = Division(2 * (ids.Length - 1 + ids.Length % 2), 0, 1, ids);
            Seasons.SetSeasonRunning(division, true);
            int cycle = ids.Length - 1 + ids.Length % 2;
            var met = division.teams.ToDictionary(t => t, t => new System.Collections.Generic.List<TeamDefinition>());
            for (int round = 0; round < division.rounds; round++)
            {
                foreach (var team in division.teams) met[team].Add(Opponent(division, team));
                Seasons.simuRound(division, division.teams[0], null, Game.Team.NotSet, 0, 0);
            }
            foreach (var (team, opponents) in met)
            {
                Assert.Equal(division.teams.Where(t => t != team).OrderBy(t => t.uniqueID), opponents.Take(cycle).Where(t => t != null).OrderBy(t => t.uniqueID));
                Assert.Equal(opponents.Take(cycle), opponents.Skip(cycle));
                Assert.Equal(ids.Length % 2, opponents.Take(cycle).Count(t => t == null));
            }
            Assert.True(Seasons.isSeasonFinished(division));
            Assert.All(Stats(division).Teams, t => Assert.Equal(2 * (ids.Length - 1), t.W + t.D + t.L));

            var table = Stats(division).Teams.OrderBy(t => t.R).ToList();
            Assert.All(table, t => Assert.Equal(3 * t.W + t.D, t.P));
            Assert.Equal(table.Sum(t => t.GF), table.Sum(t => t.GA));
            for (int i = 1; i < table.Count; i++)
                Assert.True(table[i - 1].P > table[i].P || table[i - 1].P == table[i].P && table[i - 1].GF - table[i - 1].GA >= table[i].GF - table[i].GA);
            string text = "";
            Seasons.SetSeasonTeam(division, null, TeamManager.Instance.GetTeamByUniqueId(table[3].ID));
            Assert.Equal(4, Seasons.GetSeasonResult(division, ref text));
            Assert.Equal("RANK 4", text);
        }
    }

    [Fact]
    public void KnockOutPairsTheBestWithTheWorstAndABestOfThreeNeedsTwoWins()
    {
        var division = Division(3, 4, 3, "GER", "BRA", "ARG", "FRA");
        var ger = division.teams[0];
        Seasons.SetSeasonRunning(division, true);
        Seasons.SetSeasonTeam(division, null, ger);
        for (int round = 0; round < 3; round++)
        {
            var opponent = Opponent(division, ger);
            Assert.False(Seasons.isKOPhase(division, ger));
            Seasons.simuRound(division, ger, opponent, Game.Team.Team1, 9, 0);
        }
        var stats = Stats(division);
        string Seed(int rank) => stats.Teams.Single(t => t.R == rank).ID;
        Assert.Equal(new[] { "GER", Seed(4), Seed(2), Seed(3) }, stats.Knockout);
        Assert.True(Seasons.isKOPhase(division, ger));

        var fourth = Opponent(division, ger);
        Assert.Equal(Seed(4), fourth.uniqueID);
        Seasons.simuRound(division, ger, fourth, Game.Team.Team1, 1, 0);
        Assert.Equal(fourth, Opponent(division, ger));
        Seasons.simuRound(division, ger, fourth, Game.Team.Team2, 0, 1);
        Assert.Equal(fourth, Opponent(division, ger));
        Seasons.simuRound(division, ger, fourth, Game.Team.Team1, 1, 0);

        bool hasNext = false, final = false;
        var finalist = Seasons.getOpponent(division, ger, ref hasNext, ref final);
        Assert.True(hasNext && final);
        Assert.Equal(3, stats.Teams.Single(t => t.ID == fourth.uniqueID).R);

        // Lost in the final: second place, and the season is over.
        Seasons.simuRound(division, ger, finalist, Game.Team.Team2, 0, 1);
        Seasons.simuRound(division, ger, finalist, Game.Team.Team2, 0, 1);
        string text = "";
        Assert.True(Seasons.isSeasonFinished(division));
        Assert.Equal(2, Seasons.GetSeasonResult(division, ref text));
        Assert.Equal("LOST THE FINAL", text);
        Assert.Equal(new[] { 1, 2, 3, 3 }, stats.Teams.Select(t => t.R).OrderBy(r => r));
    }

    [Fact]
    public void ATeamOutOfTheKnockOutSeesTheRestSimulatedToTheEnd()
    {
        var division = Division(7, 4, 1, "GER", "BRA", "ARG", "FRA", "ESP", "ITA", "ENG", "NED");
        var ita = division.teams[5];
        Seasons.SetSeasonRunning(division, true);
        Seasons.SetSeasonTeam(division, null, ita);
        for (int round = 0; round < 7; round++)
            Seasons.simuRound(division, ita, Opponent(division, ita), Game.Team.Team2, 0, 9);

        string text = "";
        Assert.True(Seasons.isSeasonFinished(division));
        Assert.False(Seasons.DidWinSeason(division));
        Assert.Equal(8, Seasons.GetSeasonResult(division, ref text));
        Assert.Equal(new[] { 1, 2, 3, 3, 5, 6, 7, 8 }, Stats(division).Teams.Select(t => t.R).OrderBy(r => r));
    }
}
