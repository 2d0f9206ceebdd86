using System;
using System.Collections.Generic;
using PlayFab.ClientModels;
using PlayFab.Json;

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
        storage.Division(division).Running = running;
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

    public bool isKOPhase(DivisionDefinition division, TeamDefinition team)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// The opponent of team in the current round, null when team has no game this round.
    /// </summary>
    public TeamDefinition getOpponent(DivisionDefinition division, TeamDefinition team, ref bool hasNext, ref bool finalGame)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Records the match of home and away (none when away is null) and simulates the round's other matches.
    /// </summary>
    public void simuRound(DivisionDefinition division, TeamDefinition home, TeamDefinition away, Game.Team winner, int score1, int score2)
    {
        throw new NotImplementedException();
    }

    public bool isSeasonFinished(DivisionDefinition division)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// The player's final place (1 = won); text gets the result line to show.
    /// </summary>
    public int GetSeasonResult(DivisionDefinition division, ref string text)
    {
        throw new NotImplementedException();
    }

    public bool DidWinSeason(DivisionDefinition division)
    {
        throw new NotImplementedException();
    }
}
