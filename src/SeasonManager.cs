using System;
using System.Collections.Generic;
using PlayFab.ClientModels;
using PlayFab.Json;
using UnityEngine;

// Keeps the player's leagues, seasons and world cups: per division whether it runs, the team, the
// difficulty, the round, the table and the knock-out phase (DivisionStats), saved to cloud user data.
public class SeasonManager : GameEngineSingleton<SeasonManager>
{
    public class SeasonStorage
    {
        public Dictionary<string, DivisionStats> divisions = new Dictionary<string, DivisionStats>();

        public DivisionStats Division(DivisionDefinition division)
        {
            DivisionStats stats;
            if (!divisions.TryGetValue(division.seasonID, out stats))
            {
                stats = new DivisionStats();
                divisions[division.seasonID] = stats;
            }
            return stats;
        }
    }

    public SeasonStorage storage = new SeasonStorage();

    public void OnUserDataReceived(Dictionary<string, UserDataRecord> userData, Dictionary<string, UserDataRecord> userReadOnlyData)
    {
        storage = new SeasonStorage();

        foreach (DivisionDefinition division in GameEngineSingleton<GameProfile>.Instance.seasonDefinitions)
        {
            UserDataRecord record;
            if (userData.TryGetValue("Division_" + division.seasonID, out record))
            {
                storage.divisions[division.seasonID] = JsonWrapper.DeserializeObject<DivisionStats>(record.Value);
            }

            division.seasonName = userData.TryGetValue("DivisionConfiguration_" + division.seasonID, out record) ? record.Value : null;
            division.LoadCustomLogo(division.customLogoPath);
            division.LoadCustomBall(division.customBallPath);
        }
    }

    public void SaveDivision(DivisionDefinition division)
    {
        GameEngineSingleton<PlayerAccount>.Instance.UpdatePlayerData("Division_" + division.seasonID, JsonWrapper.SerializeObject(storage.Division(division)));
    }

    public void SaveDivisionConfiguration(DivisionDefinition division)
    {
        GameEngineSingleton<PlayerAccount>.Instance.UpdatePlayerData("DivisionConfiguration_" + division.seasonID, division.seasonNameEdited_ ?? string.Empty);
    }

    public bool isSeasonRunning(DivisionDefinition division)
    {
        return storage.Division(division).Running;
    }

    public void SetSeasonRunning(DivisionDefinition division, bool running)
    {
        DivisionStats stats = storage.Division(division);
        stats.Running = running;

        // A season starts at round 1 with every team of the division on an empty table.
        if (running)
        {
            stats.Round = 1;
            stats.Teams.Clear();
            stats.Knockout.Clear();
            stats.KnockoutWins.Clear();
            foreach (TeamDefinition team in division.teams)
            {
                stats.Team(team);
            }
            RankTable(stats);
        }
    }

    public string GetSeasonTeam(DivisionDefinition division, GameModeDefinition gameMode)
    {
        return storage.Division(division).TeamID;
    }

    public void SetSeasonTeam(DivisionDefinition division, GameModeDefinition gameMode, TeamDefinition team)
    {
        storage.Division(division).TeamID = team.uniqueID;
    }

    public int getSeasonDifficulty(DivisionDefinition division)
    {
        return storage.Division(division).Difficulty;
    }

    public void SetSeasonDifficulty(DivisionDefinition division, int difficulty)
    {
        storage.Division(division).Difficulty = difficulty;
    }

    /// <summary>
    /// Same rule as TeamManager.IsTeamLocked: locked for logged-out users, open with the no-ads
    /// seasons pass, else locked until the division's video lock count has been watched.
    /// </summary>
    public bool isSeasonLocked(DivisionDefinition division)
    {
        if (!GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn())
        {
            return true;
        }

        if (GameEngineSingleton<PlayerAccount>.Instance.HasNoAdsSeasons())
        {
            return false;
        }

        return storage.Division(division).VideosWatched < GameEngineSingleton<PlayerAccount>.Instance.GetDivisionVideoLockCount(division);
    }

