/*
 * Saves each team's edited names, short name, shirt numbers, player instance IDs and watched-video
 * count into the player's cloud data under a "Team_<uniqueID>" key, and reads them back at login.
 * The saved form is a TeamConfiguration converted to JSON. OnUserDataReceived first resets every
 * team to its defaults and then overlays whatever was saved, so teams with no saved key keep their
 * defaults. Lock state is worked out from the division's video lock count against the team's
 * watched count, and WatchedVideo both bumps that count and pushes it to the backend.
 */
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Json;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One saved player: shirt number, display name and instance ID, copied to and from the matching
/// TeamDefinition player.
/// </summary>
public class PlayerConfiguration
{
    public int No;
    public string Name;
    public string InstanceID;
}

/// <summary>
/// The JSON shape stored per team; the fixed 11-entry Players array is what both the save and
/// restore loops index.
/// </summary>
public class TeamConfiguration
{
    public string Name;
    public string Short;
    public int VideosWatched;
    public PlayerConfiguration[] Players;

    /// <summary>
    /// Lets an empty object be built, as deserialization in OnUserDataReceived does.
    /// </summary>
    public TeamConfiguration()
    {
    }

    public TeamConfiguration(TeamDefinition teamDefinition)
    {
        this.Name = teamDefinition.nameTeam;
        this.Short = teamDefinition.nameShort;
        this.VideosWatched = teamDefinition.videosWatched;
        // Always exactly 11 players, so teamDefinition.players must hold at least 11 entries or
        // the loop throws IndexOutOfRangeException.
        this.Players = new PlayerConfiguration[11];

        for (int i = 0; i < 11; ++i)
        {
            this.Players[i] = new PlayerConfiguration();
            this.Players[i].Name = teamDefinition.players[i].playerName_;
            this.Players[i].No = teamDefinition.players[i].no_;
            this.Players[i].InstanceID = teamDefinition.players[i].instanceID;
        }
    }
}

public class TeamManager : GameEngineSingleton<TeamManager>
{
    public TeamManager()
    {
    }

    /// <summary>
    /// Linear scan of all team definitions matching uniqueID; the first match wins and null means
    /// no team has that ID.
    /// </summary>
    public TeamDefinition GetTeamByUniqueId(string uniqueId)
    {
        foreach(var teamDefinition in GameEngineSingleton<GameProfile>.Instance.teamDefinitions)
        {
            if(teamDefinition.uniqueID == uniqueId)
            {
                return teamDefinition;
            }
        }

        return null;
    }

    /// <summary>
    /// Matches on the team's `no` field rather than uniqueID; first match or null.
    /// </summary>
    public TeamDefinition GetTeamByUniqueId(int uniqueId)
    {
        foreach (var teamDefinition in GameEngineSingleton<GameProfile>.Instance.teamDefinitions)
        {
            if (teamDefinition.no == uniqueId)
            {
                return teamDefinition;
            }
        }

        return null;
    }

