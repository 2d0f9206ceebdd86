/*
 * Gives a MonoBehaviour an empty virtual body for each network, chat, challenge and match callback
 * of the two listener interfaces it declares. A derived component then overrides only the events
 * it cares about and inherits a no-op for the rest. None of the methods shown keeps state or calls
 * another, so their order is set entirely by whatever code raises the events.
 */
using UnityEngine;

public class NetworkManagerInterfaceMonoBehaviour : MonoBehaviour, INetworkManagerListener, IGameEngineNetworkManagerListener
{
    // INetworkManagerListener implementation...

    public virtual void OnNetworkConnected()
    {
    }

    public virtual void OnNetworkConnectedMaster()
    {
    }

    public virtual void OnNetworkDisconnected()
    {
    }

    /// <summary>
    /// The base does nothing with the cause; an override can read it to tell why the connection
    /// attempt failed.
    /// </summary>
    public virtual void OnNetworkConnectFailed(DisconnectCause cause)
    {
    }

    public virtual void OnNetworkLobbyJoined(string name)
    {
    }

    public virtual void OnNetworkLobbyStatisticsUpdated()
    {
    }

    public virtual void OnNetworkRoomJoinRandomFailed(int errorCode)
    {
    }

    public virtual void OnNetworkRoomJoinFailed(int errorCode)
    {
    }

    public virtual void OnNetworkRoomJoined()
    {
    }

    public virtual void OnNetworkPlayerJoined(NetworkPlayer player)
    {
    }

    public virtual void OnNetworkPlayerDisconnected(NetworkPlayer player)
    {
    }

    public virtual void OnChatGetMessages(string channelName, string[] senders, object[] messages)
    {
    }

    public virtual void OnChatPrivateMessage (GameEngineChatMessage chatMessage)
    {
    }

	public virtual void OnChatConnected()
	{
	}

	public virtual void OnChatOnlineStatusChanged(GameEngineChatFriend friend)
	{
	}

	public virtual void OnChallengeRequestReceived(GameEngineChallengeRequest challengeRequest_)
	{
	}

	public virtual void OnChallengeRequestAborted(GameEngineChallengeRequest challengeRequest_)
	{
	}

	public virtual void OnChallengeRequestRejected(GameEngineChallengeRequest challengeRequest_, string reason)
	{
	}

    public virtual void OnNetworkRPC(string message, object param)
    {
    }
    
    public virtual void OnMatchPropertiesReceived()
    {
    }
    
    public virtual void OnLeftRoom()
    {
    }
}
