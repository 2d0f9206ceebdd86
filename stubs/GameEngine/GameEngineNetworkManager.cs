// Stand-in for the maker's framework: the network manager over Photon PUN and Photon Chat. It keeps
// a NetworkPlayer for each player of the room, turns Photon's callbacks into its listeners' callbacks,
// shares the master's match properties through the room and keeps the chat friends (the account's friends:
// online, or playing while in a room).
using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon.Chat;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;

public class GameEngineNetworkManager<T> : GameEngineSingleton<T>, IChatClientListener where T : MonoBehaviour
{
    public NetworkPlayer localPlayer;
    public DisconnectCause lastDisconnectCause;
    public Dictionary<string, object> matchProperties = new Dictionary<string, object>();

    readonly List<NetworkPlayer> players = new List<NetworkPlayer>();
    readonly List<IGameEngineNetworkManagerListener> listeners = new List<IGameEngineNetworkManagerListener>();
    readonly Dictionary<string, GameEngineChatFriend> chatFriends = new Dictionary<string, GameEngineChatFriend>();
    ChatClient chatClient;

    public virtual void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    void Update()
    {
        chatClient?.Service();
    }

    public virtual void PlayerAccountChanged()
    {
        chatClient?.Disconnect();
        chatFriends.Clear();
    }

    public virtual void Reset()
    {
        localPlayer = null;
        players.Clear();
        matchProperties.Clear();
    }

    public void AddListener(IGameEngineNetworkManagerListener listener)
    {
        if (!listeners.Contains(listener)) listeners.Add(listener);
    }

    public void RemoveListener(IGameEngineNetworkManagerListener listener) => listeners.Remove(listener);

    void Notify(Action<IGameEngineNetworkManagerListener> callback)
    {
        foreach (var listener in listeners.ToList()) callback(listener);
    }

    // Connection and rooms

    public bool IsConnected() => PhotonNetwork.connected;

    public bool IsConnectedAndReady() => PhotonNetwork.connectedAndReady;

    public void Connect() => PhotonNetwork.ConnectUsingSettings("1");

    public void Disconnect() => PhotonNetwork.Disconnect();

    public void CreateRoom(string roomName, int maxPlayers, TypedLobby lobby, RoomOptions roomOptions)
    {
        roomOptions.MaxPlayers = (byte)maxPlayers;
        PhotonNetwork.CreateRoom(roomName, roomOptions, lobby);
    }

    public void LeaveRoom() => PhotonNetwork.LeaveRoom();

    public void RemoveRPCs(NetworkPlayer player) => PhotonNetwork.RemoveRPCs(player.photonPlayer);

    public void PauseMessageQueue() => PhotonNetwork.isMessageQueueRunning = false;

    public void ResumeMessageQueue() => PhotonNetwork.isMessageQueueRunning = true;

    public void SetBackgroundTimeOut(float seconds) => PhotonNetwork.BackgroundTimeout = seconds;

    public NetworkPlayer GetPlayer(int photonActorId) => players.Find(p => p.id == photonActorId);

    public int CountPlayers() => players.Count(p => p.connectionState == GameEngineNetworkPlayer.ConnectionState.Connected);

    NetworkPlayer AddPlayer(PhotonPlayer photonPlayer)
    {
        var player = new NetworkPlayer { photonPlayer = photonPlayer, id = photonPlayer.ID, name = photonPlayer.NickName };
        players.Add(player);
        if (photonPlayer.IsLocal) localPlayer = player;
        return player;
    }

    // The master sends its match properties once the opponent is in the room.
    public virtual void OnNetworkPlayerJoined(NetworkPlayer player)
    {
        if (player != localPlayer && PhotonNetwork.isMasterClient)
        {
            var properties = new Dictionary<string, object>();
            BuildMatchProperties(properties);
            PhotonNetwork.room.SetCustomProperties(new ExitGames.Client.Photon.Hashtable { { "MatchProperties", properties } });
        }
        Notify(l => l.OnNetworkPlayerJoined(player));
    }

    public virtual void BuildMatchProperties(Dictionary<string, object> properties)
    {
    }