    /// <summary>
    /// Only seasons flagged as league or quick-game eligible are searched; the first one listing a
    /// team with the same uniqueID is returned, otherwise null.
    /// </summary>
    public DivisionDefinition GetLeagueDefinitionForTeam(TeamDefinition teamDefinition)
    {
        foreach (var seasonDefinition in GameEngineSingleton<GameProfile>.Instance.seasonDefinitions)
        {
            if(seasonDefinition.isLeague || seasonDefinition.isQuickGameEligible)
            {
                foreach(var team in seasonDefinition.teams)
                {
                    if(team.uniqueID == teamDefinition.uniqueID)
                    {
                        return seasonDefinition;
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Writes every team's current configuration to cloud data in batches of ten keys per
    /// UpdatePlayerData call; with 23 teams that is calls of 10, 10 and then 3 from the trailing
    /// block.
    /// </summary>
    public void CreateTestData()
    {
        int count = 0;
        var data = new Dictionary<string, string>();
        foreach (var teamDefinition in GameEngineSingleton<GameProfile>.Instance.teamDefinitions)
        {
            data.Add("Team_" + teamDefinition.uniqueID, JsonWrapper.SerializeObject(new TeamConfiguration(teamDefinition)));
            ++count;

            if(count == 10)
            {
                // The call gets its own copy of the batch before a fresh dictionary starts the
                // next one.
                GameEngineSingleton<PlayerAccount>.Instance.UpdatePlayerData(new Dictionary<string, string>(data), null, null);
                data = new Dictionary<string, string>();
                count = 0;
            }
        }

        if(count > 0)
        {
            GameEngineSingleton<PlayerAccount>.Instance.UpdatePlayerData(data, null, null);
        }
    }

    public void SaveTeam(TeamDefinition teamDefinition)
    {
        TeamConfiguration teamConfig = new TeamConfiguration(teamDefinition);
        GameEngineSingleton<PlayerAccount>.Instance.UpdatePlayerData("Team_" + teamDefinition.uniqueID, JsonWrapper.SerializeObject(teamConfig));
    }

    /// <summary>
    /// Sends all listed teams in one UpdatePlayerData call and runs result on success or failure
    /// alike. A null list or an empty one returns without ever calling result, and a repeated
    /// uniqueID keeps only its first entry.
    /// </summary>
    public void SaveTeams(List<TeamDefinition> teamDefinitions, System.Action result)
    {
        Dictionary<string, string> data = new Dictionary<string, string>();
        if(teamDefinitions == null)
        {
            return;
        }

        foreach (var teamDefinition in teamDefinitions)
        {
            if(!data.ContainsKey("Team_" + teamDefinition.uniqueID))
            {
                data.Add("Team_" + teamDefinition.uniqueID, JsonWrapper.SerializeObject(new TeamConfiguration(teamDefinition)));
            }
        }

        if (data.Count > 0)
        {
            GameEngineSingleton<PlayerAccount>.Instance.UpdatePlayerData(data, result, (error) =>
            {
                result();
            });
        }
    }

    public void OnPlayerDeployed()
    {
        GameEngineSingleton<PlayerAccount>.Instance.ExecuteCloudScript("OnPlayerDeployed",
            new Dictionary<string, object>(), null, null);
    }

    /// <summary>
    /// Order matters: resetting every team first means a team with no saved key ends up at defaults
    /// instead of keeping edits from an earlier session.
    /// </summary>
    public void OnUserDataReceived(Dictionary<string, UserDataRecord> userData, Dictionary<string, UserDataRecord> userReadOnlyData)
    {
        foreach (var team in GameEngineSingleton<GameProfile>.Instance.teamDefinitions)
        {
            team.SetDefaults();
            team.SetPlayerNameDefaults();
        }

        foreach (KeyValuePair<string, UserDataRecord> pair in userData)
        {
            if(pair.Key.StartsWith("Team_"))
            {
                // Replace strips every "Team_" in the key, so "Team_ABC" gives "ABC"; keys that
                // match no known team are skipped.
                string teamID = pair.Key.Replace("Team_", string.Empty);
                var teamDefinition = GetTeamByUniqueId(teamID);
                if (teamDefinition != null)
                {
                    {
                        TeamConfiguration teamConfig = JsonWrapper.DeserializeObject<TeamConfiguration>(pair.Value.Value);
                        teamDefinition.nameShort = teamConfig.Short;
                        teamDefinition.nameTeam = teamConfig.Name;
                        teamDefinition.videosWatched = teamConfig.VideosWatched;

                        // Assumes the saved Players array has 11 entries, matching what the
                        // TeamConfiguration constructor writes.
                        for (int i = 0; i < 11; ++i)
                        {
                            teamDefinition.players[i].playerName = teamConfig.Players[i].Name;
                            teamDefinition.players[i].no = teamConfig.Players[i].No;
                            teamDefinition.players[i].instanceID = teamConfig.Players[i].InstanceID;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Marks as unlocked every team that has a saved key, plus the stored quick-game home and away
    /// teams. Any exception is swallowed, so a failure stops the remaining steps without reaching
    /// the caller.
    /// </summary>
    public void UpdateUnlockTeamsOnce(Dictionary<string, UserDataRecord> userData)
    {
        try
        {
            foreach (KeyValuePair<string, UserDataRecord> pair in userData)
            {
                if (pair.Key.StartsWith("Team_"))
                {
                    string teamID = pair.Key.Replace("Team_", string.Empty);
                    var teamDefinition = GetTeamByUniqueId(teamID);
                    if (teamDefinition != null)
                    {
                        // Setting 99 before WatchedVideo adds one means the count is always 100
                        // afterwards, even for a team handled twice here; each call also sends a
                        // backend update.
                        teamDefinition.videosWatched = 99;
                        WatchedVideo(teamDefinition);
                    }
                }
            }

            {
                // The division ID comes from plist key "QuickGame_HomeDivision". The team ID then
                // comes from that key plus the season ID plus "_Team", for example season "S1"
                // gives "QuickGame_HomeDivisionS1_Team".
                var division = GameEngineSingleton<GameProfile>.Instance.GetDivisionByID(GameEngineSingleton<GameEngineStorage>.Instance.plist.getString("QuickGame_HomeDivision"));
                // Tested through its implicit bool conversion, not a null comparison.
                if(division)
                {
                    var team = GameEngineSingleton<TeamManager>.Instance.GetTeamByUniqueId(GameEngineSingleton<GameEngineStorage>.Instance.plist.getString("QuickGame_HomeDivision" + division.seasonID + "_Team"));
                    if (team)
                    {
                        team.videosWatched = 99;
                        WatchedVideo(team);
                    }
                }
            }
            {
                var division = GameEngineSingleton<GameProfile>.Instance.GetDivisionByID(GameEngineSingleton<GameEngineStorage>.Instance.plist.getString("QuickGame_AwayDivision"));
                if (division)
                {
                    var team = GameEngineSingleton<TeamManager>.Instance.GetTeamByUniqueId(GameEngineSingleton<GameEngineStorage>.Instance.plist.getString("QuickGame_AwayDivision" + division.seasonID + "_Team"));
                    if (team)
                    {
                        team.videosWatched = 99;
                        WatchedVideo(team);
                    }
                }
            }
        }
        catch
        {
        }
    }

    /// <summary>
    /// Checks run in order: always-unlocked teams are open, logged-out users see every other team
    /// locked, no-ads teams unlock all. A lock count of zero or less means no lock. For example, a
    /// lock count of 3 with 2 videos watched is locked, and 3 watched is unlocked.
    /// </summary>
    public bool IsTeamLocked(TeamDefinition teamDefinition)
    {
        if(teamDefinition.isAlwaysUnlocked)
        {
            return false;
        }

        if(!GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn())
        {
            return true;
        }
      
        if (GameEngineSingleton<PlayerAccount>.Instance.HasNoAdsTeams())
        {
            return false;
        }

        int videoLockCount = GameEngineSingleton<PlayerAccount>.Instance.GetDivisionVideoLockCountPerTeam(teamDefinition);
        if(videoLockCount <= 0)
        {
            return false;
        }

        if (teamDefinition.videosWatched < videoLockCount)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Remaining videos as text, for example a lock count of 3 with 1 watched gives "2 LEFT"; empty
    /// when logged out.
    /// </summary>
    public string GetUnlockString(TeamDefinition teamDefinition)
    {
        if (!GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn())
        {
            return string.Empty;
        }

        int videoLockCount = GameEngineSingleton<PlayerAccount>.Instance.GetDivisionVideoLockCountPerTeam(teamDefinition);

        return (videoLockCount - teamDefinition.videosWatched) + " LEFT";
    }

    public void WatchedVideo(TeamDefinition teamDefinition)
    {
        teamDefinition.videosWatched++;

        // update backend
        GameEngineSingleton<PlayerAccount>.Instance.UpdateVideoWatchedPerTeam(teamDefinition);
    }
}
