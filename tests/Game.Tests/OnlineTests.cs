using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text.Json.Nodes;
using System.Threading;
using ExitGames.Client.Photon;
using UnityEngine;
using Xunit;

// Online battles: the game (this process's copy) meets a second client through the relay, started here on
// a free port. The second client speaks as the other copy's NetworkManager and GameSynchronizer would.
public class OnlineTests : SceneTest
{
    static PhotonServer relay;

    static void StartRelay()
    {
        if (relay != null) return;
        relay = new PhotonServer();
        relay.Start(0);
        Environment.SetEnvironmentVariable("PHOTON_PORT", relay.Port.ToString());
    }

    // The other copy: a client of the relay of its own, speaking the relay's protocol (a JSON object a line,
    // values encoded by the clients' codec), that keeps what the relay sends it.
    class Opponent
    {
        TcpClient tcp;
        StreamWriter writer;
        ConcurrentQueue<JsonObject> incoming;
        readonly List<JsonObject> received = new List<JsonObject>();

        // Whether the relay sent a message of the op (an RPC: of the method) on this connection.
        public bool Got(string op, string method = null)
        {
            while (incoming.TryDequeue(out var message)) received.Add(message);
            return received.Any(m => (string)m["op"] == op && (method == null || (string)m["method"] == method));
        }

        public bool Has(string rpc) => Got("rpc", rpc);

        void Send(JsonObject message) => writer.WriteLine(message.ToJsonString());

        public void Rpc(string method, PhotonTargets target, params object[] args) => Send(new JsonObject
        {
            ["op"] = "rpc", ["view"] = 998, ["method"] = method, ["target"] = target.ToString(), ["args"] = new JsonArray(args.Select(PhotonCodec.Encode).ToArray())
        });

        public void SetRoomProperties(Hashtable properties) => Send(new JsonObject { ["op"] = "roomProps", ["props"] = PhotonCodec.EncodeTable(properties) });

        // Connects anew and hosts a room as NetworkManager.CreateRoom does, with the player properties of PrepareMatch.
        public void Host(int rank, string team)
        {
            Disconnect();
            received.Clear();
            var queue = incoming = new ConcurrentQueue<JsonObject>();
            tcp = new TcpClient("127.0.0.1", relay.Port);
            writer = new StreamWriter(tcp.GetStream()) { AutoFlush = true };
            var reader = new StreamReader(tcp.GetStream());
            new Thread(() =>
            {
                try { for (string line; (line = reader.ReadLine()) != null;) queue.Enqueue(JsonNode.Parse(line).AsObject()); }
                catch (IOException) { } // closed by Disconnect
            }) { IsBackground = true }.Start();
            var props = new Hashtable { { "Rank", rank }, { "Bet", 100 }, { "Team", team }, { "Location", "BR" }, { "PlayFabId", "RIVAL" }, { "ProfileImage", Convert.ToBase64String(Picture) } };
            var definition = TeamManager.Instance.GetTeamByUniqueId(team);
            for (int i = 0; i < 11; i++)
            {
                props["Player" + i + "Name"] = definition.players[i].playerName;
                props["Player" + i + "No"] = definition.players[i].no.ToString();
                props["Player" + i + "Default"] = definition.players[i].defaultCharacterDefinition.itemID;
                props["Player" + i + "Purchased"] = string.Empty;
            }
            Send(new JsonObject { ["op"] = "connect", ["name"] = "RIVAL" });
            Assert.True(Until(() => Got("connected"), 2));
            Send(new JsonObject
            {
                ["op"] = "create", ["maxPlayers"] = 2, ["visible"] = true, ["roomProps"] = PhotonCodec.EncodeTable(new Hashtable { { "C0", rank } }),
                ["lobbyProps"] = new JsonArray("C0"), ["playerProps"] = PhotonCodec.EncodeTable(props)
            });
            Assert.True(Until(() => Got("joined"), 2));
        }

        // Leaves its room, waiting until the relay has seen it go, then the relay.
        public void Leave()
        {
            if (tcp == null) return;
            Send(new JsonObject { ["op"] = "leave" });
            Until(() => Got("left"), 2);
            Disconnect();
        }

        public void Disconnect()
        {
            tcp?.Close();
            tcp = null;
        }
    }

    static readonly byte[] Picture = { 0x89, (byte)'P', (byte)'N', (byte)'G' };

    // Runs frames until the condition holds, giving the relay real time to answer.
    static bool Until(Func<bool> condition, float seconds)
    {
        var end = DateTime.Now.AddSeconds(seconds);
        while (!condition())
        {
            if (DateTime.Now > end) return false;
            System.Threading.Thread.Sleep(1);
            FrameLoop.Step();
        }
        return true;
    }

