/*
 * The outcome of an online match for the local player, made when both have finished or one left.
 */
public class MultiplayerResult
{
    public enum Reason
    {
        GiveUpOpponent,
        GiveUpLocal,
        MatchEnd
    }

    public Reason reason;
    public bool win;
    public bool draw;
    public bool refundableDisconnect;

    public MultiplayerResult(Reason reason, NetworkPlayer localPlayer, NetworkPlayer opponentPlayer, int localScore, int opponentScore)
    {
        this.reason = reason;
        win = reason == Reason.GiveUpOpponent || (reason == Reason.MatchEnd && localScore > opponentScore);
        draw = reason == Reason.MatchEnd && localScore == opponentScore;
    }
}
