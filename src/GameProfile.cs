/*
 * Holds the game's configured definition lists and the player's current match selections, and
 * derives match tuning, rewards and trophy state from them. Awake sets up the per-session state,
 * and the lookup methods scan the serialized lists in order and return the first match. The
 * difficulty level and the match-time index are loaded per game mode from the storage plist. They
 * index tuning tables that mix local defaults with title data from the PlayerAccount singleton,
 * where a cloud value of zero means the default applies. The slide foul limit and the defend time
 * scale are computed once and cached until ResetCloudSettings clears them, and prize and XP share
 * one calculation selector.
 */
using UnityEngine;
using System.Collections.Generic;
using TMPro;

public class GameProfile : GameEngineGameProfile<GameProfile>
{
    [Header("Game specific configuration")]

    [Space(20), Header("Multiplayer Test")]
    public string testRoomName;

    [Header("Definitions")]

    public List<GameEngineItemDefinition> inappDefinitions;
    public List<GameEngineItemDefinition> rewardDefinitions;
    public List<GameModeDefinition> gameModeDefinitions;
    public List<GameModeDefinition> onlineGameModeDefinitions;
    public List<DivisionDefinition> seasonDefinitions;
    public List<CharacterDefinition> characterDefinitions;
    public List<ItemDefinition> characterPackDefinitions;
    public List<TeamDefinition> teamDefinitions;
    public List<TrophyDefinition> trophyDefinitions;
    public List<GameEngineAnimatedCharacter> refereeDefinitions;
    public List<GameEngineItemDefinition> noAdsPackages;
    public GameEngineAnimatedCharacter flitzerDefinition;
    public Material refereeYellow;
    public Material refereeGray;
    public Material refereePink;

    public CharacterDefinition[] defaultCharacterDefinitionGoal;
    public CharacterDefinition[] defaultCharacterDefinitionField;

    public int selectedBet;

    /// <summary>
    /// Two entries: index 0 is stored under the ".TeamColors1" key and index 1 under ".TeamColors2"
    /// by the load and save methods below.
    /// </summary>
    [HideInInspector]
    public int[] gameSettingTeamColors = new int[2];

    [HideInInspector]
    public string returnToMenuAfterGame;

    // Not user facing in game settings
    /// <summary>
    /// The selected team1.
    /// </summary>
    [HideInInspector]
    public TeamDefinition selectedTeam1;
    /// <summary>
    /// The selected team2.
    /// </summary>
    [HideInInspector]
    public TeamDefinition selectedTeam2;
    /// <summary>
    /// The game setting difficulty level.
    /// </summary>
    [HideInInspector]
    public int gameSettingDifficultyLevel;
    /// <summary>
    /// The game setting match time.
    /// </summary>
    [HideInInspector]
    public int gameSettingMatchTime;

    /// <summary>
    /// Lazily built cache from a character category string to the purchasable characters in that
    /// category; it stays null until GetSpecialCharacters first runs.
    /// </summary>
    private Dictionary<string, List<CharacterDefinition>> specialCharacterDefinitions;

    public bool demo;
    public bool homeMatch;
    public int players;
    /// <summary>
    /// Sized to 4 in Awake with only slot 0 set, so slots 1 to 3 hold the enum's default value.
    /// </summary>
    public Game.Team[] playersTeam;
    public float playerLevel;

    [System.NonSerialized, HideInInspector]
    public List<string> tips;

    public RankDefinition rankDefinition;
    public CountryFlags countryFlags;

    /// <summary>
    /// Starts true so the first SortTrophiesUnlocked call reorders the list; after that, callers
    /// must set it back to true whenever a trophy's unlocked flag changes, or the order stays
    /// stale.
    /// </summary>
    public bool trophySortingDirty = true;

    public DivisionDefinition selectedDivisionDefinition;

    public EventReason selectedEventReason;

    public MatchResult matchResults;

    public GameModeDefinition selectedGameModeDefinition;

    public EventConfiguration selectedEventConfiguration;

    // online game mode
    public int selectedNumberOfPlayers;

    public bool startedLevelScene;

    public bool refundDisconnectDisabled;

    public MultiplayerResult multiplayerResult;

    /// <summary>
    /// Cache for GetSlideFoulLimit, where 0 means "not computed yet"; IncreaseSlideFoulLimit also
    /// adds to it and ResetCloudSettings sets it back to 0.
    /// </summary>
    private int slideFoulLimit;
    /// <summary>
    /// Cache for GetDefendTimeScale, where 0 means "not computed yet"; ResetCloudSettings sets it
    /// back to 0.
    /// </summary>
    private float defendTimeScale;

    public void ApplyPatch()
    {
    }

    /// <summary>
    /// Runs before other code reads the profile: it gives the session a single local player on
    /// Team1, empty tips and freshly reset match results, then initializes the Items singleton
    /// last, after any autoplay switch from the command line.
    /// </summary>
    void Awake()
    {
        players = 1;
        playersTeam = new Game.Team[4];
        playersTeam[0] = Game.Team.Team1;
        tips = new List<string>();
        matchResults = new MatchResult();
        matchResults.Reset();

        ApplyPatch();

        string[] commandLineArgs = System.Environment.GetCommandLineArgs();
        if (commandLineArgs != null)
        {
            foreach (string argument in commandLineArgs)
            {
                // Matches only the exact, case-sensitive argument "AutoPlay"; if the argument is
                // repeated, EnableAutoplay is simply called again.
                if (argument == "AutoPlay")
                {
                    GameEngineSingleton<Autoplay>.Instance.EnableAutoplay();
                }
            }
        }

        GameEngineSingleton<Items>.Initialize();
    }

    void OnApplicationPause(bool pauseState)
    {
    }

    void OnApplicationFocus(bool focusState)
    {
    }

    void OnApplicationQuit()
    {
    }

