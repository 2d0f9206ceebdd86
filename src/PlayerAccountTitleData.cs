using System.Collections.Generic;

// The backend's title data, as the game reads it (PlayerAccount.titleData).
public class PlayerAccountTitleData
{
	public PlayerAccountTitleDataDivisions Divisions = new PlayerAccountTitleDataDivisions();
	public PlayerAccountTitleDataPrizeCalculation PrizeCalculation;
	public PlayerAccountTitleDataXPCalculation XPCalculation;
	public int[] XP;
	public List<VideoReward> VideoRewards;
	public PlayerAccountTitleDataGameConfiguration GameConfiguration;
	public Dictionary<string, PlayerAccountTitleDataGameMode> GameMode;
	public List<EventCollection> EventCollections;
	public PlayerAccountTitleDataOnlineBattles OnlineBattles;
	public PlayerAccountTitleDataMatchMaker MatchMaker;
	public PlayerAccountTitleDataNetwork Network;
}
