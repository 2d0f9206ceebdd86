/*
 * Extends the game engine's player account with this game's server calls and rules: starting and
 * finishing matches and events, division values read from title data, limits on deployed players,
 * ad-removal checks and a spin wheel. Server work goes through ExecuteCloudScript with a function
 * name and an argument dictionary. Each reply's result arguments are checked for keys such as
 * InsufficientFunds or Spins and turned into callbacks or stored state. Logging in refreshes the
 * spin state and then connects the network manager, and arriving user data triggers a recount of
 * deployed players. The plain classes after PlayerAccount hold the spin, title data, matchmaking
 * and reward fields that these methods and other code read.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Json;
using System.Security.Cryptography;

using PlayerInventoryItem = PlayFab.ClientModels.ItemInstance;

/// <summary>
/// Most methods read shared state through GameEngineSingleton instances of GameProfile, TeamManager
/// and SeasonManager, so they act on the currently selected teams, game mode, division and event
/// rather than on their parameters.
/// </summary>
public class PlayerAccount : GameEnginePlayerAccount<PlayerAccount>
{
	/// <summary>
	/// Read by CanSend and set back to false when a FinishedMatch reply arrives.
	/// </summary>
	private bool sendingActive;

	/// <summary>
	/// Replaced on every spin refresh or reply; SpinGotConfiguration makes sure it is never left
	/// null.
	/// </summary>
	public PlayerAccountSpinConfigurations	spinConfigurations;

	public PlayerAccount() : base()
	{
	}

	#region login
	public override void Awake()
	{
		// Created before base.Awake runs, so spin checks made during or after engine start-up find
		// a non-null default in which neither spin can be used.
		spinConfigurations = new PlayerAccountSpinConfigurations();
		base.Awake();
	}

	public override void OnPlayerLoggedIn(GameEnginePlayerAccountLoginResult loginResult)
	{
		base.OnPlayerLoggedIn(loginResult);
	}

	public override void OnPlayerLogin(GameEnginePlayerAccountLoginResult result)
	{
		base.OnPlayerLogin(result);
		// The spin refresh is requested before the network connection is made; it finishes
		// asynchronously and does not block the connect call.
		SpinUpdateConfigurations();
		GameEngineSingleton<NetworkManager>.Instance.ConnectWithPlayerAccount();
	}

	public override void OnAccountInfoUpdated()
	{
		base.OnAccountInfoUpdated();
		// Analytics dimension 1 records the account type and dimension 2 records the league name
		// derived from the player's current XP; nothing is set while logged out.
		if (GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn())
		{
			if (GameEngineSingleton<PlayerAccount>.Instance.IsGuest())
				GameEngineSingleton<GameEngineAnalytics>.Instance.SetCustomDimension(1, "Guest");
			else
				GameEngineSingleton<GameEngineAnalytics>.Instance.SetCustomDimension(1, "Registered");
			GameEngineSingleton<GameEngineAnalytics>.Instance.SetCustomDimension(2, GameEngineSingleton<GameProfile>.Instance.rankDefinition.GetRankInfo(GameEngineSingleton<PlayerAccount>.Instance.userProfile.xp).league.name);
		}
	}

	public override void OnUserDataReceived(Dictionary<string, UserDataRecord> userData, Dictionary<string, UserDataRecord> userReadOnlyData)
	{
		base.OnUserDataReceived(userData, userReadOnlyData);
		// Both managers receive the same two dictionaries, and UpdateDeployedPlayers runs only
		// after both have been given the new data.
		GameEngineSingleton<TeamManager>.Instance.OnUserDataReceived(userData, userReadOnlyData);
		GameEngineSingleton<SeasonManager>.Instance.OnUserDataReceived(userData, userReadOnlyData);
		UpdateDeployedPlayers();
	}
	#endregion
	#region specials
	public void PrepareStartEvent(EventConfiguration eventConfiguration, bool checkFundsOnly, System.Action onReadyToStart, Action<int> onInsufficientCoins, System.Action _error)
	{
		// Fee and event key come from the event configuration, and the currency code is fixed to
		// CN; CheckFundsOnly is passed through so the server can check the balance without
		// starting.
		Dictionary<string, object> args = new Dictionary<string, object>{
			{"Fee", eventConfiguration.Fee},
			{"Currency", "CN"},
			{"CheckFundsOnly", checkFundsOnly},
			{"Event", eventConfiguration.uniqueKey}
		};
		ExecuteCloudScript("PrepareStartEvent", args, (result, resultArguments) =>
		{
			// InsufficientFunds takes priority: when present, onInsufficientCoins gets the event
			// fee and onReadyToStart is not called.
			if (resultArguments != null && resultArguments.ContainsKey("InsufficientFunds"))
				onInsufficientCoins(eventConfiguration.Fee);
			else
			{
				// The refund flag is updated only when the server returns it; otherwise
				// GameProfile keeps its previous value.
				if (resultArguments != null && resultArguments.ContainsKey("DisableDisconnectRefunds"))
					GameEngineSingleton<GameProfile>.Instance.refundDisconnectDisabled = (bool)resultArguments["DisableDisconnectRefunds"];
				onReadyToStart();
			}
		}, (error) =>
		{
			if (_error != null)
				_error();
		});
	}

	public void StartEvent(EventConfiguration eventConfiguration, NetworkPlayer opponentPlayer, EventReason eventReason, System.Action onReadyToStart, Action<int> onInsufficientCoins, System.Action _error)
	{
	}

	public void FinishedEvent(EventConfiguration eventConfiguration, MultiplayerResult multiplayerResult, bool doRefund, System.Action _result, System.Action _error)
	{
	}

	public override void OnCatalogItemsReceived()
	{
		// Items is given the catalog before the base handler runs.
		GameEngineSingleton<Items>.Instance.OnCatalogItemsReceived();
		base.OnCatalogItemsReceived();
	}

	public override void ExecuteCloudScriptParseResultArguments(Dictionary<string, object> dictionary)
	{
		base.ExecuteCloudScriptParseResultArguments(dictionary);
	}
	public virtual void CheckNotifications()
	{
		// After notifications are checked, a player with no usable spin but a positive SF balance
		// gets a fresh spin configuration; if that refresh makes a spin usable, OnInventoryUpdated
		// is raised so listeners see the change.
		CheckForNotifications(() =>
		{
			int freeSpins;
			int premiumSpins;

			if (!SpinCanSpin(out freeSpins, out premiumSpins))
			{
				if (GameEngineSingleton<PlayerAccount>.Instance.GetVirtualCurrencyBalance("SF", null) > 0)
				{
					SpinUpdateConfigurations(() =>
					{
						if (SpinCanSpin(out freeSpins, out premiumSpins) == true)
						{
							OnInventoryUpdated();
						}
					});
				}
			}
		});
	}

	public override void OnItemPurchased(GameEngineItemDefinition item)
	{
		base.OnItemPurchased(item);
		// Items flagged with omitSpinUpdate skip the refresh; otherwise a refresh is sent with
		// empty callbacks, so its result and errors are only reflected in spinConfigurations.
		if (item.omitSpinUpdate == false)
		{
			GameEngineSingleton<PlayerAccount>.Instance.SpinUpdateConfigurations(() => { }, (error) => { });
		}
	}

	#endregion
	#region sending

	/// <summary>
	/// True only while no send is marked active and the user is logged in.
	/// </summary>
	private bool CanSend()
	{
		return !sendingActive && GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn();
	}

	/// <summary>
	/// Returns the division's Prize from title data when the division has a non-empty itemID with
	/// an entry; otherwise falls back to the initial prize money from PrizeCalculation, cast to
	/// int.
	/// </summary>
	public int GetDevisionBasePrize(DivisionDefinition division)
	{
		if (division != null && !string.IsNullOrEmpty(division.itemID))
		{
			PlayerAccountTitleDataDivision divisionTitleData = titleData.Divisions[division.itemID];
			if (divisionTitleData != null)
				return divisionTitleData.Prize;
		}
		return (int)titleData.PrizeCalculation.Division.InitialPrizeMoney;
	}

	/// <summary>
	/// Same lookup as GetDevisionBasePrize, falling back to the initial XP from XPCalculation.
	/// </summary>
	public int GetDevisionBaseXP(DivisionDefinition division)
	{
		if (division != null && !string.IsNullOrEmpty(division.itemID))
		{
			PlayerAccountTitleDataDivision divisionTitleData = titleData.Divisions[division.itemID];
			if (divisionTitleData != null)
				return divisionTitleData.XP;
		}
		return (int)titleData.XPCalculation.Division.InitialXP;
	}

	/// <summary>
	/// Defaults to 0 when the division is null, has no itemID or has no title data entry.
	/// </summary>
	public int GetDivisionVideoLockCount(DivisionDefinition division)
	{
		if (division != null && !string.IsNullOrEmpty(division.itemID))
		{
			PlayerAccountTitleDataDivision divisionTitleData = titleData.Divisions[division.itemID];
			if (divisionTitleData != null)
				return divisionTitleData.VideoLockCount;
		}
		return 0;
	}

	/// <summary>
	/// Finds the division whose team list contains a team with the same uniqueID. The break leaves
	/// only the inner loop, so the scan goes on through later divisions and the last match is used.
	/// Returns 1 when no division contains the team or the entry is null.
	/// </summary>
	public int GetDivisionVideoLockCountPerTeam(TeamDefinition team)
	{
		DivisionDefinition divisionDefinition = null;
		foreach (DivisionDefinition divDef in GameEngineSingleton<GameProfile>.Instance.seasonDefinitions)
		{
			foreach (TeamDefinition teamDef in divDef.teams)
			{
				if (teamDef.uniqueID == team.uniqueID)
				{
					divisionDefinition = divDef;
					break;
				}
			}
		}

		if (divisionDefinition != null)
		{
			PlayerAccountTitleDataDivision divisionTitleData = titleData.Divisions[divisionDefinition.itemID];
			if (divisionTitleData != null)
				return divisionTitleData.VideoLockCountPerTeam;
		}

		return 1;
	}

	public void UpdateVideoWatchedPerTeam(TeamDefinition teamDefinition)
	{
		// Only saves the team through TeamManager; any watched-video count must already be stored
		// on the definition passed in.
		GameEngineSingleton<TeamManager>.Instance.SaveTeam(teamDefinition);
	}

	/// <summary>
	/// Returns the division's VTD value, or 0 under the same fallback cases as the other division
	/// lookups.
	/// </summary>
	public int GetDivisionVideoLockVTOD(DivisionDefinition division)
	{
		if (division != null && !string.IsNullOrEmpty(division.itemID))
		{
			PlayerAccountTitleDataDivision divisionTitleData = titleData.Divisions[division.itemID];
			if (divisionTitleData != null)
				return divisionTitleData.VTD;
		}
		return 0;
	}

	public void StartMatch(int bet, Action onReadyToStartMatch, Action<int> onInsufficientCoins, Action<int> onInsufficientEnergy, Action<GameEnginePlayerAccountErrorExecuteCloudScript> onFailedToStartMatch)
	{
		// ErrorOnInvalidState may report through onFailedToStartMatch and stop the start before
		// any fee is worked out.
		if (ErrorOnInvalidState(onFailedToStartMatch))
			return;
		// The fee starts at the selected event's fee and is replaced by the bet in online mode;
		// for example, an event fee of 50 with a bet of 200 in an online match sends 200.
		int fee = 0;
		if (GameEngineSingleton<GameProfile>.Instance.selectedEventConfiguration != null)
		{
			fee = GameEngineSingleton<GameProfile>.Instance.selectedEventConfiguration.Fee;
		}

		if (GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition.gameMode == GameMode.Online)
		{
			fee = bet;
		}

		Dictionary<string, object> args = new Dictionary<string, object>
		{
			{"Difficulty", GameEngineSingleton<GameProfile>.Instance.gameSettingDifficultyLevel},
			{"Team1", GameEngineSingleton<GameProfile>.Instance.selectedTeam1.nameTeam},
			{"Team2", GameEngineSingleton<GameProfile>.Instance.selectedTeam2.nameTeam},
			{"Time", GameEngineSingleton<GameProfile>.Instance.GetAbsoluteMatchTime()},
			{"GameMode", GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition.itemName},
			{"Fee", fee },
			{"Currency", "CN"},
			{"Energy", (onInsufficientEnergy != null) ? 1 : 0}
		};
		GameEngineSingleton<PlayerAccount>.Instance.ExecuteCloudScript("StartMatch", args, (result, resultArguments) =>
		{
			if (resultArguments != null && resultArguments.ContainsKey("PlayerLevel"))
			{
				// PlayerLevel is read from the reply whatever the outcome, before the funds and
				// energy checks.
				GameEngineSingleton<GameProfile>.Instance.playerLevel = float.Parse(resultArguments["PlayerLevel"].ToString());
			}

			// Outcomes are checked in order: insufficient coins first, then insufficient energy
			// (only when a handler exists), then ready to start. Only the ready path records the
			// spent fee in analytics, as a negative amount.
			if (resultArguments != null && resultArguments.ContainsKey("InsufficientFunds"))
			{
				onInsufficientCoins(fee);
			}
			else if (onInsufficientEnergy != null && resultArguments != null && resultArguments.ContainsKey("InsufficientEnergy"))
			{
				onInsufficientEnergy(1);
			}
			else if (onReadyToStartMatch != null)
			{
				if (fee > 0)
				{
					GameEngineSingleton<GameEngineAnalytics>.Instance.VirtualCurrencyChanged(
						-fee,
						"CN",
						null,
						"Game",
						GameEngineSingleton<GameProfile>.Instance.GetSelectedGameModeStringRepresentation());
				}
				onReadyToStartMatch();
			}
		}, (error) =>
		{
			if (onFailedToStartMatch != null)
			{
				onFailedToStartMatch(error);
			}
		});
	}

	public void FinishMatch(int priceMoney, System.Action onMatchResultReceived = null, System.Action<GameEnginePlayerAccountErrorExecuteCloudScript> onMatchResultFailed = null)
	{
		if (ErrorOnInvalidState(onMatchResultFailed))
			return;
		GameProfile gameProfile = GameEngineSingleton<GameProfile>.Instance;
		// The rank before the match is taken from the stored XP; it caps the match XP and is sent
		// as LastRank and LastLeague.
		RankInfo lastRank = gameProfile.rankDefinition.GetRankInfo(GameEngineSingleton<PlayerAccount>.Instance.userProfile.xp);
		int xp = 0;
		// A player who gave up earns no match XP. Otherwise the match XP is capped by LimitXP for
		// low ranks.
		if (gameProfile.matchResults.didGiveUp == false)
		{
			xp += gameProfile.GetXP(gameProfile.selectedGameModeDefinition, gameProfile.selectedEventConfiguration, gameProfile.selectedDivisionDefinition, gameProfile.selectedTeam1, gameProfile.selectedTeam2, gameProfile.gameSettingDifficultyLevel);
			xp = LimitXP(lastRank.rank, xp);
		}

		// The end-of-division XP is added after the cap, so it is never limited by LimitXP.
		if (gameProfile.IsDivisionEnd(true))
			xp += gameProfile.GetXP(gameProfile.selectedGameModeDefinition, null, gameProfile.selectedDivisionDefinition, gameProfile.selectedTeam1, null, GameEngineSingleton<SeasonManager>.Instance.getSeasonDifficulty(gameProfile.selectedDivisionDefinition));

		// The new rank is derived from stored XP plus this match's XP; for example, 900 stored
		// plus 150 earned is ranked at 1050, and RankedUp is true only if that rank is higher than
		// the old one.
		RankInfo rankInfo = gameProfile.rankDefinition.GetRankInfo(GameEngineSingleton<PlayerAccount>.Instance.userProfile.xp + xp);

		// This dictionary goes into args before it is filled; args holds a reference to it, so
		// trophies added below are part of what is sent.
		Dictionary<string, Dictionary<string, object>> trophyUnlockInfos = new Dictionary<string, Dictionary<string, object>>();
		Dictionary<string, object> args = new Dictionary<string, object>
		{
			{"Difficulty", gameProfile.gameSettingDifficultyLevel},
			{"Team1", gameProfile.selectedTeam1.nameTeam},
			{"Team2", gameProfile.selectedTeam2.nameTeam},
			{"Time", gameProfile.GetAbsoluteMatchTime()},
			{"GameMode", gameProfile.selectedGameModeDefinition.itemName},
			{"Daily", gameProfile.selectedEventConfiguration != null },
			{"GiveUp", gameProfile.matchResults.didGiveUp},
			{"GiveUpRemote", gameProfile.matchResults.didGiveUpRemote},
			{"Result", (int)GameEngineSingleton<GameProfile>.Instance.matchResults.matchResultReason},
			{"Score1", gameProfile.matchResults.score[1]},
			{"Score2", gameProfile.matchResults.score[2]},
			{"Stats1", gameProfile.selectedTeam1.GetOverallSkill()},
			{"Stats2", gameProfile.selectedTeam2.GetOverallSkill()},
			{"Trophies", trophyUnlockInfos},
			{"PriceMoney", priceMoney},
			{"LastLeague", lastRank.league.name},
			{"League", rankInfo.league.name},
			{"RankedUp", rankInfo.rank > lastRank.rank ? true : false},
			{"Rank", rankInfo.rank },
			{"LastRank", lastRank.rank },
			{"XP", xp},
			{"LastXP", GameEngineSingleton<PlayerAccount>.Instance.userProfile.xp}
		};

		if (gameProfile.selectedEventConfiguration != null)
		{
			args.Add("Leaderboard", gameProfile.selectedEventConfiguration.Leaderboard);
			args.Add("EventUniqueID", gameProfile.selectedEventConfiguration.uniqueKey);
		}

		// Division completion data is only added when IsDivisionEnd(false) holds, which may differ
		// from the IsDivisionEnd(true) check used for the XP bonus.
		if (gameProfile.IsDivisionEnd(false))
		{
			string name = string.Empty;
			var result = GameEngineSingleton<SeasonManager>.Instance.GetSeasonResult(gameProfile.selectedDivisionDefinition, ref name);
			args.Add("DivisionFinished", true);
			args.Add("DivisionFinishedRank", result);
			int prize = gameProfile.GetPrize(gameProfile.selectedGameModeDefinition, null, gameProfile.selectedDivisionDefinition, gameProfile.selectedTeam1, null, GameEngineSingleton<SeasonManager>.Instance.getSeasonDifficulty(gameProfile.selectedDivisionDefinition), false);
			args.Add("DivisionFinishedPrize", prize);
			args.Add("DivisionName", gameProfile.selectedDivisionDefinition.seasonID);
			args.Add("DivisionID", gameProfile.selectedDivisionDefinition.itemID);
		}

		foreach (TrophyDefinition trophy in gameProfile.trophyDefinitions)
		{
			// Only locked trophies that the new rank makes unlockable are reported, keyed by
			// itemID; a repeated itemID overwrites the earlier entry.
			if (!trophy.unlocked && gameProfile.IsTrophyUnlockable(trophy, rankInfo.rank))
				trophyUnlockInfos[trophy.itemID] = gameProfile.GetTrophyUnlockInfo(trophy);
		}

		// Marks trophy sorting for a later refresh whenever at least one trophy is about to
		// unlock.
		if (trophyUnlockInfos.Count > 0)
			gameProfile.trophySortingDirty = true;

		GameEngineSingleton<PlayerAccount>.Instance.ExecuteCloudScript("FinishedMatch", args, (result, resultArguments) =>
		{
			sendingActive = false;
			// Prize money is recorded in analytics only for a positive prize and a Team1 win; a
			// draw or loss records nothing.
			if (priceMoney > 0 && gameProfile.matchResults.score[1] > gameProfile.matchResults.score[2])
			{
				GameEngineSingleton<GameEngineAnalytics>.Instance.VirtualCurrencyChanged(priceMoney, "CN", null, "Game", GameEngineSingleton<GameProfile>.Instance.GetSelectedGameModeStringRepresentation());
			}
			if (onMatchResultReceived != null)
				onMatchResultReceived();
		}, (error) =>
		{
			if (onMatchResultFailed != null)
				onMatchResultFailed(error);
		});
	}

	public void UpdateDivision(DivisionDefinition division, DivisionStats stats, Action onUpdated = null, Action<GameEnginePlayerAccountErrorExecuteCloudScript> onError = null)
	{
		if (ErrorOnInvalidState(onError))
			return;
		// Stats is passed as an object in the arguments, and how it is serialized is left to
		// ExecuteCloudScript.
		Dictionary<string, object> args = new Dictionary<string, object>
		{
			{"DivisionName", division.seasonID},
			{"DivisionData", stats},
		};
		GameEngineSingleton<PlayerAccount>.Instance.ExecuteCloudScript("UpdateDivision", args, (result, resultArguments) =>
		{
			if (onUpdated != null)
				onUpdated();
		}, (error) =>
		{
			if (onError != null)
				onError(error);
		});
	}
	/// <summary>
	/// Recounts how many purchased players use each character. Counts are reset first, then teams
	/// are walked in order; a player whose character already reached its remaining uses has its
	/// instanceID cleared. For example, with two remaining uses and three teams fielding the
	/// character, the first two keep it, the third loses it and that team is saved.
	/// </summary>
	public void UpdateDeployedPlayers()
	{
		foreach (CharacterDefinition character in GameEngineSingleton<GameProfile>.Instance.characterDefinitions)
		{
			character.deployedInstances = 0;
		}
		foreach (TeamDefinition team in GameEngineSingleton<GameProfile>.Instance.teamDefinitions)
		{
			bool changedTeam = false;
			foreach (PlayerDefinition player in team.players)
			{
				if (player.IsPurchased())
				{
					if (player.characterDefinition.deployedInstances >= player.characterDefinition.RemainingUses())
					{
						player.instanceID = null;
						changedTeam = true;
					}
					else
					{
						player.characterDefinition.deployedInstances++;
					}
				}
			}
			// Each team is saved at most once, and only if at least one of its players was
			// cleared.
			if (changedTeam)
				GameEngineSingleton<TeamManager>.Instance.SaveTeam(team);
		}
	}

	/// <summary>
	/// Ranks 1 and 2 are capped at title data XP[2] and rank 3 at XP[3]; other ranks pass through
	/// unchanged. For example, rank 2 earning 500 with XP[2] set to 300 returns 300.
	/// </summary>
	private int LimitXP(int rank, int xp)
	{
		if (rank == 1 || rank == 2)
		{
			if (xp > PlayerAccount.Instance.titleData.XP[2])
				xp = PlayerAccount.Instance.titleData.XP[2];
		}
		if (rank == 3)
		{
			if (xp > PlayerAccount.Instance.titleData.XP[3])
				xp = PlayerAccount.Instance.titleData.XP[3];
		}
		return xp;
	}

	/// <summary>
	/// Picks the reward with the highest MinRank that does not exceed the player's rank. For
	/// example, at rank 5 with MinRanks 1, 3 and 7, rank 7 is skipped and 3 beats 1 because its gap
	/// of 2 is smaller. On equal MinRanks the earlier entry stays; null if none qualifies or the
	/// list is null.
	/// </summary>
	public VideoReward GetVideoReward()
	{
		VideoReward reward = null;
		List<VideoReward> rewards = titleData.VideoRewards;
		if (rewards != null)
		{
			RankInfo rankInfo = GameEngineSingleton<GameProfile>.Instance.rankDefinition.GetRankInfo(userProfile.xp);
			foreach (VideoReward currentReward in rewards)
			{
				if (currentReward.MinRank <= rankInfo.rank)
				{
					if (reward != null)
					{
						if ((rankInfo.rank - currentReward.MinRank) < (rankInfo.rank - reward.MinRank))
						{
							reward = currentReward;
						}
					}
					else
					{
						reward = currentReward;
					}
				}
			}
		}
		return reward;
	}

	/// <summary>
	/// Linear search by itemID over the reward definitions; returns the first match or null.
	/// </summary>
	public GameEngineItemDefinition GetReward(string id)
	{
		foreach (GameEngineItemDefinition item in GameEngineSingleton<GameProfile>.Instance.rewardDefinitions)
		{
			if (item.itemID == id)
				return item;
		}
		return null;
	}

	public bool UseEnergySystem()
	{
		// Energy is only used for a logged-in player with the system enabled who owns neither a
		// general ad-removal item nor the energy one.
		if (IsUserLoggedIn() == false || GameEngineSingleton<GameProfile>.Instance.IsEnergySystemDisabled())
			return false;
		return !HasNoAds() && !HasNoAdsEnergy();
	}

	public bool HasNoAds()
	{
		if (userProfile != null)
		{
			if (userProfile.userInventory != null)
			{
				foreach (PlayerInventoryItem item in userProfile.userInventory)
				{
					// Matches the exact NoAds item or any item whose ID starts with
					// NoAdsTemporarly, so every variant with that prefix counts.
					if (item.ItemId == "NoAds" || item.ItemId.StartsWith("NoAdsTemporarly"))
						return true;
				}
			}
		}
		return false;
	}

	public bool HasNoAdsEnergy()
	{
		if (userProfile != null)
		{
			if (userProfile.userInventory != null)
			{
				foreach (PlayerInventoryItem item in userProfile.userInventory)
				{
					if (item.ItemId == "NoAdsEnergy")
						return true;
				}
			}
		}
		return false;
	}



	/// <summary>
	/// Unlike HasNoAds, only an exact NoAdsTeams ID counts here.
	/// </summary>
	public bool HasNoAdsTeams()
	{
		if (userProfile != null)
		{
			if (userProfile.userInventory != null)
			{
				foreach (PlayerInventoryItem item in userProfile.userInventory)
				{
					if (item.ItemId == "NoAdsTeams")
						return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Only an exact NoAdsSeasons ID counts.
	/// </summary>
	public bool HasNoAdsSeasons()
	{
		if (userProfile != null)
		{
			if (userProfile.userInventory != null)
			{
				foreach (PlayerInventoryItem item in userProfile.userInventory)
				{
					if (item.ItemId == "NoAdsSeasons")
						return true;
				}
			}
		}
		return false;
	}

	#endregion

	#region spins

	public static event System.Action onSpinWheelConfigurationReceived;

	public void SpinUpdateConfigurations(System.Action _result = null, System.Action<GameEnginePlayerAccountErrorExecuteCloudScript> _error = null)
	{
		// The old state is dropped first, so until a reply arrives neither spin reports CanSpin.
		// While logged out the method stops here and neither callback is called.
		spinConfigurations = new PlayerAccountSpinConfigurations();

		if (IsUserLoggedIn())
		{
			if (ErrorOnInvalidState(_error))
				return;
			ExecuteCloudScript("UpdateSpins", null, (result, resultArguments) =>
			{
				// A reply without a Spins key keeps the default configuration set above, and
				// _result is still called.
				if (resultArguments != null && resultArguments.ContainsKey("Spins"))
				{
					SpinGotConfiguration(resultArguments["Spins"].ToString());
				}
				if (_result != null)
				{
					_result();
				}
			}, (error) =>
			{
				if (_error != null)
				{
					_error(error);
				}
			});
		}
	}

	public void SpinWatchedVideo(System.Action _result = null, System.Action<GameEnginePlayerAccountErrorExecuteCloudScript> _error = null)
	{
		// Unlike SpinUpdateConfigurations, there is no login check and the current configuration
		// stays until a reply with Spins arrives.
		ExecuteCloudScript("UpdateSpinsVideoWatched", null, (result, resultArguments) =>
		{
			if (resultArguments != null && resultArguments.ContainsKey("Spins"))
			{
				SpinGotConfiguration(resultArguments["Spins"].ToString());
			}
			if (_result != null)
			{
				_result();
			}
		}, (error) =>
		{
			if (_error != null)
			{
				_error(error);
			}
		});
	}

	/// <summary>
	/// A null or empty string, or a deserialization that yields null, leaves a fresh default
	/// configuration, so later reads of Free and Premium do not start from a null
	/// spinConfigurations.
	/// </summary>
	public void SpinGotConfiguration(string json)
	{
		if (string.IsNullOrEmpty(json))
		{
			spinConfigurations = null;
		}
		else
		{
			spinConfigurations = JsonWrapper.DeserializeObject<PlayerAccountSpinConfigurations>(json);
		}
		if (spinConfigurations == null)
		{
			spinConfigurations = new PlayerAccountSpinConfigurations();
		}
	}

	/// <summary>
	/// The out values are just the SF and SP balances and do not affect the result; the method
	/// returns true when either the premium or the free configuration allows a spin.
	/// </summary>
	public bool SpinCanSpin(out int freeSpins, out int premiumSpins)
	{
		freeSpins = GameEngineSingleton<PlayerAccount>.Instance.GetVirtualCurrencyBalance("SF", null);
		premiumSpins = GameEngineSingleton<PlayerAccount>.Instance.GetVirtualCurrencyBalance("SP", null);

		if (spinConfigurations.Premium.CanSpin)
		{
			return true;
		}
		else if (spinConfigurations.Free.CanSpin)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Premium is preferred when both can spin; null means no spin is available.
	/// </summary>
	public PlayerAccountSpinConfiguration SpinGetSpinnable()
	{
		if (spinConfigurations.Premium.CanSpin)
		{
			return spinConfigurations.Premium;
		}
		else if (spinConfigurations.Free.CanSpin)
		{
			return spinConfigurations.Free;
		}
		return null;
	}

	#endregion

}

/// <summary>
/// One slice of the wheel, given as a type and a value.
/// </summary>
public class PlayerAccountSpinConfigurationPie
{
	public string Type;
	public int Value;

	public PlayerAccountSpinConfigurationPie()
	{
	}
}

public class PlayerAccountSpinConfiguration
{
	public int Target;
	public bool Premium;
	public bool CanSpin;
	public bool VideoSpinAvailable;
	public bool cancelled;
	public List<PlayerAccountSpinConfigurationPie> Pies;

	/// <summary>
	/// Pies starts as an empty list so a configuration with no slices can still be walked.
	/// </summary>
	public PlayerAccountSpinConfiguration()
	{
		Pies = new List<PlayerAccountSpinConfigurationPie>();
	}
}

public class PlayerAccountSpinConfigurations
{
	public PlayerAccountSpinConfiguration Free;
	public PlayerAccountSpinConfiguration Premium;

	/// <summary>
	/// Both configurations exist from construction, and only the premium one has its Premium flag
	/// set.
	/// </summary>
	public PlayerAccountSpinConfigurations()
	{
		Free = new PlayerAccountSpinConfiguration();
		Premium = new PlayerAccountSpinConfiguration() { Premium = true };
	}
}


/// <summary>
/// Bets offered in online battles; MinEditBet and MaxEditBet bound an edited bet when AllowEditBet
/// is set.
/// </summary>
public class PlayerAccountTitleDataOnlineBattles
{
	public int[] PossibleBets;
	public bool AllowEditBet;
	public int MinEditBet;
	public int MaxEditBet;
}

/// <summary>
/// resetTime is nullable, so a tournament can have no reset time at all.
/// </summary>
public class PlayerAccountTitleDataTournamentConfiguration
{
	public int[] Ranks;
	public string StatisticName;
	public DateTime? resetTime;
	public string ShortName;
	public bool ShowInHeader;
}

public class PlayerAccountTitleDataTournamentsConfiguration
{
	public PlayerAccountTitleDataTournamentConfiguration WeeklyTournament;
	public PlayerAccountTitleDataTournamentConfiguration DailyTournament;
	public PlayerAccountTitleDataTournamentConfiguration LeagueRookie;
	public PlayerAccountTitleDataTournamentConfiguration LeagueTalented;
	public PlayerAccountTitleDataTournamentConfiguration LeagueSkilled;
	public PlayerAccountTitleDataTournamentConfiguration LeagueIntermediate;
	public PlayerAccountTitleDataTournamentConfiguration LeagueSeasoned;
	public PlayerAccountTitleDataTournamentConfiguration LeagueProficient;
	public PlayerAccountTitleDataTournamentConfiguration LeagueExperienced;
	public PlayerAccountTitleDataTournamentConfiguration LeagueAdvanced;
	public PlayerAccountTitleDataTournamentConfiguration LeagueSenior;
	public PlayerAccountTitleDataTournamentConfiguration LeagueExpert;
}

public class PlayerAccountTitleDataRanking
{
	public string StatisticName;
	public string Name;
	public string Type;
	public string Info;
	public string Header;
}

public class PlayerAccountTitleDataRankings
{
	public List<PlayerAccountTitleDataRanking> Statistics;
}

public class PlayerAccountTitleDataMatchMakerRule
{
	public string Type;
	public int[] Range;
	public int Time;
	public bool isHosting = false;
	public float hostingTime = 0;

	/// <summary>
	/// Defaults give an empty type, a range of 0 to 0 and a Time of -1.
	/// </summary>
	public PlayerAccountTitleDataMatchMakerRule()
	{
		Type = string.Empty;
		Range = new int[2];
		Range[0] = 0;
		Range[1] = 0;
		Time = -1;
	}
}

public class PlayerAccountTitleDataMatchMaker
{
	public List<PlayerAccountTitleDataMatchMakerRule> Rules;
}

/// <summary>
/// Per-event values for prize, fee, XP on a win or a loss, required rank and a disabled flag, plus
/// promotion text and time.
/// </summary>
public class PlayerAccountTitleDataEvent
{
	public int prize;
	public int fee;
	public int xpWin;
	public int xpLose;
	public int rank;
	public bool disabled;

	public string promotionText;
	public string promotionTime;
}

public class PlayerAccountTitleDataGameMode
{
	public string promotionText;
	public string promotionTime;
}

/// <summary>
/// Per-level rank requirement, fee and disabled flag.
/// </summary>
public class PlayerAccountTitleDataLevel
{
	public int rank;
	public bool disabled;
	public int fee;
}

public class PlayerAccountTitleDataOffers
{
	public int OfferButtonSwitchDelay;
}

public class PlayerAccountPrivacyPolicy
{
	public string Text;
	public string Version;
	public bool ShowHint;
	public bool MustAccept;
	public bool Show;
}

/// <summary>
/// One slide-foul limit for each of the five time settings, 0 to 4.
/// </summary>
public class PlayerAccountTitleDataGameConfigurationSlideFoulLimit
{
	public int TimeSetting0;
	public int TimeSetting1;
	public int TimeSetting2;
	public int TimeSetting3;
	public int TimeSetting4;
}

/// <summary>
/// One defend time scale for each of the four levels, 0 to 3.
/// </summary>
public class PlayerAccountTitleDataGameConfigurationDefendTimeScale
{
	public float Level0;
	public float Level1;
	public float Level2;
	public float Level3;
}

public class PlayerAccountTitleDataGameConfigurationRandomSpecialCharactersAmount
{
	public int Level0;
	public int Level1;
	public int Level2;
	public int Level3;
}

/// <summary>
/// Each speed starts from a Defs constant, so a difficulty with no value of its own keeps that
/// constant.
/// </summary>
public class PlayerAccountTitleDataGameConfigurationGameSpeedShift
{
	public float Easy = Defs.kDefaultGameSpeedEasy;
	public float Medium = Defs.kDefaultGameSpeedMedium;
	public float Hard = Defs.kDefaultGameSpeedHard;
	public float Pro = Defs.kDefaultGameSpeedPro;
}

/// <summary>
/// MinRank is the lowest player rank at which GetVideoReward can choose this reward.
/// </summary>
public class VideoReward
{
	public int MinRank;
	public string Reward;
	public string Text;
}
