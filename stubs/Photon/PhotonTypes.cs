// Stand-in for Photon PUN (classic API): the small types of its calls (RPC attribute and info, targets,
// room options, lobby, matchmaking mode, disconnect cause).
using System;
using ExitGames.Client.Photon;

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute
{
}

public struct PhotonMessageInfo
{
    public readonly PhotonPlayer sender;

    public PhotonMessageInfo(PhotonPlayer player)
    {
        sender = player;
    }
}

public enum PhotonTargets
{
    Others,
    AllBuffered,
    AllViaServer
}

public class RoomOptions
{
    public byte MaxPlayers;
    public bool IsVisible = true;
    public Hashtable CustomRoomProperties;
    public string[] CustomRoomPropertiesForLobby;
}

public class TypedLobby
{
}

public enum MatchmakingMode
{
    FillRoom
}

public enum DisconnectCause
{
    ExceptionOnConnect,
    Exception
}
