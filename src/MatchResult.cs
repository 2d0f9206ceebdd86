/*
 * Collects the statistics and the remote opponent's details for one finished match. The arrays
 * stay null until Reset, which gives each statistic three zeroed slots and creates 22 empty
 * PlayerResult entries. SetRemotePlayer copies the opponent's name, rank, picture and location.
 */
using UnityEngine;

public class PlayerResult
{
    public int                 score;
    public PlayerDefinition    playerDefinition;
    public CharacterDefinition characterDefinition;
}

public class MatchResult
{
    public enum MatchResultReason
    {
        Lose,
        Draw,
        Win,
        GiveUp
    };

    public MatchResultReason matchResultReason;

    public int[]            score;
    public int[]            ballPossession;
    public int[]            shotsOnGoal;
    public int[]            passes;
    public int[]            passesCompleted;
    public int[]            corners;
    public int[]            freekicks;
    public int[]            penalties;
    public int[]            throwin;

    public bool             didGiveUp;
    public bool             didGiveUpRemote;
    public bool             didAccount;

    public PlayerResult[]   playerResult;

    public string           remotePlayerName;
    public int              remotePlayerRank;
    public string           remotePlayerCountry;
    public Sprite           remotePlayerProfileImage;

    public void SetRemotePlayer(NetworkPlayer player)
    {
        remotePlayerName = player.name;
        remotePlayerRank = player.rank;
        remotePlayerProfileImage = player.spriteProfilePicture;
        // The player's location is stored as the country, and player must not be null.
        remotePlayerCountry = player.location;
    }

    public void Reset()
    {
        // Reset replaces the arrays rather than clearing them, so arrays handed out earlier keep
        // their old values.
        score = new int[3];
        ballPossession = new int[3];
        shotsOnGoal = new int[3];
        passes = new int[3];
        passesCompleted = new int[3];
        corners = new int[3];
        freekicks = new int[3];
        penalties = new int[3];
        throwin = new int[3];
        
        didGiveUp = false;
        didGiveUpRemote = false;
        didAccount = false;
        
        playerResult = new PlayerResult[22];
        
        for(int i = 0; i < 22; ++i)
        {
            playerResult[i] = new PlayerResult();
        }
    }
}
