// Stand-in for Photon Chat: the chat client and its listener. There is no chat server yet: a connect
// attempt ends in OnDisconnected at the next Service call.
namespace ExitGames.Client.Photon.Chat
{
    public interface IChatClientListener
    {
        void OnConnected();
        void OnDisconnected();
        void OnStatusUpdate(string user, int status, bool gotMessage, object message);
    }

    public class AuthenticationValues
    {
        public string UserId;

        public AuthenticationValues(string userId)
        {
            UserId = userId;
        }
    }

    public class ChatClient
    {
        readonly IChatClientListener listener;
        bool connecting;

        public ChatClient(IChatClientListener listener)
        {
            this.listener = listener;
        }

        public bool Connect(string appId, string appVersion, AuthenticationValues authValues)
        {
            connecting = true;
            return true;
        }

        public void Service()
        {
            if (!connecting) return;
            connecting = false;
            listener.OnDisconnected();
        }

        public void Disconnect() => connecting = false;

        public bool AddFriends(string[] friends) => false;
    }
}
