using System.Collections.Generic;

// One event of an event collection in the title data: the match it sets up, its fee, prizes and leaderboard.
public class EventConfiguration
{
	public string UniqueID;
	public string TeamHome;
	public string TeamAway;
	public int Minutes;
	public int Difficulty;
	public int Fee;
	public int Prize;
	public List<int> Prizes;
	public int XP;
	public string Leaderboard;
	public bool Disabled;

	public string uniqueKey
	{
		get { return UniqueID; }
	}
}
