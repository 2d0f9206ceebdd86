// Stands in for the Photon cloud (game server and chat server): a plain relay on 127.0.0.1. Each client
// speaks one JSON object per line over TCP. Game: lobby of rooms with their lobby-visible properties,
// join-random with the SQL filter on C0 (32760 when nothing matches), create / join / leave rooms,
// master client, player and room custom properties, RPCs to others / all / buffered, player count,
// notice of a player who left or dropped. Chat: friends' online status.
// Property and RPC values travel as the client encodes them; the relay reads only C0.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading;

public class PhotonServer
{
    public const int DefaultPort = 5055;

    class Peer
    {
        public int actor;
        public string name = string.Empty;
        public JsonObject props = new JsonObject();
        public Room room;
        public string chatUser;
        public int status;
        public HashSet<string> friends = new HashSet<string>();
        public StreamWriter writer;
        public TcpClient tcp;
    }

    class Room
    {
        public string name;
        public int maxPlayers;
        public bool visible = true;
        public bool open = true;
        public JsonObject props = new JsonObject();
        public string[] lobbyProps = new string[0];
        public List<Peer> players = new List<Peer>();
        public int master;
        public int nextActor = 1;
        public List<(int sender, JsonObject message)> buffered = new List<(int, JsonObject)>();
    }

    readonly object gate = new object();
    readonly List<Peer> peers = new List<Peer>();
    readonly Dictionary<string, Room> rooms = new Dictionary<string, Room>();
    TcpListener listener;

    public int Port { get; private set; }

