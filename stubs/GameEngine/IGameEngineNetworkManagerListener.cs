// Stand-in for the maker's framework: the callbacks the network manager gives its listeners.
public interface IGameEngineNetworkManagerListener
{
    void OnNetworkConnected();
    void OnNetworkConnectedMaster();
    void OnNetworkDisconnected();
    void OnNetworkConnectFailed(DisconnectCause cause);
    void OnNetworkRoomJoinRandomFailed(int errorCode);
    void OnNetworkRoomJoinFailed(int errorCode);
    void OnNetworkRoomJoined();
    void OnNetworkPlayerJoined(NetworkPlayer player);
    void OnNetworkPlayerDisconnected(NetworkPlayer player);
    void OnChatConnected();
    void OnChatOnlineStatusChanged(GameEngineChatFriend friend);
    void OnMatchPropertiesReceived();
}
