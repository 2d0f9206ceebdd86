public enum PlayerState
{
    SinglePlayer,
    MultiplayerMine,
    MultiplayerRemote
}