    /// <summary>
    /// Linear scan of gameModeDefinitions that returns the first entry with an equal name, or null
    /// when none matches; onlineGameModeDefinitions is not searched.
    /// </summary>
    public GameModeDefinition GetGameModeDefinitionWithName(string name)
    {
        foreach (GameModeDefinition gamemodeDef in this.gameModeDefinitions)
        {
            if(gamemodeDef.name == name)
            {
                return gamemodeDef;
            }
        }

        return null;
    }

    /// <summary>
    /// Same scan keyed on the GameMode value; if two definitions share a mode, the one earlier in
    /// the list wins.
    /// </summary>
    public GameModeDefinition GetGameModeDefinition(GameMode gameMode)
    {
        foreach (GameModeDefinition gamemodeDef in this.gameModeDefinitions)
        {
            if (gamemodeDef.gameMode == gameMode)
            {
                return gamemodeDef;
            }
        }

        return null;
    }

    /// <summary>
    /// Searches the events of every online game mode in list order and returns the first matching
    /// eventID, or null.
    /// </summary>
    public EventDefinition GetOnlineEventDefinitionWithID(string eventID)
    {
        foreach (GameModeDefinition gamemodeDef in this.onlineGameModeDefinitions)
        {
            foreach(EventDefinition eventDef in gamemodeDef.eventDefinitions)
            {
                if (eventDef.eventID == eventID)
                {
                    return eventDef;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Each of the four division filters below scans seasonDefinitions independently, so a division
    /// with several flags set appears in several of the returned lists, and each call builds a new
    /// list.
    /// </summary>
    public List<DivisionDefinition> GetLeagueDefinitions()
    {
        List<DivisionDefinition> leagues = new List<DivisionDefinition>();

        foreach (DivisionDefinition division in this.seasonDefinitions)
        {
            if (division.isLeague)
            {
                leagues.Add(division);
            }
        }

        return leagues;
    }

    public List<DivisionDefinition> GetSeasonDefinitions()
    {
        List<DivisionDefinition> seasons = new List<DivisionDefinition>();

        foreach (DivisionDefinition division in this.seasonDefinitions)
        {
            if (division.isSeason)
            {
                seasons.Add(division);
            }
        }

        return seasons;
    }

    public List<DivisionDefinition> GetWorldCupDefinitions()
    {
        List<DivisionDefinition> worldcups = new List<DivisionDefinition>();

        foreach (DivisionDefinition division in this.seasonDefinitions)
        {
            if (division.isWorldcup)
            {
                worldcups.Add(division);
            }
        }

        return worldcups;
    }

    public List<DivisionDefinition> GetQuickGameDefinitions()
    {
        List<DivisionDefinition> quickGames = new List<DivisionDefinition>();

        foreach (DivisionDefinition division in this.seasonDefinitions)
        {
            if (division.isQuickGameEligible)
            {
                quickGames.Add(division);
            }
        }

        // Ascending by itemSortOrder; List.Sort is not stable, so divisions with equal sort orders
        // may come back in any relative order.
        quickGames.Sort((x, y) => {
            return x.itemSortOrder - y.itemSortOrder;
        });

        return quickGames;
    }

    /// <summary>
    /// Matches seasonName, while GetDivisionByID matches seasonID; both return the first hit or
    /// null.
    /// </summary>
    public DivisionDefinition GetDivisionByName(string divisionName)
    {
        foreach (DivisionDefinition division in this.seasonDefinitions)
        {
            if (division.seasonName == divisionName)
            {
                return division;
            }
        }

        return null;
    }

    public DivisionDefinition GetDivisionByID(string divisionID)
    {
        foreach (DivisionDefinition division in this.seasonDefinitions)
        {
            if (division.seasonID == divisionID)
            {
                return division;
            }
        }

        return null;
    }

    /// <summary>
    /// Every filter the trophy sets must match the current selections before its type is checked:
    /// the selected division, a difficulty at least as high as the trophy's (the enum value cast to
    /// int is compared with gameSettingDifficultyLevel), selectedTeam1 and the selected game mode.
    /// A null or None filter is ignored.
    /// </summary>
    public bool IsTrophyUnlockable(TrophyDefinition def, int rank)
    {
        if(def.division != null && def.division != this.selectedDivisionDefinition)
        {
            return false;
        }

        // Example: a trophy whose difficulty casts to 2 fails while gameSettingDifficultyLevel is
        // 0 or 1 and passes at 2 or 3.
        if(def.difficulty != TrophyDifficulty.None && (int)def.difficulty > this.gameSettingDifficultyLevel)
        {
            return false;
        }

        if(def.team != null && def.team != this.selectedTeam1)
        {
            return false;
        }

        if (def.gameMode != null && def.gameMode != this.selectedGameModeDefinition)
        {
            return false;
        }

        // The goal and win checks read matchResults.score entries 1 and 2, so the match result
        // must be filled in before this is called; unlock types not listed here always return
        // false.
        switch(def.type)
        {
            case TrophyUnlock.GoalsOverall:
            case TrophyUnlock.GoalsInGame:
                return this.matchResults.score[1] > 0;
            case TrophyUnlock.WinsOverall:
            case TrophyUnlock.WinGame:
                return this.matchResults.score[1] > this.matchResults.score[2];
            case TrophyUnlock.WinsDaily:
                // Daily wins additionally need a selected event configuration, i.e. the match was
                // played as an event.
                return this.selectedEventConfiguration != null && this.matchResults.score[1] > this.matchResults.score[2];
            case TrophyUnlock.WinDivision:
                return IsDivisionEnd(true);
            case TrophyUnlock.Master:
                // The rank passed in by the caller has to exceed 50; a rank of exactly 50 does not
                // qualify.
                return rank > 50;
        }

        return false;
    }

    /// <summary>
    /// Reads the division from the GameProfile singleton instance, not from this object, and asks
    /// SeasonManager whether that season has finished. With firstRank it also requires the season
    /// result to be 1; without it, any finished season counts. A null selected division returns
    /// false.
    /// </summary>
    public bool IsDivisionEnd(bool firstRank)
    {
        DivisionDefinition autoselectDef = GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition;
        if (autoselectDef != null && GameEngineSingleton<SeasonManager>.Instance.isSeasonFinished(autoselectDef))
        {
            if (firstRank)
            {
                // GetSeasonResult takes the winner by ref; the value it writes is not used here.
                string winner = string.Empty;
                return GameEngineSingleton<SeasonManager>.Instance.GetSeasonResult(autoselectDef, ref winner) == 1;
            }
            else
            {
                return true;
            }
        }

        return false;
    }

    public bool IsDivisionTrophyUnlockable(TrophyDefinition def)
    {
        return false;
    }

    /// <summary>
    /// Arithmetic: with 10 trophies of which 6 are unlocked, this returns 10 - 6 - 1 = 3.
    /// </summary>
    private int GetLackTrophiesForMasterTrophy()
    {
        int unlocked = 0;

        foreach (TrophyDefinition def in this.trophyDefinitions)
        {
            if(def.unlocked)
            {
                unlocked++;
            }
        }

        return this.trophyDefinitions.Count - unlocked - 1;
    }

    /// <summary>
    /// Always contains "ItemId"; the goal, win and daily-win types add their target count parsed
    /// from def.parameter, and Master adds the remaining count. A non-numeric parameter makes
    /// int.Parse throw a FormatException.
    /// </summary>
    public Dictionary<string, object> GetTrophyUnlockInfo(TrophyDefinition def)
    {
         Dictionary<string, object> result = new Dictionary<string, object>()
        {
            { "ItemId", def.itemID },
        };

        switch (def.type)
        {
            case TrophyUnlock.GoalsOverall:
                result.Add("Goals", int.Parse(def.parameter));
                break;
            case TrophyUnlock.WinsOverall:
                result.Add("Wins", int.Parse(def.parameter));
                break;
            case TrophyUnlock.WinsDaily:
                result.Add("WinsDaily", int.Parse(def.parameter));
                break;
            case TrophyUnlock.Master:
                result.Add("Lack", GetLackTrophiesForMasterTrophy());
                break;
        }

        return result;
    }

    /// <summary>
    /// Restores the per-mode settings from keys built as storageKeyPrefix plus a suffix. Difficulty
    /// and time default to index 1 and both team colors to 0 when nothing is stored. The cached
    /// slide foul limit and defend time scale are not recomputed here; call ResetCloudSettings if
    /// they must follow the new settings.
    /// </summary>
    public void LoadGameOptionsForGameMode(GameModeDefinition gameMode)
    {
        this.gameSettingDifficultyLevel = GameEngineSingleton<GameEngineStorage>.Instance.plist.getInt(gameMode.storageKeyPrefix + ".Difficulty", 1);
        this.gameSettingMatchTime = GameEngineSingleton<GameEngineStorage>.Instance.plist.getInt(gameMode.storageKeyPrefix + ".Time", 1);
        this.gameSettingTeamColors[0] = GameEngineSingleton<GameEngineStorage>.Instance.plist.getInt(gameMode.storageKeyPrefix + ".TeamColors1", 0);
        this.gameSettingTeamColors[1] = GameEngineSingleton<GameEngineStorage>.Instance.plist.getInt(gameMode.storageKeyPrefix + ".TeamColors2", 0);
    }

    /// <summary>
    /// Writes the same four keys that LoadGameOptionsForGameMode reads, then calls Save on the
    /// storage singleton so they persist.
    /// </summary>
    public void SaveGameOptionsForGameMode(GameModeDefinition gameMode)
    {
        GameEngineSingleton<GameEngineStorage>.Instance.plist.setInt(gameMode.storageKeyPrefix + ".Difficulty", this.gameSettingDifficultyLevel);
        GameEngineSingleton<GameEngineStorage>.Instance.plist.setInt(gameMode.storageKeyPrefix + ".Time", this.gameSettingMatchTime);
        GameEngineSingleton<GameEngineStorage>.Instance.plist.setInt(gameMode.storageKeyPrefix + ".TeamColors1", this.gameSettingTeamColors[0]);
        GameEngineSingleton<GameEngineStorage>.Instance.plist.setInt(gameMode.storageKeyPrefix + ".TeamColors2", this.gameSettingTeamColors[1]);

        GameEngineSingleton<GameEngineStorage>.Instance.Save();
    }

    /// <summary>
    /// gameSettingMatchTime is an index from 0 to 4 into this table, so index 2 yields 6; a value
    /// outside that range throws IndexOutOfRangeException.
    /// </summary>
    public float GetAbsoluteMatchTime()
    {
        float[] time = { 2f, 4f, 6f, 8f, 16f };

        return time[this.gameSettingMatchTime];
    }

    /// <summary>
    /// Treats zero as "not configured in title data": GetCloudValue(0f, 1f) returns 1 and
    /// GetCloudValue(1.5f, 1f) returns 1.5; the int overload below follows the same rule.
    /// </summary>
    public static float GetCloudValue(float value, float defValue)
    {
        return (value == 0) ? defValue : value;
    }

    public static int GetCloudValue(int value, int defValue)
    {
        return (value == 0) ? defValue : value;
    }

    /// <summary>
    /// Clears both caches so the next GetSlideFoulLimit and GetDefendTimeScale calls recompute them
    /// from the current settings and title data.
    /// </summary>
    public void ResetCloudSettings()
    {
        this.slideFoulLimit = 0;
        this.defendTimeScale = 0;
    }

    /// <summary>
    /// Gets the Slide Foul Limit.
    /// </summary>
    public int GetSlideFoulLimit()
    {
        // Computed only while the cache is 0; after that, changes to gameSettingMatchTime have no
        // effect until ResetCloudSettings runs.
        if(this.slideFoulLimit == 0)
        {
            // Local defaults indexed by the match-time setting: for example, index 2 gives 4.
            int[] slideFoulLimits = {3, 4, 4, 5, 5};
            int slideFoulLimit = slideFoulLimits[gameSettingMatchTime];
            
            if (GameEngineSingleton<PlayerAccount>.Instance.titleData.GameConfiguration != null &&
                GameEngineSingleton<PlayerAccount>.Instance.titleData.GameConfiguration.SlideFoulLimit != null)
            {
                PlayerAccountTitleDataGameConfigurationSlideFoulLimit slideFoulLimitData = GameEngineSingleton<PlayerAccount>.Instance.titleData.GameConfiguration.SlideFoulLimit;
                // Cloud values per match-time setting; with index 2, a TimeSetting2 of 6 overrides
                // the local 4, while a TimeSetting2 of 0 keeps 4.
                int[] cloudSlideFoulLimits = { slideFoulLimitData.TimeSetting0, slideFoulLimitData.TimeSetting1, slideFoulLimitData.TimeSetting2, slideFoulLimitData.TimeSetting3, slideFoulLimitData.TimeSetting4 };
                int cloudSlideFoulLimit = cloudSlideFoulLimits[gameSettingMatchTime];

                this.slideFoulLimit = GameProfile.GetCloudValue(cloudSlideFoulLimit, slideFoulLimit);
            }
            else
            {
                this.slideFoulLimit = slideFoulLimit;
            }
        }

        return this.slideFoulLimit;
    }

    /// <summary>
    /// Gets the game speed shift.
    /// </summary>
    public float GetGameSpeedShift()
    {
        if (GameEngineSingleton<PlayerAccount>.Instance.titleData != null && GameEngineSingleton<PlayerAccount>.Instance.titleData.GameConfiguration != null &&
            GameEngineSingleton<PlayerAccount>.Instance.titleData.GameConfiguration.GameSpeedShift != null)
        {
            PlayerAccountTitleDataGameConfigurationGameSpeedShift gameSpeedShift = GameEngineSingleton<PlayerAccount>.Instance.titleData.GameConfiguration.GameSpeedShift;

            // Not cached, so it follows the current difficulty on each call; any level above 2,
            // not only 3, takes the Pro value.
            switch (this.gameSettingDifficultyLevel)
            {
                case 0: // easy
                    return gameSpeedShift.Easy;
                case 1: // medium
                    return gameSpeedShift.Medium;
                case 2: // hard
                    return gameSpeedShift.Hard;
                default: // pro
                    return gameSpeedShift.Pro;
            }
        }
        else
        {
            // With no GameSpeedShift title data, the same level mapping uses the constants from
            // Defs instead.
            switch (this.gameSettingDifficultyLevel)
            {
                case 0: // easy
                    return Defs.kDefaultGameSpeedEasy;
                case 1: // medium
                    return Defs.kDefaultGameSpeedMedium;
                case 2: // hard
                    return Defs.kDefaultGameSpeedHard;
                default: // pro
                    return Defs.kDefaultGameSpeedPro;
            }
        }
    }

    /// <summary>
    /// Defaults to false when title data or its GameConfiguration is missing.
    /// </summary>
    public bool AllowSkipFirstTutorial()
    {
        if (GameEngineSingleton<PlayerAccount>.Instance.titleData != null && GameEngineSingleton<PlayerAccount>.Instance.titleData.GameConfiguration != null)
        {
            return GameEngineSingleton<PlayerAccount>.Instance.titleData.GameConfiguration.AllowSkipFirstTutorial;
        }
        return false;
    }

    /// <summary>
    /// Defaults to false when no configuration is loaded, so the energy system stays enabled by
    /// default.
    /// </summary>
    public bool IsEnergySystemDisabled()
    {
        if (GameEngineSingleton<PlayerAccount>.Instance.titleData != null && GameEngineSingleton<PlayerAccount>.Instance.titleData.GameConfiguration != null)
        {
            return GameEngineSingleton<PlayerAccount>.Instance.titleData.GameConfiguration.DisableEnergySystem;
        }
        return false;
    }

    /// <summary>
    /// Returns the configured count when a configuration exists, otherwise 5.
    /// </summary>
    public int ShowEnergyItems()
    {
        if (GameEngineSingleton<PlayerAccount>.Instance.titleData != null && GameEngineSingleton<PlayerAccount>.Instance.titleData.GameConfiguration != null)
        {
            return GameEngineSingleton<PlayerAccount>.Instance.titleData.GameConfiguration.ShowEnergyItems;
        }
        return 5;
    }

    /// <summary>
    /// Increases the slide foul limit.
    /// </summary>
    public void IncreaseSlideFoulLimit()
    {
        // Integer division: match-time indices 0 to 2 add 1 and indices 3 and 4 add 2. The result
        // is capped at index + 7. Example: at index 4 a limit of 10 becomes 12, which the cap
        // reduces to 11. Calling this while the cache is still 0 leaves a nonzero value, so
        // GetSlideFoulLimit would then skip its default lookup.
        this.slideFoulLimit += 1 + (this.gameSettingMatchTime / 3);

        if(this.slideFoulLimit > this.gameSettingMatchTime + 7)
            this.slideFoulLimit = this.gameSettingMatchTime + 7;
    }

    /// <summary>
    /// Returns the defence time scale applied based on the game setting.
    /// </summary>
    public float GetDefendTimeScale()
    {
        // Cached like the slide foul limit, with 0 meaning "not computed yet". Difficulty indexes
        // four levels, so a gameSettingDifficultyLevel outside 0 to 3 throws. Both a missing
        // configuration and a zero cloud entry give 1.
        if(this.defendTimeScale == 0)
        {
            if (GameEngineSingleton<PlayerAccount>.Instance.titleData.GameConfiguration != null && GameEngineSingleton<PlayerAccount>.Instance.titleData.GameConfiguration.DefendTimeScale != null)
            {
                PlayerAccountTitleDataGameConfigurationDefendTimeScale defendTimeScale = GameEngineSingleton<PlayerAccount>.Instance.titleData.GameConfiguration.DefendTimeScale;
                float[] timeScales = { defendTimeScale.Level0, defendTimeScale.Level1, defendTimeScale.Level2, defendTimeScale.Level3 };
                float timeScale = timeScales[this.gameSettingDifficultyLevel];

                this.defendTimeScale = GameProfile.GetCloudValue(timeScale, 1f);
            }
            else
            {
                this.defendTimeScale = 1;
            }
        }

        return this.defendTimeScale;
    }

    /// <summary>
    /// Returns the scaling for difficulty increase per season
    /// </summary>
    public float GetSeasonIncreaseDifficultyScale()
    {
        // Not cached; a zero or missing SeasonIncreaseDifficultyScale gives 1.
        if (GameEngineSingleton<PlayerAccount>.Instance.titleData.GameConfiguration != null)
        {
            return GameProfile.GetCloudValue(GameEngineSingleton<PlayerAccount>.Instance.titleData.GameConfiguration.SeasonIncreaseDifficultyScale, 1f);
        }
        return 1f;
    }

    /// <summary>
    /// Gets the random special characters amount, which is the amount of special characters that should appear in
    /// every team once your win a game.
    /// </summary>
    public int GetRandomSpecialCharactersAmount()
    {
        int randomSpecialCharactersAmount = 0;

        // Local defaults per difficulty level, overridden per level by nonzero cloud values.
        int[] amounts = { 2, 2, 3, 3 };
        int amount = amounts[this.gameSettingDifficultyLevel];

        if (GameEngineSingleton<PlayerAccount>.Instance.titleData.GameConfiguration != null && GameEngineSingleton<PlayerAccount>.Instance.titleData.GameConfiguration.RandomSpecialCharactersAmount != null)
        {
            PlayerAccountTitleDataGameConfigurationRandomSpecialCharactersAmount specialCharactersAmount = GameEngineSingleton<PlayerAccount>.Instance.titleData.GameConfiguration.RandomSpecialCharactersAmount;
            int[] cloudAmounts = { specialCharactersAmount.Level0, specialCharactersAmount.Level1, specialCharactersAmount.Level2, specialCharactersAmount.Level3 };
            int cloudAmount = cloudAmounts[this.gameSettingDifficultyLevel];

            randomSpecialCharactersAmount = GameProfile.GetCloudValue(cloudAmount, amount);
        }
        else
        {
            randomSpecialCharactersAmount = amount;
        }

        // Only signed-in players get the early-games caps: under 6 games none appear, under 10 at
        // most 1 and under 13 at most 2. Example: 8 games played with an amount of 3 gives 1. A
        // signed-out player gets the uncapped amount.
        if (GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn())
        {
            int gamesPlayed = GameEngineSingleton<PlayerAccount>.Instance.userProfile.gamesPlayed;

            if (gamesPlayed < 6)
            {
                randomSpecialCharactersAmount = 0;
            }
            else if (gamesPlayed < 10 && randomSpecialCharactersAmount > 1)
            {
                randomSpecialCharactersAmount = 1;
            }
            else if (gamesPlayed < 13 && randomSpecialCharactersAmount > 2)
            {
                randomSpecialCharactersAmount = 2;
            }
        }

        return randomSpecialCharactersAmount;
    }

    /// <summary>
    /// Collects trophies, then characters, then character packs, keeping list order within each
    /// group and leaving out those marked NoUpload.
    /// </summary>
    public List<GameEngineItemDefinition> GetUploadableCatalogItems()
    {
        List<GameEngineItemDefinition> items = new List<GameEngineItemDefinition>();

        foreach (TrophyDefinition trophy in this.trophyDefinitions)
        {
            if (trophy.catalogUpload != GameEngineCatalogUpload.NoUpload)
            {
                items.Add(trophy);
            }
        }

        foreach (CharacterDefinition character in this.characterDefinitions)
        {
            if (character.catalogUpload != GameEngineCatalogUpload.NoUpload)
            {
                items.Add(character);
            }
        }

        foreach (ItemDefinition characterPack in this.characterPackDefinitions)
        {
            if (characterPack.catalogUpload != GameEngineCatalogUpload.NoUpload)
            {
                items.Add(characterPack);
            }
        }

        return items;
    }

    /// <summary>
    /// The last played collection is stored under one fixed key, while the last played event is
    /// stored under a key derived from each collection's uniqueKey, so each collection keeps its
    /// own last event.
    /// </summary>
    public void SetLastPlayedEventCollection(EventCollection eventCollection)
    {
        GameEngineSingleton<GameEngineStorage>.Instance.plist.setString("EventCollectionLastPlayed", eventCollection.uniqueKey);
    }

    /// <summary>
    /// Returns null when no collection has been recorded yet.
    /// </summary>
    public string GetLastPlayedEventCollection()
    {
        return GameEngineSingleton<GameEngineStorage>.Instance.plist.getString("EventCollectionLastPlayed", null);
    }

    public void SetLastPlayedEvent(EventCollection eventCollection, EventConfiguration eventConfiguration)
    {
        GameEngineSingleton<GameEngineStorage>.Instance.plist.setString(eventCollection.uniqueKey + ".Event", eventConfiguration.uniqueKey);
    }

    public string GetLastPlayedEvent(EventCollection eventCollection)
    {
        return GameEngineSingleton<GameEngineStorage>.Instance.plist.getString(eventCollection.uniqueKey + ".Event", null);
    }

    enum CalculationType
    {
        Match,
        Division,
        Event,
        Online,
        None,
    }

    /// <summary>
    /// The order of checks decides the result: Event mode always wins, then any call with both
    /// teams given is treated as a single match whatever the mode, then League, Season and Worldcup
    /// count as Division; everything else is None.
    /// </summary>
    CalculationType GetCalculationType(GameModeDefinition gameModeDefinition, TeamDefinition teamHome, TeamDefinition teamAway)
    {
        if(gameModeDefinition.gameMode == GameMode.Event)
        {
            return CalculationType.Event;
        }

        if(teamHome != null && teamAway != null)
        {
            return CalculationType.Match;
        }

        switch(gameModeDefinition.gameMode)
        {
            case GameMode.League:
            case GameMode.Season:
            case GameMode.Worldcup:
                return CalculationType.Division;
        }

        return CalculationType.None;
    }

    /// <summary>
    /// Returns the money scaled based on the teams strength and game mode
    /// </summary>
    public int GetPrize(GameModeDefinition gameModeDefinition, EventConfiguration eventConfiguration = null, DivisionDefinition division = null, TeamDefinition teamHome = null, TeamDefinition teamAway = null, int difficulty = -1, bool refund = false)
    {
        // Checked before the online branch, so without prize title data even online bets return 0.
        if (GameEngineSingleton<PlayerAccount>.Instance.titleData == null || GameEngineSingleton<PlayerAccount>.Instance.titleData.PrizeCalculation == null)
        {
            return 0;
        }

        if (gameModeDefinition.gameMode == GameMode.Online)
        {
            // Online prizes come from the singleton's selected bet, which is returned on a refund
            // and doubled otherwise.
            if (refund)
            {
                return GameEngineSingleton<GameProfile>.Instance.selectedBet;
            }
            return GameEngineSingleton<GameProfile>.Instance.selectedBet* 2;
        }

        float InitialPrize = 0;
        int Rounder = 0;
        float Stats = 0;
        float MinStats = 0;
        float MaxStats = 0;
        float MinStatsFactor = 0;
        float MaxStatsFactor = 0;
        float FactorDifficulty = 1.0f;
        bool DoCalculation = false;

        // A negative difficulty, including the default -1, falls back to level 1 when indexing
        // FactorDifficulty.
        if (difficulty < 0)
        {
            difficulty = 1;
        }

        switch (GetCalculationType(gameModeDefinition, teamHome, teamAway))
        {
            case CalculationType.Event:
                // Event prizes are taken from the event configuration as they are, with no scaling
                // or rounding, because DoCalculation stays false.
                InitialPrize = eventConfiguration.Prize;
                break;
            case CalculationType.Match:
                PlayerAccountTitleDataPrizeMoneyQuickGame prizeQuickGame = GameEngineSingleton<PlayerAccount>.Instance.titleData.PrizeCalculation.QuickGame;
                InitialPrize = prizeQuickGame.InitialPrizeMoney;
                Rounder = prizeQuickGame.Rounder;
                // For a single match, the stats input is the skill difference between the home and
                // away teams.
                Stats = teamHome.GetOverallSkill() - teamAway.GetOverallSkill();
                MinStats = prizeQuickGame.MinStatsDifference;
                MaxStats = prizeQuickGame.MaxStatsDifference;
                MinStatsFactor = prizeQuickGame.MinStatsDifferenceFactor;
                MaxStatsFactor = prizeQuickGame.MaxStatsDifferenceFactor;
                FactorDifficulty = prizeQuickGame.FactorDifficulty[difficulty];
                DoCalculation = true;
                break;
            case CalculationType.Division:
                PlayerAccountTitleDataPrizeMoneyDivision prizeDivision = GameEngineSingleton<PlayerAccount>.Instance.titleData.PrizeCalculation.Division;
                // The division base prize is always set; without a home team it is returned
                // unscaled and unrounded.
                InitialPrize = GameEngineSingleton<PlayerAccount>.Instance.GetDevisionBasePrize(division);
                if (teamHome != null)
                {
                    Rounder = prizeDivision.Rounder;
                    Stats = teamHome.GetOverallSkill();
                    MinStats = prizeDivision.MinStats;
                    MaxStats = prizeDivision.MaxStats;
                    MinStatsFactor = prizeDivision.MinStatsFactor;
                    MaxStatsFactor = prizeDivision.MaxStatsFactor;
                    FactorDifficulty = prizeDivision.FactorDifficulty[difficulty];
                    DoCalculation = true;
                }
                break;
        }

        if (DoCalculation)
        {
            // Scales the base by the factor that GameEngineMath.ScaleValueWithSourceClamped
            // derives from the stats and its min/max ranges, then by the difficulty factor; for
            // the None type the base stays 0.
            InitialPrize = InitialPrize * GameEngineMath.ScaleValueWithSourceClamped(Stats, MinStats, MaxStats, MinStatsFactor, MaxStatsFactor) * FactorDifficulty;
            if (Rounder != 0)
            {
                // Truncates down to a multiple of Rounder: with a base of 100, a stats factor of
                // 1.2 and a difficulty factor of 1.5, the prize is 180, and a Rounder of 25 turns
                // that into 7 × 25 = 175.
                int IntPrize = (int)(InitialPrize / Rounder);
                InitialPrize = Rounder * IntPrize;
            }
        }

        return (int)InitialPrize;
    }

    /// <summary>
    /// Same structure as GetPrize, with three differences: any non-null eventConfiguration returns
    /// its XP at once whatever the mode, a given-up match earns 0, and rounding always uses a step
    /// of 5 because Rounder is never reassigned.
    /// </summary>
    public int GetXP(GameModeDefinition gameModeDefinition, EventConfiguration eventConfiguration = null, DivisionDefinition division = null, TeamDefinition teamHome = null, TeamDefinition teamAway = null, int difficulty = -1)
    {
        if (gameModeDefinition.gameMode == GameMode.Online)
        {
            // The online XP is read before the title data null check below.
            return (int)GameEngineSingleton<PlayerAccount>.Instance.titleData.XPCalculation.Online.InitialXP;
        }

        if (eventConfiguration != null)
        {
            return eventConfiguration.XP;
        }

        if (GameEngineSingleton<PlayerAccount>.Instance.titleData == null || GameEngineSingleton<PlayerAccount>.Instance.titleData.XPCalculation == null)
        {
            return 0;
        }

        float InitialXP = 0;
        int Rounder = 5;
        float Stats = 0;
        float MinStats = 0;
        float MaxStats = 0;
        float MinStatsFactor = 0;
        float MaxStatsFactor = 0;
        float FactorDifficulty = 1.0f;
        bool DoCalculation = false;

        if (difficulty < 0)
        {
            difficulty = 1;
        }

        switch (GetCalculationType(gameModeDefinition, teamHome, teamAway))
        {
            case CalculationType.Event:
                InitialXP = eventConfiguration.XP;
                break;
            case CalculationType.Match:
                // Checked only for the single-match type, so giving up in a division or event game
                // does not zero the XP here.
                if (matchResults != null && matchResults.didGiveUp)
                {
                    return 0;
                }
                PlayerAccountTitleDataXPQuickGame quickGameXP = GameEngineSingleton<PlayerAccount>.Instance.titleData.XPCalculation.QuickGame;
                InitialXP = quickGameXP.InitialXP;
                Stats = teamHome.GetOverallSkill() - teamAway.GetOverallSkill();
                MinStats = quickGameXP.MinStatsDifference;
                MaxStats = quickGameXP.MaxStatsDifference;
                MinStatsFactor = quickGameXP.MinStatsDifferenceFactor;
                MaxStatsFactor = quickGameXP.MaxStatsDifferenceFactor;
                FactorDifficulty = quickGameXP.FactorDifficulty[difficulty];
                DoCalculation = true;
                break;
            case CalculationType.Division:
                PlayerAccountTitleDataXPDivision divisionXP = GameEngineSingleton<PlayerAccount>.Instance.titleData.XPCalculation.Division;
                InitialXP = GameEngineSingleton<PlayerAccount>.Instance.GetDevisionBaseXP(division);
                if (teamHome != null)
                {
                    Stats = teamHome.GetOverallSkill();
                    MinStats = divisionXP.MinStats;
                    MaxStats = divisionXP.MaxStats;
                    MinStatsFactor = divisionXP.MinStatsFactor;
                    MaxStatsFactor = divisionXP.MaxStatsFactor;
                    FactorDifficulty = divisionXP.FactorDifficulty[difficulty];
                    DoCalculation = true;
                }
                break;
        }

        if (DoCalculation)
        {
            InitialXP = InitialXP * GameEngineMath.ScaleValueWithSourceClamped(Stats, MinStats, MaxStats, MinStatsFactor, MaxStatsFactor) * FactorDifficulty;
            if (Rounder != 0)
            {
                // Example: a scaled XP of 47.8 truncates to 9 steps of 5, giving 45.
                int IntXP = (int)(InitialXP / Rounder);
                InitialXP = Rounder * IntXP;
            }
        }

        return (int)InitialXP;
    }

    /// <summary>
    /// Sorts the trophies unlocked so they are ahead of non unlocked ones
    /// </summary>
    public void SortTrophiesUnlocked()
    {
        // Moves every unlocked trophy found after the first locked one to the front of the list.
        // Unlocked trophies that already lead the list stay where they are.
        if(this.trophySortingDirty)
        {
            bool found = false;
            List<TrophyDefinition> unlocked = new List<TrophyDefinition>();

            for(int i = 0; i < this.trophyDefinitions.Count; i++)
            {
                TrophyDefinition trophy = this.trophyDefinitions[i];
                if(trophy.unlocked)
                {
                    // Trophies before the first locked entry are already in front, so only later
                    // ones are collected.
                    if(found)
                    {
                        unlocked.Add(trophy);
                    }
                }
                else
                {
                    found = true;
                }
            }

            for (int i = 0; i < unlocked.Count; i++)
            {
                TrophyDefinition trophy = unlocked[i];

                // Each trophy in turn is inserted at index 0, so the moved trophies end up in
                // reverse order: [U1, L1, U2, U3] becomes [U3, U2, U1, L1].
                this.trophyDefinitions.Remove(trophy);
                this.trophyDefinitions.Insert(0, trophy);
            }

            this.trophySortingDirty = false;
        }
    }

    /// <summary>
    /// Labels used in analytics event names; any level outside 0 to 3 yields "None".
    /// </summary>
    public string GetSelectedDifficultyStringRepresentation()
    {
        switch (this.gameSettingDifficultyLevel)
        {
            case 0:
                return "Easy";
            case 1:
                return "Normal";
            case 2:
                return "Hard";
            case 3:
                return "Pro";
            default:
                return "None";
        }
    }

    /// <summary>
    /// Never returns an empty string: "Unknown" when no mode is selected, otherwise the enum name.
    /// </summary>
    public string GetSelectedGameModeStringRepresentation()
    {
        if(this.selectedGameModeDefinition == null)
        {
            return "Unknown";
        }

        return this.selectedGameModeDefinition.gameMode.ToString();
    }

    /// <summary>
    /// Sends a family of design events built from the singleton's current selections. Example with
    /// action "Start", mode Season, difficulty 1 and time index 2: "Game:Start",
    /// "Game:Season:Start", "Game:Normal:Start", "Game:Normal:2Min:Start", and so on. The "Min"
    /// figure is the match-time index, not the minutes from GetAbsoluteMatchTime.
    /// </summary>
    public void SendGameAnalytics(string action)
    {
        if (!string.IsNullOrEmpty(action))
        {
            GameEngineAnalytics analytics = GameEngineSingleton<GameEngineAnalytics>.Instance;
            GameProfile gameProfile = GameEngineSingleton<GameProfile>.Instance;

            if (analytics != null && gameProfile != null)
            {
                analytics.DesignEvent("Game:" + action);

                // Single-player games get the detailed breakdown; two or more players send only
                // the "Game:2Players:" event after the generic one.
                if (gameProfile.selectedNumberOfPlayers < 2)
                {
                    string gameModeStringRepresentation = gameProfile.GetSelectedGameModeStringRepresentation();

                    if (!string.IsNullOrEmpty(gameModeStringRepresentation))
                    {
                        analytics.DesignEvent("Game:" + gameModeStringRepresentation + ":" + action);
                        if (gameProfile.selectedGameModeDefinition != null)
                        {
                            // Tutorial games stop after the generic and mode-level events.
                            if (gameProfile.selectedGameModeDefinition.gameMode != GameMode.Tutorial)
                            {
                                string gameDifficultyStringRespresentation = gameProfile.GetSelectedDifficultyStringRepresentation();

                                if (!string.IsNullOrEmpty(gameDifficultyStringRespresentation))
                                {
                                    analytics.DesignEvent("Game:" + gameDifficultyStringRespresentation + ":" + action);
                                    analytics.DesignEvent("Game:" + gameDifficultyStringRespresentation + ":" + gameProfile.gameSettingMatchTime + "Min:" + action);
                                    analytics.DesignEvent("Game:" + gameProfile.gameSettingMatchTime + "Min:" + action);
                                    analytics.DesignEvent("Game:" + gameModeStringRepresentation + ":" + gameDifficultyStringRespresentation + ":" + action);
                                    analytics.DesignEvent("Game:" + gameModeStringRepresentation + ":" + gameDifficultyStringRespresentation + ":" + gameProfile.gameSettingMatchTime + "Min:" + action);
                                    analytics.DesignEvent("Game:" + gameModeStringRepresentation + ":" + gameProfile.gameSettingMatchTime + "Min:" + action);
                                }

                                // Season and League events carry the division's seasonID with
                                // spaces removed, so the ID forms a single event-name segment.
                                if (gameProfile.selectedDivisionDefinition != null && !string.IsNullOrEmpty(gameProfile.selectedDivisionDefinition.seasonID))
                                {
                                    if (gameProfile.selectedGameModeDefinition.gameMode == GameMode.Season)
                                    {
                                        analytics.DesignEvent("Game:Season:" + gameProfile.selectedDivisionDefinition.seasonID.Replace(" ", string.Empty) + ":" + action);
                                    }

                                    if (gameProfile.selectedGameModeDefinition.gameMode == GameMode.League)
                                    {
                                        analytics.DesignEvent("Game:League:" + gameProfile.selectedDivisionDefinition.seasonID.Replace(" ", string.Empty) + ":" + action);
                                    }
                                }

                                if (gameProfile.selectedGameModeDefinition.gameMode == GameMode.Worldcup)
                                {
                                    analytics.DesignEvent("Game:Worldcup:" + action);
                                }

                                if (gameProfile.selectedGameModeDefinition.gameMode == GameMode.Online)
                                {
                                    analytics.DesignEvent("Game:Online:" + action);
                                }
                            }
                        }
                    }
                }
                else
                {
                    analytics.DesignEvent("Game:2Players:" + action);
                }
            }
        }
    }

    /// <summary>
    /// Builds "Division:" plus the seasonID without spaces plus the action; a null division or
    /// seasonID throws.
    /// </summary>
    public void SendDivisionAnalytics(DivisionDefinition division, string action)
    {
        string analyticsEvent = "Division:" + division.seasonID.Replace(" ", string.Empty) + ":" + action;

        GameEngineSingleton<GameEngineAnalytics>.Instance.DesignEvent(analyticsEvent);
    }

    /// <summary>
    /// Builds the list for a category on first request and caches it, empty lists included. Later
    /// changes to characterDefinitions are not picked up, and callers receive the cached list
    /// itself, so changing it changes the cache.
    /// </summary>
    public List<CharacterDefinition> GetSpecialCharacters(string type)
    {
        if(this.specialCharacterDefinitions == null)
        {
            this.specialCharacterDefinitions = new Dictionary<string, List<CharacterDefinition>>();
        }

        if(!this.specialCharacterDefinitions.ContainsKey(type))
        {
            List<CharacterDefinition> specialCharacters = new List<CharacterDefinition>();

            foreach(CharacterDefinition character in this.characterDefinitions)
            {
                // Only purchasable characters whose itemCategory equals the requested type exactly
                // are included.
                if (character.itemType == GameEngineItemDefinition.ItemType.Purchasable && character.itemCategory == type)
                {
                    specialCharacters.Add(character);
                }
            }

            this.specialCharacterDefinitions[type] = specialCharacters;
        }

        return this.specialCharacterDefinitions[type];
    }

    public CharacterDefinition GetSpecialCharacter(string type, int index)
    {
        List<CharacterDefinition> characters = this.GetSpecialCharacters(type);

        if (characters == null)
            return null;

        // An index outside the category's list throws ArgumentOutOfRangeException.
        return characters[index];
    }

    public int GetSpecialCharacterCount(string type)
    {
        List<CharacterDefinition> characters = this.GetSpecialCharacters(type);

        if (characters == null)
            return -1;

        return characters.Count;
    }

    /// <summary>
    /// True as soon as any no-ads package has at least one owned instance; an empty list gives
    /// false.
    /// </summary>
    public bool HasNoAdsPackage()
    {
        foreach (GameEngineItemDefinition noAdsPackage in this.noAdsPackages)
        {
            if (noAdsPackage.instancesCount > 0)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Unlike the other configuration flags, this one defaults to true when title data or its
    /// GameConfiguration is missing.
    /// </summary>
    public bool GetForceFirstTutorial()
    {
        if (GameEngineSingleton<PlayerAccount>.Instance.titleData != null && GameEngineSingleton<PlayerAccount>.Instance.titleData.GameConfiguration != null)
        {
            return GameEngineSingleton<PlayerAccount>.Instance.titleData.GameConfiguration.ForceFirstTutorial;
        }
        return true;
    }
}