    public string getUnlockString(DivisionDefinition division)
    {
        if (!GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn())
        {
            return string.Empty;
        }

        return (GameEngineSingleton<PlayerAccount>.Instance.GetDivisionVideoLockCount(division) - storage.Division(division).VideosWatched) + " LEFT";
    }

    public void WatchedVideo(DivisionDefinition division)
    {
        storage.Division(division).VideosWatched++;
        SaveDivision(division);
    }

    /// <summary>
    /// True while team is still in the knock-out phase, which follows the league rounds when the division has KoTeams.
    /// </summary>
    public bool isKOPhase(DivisionDefinition division, TeamDefinition team)
    {
        DivisionStats stats = storage.Division(division);
        return stats.Running && stats.Round > division.rounds && stats.Knockout.Count > 1 && stats.Knockout.Contains(team.uniqueID);
    }

    /// <summary>
    /// The opponent of team in the current round, null when team has no game this round. hasNext tells whether
    /// the season still has games, finalGame whether this is the knock-out final. The player's opponent becomes
    /// the match's second team (GameProfile.selectedTeam2) that the game settings and the match read.
    /// </summary>
    public TeamDefinition getOpponent(DivisionDefinition division, TeamDefinition team, ref bool hasNext, ref bool finalGame)
    {
        DivisionStats stats = storage.Division(division);
        TeamDefinition opponent = null;

        hasNext = stats.Running && !isSeasonFinished(division);
        finalGame = false;
        if (!hasNext)
        {
            return null;
        }

        if (stats.Round <= division.rounds)
        {
            foreach (TeamDefinition[] pair in LeaguePairs(division, stats.Round - 1))
            {
                if (pair[0] != null && pair[1] != null && (pair[0].uniqueID == team.uniqueID || pair[1].uniqueID == team.uniqueID))
                {
                    opponent = pair[0].uniqueID == team.uniqueID ? pair[1] : pair[0];
                }
            }
        }
        else
        {
            int index = stats.Knockout.IndexOf(team.uniqueID);
            if (index >= 0 && !PairingDecided(division, stats, index / 2))
            {
                opponent = TeamByID(division, stats.Knockout[index ^ 1]);
            }
            finalGame = stats.Knockout.Count == 2;
        }

        if (opponent != null && team.uniqueID == stats.TeamID)
        {
            GameEngineSingleton<GameProfile>.Instance.selectedTeam2 = opponent;
        }
        return opponent;
    }

    /// <summary>
    /// Records the match of home and away (none when away is null) and simulates the round's other matches.
    /// A player's team with no game left (not qualified or knocked out) sees the rest of the season simulated.
    /// </summary>
    public void simuRound(DivisionDefinition division, TeamDefinition home, TeamDefinition away, Game.Team winner, int score1, int score2)
    {
        DivisionStats stats = storage.Division(division);
        if (!stats.Running || isSeasonFinished(division))
        {
            return;
        }

        PlayRound(division, home, away, winner, score1, score2);

        while (!isSeasonFinished(division) && stats.Round > division.rounds && !stats.Knockout.Contains(stats.TeamID))
        {
            PlayRound(division, null, null, Game.Team.NotSet, 0, 0);
        }
    }

    public bool isSeasonFinished(DivisionDefinition division)
    {
        DivisionStats stats = storage.Division(division);
        return stats.Running && stats.Round > division.rounds && (division.KoTeams == 0 || stats.Knockout.Count == 1);
    }

    /// <summary>
    /// The player's final place (1 = won; knocked out in the last n: n / 2 + 1); text gets the result line to show.
    /// </summary>
    public int GetSeasonResult(DivisionDefinition division, ref string text)
    {
        DivisionStats stats = storage.Division(division);
        DivisionStats.TeamStats team = stats.Teams.Find(t => t.ID == stats.TeamID);
        int place = team == null ? 0 : team.R;

        if (place == 1)
        {
            text = "WINNER";
        }
        else if (place == 2 && division.KoTeams > 0)
        {
            text = "LOST THE FINAL";
        }
        else if (place <= division.KoTeams)
        {
            text = "OUT IN THE LAST " + 2 * (place - 1);
        }
        else
        {
            text = "RANK " + place;
        }
        return place;
    }

