// Stand-in for Photon PUN (classic API): the client's connection to the game server (stubs/PhotonServer,
// address and port from PHOTON_HOST / PHOTON_PORT) and its state: the local player, the room and its
// players. Messages from the server wait in a queue that Service runs on the frame loop (PhotonNetwork
// pumps its current client each frame) while the message queue runs; callbacks then go to every live
// behaviour by name and RPCs to the PhotonView of their id.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using ExitGames.Client.Photon;
using UnityEngine;

public class PhotonClient
{
    public const int DefaultPort = 5055;

    class Connection
    {
        public TcpClient tcp;
        public StreamWriter writer;
    }

    readonly ConcurrentQueue<(Connection from, JsonObject message)> incoming = new ConcurrentQueue<(Connection, JsonObject)>();
    readonly List<Action> pending = new List<Action>();
    Connection connection;

    public readonly PhotonPlayer player;
    public Room room { get; internal set; }
    public bool connected { get; private set; }
    public int countOfPlayers { get; private set; }
    public bool isMessageQueueRunning = true;

    // An RPC for a view that is not in the scene yet waits for it while in the room (the copies do not run
    // their frames in step: the other copy's match scene can be built and send its first RPCs before this
    // one's is); later RPCs for that view wait behind it.
    readonly List<(int view, string method, object[] args, PhotonPlayer from)> held = new List<(int, string, object[], PhotonPlayer)>();

    public PhotonClient()
    {
        player = new PhotonPlayer(true, -1) { client = this };
    }

    public static string Host => Environment.GetEnvironmentVariable("PHOTON_HOST") is string host && host.Length > 0 ? host : "127.0.0.1";

    public static int Port => int.TryParse(Environment.GetEnvironmentVariable("PHOTON_PORT"), out var port) ? port : DefaultPort;

    internal void Callback(string method, object parameter = null) => pending.Add(() => FrameLoop.Broadcast(method, parameter));

    public bool Connect()
    {
        Disconnect();
        var c = new Connection();
        try
        {
            c.tcp = new TcpClient();
            c.tcp.Connect(Host, Port);
            c.tcp.NoDelay = true;
            c.writer = new StreamWriter(c.tcp.GetStream(), new UTF8Encoding(false)) { AutoFlush = true };
        }
        catch (Exception)
        {
            Callback("OnFailedToConnectToPhoton", DisconnectCause.ExceptionOnConnect);
            return false;
        }
        connection = c;
        new Thread(() => Read(c)) { IsBackground = true }.Start();
        Send(new JsonObject { ["op"] = "connect", ["name"] = player.NickName });
        return true;
    }

    void Read(Connection c)
    {
        try
        {
            var reader = new StreamReader(c.tcp.GetStream(), Encoding.UTF8);
            string line;
            while ((line = reader.ReadLine()) != null) incoming.Enqueue((c, JsonNode.Parse(line).AsObject()));
        }
        catch (Exception)
        {
        }
        incoming.Enqueue((c, new JsonObject { ["op"] = "closed" }));
    }

    public void Disconnect()
    {
        if (connection == null) return;
        connection.tcp.Close();
        connection = null;
        bool wasConnected = connected;
        connected = false;
        LeftRoom(false);
        if (wasConnected) Callback("OnDisconnectedFromPhoton");
    }

    internal bool Send(JsonObject message)
    {
        if (connection == null) return false;
        try { connection.writer.WriteLine(message.ToJsonString()); }
        catch (Exception) { return false; }
        return true;
    }

    public bool InRoom => connected && room != null;

    // Creates, joins or finds a room (op: create, joinOrCreate, joinRandom with the lobby filter).
    public bool CreateRoom(string op, string roomName, RoomOptions options, string filter = null)
    {
        if (!connected || room != null) return false;
        Send(new JsonObject { ["op"] = "name", ["name"] = player.NickName });
        return Send(new JsonObject
        {
            ["op"] = op,
            ["room"] = roomName,
            ["maxPlayers"] = (int)options.MaxPlayers,
            ["visible"] = options.IsVisible,
            ["roomProps"] = PhotonCodec.EncodeTable(options.CustomRoomProperties),
            ["lobbyProps"] = new JsonArray((options.CustomRoomPropertiesForLobby ?? new string[0]).Select(k => (JsonNode)k).ToArray()),
            ["playerProps"] = PhotonCodec.EncodeTable(player.CustomProperties),
            ["filter"] = filter
        });
    }

    public bool LeaveRoom() => room != null && Send(new JsonObject { ["op"] = "leave" });

    void LeftRoom(bool notify)
    {
        if (room == null) return;
        room = null;
        player.ID = -1;
        held.Clear();
        if (notify) Callback("OnLeftRoom");
    }