    public static int Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : int.TryParse(Environment.GetEnvironmentVariable("PHOTON_PORT"), out var p) ? p : DefaultPort;
        var server = new PhotonServer();
        server.Start(port);
        Console.WriteLine("Photon relay listening on 127.0.0.1:" + server.Port);
        Thread.Sleep(Timeout.Infinite);
        return 0;
    }

    // Starts listening (port 0: a free port) and serves clients on background threads.
    public void Start(int port)
    {
        listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Port = ((IPEndPoint)listener.LocalEndpoint).Port;
        new Thread(AcceptLoop) { IsBackground = true }.Start();
    }

    void AcceptLoop()
    {
        while (true)
        {
            TcpClient tcp;
            try { tcp = listener.AcceptTcpClient(); }
            catch (Exception) { return; }
            tcp.NoDelay = true;
            var peer = new Peer { tcp = tcp, writer = new StreamWriter(tcp.GetStream(), new UTF8Encoding(false)) { AutoFlush = true } };
            lock (gate) peers.Add(peer);
            new Thread(() => Serve(peer)) { IsBackground = true }.Start();
        }
    }

    void Serve(Peer peer)
    {
        try
        {
            var reader = new StreamReader(peer.tcp.GetStream(), Encoding.UTF8);
            string line;
            while ((line = reader.ReadLine()) != null)
                lock (gate) Handle(peer, JsonNode.Parse(line).AsObject());
        }
        catch (Exception)
        {
        }
        lock (gate)
        {
            Leave(peer);
            peers.Remove(peer);
            if (peer.chatUser != null) { peer.status = 0; SendStatus(peer); }
            SendCount();
        }
        peer.tcp.Close();
    }

    static void Send(Peer peer, JsonObject message)
    {
        try { peer.writer.WriteLine(message.ToJsonString()); }
        catch (Exception) { }
    }

    void SendCount()
    {
        int count = peers.Count(p => p.chatUser == null);
        foreach (var peer in peers.Where(p => p.chatUser == null)) Send(peer, new JsonObject { ["op"] = "count", ["players"] = count });
    }

    void Handle(Peer peer, JsonObject m)
    {
        switch ((string)m["op"])
        {
            case "connect":
                peer.name = (string)m["name"] ?? string.Empty;
                Send(peer, new JsonObject { ["op"] = "connected" });
                SendCount();
                break;
            case "name":
                peer.name = (string)m["name"] ?? string.Empty;
                break;
            case "create":
            case "joinOrCreate":
            {
                if (peer.room != null) { Send(peer, Failed("joinFailed", 32766, "Already in a room")); break; }
                string name = (string)m["room"];
                if (name != null && rooms.TryGetValue(name, out var existing))
                {
                    if ((string)m["op"] == "create") Send(peer, Failed("joinFailed", 32766, "Game already exists"));
                    else Join(peer, existing, m);
                    break;
                }
                var room = new Room
                {
                    name = name ?? Guid.NewGuid().ToString("N"),
                    maxPlayers = (int)m["maxPlayers"],
                    visible = (bool)m["visible"],
                    props = m["roomProps"]?.DeepClone().AsObject() ?? new JsonObject(),
                    lobbyProps = m["lobbyProps"]?.AsArray().Select(n => (string)n).ToArray() ?? new string[0]
                };
                rooms[room.name] = room;
                Join(peer, room, m);
                break;
            }
            case "joinRandom":
            {
                if (peer.room != null) { Send(peer, Failed("randomFailed", 32760, "Already in a room")); break; }
                int max = (int)m["maxPlayers"];
                string filter = (string)m["filter"];
                var room = rooms.Values.FirstOrDefault(r => r.visible && r.open && r.players.Count < r.maxPlayers
                    && (max == 0 || r.maxPlayers == max) && Matches(r, filter));
                if (room == null) Send(peer, Failed("randomFailed", 32760, "No match found"));
                else Join(peer, room, m);
                break;
            }
            case "leave":
                Leave(peer);
                Send(peer, new JsonObject { ["op"] = "left" });
                break;
            case "playerProps":
                Merge(peer.props, m["props"].AsObject());
                if (peer.room != null)
                    foreach (var other in peer.room.players.Where(p => p != peer))
                        Send(other, new JsonObject { ["op"] = "playerProps", ["actor"] = peer.actor, ["props"] = m["props"].DeepClone() });
                break;
            case "roomProps":
                if (peer.room == null) break;
                Merge(peer.room.props, m["props"].AsObject());
                foreach (var other in peer.room.players.Where(p => p != peer))
                    Send(other, new JsonObject { ["op"] = "roomProps", ["props"] = m["props"].DeepClone() });
                break;
            case "roomOpen":
                if (peer.room != null) peer.room.open = (bool)m["open"];
                break;
            case "rpc":
            {
                if (peer.room == null) break;
                string target = (string)m["target"];
                var message = new JsonObject { ["op"] = "rpc", ["sender"] = peer.actor, ["view"] = m["view"]?.DeepClone(), ["method"] = m["method"]?.DeepClone(), ["args"] = m["args"]?.DeepClone() };
                if (target == "AllBuffered") peer.room.buffered.Add((peer.actor, message));
                foreach (var p in peer.room.players)
                    if (p != peer || target == "AllViaServer") Send(p, (JsonObject)message.DeepClone());
                break;
            }
            case "removeRpcs":
                peer.room?.buffered.RemoveAll(b => b.sender == (int)m["actor"]);
                break;
            case "chatConnect":
                peer.chatUser = (string)m["user"];
                peer.status = 2;
                Send(peer, new JsonObject { ["op"] = "chatConnected" });
                SendStatus(peer);
                break;
            case "status":
                peer.status = (int)m["status"];
                SendStatus(peer);
                break;
            case "friends":
                foreach (var node in m["friends"].AsArray())
                {
                    string friend = (string)node;
                    peer.friends.Add(friend);
                    var online = peers.FirstOrDefault(p => p.chatUser == friend);
                    Send(peer, new JsonObject { ["op"] = "status", ["user"] = friend, ["status"] = online?.status ?? 0 });
                }
                break;
        }
    }

    static JsonObject Failed(string op, int code, string message) => new JsonObject { ["op"] = op, ["code"] = code, ["message"] = message };

    static void Merge(JsonObject into, JsonObject props)
    {
        foreach (var entry in props.ToList())
            if (entry.Value == null) into.Remove(entry.Key); else into[entry.Key] = entry.Value.DeepClone();
    }

    void SendStatus(Peer peer)
    {
        foreach (var p in peers.Where(p => p != peer && p.friends.Contains(peer.chatUser)))
            Send(p, new JsonObject { ["op"] = "status", ["user"] = peer.chatUser, ["status"] = peer.status });
    }

    void Join(Peer peer, Room room, JsonObject m)
    {
        if (!room.open || room.players.Count >= room.maxPlayers) { Send(peer, Failed("joinFailed", 32765, "Game full")); return; }
        if (m["playerProps"] is JsonObject props) Merge(peer.props, props);
        peer.room = room;
        peer.actor = room.nextActor++;
        room.players.Add(peer);
        if (room.players.Count == 1) room.master = peer.actor;
        Send(peer, new JsonObject
        {
            ["op"] = "joined",
            ["room"] = room.name,
            ["actor"] = peer.actor,
            ["master"] = room.master,
            ["maxPlayers"] = room.maxPlayers,
            ["roomProps"] = room.props.DeepClone(),
            ["players"] = new JsonArray(room.players.Select(p => (JsonNode)Describe(p)).ToArray())
        });
        foreach (var other in room.players.Where(p => p != peer)) Send(other, new JsonObject { ["op"] = "playerJoined", ["player"] = Describe(peer) });
        foreach (var buffered in room.buffered) Send(peer, (JsonObject)buffered.message.DeepClone());
    }

    static JsonObject Describe(Peer peer) => new JsonObject { ["actor"] = peer.actor, ["name"] = peer.name, ["props"] = peer.props.DeepClone() };

    void Leave(Peer peer)
    {
        var room = peer.room;
        if (room == null) return;
        peer.room = null;
        room.players.Remove(peer);
        room.buffered.RemoveAll(b => b.sender == peer.actor);
        if (room.players.Count == 0) { rooms.Remove(room.name); return; }
        if (room.master == peer.actor) room.master = room.players.Min(p => p.actor);
        foreach (var other in room.players) Send(other, new JsonObject { ["op"] = "playerLeft", ["actor"] = peer.actor, ["master"] = room.master });
    }

    // The lobby's SQL filter as the game writes it: comparisons of a lobby property with a number, joined by AND.
    static bool Matches(Room room, string filter)
    {
        if (string.IsNullOrEmpty(filter)) return true;
        foreach (Match term in Regex.Matches(filter, @"(C\d+)\s*(>=|<=|<>|=|<|>)\s*(-?\d+)"))
        {
            string key = term.Groups[1].Value;
            if (!room.lobbyProps.Contains(key) || !(room.props[key] is JsonObject value) || value["i"] == null) return false;
            long have = (long)value["i"], want = long.Parse(term.Groups[3].Value);
            bool ok = term.Groups[2].Value switch
            {
                ">=" => have >= want, "<=" => have <= want, "<>" => have != want, "=" => have == want, "<" => have < want, _ => have > want
            };
            if (!ok) return false;
        }
        return true;
    }
}