    public bool DidWinSeason(DivisionDefinition division)
    {
        string text = string.Empty;
        return isSeasonFinished(division) && GetSeasonResult(division, ref text) == 1;
    }

    // One round: a league round (every pair of the round plays; after the last one the top KoTeams start the
    // knock-out phase), or one game of every undecided knock-out pairing (a pairing is won with KoBestof / 2 + 1
    // wins; when all are decided the winners meet in the next stage, the losers' place is the stage's size / 2 + 1).
    void PlayRound(DivisionDefinition division, TeamDefinition home, TeamDefinition away, Game.Team winner, int score1, int score2)
    {
        DivisionStats stats = storage.Division(division);

        if (stats.Round <= division.rounds)
        {
            foreach (TeamDefinition[] pair in LeaguePairs(division, stats.Round - 1))
            {
                if (pair[0] == null || pair[1] == null)
                {
                    continue;
                }
                if (away != null && IsPair(pair[0].uniqueID, pair[1].uniqueID, home, away))
                {
                    Record(stats, home, away, score1, score2);
                }
                else
                {
                    Record(stats, pair[0], pair[1], SimuGoals(pair[0], pair[1]), SimuGoals(pair[1], pair[0]));
                }
            }
            RankTable(stats);
            stats.Round++;

            if (stats.Round > division.rounds && division.KoTeams > 0)
            {
                StartKnockout(division, stats);
            }
            return;
        }

        for (int pair = 0; pair < stats.Knockout.Count / 2; pair++)
        {
            if (PairingDecided(division, stats, pair))
            {
                continue;
            }

            string first = stats.Knockout[2 * pair], second = stats.Knockout[2 * pair + 1];
            if (away != null && IsPair(first, second, home, away))
            {
                if (winner != Game.Team.NotSet)
                {
                    stats.KnockoutWins[stats.Knockout.IndexOf(winner == Game.Team.Team1 ? home.uniqueID : away.uniqueID)]++;
                }
            }
            else
            {
                TeamDefinition teamFirst = TeamByID(division, first), teamSecond = TeamByID(division, second);
                int goalsFirst = SimuGoals(teamFirst, teamSecond), goalsSecond = SimuGoals(teamSecond, teamFirst);
                // a level game is decided on penalties
                bool firstWins = goalsFirst > goalsSecond || (goalsFirst == goalsSecond && UnityEngine.Random.Range(0, 2) == 0);
                stats.KnockoutWins[2 * pair + (firstWins ? 0 : 1)]++;
            }
        }
        stats.Round++;

        for (int pair = 0; pair < stats.Knockout.Count / 2; pair++)
        {
            if (!PairingDecided(division, stats, pair))
            {
                return;
            }
        }

        List<string> winners = new List<string>();
        for (int pair = 0; pair < stats.Knockout.Count / 2; pair++)
        {
            bool firstWins = stats.KnockoutWins[2 * pair] > stats.KnockoutWins[2 * pair + 1];
            winners.Add(stats.Knockout[2 * pair + (firstWins ? 0 : 1)]);
            stats.Teams.Find(t => t.ID == stats.Knockout[2 * pair + (firstWins ? 1 : 0)]).R = stats.Knockout.Count / 2 + 1;
        }
        stats.Knockout = winners;
        stats.KnockoutWins = new List<int>(new int[winners.Count]);
        if (winners.Count == 1)
        {
            stats.Teams.Find(t => t.ID == winners[0]).R = 1;
        }
    }