    // Runs what the server sent and the callbacks due, while the message queue runs.
    public void Service()
    {
        if (!isMessageQueueRunning) return;
        foreach (var rpc in held.ToList())
            if (PhotonView.Exists(rpc.view)) { held.Remove(rpc); PhotonView.Deliver(rpc.view, rpc.method, rpc.args, rpc.from); }
        // A player's leaving or a dropped connection is told a frame after what came before it: the copies do
        // not run their frames in step, and the game must see the opponent's last RPCs (its final score) first.
        for (int handled = 0; incoming.TryPeek(out var item); handled++)
        {
            if (handled > 0 && (string)item.message["op"] is "playerLeft" or "closed") break;
            incoming.TryDequeue(out item);
            if (item.from == connection) Handle(item.message);
        }
        var due = pending.ToList();
        pending.Clear();
        foreach (var action in due) action();
    }

    void Handle(JsonObject m)
    {
        switch ((string)m["op"])
        {
            case "connected":
                connected = true;
                Callback("OnConnectedToPhoton");
                Callback("OnConnectedToMaster");
                break;
            case "count":
                countOfPlayers = (int)m["players"];
                break;
            case "closed":
                connection.tcp.Close();
                connection = null;
                connected = false;
                LeftRoom(false);
                Callback("OnConnectionFail", DisconnectCause.Exception);
                Callback("OnDisconnectedFromPhoton");
                break;
            case "joined":
                player.ID = (int)m["actor"];
                room = new Room(this, (int)m["maxPlayers"], (int)m["master"]);
                room.CustomProperties.Merge(PhotonCodec.DecodeTable(m["roomProps"].AsObject()));
                foreach (var node in m["players"].AsArray()) AddPlayer(node.AsObject());
                Callback("OnJoinedRoom");
                break;
            case "joinFailed":
                Callback("OnPhotonJoinRoomFailed", new object[] { (int)m["code"], (string)m["message"] });
                break;
            case "randomFailed":
                Callback("OnPhotonRandomJoinFailed", new object[] { (int)m["code"], (string)m["message"] });
                break;
            case "left":
                LeftRoom(true);
                Callback("OnConnectedToMaster");
                break;
            case "playerJoined":
                if (room != null) Callback("OnPhotonPlayerConnected", AddPlayer(m["player"].AsObject()));
                break;
            case "playerLeft":
                if (room != null && room.players.Remove((int)m["actor"], out var gone))
                {
                    int master = (int)m["master"];
                    if (master != room.masterClientId)
                    {
                        room.masterClientId = master;
                        Callback("OnMasterClientSwitched", room.players.GetValueOrDefault(master));
                    }
                    Callback("OnPhotonPlayerDisconnected", gone);
                }
                break;
            case "playerProps":
                if (room != null && room.players.TryGetValue((int)m["actor"], out var changed))
                    changed.CustomProperties.Merge(PhotonCodec.DecodeTable(m["props"].AsObject()));
                break;
            case "roomProps":
                if (room == null) break;
                var properties = PhotonCodec.DecodeTable(m["props"].AsObject());
                room.CustomProperties.Merge(properties);
                Callback("OnPhotonCustomRoomPropertiesChanged", properties);
                break;
            case "rpc":
                if (room == null) break;
                int sender = (int)m["sender"];
                var from = room.players.GetValueOrDefault(sender) ?? new PhotonPlayer(false, sender) { client = this };
                var args = m["args"].AsArray().Select(PhotonCodec.Decode).ToArray();
                int view = (int)m["view"];
                string method = (string)m["method"];
                pending.Add(() =>
                {
                    if (held.Any(h => h.view == view) || !PhotonView.Exists(view)) held.Add((view, method, args, from));
                    else PhotonView.Deliver(view, method, args, from);
                });
                break;
        }
    }

    PhotonPlayer AddPlayer(JsonObject description)
    {
        int actor = (int)description["actor"];
        var photonPlayer = actor == player.ID ? player : new PhotonPlayer(false, actor) { client = this, NickName = (string)description["name"] };
        if (photonPlayer != player) photonPlayer.CustomProperties.Merge(PhotonCodec.DecodeTable(description["props"].AsObject()));
        room.players[actor] = photonPlayer;
        return photonPlayer;
    }

    public void SendRpc(int viewId, string method, PhotonTargets target, object[] parameters)
    {
        Send(new JsonObject
        {
            ["op"] = "rpc",
            ["view"] = viewId,
            ["method"] = method,
            ["target"] = target.ToString(),
            ["args"] = new JsonArray(parameters.Select(PhotonCodec.Encode).ToArray())
        });
    }
}