    public virtual void OnMatchPropertiesReceived()
    {
        Notify(l => l.OnMatchPropertiesReceived());
    }

    // Photon's callbacks

    void OnConnectedToPhoton() => Notify(l => l.OnNetworkConnected());

    void OnConnectedToMaster() => Notify(l => l.OnNetworkConnectedMaster());

    void OnFailedToConnectToPhoton(DisconnectCause cause)
    {
        lastDisconnectCause = cause;
        Notify(l => l.OnNetworkConnectFailed(cause));
    }

    void OnConnectionFail(DisconnectCause cause) => lastDisconnectCause = cause;

    void OnDisconnectedFromPhoton()
    {
        if (localPlayer != null) localPlayer.connectionState = GameEngineNetworkPlayer.ConnectionState.Disconnected;
        Notify(l => l.OnNetworkDisconnected());
    }

    void OnPhotonRandomJoinFailed(object[] codeAndMsg) => Notify(l => l.OnNetworkRoomJoinRandomFailed(Convert.ToInt32(codeAndMsg[0])));

    void OnPhotonJoinRoomFailed(object[] codeAndMsg) => Notify(l => l.OnNetworkRoomJoinFailed(Convert.ToInt32(codeAndMsg[0])));

    void OnJoinedRoom()
    {
        chatClient?.SetOnlineStatus(3);
        players.Clear();
        foreach (var photonPlayer in PhotonNetwork.playerList) AddPlayer(photonPlayer);
        Notify(l => l.OnNetworkRoomJoined());
        // The local player first: a listener that sees both players takes the one it is told of as the opponent.
        foreach (var player in players.OrderBy(p => p == localPlayer ? 0 : 1).ToList()) OnNetworkPlayerJoined(player);
    }

    void OnLeftRoom() => chatClient?.SetOnlineStatus(2);

    void OnPhotonPlayerConnected(PhotonPlayer photonPlayer) => OnNetworkPlayerJoined(AddPlayer(photonPlayer));

    void OnPhotonPlayerDisconnected(PhotonPlayer photonPlayer)
    {
        var player = GetPlayer(photonPlayer.ID);
        if (player == null) return;
        player.connectionState = GameEngineNetworkPlayer.ConnectionState.Disconnected;
        Notify(l => l.OnNetworkPlayerDisconnected(player));
    }

    void OnPhotonCustomRoomPropertiesChanged(ExitGames.Client.Photon.Hashtable propertiesThatChanged)
    {
        if (propertiesThatChanged["MatchProperties"] is Dictionary<string, object> properties)
        {
            matchProperties = new Dictionary<string, object>(properties);
            OnMatchPropertiesReceived();
        }
    }

    // Chat

    // Connects the chat as the account; the account's friends on the backend are the chat friends.
    public void ConnectChat(string userId)
    {
        if (chatClient == null) chatClient = new ChatClient(this);
        chatFriends.Clear();
        PlayFabClientAPI.GetFriendsList(new GetFriendsListRequest(), result => result.Friends.ForEach(friend => AddChatFriend(friend.FriendPlayFabId)), null);
        chatClient.Connect(string.Empty, "1", new AuthenticationValues(userId));
    }

    public GameEngineChatFriend GetChatFriend(string playerId) => chatFriends.TryGetValue(playerId, out var friend) ? friend : null;

    public void AddChatFriend(string playerId)
    {
        if (chatFriends.ContainsKey(playerId)) return;
        chatFriends[playerId] = new GameEngineChatFriend { userId = playerId };
        chatClient?.AddFriends(new[] { playerId });
    }

    public void OnConnected()
    {
        chatClient.AddFriends(chatFriends.Keys.ToArray());
        Notify(l => l.OnChatConnected());
    }

    public void OnDisconnected()
    {
    }


    public void OnStatusUpdate(string user, int status, bool gotMessage, object message)
    {
        var friend = GetChatFriend(user);
        if (friend == null) return;
        friend.onlineStatus = status;
        Notify(l => l.OnChatOnlineStatusChanged(friend));
    }
}
