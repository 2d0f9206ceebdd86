// Stand-in for the maker's framework: a leaderboard as last read, with the player's own row if the player is on it.
using System.Collections.Generic;

public class GameEnginePlayerAccountLeaderboardResults
{
    public List<GameEnginePlayerAccountLeaderboardEntry> entries = new List<GameEnginePlayerAccountLeaderboardEntry>();
    public GameEnginePlayerAccountLeaderboardEntry playerEntry;
}