    // The pairs of a league round (0-based), circle method: the first team stays, the others move one place a
    // round, so in teams - 1 rounds every team meets every other once (then again); an odd count adds a bye (null).
    List<TeamDefinition[]> LeaguePairs(DivisionDefinition division, int round)
    {
        List<TeamDefinition> teams = new List<TeamDefinition>(division.teams);
        if (teams.Count % 2 == 1)
        {
            teams.Add(null);
        }

        int n = teams.Count;
        List<TeamDefinition> circle = new List<TeamDefinition> { teams[0] };
        for (int i = 0; i < n - 1; i++)
        {
            circle.Add(teams[1 + (i + round) % (n - 1)]);
        }

        List<TeamDefinition[]> pairs = new List<TeamDefinition[]>();
        for (int i = 0; i < n / 2; i++)
        {
            pairs.Add(new TeamDefinition[] { circle[i], circle[n - 1 - i] });
        }
        return pairs;
    }

    // 3 points a win, 1 a draw.
    void Record(DivisionStats stats, TeamDefinition home, TeamDefinition away, int goalsHome, int goalsAway)
    {
        DivisionStats.TeamStats h = stats.Team(home), a = stats.Team(away);
        h.GF += goalsHome;
        h.GA += goalsAway;
        a.GF += goalsAway;
        a.GA += goalsHome;

        if (goalsHome > goalsAway)
        {
            h.W++; h.P += 3; a.L++;
        }
        else if (goalsHome < goalsAway)
        {
            a.W++; a.P += 3; h.L++;
        }
        else
        {
            h.D++; h.P++; a.D++; a.P++;
        }
    }

    // Rank by points, then goal difference, then goals scored; ties keep the division's order.
    void RankTable(DivisionStats stats)
    {
        List<DivisionStats.TeamStats> table = new List<DivisionStats.TeamStats>();
        foreach (DivisionStats.TeamStats team in stats.Teams)
        {
            int place = table.Count;
            while (place > 0 && IsAhead(team, table[place - 1]))
            {
                place--;
            }
            table.Insert(place, team);
        }
        for (int i = 0; i < table.Count; i++)
        {
            table[i].R = i + 1;
        }
    }

    static bool IsAhead(DivisionStats.TeamStats team, DivisionStats.TeamStats other)
    {
        if (team.P != other.P)
        {
            return team.P > other.P;
        }
        if (team.GF - team.GA != other.GF - other.GA)
        {
            return team.GF - team.GA > other.GF - other.GA;
        }
        return team.GF > other.GF;
    }

    // The top KoTeams in bracket order (1-8, 4-5, 2-7, 3-6 for eight), so the best two can meet only in the final.
    void StartKnockout(DivisionDefinition division, DivisionStats stats)
    {
        List<int> seeds = new List<int> { 1 };
        while (seeds.Count < division.KoTeams)
        {
            List<int> next = new List<int>();
            foreach (int seed in seeds)
            {
                next.Add(seed);
                next.Add(2 * seeds.Count + 1 - seed);
            }
            seeds = next;
        }

        stats.Knockout = new List<string>();
        foreach (int seed in seeds)
        {
            stats.Knockout.Add(stats.Teams.Find(t => t.R == seed).ID);
        }
        stats.KnockoutWins = new List<int>(new int[seeds.Count]);
    }

    bool PairingDecided(DivisionDefinition division, DivisionStats stats, int pair)
    {
        return Math.Max(stats.KnockoutWins[2 * pair], stats.KnockoutWins[2 * pair + 1]) >= division.KoBestof / 2 + 1;
    }

    static bool IsPair(string first, string second, TeamDefinition home, TeamDefinition away)
    {
        return (first == home.uniqueID && second == away.uniqueID) || (first == away.uniqueID && second == home.uniqueID);
    }

    static TeamDefinition TeamByID(DivisionDefinition division, string id)
    {
        return division.teams.Find(t => t.uniqueID == id);
    }

    // 0 to 3 goals, one more or less for each 10 points the attack is above or below the defence (at most 2).
    static int SimuGoals(TeamDefinition attack, TeamDefinition defend)
    {
        return UnityEngine.Random.Range(0, 4 + Mathf.Clamp((attack.offense - (defend.defense + defend.goal) / 2) / 10, -2, 2));
    }
}
