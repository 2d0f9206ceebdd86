// Stand-in for Photon Chat: the chat client and its listener, over the relay (stubs/PhotonServer, the same
// address and port as the game server): friends' online status. Service, called each
// frame by its owner, runs what the server sent.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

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
        readonly ConcurrentQueue<(TcpClient from, JsonObject message)> incoming = new ConcurrentQueue<(TcpClient, JsonObject)>();
        TcpClient tcp;
        StreamWriter writer;

        public string UserId { get; private set; }
        public bool CanChat { get; private set; }

        public ChatClient(IChatClientListener listener)
        {
            this.listener = listener;
        }

        public bool Connect(string appId, string appVersion, AuthenticationValues authValues)
        {
            Disconnect();
            UserId = authValues.UserId;
            var c = new TcpClient();
            tcp = c;
            try
            {
                c.Connect(PhotonClient.Host, PhotonClient.Port);
                writer = new StreamWriter(c.GetStream(), new UTF8Encoding(false)) { AutoFlush = true };
            }
            catch (Exception)
            {
                incoming.Enqueue((c, new JsonObject { ["op"] = "closed" }));
                return false;
            }
            new Thread(() =>
            {
                try
                {
                    var reader = new StreamReader(c.GetStream(), Encoding.UTF8);
                    string line;
                    while ((line = reader.ReadLine()) != null) incoming.Enqueue((c, JsonNode.Parse(line).AsObject()));
                }
                catch (Exception)
                {
                }
                incoming.Enqueue((c, new JsonObject { ["op"] = "closed" }));
            }) { IsBackground = true }.Start();
            return Send(new JsonObject { ["op"] = "chatConnect", ["user"] = UserId });
        }

        bool Send(JsonObject message)
        {
            if (writer == null) return false;
            try { writer.WriteLine(message.ToJsonString()); }
            catch (Exception) { return false; }
            return true;
        }

        public void Service()
        {
            while (incoming.TryDequeue(out var item))
            {
                if (item.from != tcp) continue;
                var m = item.message;
                switch ((string)m["op"])
                {
                    case "chatConnected":
                        CanChat = true;
                        listener.OnConnected();
                        break;
                    case "closed":
                        Disconnect();
                        listener.OnDisconnected();
                        break;
                    case "status":
                        listener.OnStatusUpdate((string)m["user"], (int)m["status"], false, null);
                        break;
                }
            }
        }

        public void Disconnect()
        {
            tcp?.Close();
            tcp = null;
            writer = null;
            CanChat = false;
        }

        public bool AddFriends(string[] friends) => CanChat && Send(new JsonObject { ["op"] = "friends", ["friends"] = new JsonArray(friends.Select(f => (JsonNode)f).ToArray()) });

        public bool SetOnlineStatus(int status) => CanChat && Send(new JsonObject { ["op"] = "status", ["status"] = status });
    }
}
