// Stand-in for Photon PUN (classic API): PhotonNetwork, the client's local state. There is no server yet:
// a connect attempt fails at the next frame; offline mode keeps a room of the local player alone.
// Callbacks go to every live behaviour by name at the next frame while the message queue runs.
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using UnityEngine;

public static class PhotonNetwork
{
    static readonly List<KeyValuePair<string, object>> callbacks = new List<KeyValuePair<string, object>>();
    static PhotonHandler handler;
    static bool offline;

    public static bool isMessageQueueRunning = true;
    public static float BackgroundTimeout = 60f;

    public static PhotonPlayer player { get; } = new PhotonPlayer(true, -1);
    public static string playerName { get => player.NickName; set => player.NickName = value; }
    public static Room room { get; private set; }
    public static PhotonPlayer[] playerList => room == null ? new[] { player } : room.players.Values.ToArray();
    public static int countOfPlayers => 0;
    public static int ResentReliableCommands => 0;
    public static int GetPing() => 0;

    public static bool connected => offline;
    public static bool connectedAndReady => offline;
    public static bool isMasterClient => offline || player.IsMasterClient;

    public static bool offlineMode
    {
        get => offline;
        set
        {
            if (value == offline) return;
            if (!value) LeaveRoom();
            offline = value;
            SendMonoMessage(value ? "OnConnectedToMaster" : "OnDisconnectedFromPhoton");
        }
    }

    public static bool ConnectUsingSettings(string gameVersion)
    {
        SendMonoMessage("OnFailedToConnectToPhoton", DisconnectCause.ExceptionOnConnect);
        return true;
    }

    public static void Disconnect() => offlineMode = false;

    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby) => JoinOfflineRoom(roomOptions);

    public static bool JoinOrCreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby) => JoinOfflineRoom(roomOptions);

    public static bool JoinRandomRoom(Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers, MatchmakingMode matchingType, TypedLobby typedLobby, string sqlLobbyFilter, string[] expectedUsers) => JoinOfflineRoom(new RoomOptions { MaxPlayers = expectedMaxPlayers });

    static bool JoinOfflineRoom(RoomOptions roomOptions)
    {
        if (!offline || room != null) return false;
        player.ID = 1;
        room = new Room(roomOptions, player);
        SendMonoMessage("OnJoinedRoom");
        return true;
    }

    public static bool LeaveRoom()
    {
        if (room == null) return false;
        room = null;
        player.ID = -1;
        SendMonoMessage("OnLeftRoom");
        return true;
    }

    public static void RemoveRPCs(PhotonPlayer targetPlayer)
    {
    }

    internal static void SendMonoMessage(string methodName, object parameter = null)
    {
        callbacks.Add(new KeyValuePair<string, object>(methodName, parameter));
        if (!handler)
        {
            var go = new GameObject("PhotonMono");
            Object.DontDestroyOnLoad(go);
            handler = go.AddComponent<PhotonHandler>();
        }
    }

    internal static void DispatchCallbacks()
    {
        if (!isMessageQueueRunning) return;
        var due = callbacks.ToList();
        callbacks.Clear();
        foreach (var callback in due) FrameLoop.Broadcast(callback.Key, callback.Value);
    }
}

class PhotonHandler : MonoBehaviour
{
    void Update() => PhotonNetwork.DispatchCallbacks();
}
