// Stand-in for Photon PUN (classic API): PhotonNetwork, the facade over the current PhotonClient, which
// talks to the relay (stubs/PhotonServer).
// Callbacks go to every live behaviour by name at the next frame while the message queue runs.
using System.Linq;
using ExitGames.Client.Photon;
using UnityEngine;

public static class PhotonNetwork
{
    static PhotonHandler handler;
    static readonly PhotonClient current = new PhotonClient();

    public static float BackgroundTimeout = 60f;

    // The client the facade speaks for.
    public static PhotonClient client => current;

    public static bool isMessageQueueRunning
    {
        get => current.isMessageQueueRunning;
        set => current.isMessageQueueRunning = value;
    }

    public static PhotonPlayer player => current.player;
    public static string playerName { get => player.NickName; set => player.NickName = value; }
    public static Room room => current.room;
    public static PhotonPlayer[] playerList => room == null ? new[] { player } : room.players.Values.ToArray();
    public static int countOfPlayers => current.countOfPlayers;
    public static int ResentReliableCommands => 0;
    public static int GetPing() => 0;

    public static bool connected => current.connected;
    public static bool connectedAndReady => current.connected;
    public static bool isMasterClient => player.IsMasterClient;

    public static bool ConnectUsingSettings(string gameVersion)
    {
        EnsureHandler();
        return current.Connect();
    }

    public static void Disconnect() => current.Disconnect();

    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby) =>
        current.CreateRoom("create", roomName, roomOptions);

    public static bool JoinOrCreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby) =>
        current.CreateRoom("joinOrCreate", roomName, roomOptions);

    public static bool JoinRandomRoom(Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers, MatchmakingMode matchingType, TypedLobby typedLobby, string sqlLobbyFilter, string[] expectedUsers) =>
        current.CreateRoom("joinRandom", null, new RoomOptions { MaxPlayers = expectedMaxPlayers }, sqlLobbyFilter);

    public static bool LeaveRoom() => room != null && current.LeaveRoom();

    public static void RemoveRPCs(PhotonPlayer targetPlayer)
    {
        current.Send(new System.Text.Json.Nodes.JsonObject { ["op"] = "removeRpcs", ["actor"] = targetPlayer.ID });
    }

    static void EnsureHandler()
    {
        if (handler) return;
        var go = new GameObject("PhotonMono");
        Object.DontDestroyOnLoad(go);
        handler = go.AddComponent<PhotonHandler>();
    }
}

class PhotonHandler : MonoBehaviour
{
    void Update() => PhotonNetwork.client.Service();
}