    readonly Opponent opponent = new Opponent();
    NetworkManager network => NetworkManager.Instance;

    public OnlineTests() => StartRelay();

    // Both copies leave the relay.
    public override void Dispose()
    {
        opponent.Leave();
        PhotonNetwork.client.Disconnect();
        base.Dispose();
    }

    // Menu → online battle
    // with GER chosen (as MenuOnlineTeamSelect.OnNextClicked leaves it); the other copy hosts a room of the given
    // rank; bet: the game looks for an opponent of its rank (MatchMaker's first rule: rank + 1, give or take 1).
    void FindOpponent(int rankOffset)
    {
        Start();
        var profile = GameProfile.Instance;
        profile.selectedTeam1 = TeamManager.Instance.GetTeamByUniqueId("GER");
        profile.selectedTeam1.selectedMaterialTeam1 = profile.selectedTeam1.materialDresses[0];
        profile.selectedGameModeDefinition = AssetLoader.Asset<GameModeDefinition>("GameModeOnline");
        GameEngineMenuManager.menuManager.ShowMenu(UnityEngine.Object.FindObjectOfType<MenuOnlineMatch>(true));
        FrameLoop.Step();
        opponent.Host(LocalRank + rankOffset, "BRA");
        Click("buttonNext");
    }

    int LocalRank => GameProfile.Instance.rankDefinition.xpToRank(PlayerAccount.Instance.userProfile.xp);

    [Fact]
    public void ClientsMeetThroughTheRelayByRank()
    {
        FindOpponent(1);
        Assert.True(Until(() => network.opponentPlayer != null, 5));
        Assert.Equal("RIVAL", network.opponentPlayer.name);
        Assert.Equal(Picture, network.opponentPlayer.spriteProfilePicture.texture.EncodeToPNG());
        // The opponent card and the result menu's right-hand player: the rival, not the local player told of after it.
        Assert.Equal("RIVAL", GameProfile.Instance.matchResults.remotePlayerName);
        Assert.Equal("BRA", GameProfile.Instance.selectedTeam2.uniqueID);
        Assert.False(PhotonNetwork.isMasterClient);
        Assert.True(Until(() => opponent.Got("playerJoined"), 2));

        // The master's match properties reach the other copy through the room.
        opponent.SetRoomProperties(new Hashtable { { "MatchProperties", new Dictionary<string, object> { { "RevengeRoomName", "R1" } } } });
        Assert.True(Until(() => network.revengeRoomName == "R1", 2));
    }

    [Fact]
    public void RoomOutOfRankIsNotJoinedAndTheGameHostsItsOwn()
    {
        FindOpponent(5);
        Assert.True(Until(() => PhotonNetwork.room != null, 5));
        Assert.True(PhotonNetwork.isMasterClient);
        Assert.Equal(LocalRank, PhotonNetwork.room.CustomProperties["C0"]);
        Assert.Null(network.opponentPlayer);

        Click("buttonPrev"); // back to the bet: the search's XP and price hide with their panels
        Assert.DoesNotMatch("labelXP|labelPrice", MenuScene.Describe());
    }

    // Met, but the backend is out when the match is to start: the game goes to the main menu; the battle opened
    // again lets the player go back.
    [Fact]
    public void AMatchThatCannotStartLeavesTheMenuAndItsPrevWorksWhenItOpensAgain()
    {
        FindOpponent(0);
        Assert.True(Until(() => network.opponentPlayer != null, 5));
        PlayFab.PlayFabClientAPI.offline = true;
        Assert.True(Until(() => Manager.CurrentMenu == Manager.menuMain, 5));
        PlayFab.PlayFabClientAPI.offline = false;
        Manager.ShowMenu(Menu<MenuOnlineMatch>());
        Click("buttonPrev");
        Assert.False(Menu<MenuOnlineMatch>().IsOpen);
    }

    // The opponent leaves before the match starts: the game looks for another, and PREV goes back to the bet.
    [Fact]
    public void AnOpponentLeavingBeforeTheStartIsLookedForAgainAndPrevWorks()
    {
        FindOpponent(0);
        Assert.True(Until(() => network.opponentPlayer != null, 5));
        opponent.Leave();
        Assert.True(Until(() => MenuScene.Interactable(Menu<MenuOnlineMatch>().buttonPrev), 5));
        Click("buttonPrev");
        Assert.True(Menu<MenuOnlineMatch>().panelBet.gameObject.activeSelf);
    }

