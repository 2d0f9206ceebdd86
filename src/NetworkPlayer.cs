/*
 * Holds one match participant's state as public fields on top of the engine player type: team,
 * turn and readiness flags, rank, bet, timer, score and profile display data.
 */
using UnityEngine;


public class NetworkPlayer : GameEngineNetworkPlayer
{
    public TeamDefinition teamDefinition = null;

    public bool hasTurn = false;
    public bool isReady = false;
    public int rank = 1;

    public bool isOpponent = false;
    public bool hasFinished = false;
    public bool instantiated = false;

    public bool revenge = false;
    public bool leftGame = false;
    public bool paidFee = false;

    public bool skippedIntro = false;

	/// <summary>
	/// Each player starts with the full online match time from Defs.
	/// </summary>
	public float timer = Defs.kOnlineMatchTime;

    public bool timeOver = false;
    public bool preWin = false;

	public int bet = 0;

	public GameEngineValueSecure score = null;

    public Sprite spriteProfilePicture = null;
    public string avatarURL = null;

	public string location = null;

	public NetworkPlayer()
	{
	    score = new GameEngineValueSecure();
	}
}
