using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ExitGames.Client.Photon;
using UnityEngine;
using Xunit;

// Online battles: the game (this process's copy) meets a second client through the relay, started here on
// a free port. The second client speaks as the other copy's NetworkManager and GameSynchronizer would.
public class OnlineTests : SceneTest, IDisposable
{
    static PhotonServer relay;

    static void StartRelay()
    {
        if (relay != null) return;
        relay = new PhotonServer();
        relay.Start(0);
        Environment.SetEnvironmentVariable("PHOTON_PORT", relay.Port.ToString());
    }

    // The other copy: a client of its own, serviced by the test, that keeps what it receives.
    class Opponent
    {
        public readonly PhotonClient client = new PhotonClient();
        public readonly List<string> callbacks = new List<string>();
        public readonly List<(string method, object[] args)> rpcs = new List<(string, object[])>();

        public Opponent()
        {
            client.onCallback = (method, _) => callbacks.Add(method);
            client.onRpc = (view, method, args, sender) => rpcs.Add((method, args));
            client.hasView = _ => true;
        }

        public void Service() => client.Service();

        public bool Has(string rpc) { Service(); return rpcs.Any(r => r.method == rpc); }

        public void Rpc(string method, PhotonTargets target, params object[] args) => client.SendRpc(998, method, target, args);

        // Hosts a room as NetworkManager.CreateRoom does, with the player properties of PrepareMatch.
        public void Host(int rank, string team)
        {
            client.player.NickName = "RIVAL";
            var props = new Hashtable { { "Rank", rank }, { "Bet", 100 }, { "Team", team }, { "Location", "BR" }, { "PlayFabId", "RIVAL" }, { "ProfileImage", Convert.ToBase64String(Picture) } };
            var definition = TeamManager.Instance.GetTeamByUniqueId(team);
            for (int i = 0; i < 11; i++)
            {
                props["Player" + i + "Name"] = definition.players[i].playerName;
                props["Player" + i + "No"] = definition.players[i].no.ToString();
                props["Player" + i + "Default"] = definition.players[i].defaultCharacterDefinition.itemID;
                props["Player" + i + "Purchased"] = string.Empty;
            }
            client.player.SetCustomProperties(props);
            client.Connect();
            Assert.True(Until(() => { Service(); return client.connected; }, 2));
            client.CreateRoom("create", null, new RoomOptions { MaxPlayers = 2, CustomRoomProperties = new Hashtable { { "C0", rank } }, CustomRoomPropertiesForLobby = new[] { "C0" } });
            Assert.True(Until(() => { Service(); return client.room != null; }, 2), string.Join(",", callbacks));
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
    public void Dispose()
    {
        UnityEngine.Object.FindObjectOfType<Game>()?.RemoveDelegates();
        if (opponent.client.LeaveRoom()) Until(() => { opponent.Service(); return opponent.client.room == null; }, 2);
        opponent.client.Disconnect();
        PhotonNetwork.client.Disconnect();
        PhotonNetwork.client = new PhotonClient();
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
        Assert.True(Until(() => { opponent.Service(); return network.opponentPlayer != null; }, 5));
        Assert.Equal("RIVAL", network.opponentPlayer.name);
        Assert.Equal(Picture, network.opponentPlayer.spriteProfilePicture.texture.EncodeToPNG());
        // The opponent card and the result menu's right-hand player: the rival, not the local player told of after it.
        Assert.Equal("RIVAL", GameProfile.Instance.matchResults.remotePlayerName);
        Assert.Equal("BRA", GameProfile.Instance.selectedTeam2.uniqueID);
        Assert.False(PhotonNetwork.isMasterClient);
        Assert.True(Until(() => { opponent.Service(); return opponent.callbacks.Contains("OnPhotonPlayerConnected"); }, 2));
        Assert.Equal(2, opponent.client.room.PlayerCount);

        // The master's match properties reach the other copy through the room.
        opponent.client.room.SetCustomProperties(new Hashtable { { "MatchProperties", new Dictionary<string, object> { { "RevengeRoomName", "R1" } } } });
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
    }

    // Met, paid and in the match scene: both ready, the master (the other copy) starts the match.
    GameSynchronizer StartMatch()
    {
        FindOpponent(0);
        Assert.True(Until(() => { opponent.Service(); return UnityEngine.Object.FindObjectOfType<GameSynchronizer>() != null && opponent.Has("OnPlayerReady"); }, 10));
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
            opponent.rpcs.Clear();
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
        opponent.client.Disconnect();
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
