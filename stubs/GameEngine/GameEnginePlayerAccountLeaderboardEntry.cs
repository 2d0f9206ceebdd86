// Stand-in for the maker's framework: one row of a leaderboard; position counts from 1.
using UnityEngine;

public class GameEnginePlayerAccountLeaderboardEntry
{
    public string playFabId;
    public string userDisplayName;
    public int position;
    public int value;
    public Sprite avatarSprite { get; set; }
}