    // Met, paid and in the match scene: both ready, the master (the other copy) starts the match.
    GameSynchronizer StartMatch()
    {
        FindOpponent(0);
        Assert.True(Until(() => UnityEngine.Object.FindObjectOfType<GameSynchronizer>() != null && opponent.Has("OnPlayerReady"), 10));
        opponent.Rpc("OnPlayerReady", PhotonTargets.AllBuffered);
        opponent.Rpc("OnStartMatch", PhotonTargets.AllBuffered);
        var synchronizer = UnityEngine.Object.FindObjectOfType<GameSynchronizer>();
        Assert.True(Until(() => synchronizer.isMatchRunning, 5));
        return synchronizer;
    }

    [Fact]
    public void SyncIsMirroredAndTheTurnChanges()
    {
        var synchronizer = StartMatch();
        Assert.False(network.localPlayer.hasTurn);
        Assert.True(network.opponentPlayer.hasTurn);

        // The other copy plays its turn: its team 1 shows as our team 2, mirrored across the halfway line.
        var positions = Enumerable.Range(0, 22).Select(i => new Vector3(i + 1, 0, 2)).ToArray();
        for (int k = 1; k <= 70; k++)
            opponent.Rpc("ReceiveSyncData", PhotonTargets.Others, Game.Out.NotSet, new Vector3(3, 0, 1), Vector3.zero, positions,
                new float[22], new int[22], new bool[22], new bool[22], string.Empty, 1f, k / 60f);
        var game = Global.global.game;
        Assert.True(Until(() => game.stick[11].transform.position.x == -1f, 5));
        Assert.Equal(new Vector3(-1, 0, 2), game.stick[11].transform.position);
        Assert.Equal(new Vector3(-12, 0, 2), game.stick[0].transform.position);

        // Its turn ends: the sync end asks for the turn change, the master changes it for both.
        opponent.Rpc("ReceiveSyncData", PhotonTargets.Others, Game.Out.OnlineLostBall, new Vector3(3, 0, 1), Vector3.zero, null, null, null, null, null, string.Empty, 1f, 71 / 60f);
        Assert.True(Until(() => opponent.Has("OnRequestTurnChange"), 5));
        opponent.Rpc("OnChangeTurn", PhotonTargets.AllViaServer);
        Assert.True(Until(() => network.localPlayer.hasTurn, 5));
        Assert.False(network.opponentPlayer.hasTurn);
    }

    // Two battles one after the other in one run: the opponent gives up each.
    [Fact]
    public void OpponentGivingUpLosesTheMatchAndTheNextBattleToo()
    {
        for (int battle = 1; battle <= 2; battle++)
        {
            StartMatch();
            opponent.Rpc("OnLeaveGame", PhotonTargets.Others);
            Assert.True(Until(() => GameProfile.Instance.multiplayerResult != null, 5));
            Assert.Equal(MultiplayerResult.Reason.GiveUpOpponent, GameProfile.Instance.multiplayerResult.reason);
            Assert.True(GameProfile.Instance.multiplayerResult.win);
            Assert.True(Until(() => GameEngineMenuManager.menuManager?.CurrentMenu is MenuMatchResult, 20));
            Assert.Equal("YOU WON THE MATCH\nOPPONENT GAVE UP", Find<UnityEngine.UI.Text>("labelResult").text);
        }
    }

    [Fact]
    public void QuittingFromThePauseMenuGivesUp()
    {
        StartMatch();
        Click("ButtonPause");
        Click("ButtonQuit");
        Assert.True(Until(() => opponent.Has("OnLeaveGame"), 5));
        Assert.Equal(MultiplayerResult.Reason.GiveUpLocal, GameProfile.Instance.multiplayerResult.reason);
    }

    [Fact]
    public void DisconnectsGiveTheirResults()
    {
        // The other copy drops: the relay tells of it and the game wins by its give-up.
        var synchronizer = StartMatch();
        opponent.Disconnect();
        Assert.True(Until(() => GameProfile.Instance.multiplayerResult != null, 5));
        Assert.Equal(MultiplayerResult.Reason.GiveUpOpponent, GameProfile.Instance.multiplayerResult.reason);

        // This copy drops: a lost match that the account gets back.
        GameProfile.Instance.multiplayerResult = null;
        network.opponentPlayer.leftGame = false;
        network.opponentPlayer.connectionState = GameEngineNetworkPlayer.ConnectionState.Connected;
        PhotonNetwork.client.Disconnect();
        Assert.True(Until(() => GameProfile.Instance.multiplayerResult != null, 5));
        Assert.Equal(MultiplayerResult.Reason.GiveUpLocal, GameProfile.Instance.multiplayerResult.reason);
        Assert.True(GameProfile.Instance.multiplayerResult.refundableDisconnect);
        Assert.True(network.disconnectedInGame);
    }
}
