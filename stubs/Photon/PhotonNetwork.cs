// Stand-in for Photon PUN (classic API): PhotonNetwork, the facade over the current PhotonClient, which
// talks to the relay (stubs/PhotonServer). Offline mode keeps a room of the local player alone.
// Callbacks go to every live behaviour by name at the next frame while the message queue runs.
using System.Linq;
using ExitGames.Client.Photon;
using UnityEngine;

public static class PhotonNetwork
{
    static PhotonHandler handler;
    static bool offline;
    static PhotonClient current = new PhotonClient();

    public static float BackgroundTimeout = 60f;

    // The client the facade speaks for (a test may switch it).
    public static PhotonClient client
    {
        get => current;
        set { current = value; EnsureHandler(); }
    }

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

    public static bool connected => offline || current.connected;
    public static bool connectedAndReady => offline || current.connected;
    public static bool isMasterClient => offline || player.IsMasterClient;

    public static bool offlineMode
    {
        get => offline;
        set
        {
            if (value == offline) return;
            if (value) current.Disconnect();
            if (!value) LeaveRoom();
            offline = value;
            SendMonoMessage(value ? "OnConnectedToMaster" : "OnDisconnectedFromPhoton");
        }
    }

    public static bool ConnectUsingSettings(string gameVersion)
    {
        if (offline) return false;
        EnsureHandler();
        return current.Connect();
    }

    public static void Disconnect()
    {
        if (offline) offlineMode = false;
        else current.Disconnect();
    }

    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby) =>
        offline ? JoinOfflineRoom(roomOptions) : current.CreateRoom("create", roomName, roomOptions);

    public static bool JoinOrCreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby) =>
        offline ? JoinOfflineRoom(roomOptions) : current.CreateRoom("joinOrCreate", roomName, roomOptions);

    public static bool JoinRandomRoom(Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers, MatchmakingMode matchingType, TypedLobby typedLobby, string sqlLobbyFilter, string[] expectedUsers) =>
        offline ? JoinOfflineRoom(new RoomOptions { MaxPlayers = expectedMaxPlayers })
            : current.CreateRoom("joinRandom", null, new RoomOptions { MaxPlayers = expectedMaxPlayers }, sqlLobbyFilter);

    static bool JoinOfflineRoom(RoomOptions roomOptions)
    {
        if (room != null) return false;
        player.ID = 1;
        current.room = new Room(current, null, roomOptions.MaxPlayers, player.ID);
        current.room.players[player.ID] = player;
        if (roomOptions.CustomRoomProperties != null) current.room.CustomProperties.Merge(roomOptions.CustomRoomProperties);
        SendMonoMessage("OnJoinedRoom");
        return true;
    }

    public static bool LeaveRoom()
    {
        if (room == null) return false;
        if (!offline) return current.LeaveRoom();
        current.room = null;
        player.ID = -1;
        SendMonoMessage("OnLeftRoom");
        return true;
    }

    public static void RemoveRPCs(PhotonPlayer targetPlayer)
    {
        if (!offline) current.Send(new System.Text.Json.Nodes.JsonObject { ["op"] = "removeRpcs", ["actor"] = targetPlayer.ID });
    }

    internal static void SendMonoMessage(string methodName, object parameter = null)
    {
        current.Callback(methodName, parameter);
        EnsureHandler();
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
