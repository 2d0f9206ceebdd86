/*
 * Keeps a two-player turn-based match in step over Photon RPCs: readiness and match start,
 * heartbeats, turn changes, leaving, final scores and the one multiplayer result, plus streaming
 * of one player's play so the other can watch it. Per-player state (hasTurn, hasFinished,
 * leftGame, timer, score) lives on networkManager's localPlayer and opponentPlayer, and
 * GameProfile holds the multiplayerResult that TryCreateResult fills at most once per match.
 * SendSyncData sends a snapshot of the ball and 22 sticks per call and SendSyncEnd sends an end
 * marker. The watching client buffers these in syncData through ReceiveSyncData and replays them
 * in SyncPlayback, mirrored across x with the two teams swapped, until the end marker triggers
 * RequestTurnChange. Turn changes pass through the master client, which answers
 * OnRequestTurnChange by broadcasting OnChangeTurn.
 */
using ExitGames.Client.Photon;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameSynchronizer : Photon.PunBehaviour, INetworkManagerListener, IGameEngineNetworkManagerListener
{
    public bool isMatchRunning;
    public bool isIntroSkipped;
    public NetworkManager networkManager;
    /// <summary>
    /// Set by RequestTurnChange and cleared only in OnChangeTurn, so a second request made while
    /// one is still in flight is refused.
    /// </summary>
    public bool turnChangeRequested;
    /// <summary>
    /// Becomes true once LeaveGame has started, which makes later LeaveGame calls return early and
    /// makes CancelLeaveGame do nothing.
    /// </summary>
    private bool leavingGame;
    /// <summary>
    /// Carries the notifyOthers argument of LeaveGame(float, bool) into the parameterless
    /// LeaveGame, because Invoke cannot pass arguments.
    /// </summary>
    private bool notifyOthersOnLeave;
    private bool showedOpponentLeave;
    private float timeSinceOpponentPlayTime;
    private float timeBeforeHeartbeat;
    private float timeSinceLastChatMessageSend = 10000f;
    private int messageSpamPoints;
    public List<IGameSynchronizerListener> listeners = new List<IGameSynchronizerListener>();
    public float syncTimer;
    public string syncAudioName;
    public float syncAudioVolume;
    /// <summary>
    /// Latest sender timestamp seen, which SyncPlayback uses to wait until more than one second of
    /// samples is buffered.
    /// </summary>
    public float maxSyncTimeReceived;
    public bool syncPlayback;
    public bool syncEndSent;
    public bool syncEndReceived;
    /// <summary>
    /// Passed to Game.ResetForChangeTurn by OnChangeTurn; SyncPlayback copies it from the end
    /// marker, and it is overwritten with OnlineNoTurnChange when the turn cannot switch.
    /// </summary>
    public Game.Out reasonTurnChange;
    /// <summary>
    /// Received samples keyed by the sender's syncTimer, so samples arriving out of order are still
    /// read back in time order; an entry with null stick arrays is the end marker.
    /// </summary>
    public SortedList<float, SyncData> syncData = new SortedList<float, SyncData>();
    public Dictionary<string, AudioClip> syncAudioClips = new Dictionary<string, AudioClip>();
    /// <summary>
    /// Reused send buffers, one slot per stick, refilled on each SendSyncData call.
    /// </summary>
    public Vector3[] stickPositions = new Vector3[22];
    public float[] stickRotations = new float[22];
    public int[] animationStates = new int[22];
    public bool[] runParticles = new bool[22];
    public bool[] kickParticles = new bool[22];
    private int skipFrameTest;

    public void Awake()
    {
        this.GetComponent<PhotonView>().viewID = 998;
        // Clearing the stored result lets TryCreateResult build a fresh one for this match, since
        // it returns early while any result exists.
        networkManager = GameEngineSingleton<NetworkManager>.Instance;

        if (GameEngineSingleton<NetworkManager>.Instance.IsMultiPlayer(false))
        {
            networkManager.AddListener(this);
        }

        GameEngineSingleton<GameProfile>.Instance.multiplayerResult = null;
    }

    void Update()
    {
        // Heartbeats are sent only by the player who holds the turn, while an opponent exists,
        // counting down from Defs.kTimeHeartbeat.
        if (networkManager.IsMultiPlayer(true) && networkManager.localPlayer.hasTurn && networkManager.opponentPlayer != null)
        {
            timeBeforeHeartbeat -= Time.deltaTime;

            if (timeBeforeHeartbeat <= 0f)
            {
                SendHeartbeat();
                timeBeforeHeartbeat = Defs.kTimeHeartbeat;
            }
        }
      
        timeSinceLastChatMessageSend += Time.deltaTime;

        // While the opponent is playing, time without a heartbeat piles up here; OnHeartbeat
        // resets it to zero.
        bool localWaitingForOpponent = networkManager.localPlayer != null && networkManager.opponentPlayer != null && !networkManager.opponentPlayer.hasFinished && isMatchRunning && networkManager.opponentPlayer.hasTurn;
        if (localWaitingForOpponent)
        {
            timeSinceOpponentPlayTime += Time.deltaTime;

            if (timeSinceOpponentPlayTime > 3f)
            {
                Global.global.hud.playerInfoLeft.speechBubble.Show("Bad connection!", 999f);

                // Pushing the counter far below zero shows the warning only once; it would need
                // more than 10003 seconds to fire again, unless a heartbeat resets it to zero
                // first.
                timeSinceOpponentPlayTime = -10000f;
            }
        }
    }

    public void OnDestroy()
    {
        networkManager.RemoveListener(this);
    }

    /// <summary>
    /// Returns true when the view has no owner (null view or ownerId 0) or the owner is not a known
    /// player; otherwise control follows whose turn it is.
    /// </summary>
    public bool HasControl(PhotonView photonView)
    {
        if (photonView == null || photonView.ownerId == 0)
        {
            return true;
        }

        NetworkPlayer player = networkManager.GetPlayer(photonView.ownerId);

        if (player == null)
        {
            return true;
        }

        return player.hasTurn;
    }

    // Heartbeat
    public void SendHeartbeat()
    {
        // Sent to Others only; the receiver hides its "Bad connection!" bubble and restarts its
        // silence counter.
        photonView.RPC("OnHeartbeat", PhotonTargets.Others);
    }

    [PunRPC]
    public void OnHeartbeat(PhotonMessageInfo info)
    {
        timeSinceOpponentPlayTime = 0f;
        Global.global.hud.playerInfoLeft.speechBubble.Hide();
    }

    // Start match
    public void PlayerReady()
    {
        // AllBuffered also runs OnPlayerReady on this client and replays it to a player who joins
        // later, so the master sees both flags whichever joins first.
        photonView.RPC("OnPlayerReady", PhotonTargets.AllBuffered);

        if (!isMatchRunning)
        {
            Global.global.hud.playerInfoRight.speechBubble.Show("Joining ...", 999f);
        }
    }

    [PunRPC]
    public void OnPlayerReady(PhotonMessageInfo info)
    {
        NetworkPlayer player = GameEngineSingleton<NetworkManager>.Instance.GetPlayer(info.sender.ID);
        player.isReady = true;

        // Only the master decides the start, so OnStartMatch is broadcast at most once per pair of
        // ready flags seen here rather than once from each client.
        if (PhotonNetwork.player.IsMasterClient)
        {
            if (networkManager.localPlayer.isReady && networkManager.opponentPlayer != null && networkManager.opponentPlayer.isReady)
            {
                photonView.RPC("OnStartMatch", PhotonTargets.AllBuffered);
            }
        }
    }

    [PunRPC]
    public void OnStartMatch(PhotonMessageInfo info)
    {
        isMatchRunning = true;

        // Listeners are called on a copy so that one can add or remove itself from listeners
        // during the callback without breaking the loop.
        List<IGameSynchronizerListener> copyListeners = new List<IGameSynchronizerListener>(listeners);

        foreach (IGameSynchronizerListener gameShynchronizerListener in copyListeners)
        {
            gameShynchronizerListener.OnStartMatch();
        }

        Global.global.hud.playerInfoRight.speechBubble.Hide();
        Global.global.game.ResetForChangeTurn(Game.Out.NotSet);
    }

    // Leave game
    [PunRPC]
    public void OnLeaveGame(PhotonMessageInfo info)
    {
        NetworkPlayer player = GameEngineSingleton<NetworkManager>.Instance.GetPlayer(info.sender.ID);
        PlayerLeftGame(player);
    }

    public void PlayerLeftGame(NetworkPlayer player, bool localDisconnected = false)
    {
        player.leftGame = true;
        TryCreateResult(localDisconnected);

        if (player.isOpponent)
        {
            if (showedOpponentLeave == false)
            {
                if (networkManager.localPlayer.hasFinished == false || networkManager.opponentPlayer.hasFinished == false)
                {
                    Global.global.hud.playerInfoRight.speechBubble.Show("I give up!", 999f);

                    showedOpponentLeave = true;
                }
            }
        }
    }

    /// <summary>
    /// Cancels a delayed LeaveGame scheduled by LeaveGame(float, bool), but not once the leave has
    /// already begun.
    /// </summary>
    public void CancelLeaveGame()
    {
        if (leavingGame == false)
        {
            CancelInvoke("LeaveGame");
        }
    }

    /// <summary>
    /// A delay of exactly 0 leaves at once; any other value schedules the parameterless LeaveGame
    /// through Invoke.
    /// </summary>
    public void LeaveGame(float delay, bool notifyOthers = true)
    {
        notifyOthersOnLeave = notifyOthers;

        if (delay == 0f)
        {
            LeaveGame();
        }
        else
        {
            Invoke("LeaveGame", delay);
        }
    }

    public void LeaveGame()
    {
        if (leavingGame)
        {
            return;
        }

        // The notice goes out before leavingGame is set; receivers run PlayerLeftGame for this
        // player and see the give-up.
        if (notifyOthersOnLeave)
        {
            photonView.RPC("OnLeaveGame", PhotonTargets.Others);
        }

        leavingGame = true;

        List<IGameSynchronizerListener> copyListeners = new List<IGameSynchronizerListener>(listeners);

        foreach (IGameSynchronizerListener gameShynchronizerListener in copyListeners)
        {
            gameShynchronizerListener.OnLeaveGame();
        }
        networkManager.localPlayer.leftGame = true;
        TryCreateResult();
        // The room itself is left 0.1 seconds later, through LeaveRoom.
        Invoke("LeaveRoom", 0.1f);
    }

    /// <summary>
    /// Removes this player's RPCs only while still connected, then pauses the message queue before
    /// leaving the room.
    /// </summary>
    public void LeaveRoom()
    {
        if (GameEngineSingleton<NetworkManager>.Instance.IsConnected())
        {
            networkManager.RemoveRPCs(networkManager.localPlayer);
        }

        networkManager.PauseMessageQueue();
        networkManager.LeaveRoom();
    }

    /// <summary>
    /// A null view counts as single player even in a multiplayer session; otherwise ownership of
    /// the view decides mine or remote.
    /// </summary>
    public PlayerState GetPlayerState(PhotonView photonView)
    {
        if (photonView == null)
        {
            return PlayerState.SinglePlayer;
        }

        if (GameEngineSingleton<NetworkManager>.Instance.IsMultiPlayer(false))
        {
            if (photonView.isMine)
            {
                return PlayerState.MultiplayerMine;
            }
            else
            {
                return PlayerState.MultiplayerRemote;
            }
        }

        return PlayerState.SinglePlayer;
    }

    /// <summary>
    /// These checks read opponentPlayer without a null check, so they need an opponent to exist.
    /// </summary>
    public bool HasLocalPlayerDisconnected()
    {
        return networkManager.localPlayer.leftGame ||
            networkManager.localPlayer.connectionState == GameEngineNetworkPlayer.ConnectionState.Disconnected;
    }
    public bool HasOpponentDisconnected()
    {
        return networkManager.opponentPlayer.leftGame ||
            networkManager.opponentPlayer.connectionState == GameEngineNetworkPlayer.ConnectionState.Disconnected;
    }
    public bool HasLocalPlayerFinishedOrDisconnected()
    {
        return networkManager.localPlayer.hasFinished ||
            networkManager.localPlayer.leftGame ||
            networkManager.localPlayer.connectionState == GameEngineNetworkPlayer.ConnectionState.Disconnected;
    }
    public bool HasOpponentFinishedOrDisconnected()
    {
        return networkManager.opponentPlayer.hasFinished ||
            networkManager.opponentPlayer.leftGame ||
            networkManager.opponentPlayer.connectionState == GameEngineNetworkPlayer.ConnectionState.Disconnected;
    }

    /// <summary>
    /// Refuses a switch when the match is not running, the side to receive the turn has finished or
    /// dropped, the local player has left or disconnected, or both have finished. Example: local
    /// has the turn and the opponent has finished, so false and the local player keeps playing.
    /// </summary>
    private bool CanChangeTurn()
    {
        if (!isMatchRunning)
        {
            return false;
        }

        if (networkManager.localPlayer.hasTurn && HasOpponentFinishedOrDisconnected())
        {
            return false;
        }

        if (networkManager.opponentPlayer.hasTurn && networkManager.localPlayer.hasFinished)
        {
            return false;
        }

        if (networkManager.localPlayer.connectionState == GameEngineNetworkPlayer.ConnectionState.Disconnected ||
            networkManager.localPlayer.leftGame)
        {
            return false;
        }

        var finished = networkManager.localPlayer.hasFinished && networkManager.opponentPlayer.hasFinished;
        if (finished)
        {
            return false;
        }
        return true;
    }

    public bool RequestTurnChange()
    {
        if (turnChangeRequested)
        {
            return false;
        }

        if (networkManager.IsMultiPlayer(false))
        {
            turnChangeRequested = true;
            // AllViaServer routes the call through the server to both clients, this one included,
            // so each runs OnRequestTurnChange.
            photonView.RPC("OnRequestTurnChange", PhotonTargets.AllViaServer);

            return true;
        }
        else
        {
            return false;
        }
    }

    [PunRPC]
    public void OnRequestTurnChange(PhotonMessageInfo info)
    {
        // Each client sends its own timer and score to the other, so both have current values
        // before the turn flips.
        photonView.RPC("OnSendTimerAndScore", PhotonTargets.Others, networkManager.localPlayer.timer, networkManager.localPlayer.score.Value);

        // Only the master issues OnChangeTurn, so the turn is toggled once per request even though
        // both clients run this handler.
        if (PhotonNetwork.player.IsMasterClient)
        {
            photonView.RPC("OnChangeTurn", PhotonTargets.AllViaServer);   
        }
    }

    [PunRPC]
    public void OnChangeTurn(PhotonMessageInfo info)
    {
        OnChangeTurn();
    }

    /// <summary>
    /// Both clients toggle both hasTurn flags together, so the two stay opposite.
    /// turnChangeRequested is cleared whether or not the switch happened.
    /// </summary>
    public void OnChangeTurn()
    {
        if (CanChangeTurn())
        {
            networkManager.localPlayer.hasTurn = !networkManager.localPlayer.hasTurn;
            networkManager.opponentPlayer.hasTurn = !networkManager.opponentPlayer.hasTurn;
        }
        else
        {
            reasonTurnChange = Game.Out.OnlineNoTurnChange;
        }

        Global.global.game.ResetForChangeTurn(reasonTurnChange);
        turnChangeRequested = false;
    }

    /// <summary>
    /// Checks run in this order and the first match wins: opponent left alone gives GiveUpOpponent,
    /// local left alone gives GiveUpLocal, both left gives MatchEnd, both finished gives MatchEnd;
    /// otherwise no result is made yet.
    /// </summary>
    public void TryCreateResult(bool localDisconnected = false)
    {
        // Keeps the first result, so later leaves or finishes cannot overwrite it.
        if (GameEngineSingleton<GameProfile>.Instance.multiplayerResult != null)
        {
            return;
        }

        if (!networkManager.localPlayer.leftGame && networkManager.opponentPlayer.leftGame)
        {
            GameEngineSingleton<GameProfile>.Instance.multiplayerResult = new MultiplayerResult(MultiplayerResult.Reason.GiveUpOpponent, networkManager.localPlayer, networkManager.opponentPlayer, networkManager.localPlayer.score.Value, networkManager.opponentPlayer.score.Value);
            GameEngineSingleton<GameEngineAnalytics>.Instance.DesignEvent("Match:End:OpponentGiveUp");
        }
        else
        if (!networkManager.opponentPlayer.leftGame && networkManager.localPlayer.leftGame)
        {
            GameEngineSingleton<GameProfile>.Instance.multiplayerResult = new MultiplayerResult(MultiplayerResult.Reason.GiveUpLocal, networkManager.localPlayer, networkManager.opponentPlayer, networkManager.localPlayer.score.Value, networkManager.opponentPlayer.score.Value);
            GameEngineSingleton<GameEngineAnalytics>.Instance.DesignEvent("Match:End:GiveUp");
        }
        else if (networkManager.localPlayer.leftGame && networkManager.opponentPlayer.leftGame)
        {
            GameEngineSingleton<GameProfile>.Instance.multiplayerResult = new MultiplayerResult(MultiplayerResult.Reason.MatchEnd, networkManager.localPlayer, networkManager.opponentPlayer, networkManager.localPlayer.score.Value, networkManager.opponentPlayer.score.Value);
            GameEngineSingleton<GameEngineAnalytics>.Instance.DesignEvent("Match:End:BothLeft");
        }
        else if (networkManager.opponentPlayer.hasFinished && networkManager.localPlayer.hasFinished)
        {
            GameEngineSingleton<GameProfile>.Instance.multiplayerResult = new MultiplayerResult(MultiplayerResult.Reason.MatchEnd, networkManager.localPlayer, networkManager.opponentPlayer, networkManager.localPlayer.score.Value, networkManager.opponentPlayer.score.Value);
            GameEngineSingleton<GameEngineAnalytics>.Instance.DesignEvent("Match:End:EndMatch");
        }

        // A local disconnect that counts as a loss by giving up is marked refundable only while
        // the opponent is still connected and in the game and the user is logged in.
        if (localDisconnected && (GameEngineSingleton<GameProfile>.Instance.multiplayerResult != null &&
            !networkManager.opponentPlayer.leftGame &&
            networkManager.opponentPlayer.connectionState == GameEngineNetworkPlayer.ConnectionState.Connected &&
            GameEngineSingleton<GameProfile>.Instance.multiplayerResult.win == false &&
            GameEngineSingleton<GameProfile>.Instance.multiplayerResult.draw == false &&
        GameEngineSingleton<GameProfile>.Instance.multiplayerResult.reason == MultiplayerResult.Reason.GiveUpLocal) && GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn())
        {
            GameEngineSingleton<GameProfile>.Instance.multiplayerResult.refundableDisconnect = true;
        }
    }

    /// <summary>
    /// Once a result exists, both players are forced to finished, which also makes CanChangeTurn
    /// refuse further switches.
    /// </summary>
    public void TryShowSummary()
    {
        TryCreateResult();
        if (GameEngineSingleton<GameProfile>.Instance.multiplayerResult != null)
        {
            networkManager.localPlayer.hasFinished = true;
            networkManager.opponentPlayer.hasFinished = true;
        }
    }

    /// <summary>
    /// The remote copy is called with send false, so the request goes one hop and never echoes
    /// back.
    /// </summary>
    public void TrySummary(bool send = true)
    {
        TryShowSummary();

        if (send)
        {
            photonView.RPC("OnTrySummary", PhotonTargets.Others);
        }
    }

    [PunRPC]
    public void OnTrySummary(PhotonMessageInfo info)
    {
        TrySummary(false);
    }

    /// <summary>
    /// Records the final score and finished state locally before telling the opponent, who applies
    /// the same values in OnFinalScore.
    /// </summary>
    public void SendFinalScore(int score, int shotsOnGoal, int passes, int passesCompleted, int corners)
    {
        NetworkPlayer localPlayer = GameEngineSingleton<NetworkManager>.Instance.localPlayer;

        localPlayer.score.Value = score;
        localPlayer.hasFinished = true;
        localPlayer.timer = 0;

        photonView.RPC("OnFinalScore", PhotonTargets.Others, score, shotsOnGoal, passes, passesCompleted, corners);
    }

    [PunRPC]
    public void OnFinalScore(int score, int shotsOnGoal, int passes, int passesCompleted, int corners, PhotonMessageInfo info)
    {
        NetworkPlayer player = networkManager.GetPlayer(info.sender.ID);

        if (player != null)
        {
            player.score.Value = score;

            // The sender's statistics are written into slot 2 of each matchResults array.
            GameEngineSingleton<GameProfile>.Instance.matchResults.score[2] = score;
            GameEngineSingleton<GameProfile>.Instance.matchResults.shotsOnGoal[2] = shotsOnGoal;
            GameEngineSingleton<GameProfile>.Instance.matchResults.passes[2] = passes;
            GameEngineSingleton<GameProfile>.Instance.matchResults.passesCompleted[2] = passesCompleted;
            GameEngineSingleton<GameProfile>.Instance.matchResults.corners[2] = corners;

            player.hasFinished = true;
            player.timer = 0;
        }
    }

    /// <summary>
    /// Unknown senders are ignored; known ones get timer and score overwritten with the values
    /// sent.
    /// </summary>
    [PunRPC]
    public void OnSendTimerAndScore(float timer, int score, PhotonMessageInfo info)
    {
        NetworkPlayer player = networkManager.GetPlayer(info.sender.ID);

        if (player != null)
        {
            player.timer = timer;
            player.score.Value = score;
        }
    }

    /// <summary>
    /// Returns true and notifies the opponent only the first time; later calls return false without
    /// sending anything.
    /// </summary>
    public bool TimeOver()
    {
        if (!networkManager.localPlayer.timeOver)
        {
            networkManager.localPlayer.timeOver = true;

            TryShowSummary();

            photonView.RPC("OnTimeOver", PhotonTargets.Others);

            return true;
        }

        return false;
    }

    [PunRPC]
    public void OnTimeOver(PhotonMessageInfo info)
    {
        networkManager.opponentPlayer.timeOver = true;

        TryShowSummary();
    }

    #region Network interface

    public void OnNetworkConnected()
    {
    }

    public void OnNetworkConnectedMaster()
    {
    }

    bool HaveBothFinished()
    {
        return networkManager.localPlayer.hasFinished && networkManager.opponentPlayer.hasFinished;
    }

    public void OnNetworkDisconnected()
    {
        if (GameEngineSingleton<NetworkManager>.Instance.localPlayer != null)
        {
            GameEngineSingleton<GameEngineAnalytics>.Instance.DesignEvent("Match:Done:Disconnect");

            // A drop before any result exists and without a voluntary leave is flagged as an
            // in-game disconnect and reported.
            if (GameEngineSingleton<GameProfile>.Instance.multiplayerResult == null &&
                !GameEngineSingleton<NetworkManager>.Instance.localPlayer.leftGame)
            {
                GameEngineSingleton<NetworkManager>.Instance.disconnectedInGame = true;
                ReportDisconnect();
            }

            // Passing true lets TryCreateResult mark a GiveUpLocal result as refundable.
            PlayerLeftGame(GameEngineSingleton<NetworkManager>.Instance.localPlayer, true);
        }
    }
    /// <summary>
    /// Builds a property set with the disconnect cause, the event key if one is selected, each
    /// present player's score, turn and finished flags, and Photon resend and ping figures, then
    /// writes it as a player event.
    /// </summary>
    void ReportDisconnect()
    {
        Dictionary<string, object> properties = new Dictionary<string, object>();
        properties.Add("Cause", GameEngineSingleton<NetworkManager>.Instance.lastDisconnectCause.ToString());
        if (GameEngineSingleton<GameProfile>.Instance.selectedEventConfiguration != null)
        {
            properties.Add("Event", GameEngineSingleton<GameProfile>.Instance.selectedEventConfiguration.uniqueKey);
        }
        if (networkManager.localPlayer != null)
        {
            properties.Add("Score", networkManager.localPlayer.score.Value);
            properties.Add("HasTurn", networkManager.localPlayer.hasTurn);
            properties.Add("Finished", networkManager.localPlayer.hasFinished);
        }
        if (networkManager.opponentPlayer != null)
        {
            properties.Add("ScoreOpponent", networkManager.opponentPlayer.score.Value);
            properties.Add("HasTurnOpponent", networkManager.opponentPlayer.hasTurn);
            properties.Add("FinishedOpponent", networkManager.opponentPlayer.hasFinished);
        }
        

        properties.Add("PhotonResent", PhotonNetwork.ResentReliableCommands);
        properties.Add("PhotonPing", PhotonNetwork.GetPing());
        properties.Add("InternetReachability", Application.internetReachability);
        GameEngineSingleton<GameEnginePlayerAccountPlayFab>.Instance.WritePlayerEvent("player_disconnected", properties);
    }

    public void OnNetworkConnectFailed(DisconnectCause cause)
    {
    }

    public void OnNetworkLobbyJoined(string name)
    {
    }

    public void OnNetworkLobbyStatisticsUpdated()
    {
    }

    public void OnNetworkRoomJoinRandomFailed(int errorCode)
    {
    }

    public void OnNetworkRoomJoinFailed(int errorCode)
    {
    }

    public void OnNetworkRoomJoined()
    {
    }

    public void OnNetworkPlayerJoined(NetworkPlayer player)
    {
    }

    /// <summary>
    /// A player dropping is treated exactly like that player leaving the game.
    /// </summary>
    public void OnNetworkPlayerDisconnected(NetworkPlayer player)
    {
        PlayerLeftGame(player);
    }

    public virtual void OnChatGetMessages(string channelName, string[] senders, object[] messages)
    {

    }

    public virtual void OnChatPrivateMessage(GameEngineChatMessage chatMessage)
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
    #endregion

    #region Sync match functions

    /// <summary>
    /// One snapshot of play. Null stick arrays mark the end of a turn; the constructor starts with
    /// reason NotSet, no audio and volume 1.
    /// </summary>
    public struct SyncData
    {
        public Game.Out reason;
        public Vector3 ballPosition;
        public Vector3 ballRotation;
        public Vector3[] stickPositions;
        public float[] stickRotations;
        public int[] animationStates;
        public bool[] runParticles;
        public bool[] kickParticles;
        public string audio;
        public float audioVolume;

        public SyncData(Vector3 position_, Vector3 rotation_, Vector3[] stickPositions_, float[] stickRotations_, int[] animationStates_, bool[] runParticles_, bool[] kickParticles_)
        {
            reason = Game.Out.NotSet;

            ballPosition = position_;
            ballRotation = rotation_;

            stickPositions = stickPositions_;
            stickRotations = stickRotations_;
            animationStates = animationStates_;
            runParticles = runParticles_;
            kickParticles = kickParticles_;

            audio = string.Empty;
            audioVolume = 1f;
        }
    }

    /// <summary>
    /// Only names already in syncAudioClips are queued; any other name, including the empty default
    /// unless it is registered, is ignored.
    /// </summary>
    public void AudioToSync(string clipName = "", float volume = 1f)
    {
        if (syncAudioClips.ContainsKey(clipName))
        {
            syncAudioName = clipName;
            syncAudioVolume = volume;
        }
    }

    public void SendSyncData()
    {
        Game game = Global.global.game;
        Transform ball = game.ball.transform;

        // No sample goes out while syncTimer is 0, so the first call only starts the clock;
        // SendSyncEnd relies on this to tell whether anything was sent.
        if (photonView != null && syncTimer > 0)
        {
            for (int i = 0; i < 22; i++)
            {
                stickPositions[i] = game.stick[i].transform.position;
                stickRotations[i] = game.stick[i].rot3dnow;

                // The pending animation state is consumed here and reset to None, so each change
                // is sent in one sample only; 0 means no change.
                if (game.stick[i].animationStateSendOnline != Stick.AnimationState.None)
                {
                    animationStates[i] = (int)game.stick[i].animationStateSendOnline;
                    game.stick[i].animationStateSendOnline = Stick.AnimationState.None;
                }
                else
                {
                    animationStates[i] = 0;
                }

                runParticles[i] = game.stick[i].IsRunParticleActive();
                kickParticles[i] = game.stick[i].IsKickParticleActive();
            }

            // syncTimer goes along as the sample's key on the receiver.
            photonView.RPC("ReceiveSyncData", PhotonTargets.Others, Game.Out.NotSet, ball.position, ball.rotation.eulerAngles, stickPositions, stickRotations, animationStates, runParticles, kickParticles, syncAudioName, syncAudioVolume, syncTimer);

            // Cleared after sending so a queued sound plays in one sample only.
            syncAudioName = string.Empty;
        }

        syncTimer += Time.deltaTime;
    }

    public void SendSyncEnd(Game.Out reason)
    {
        Game game = Global.global.game;
        Transform ball = game.ball.transform;

        if (syncTimer == 0)
        {
            return;
        }

        // Null stick arrays mark this as the end of the turn; it carries the reason and final ball
        // pose and is stamped with the current syncTimer.
        photonView.RPC("ReceiveSyncData", PhotonTargets.Others, reason, ball.position, ball.rotation.eulerAngles, null, null, null, null, null, string.Empty, 1f, syncTimer);

        syncTimer += Time.deltaTime;
        syncEndSent = true;
    }

    [PunRPC]
    public void ReceiveSyncData(Game.Out reason, Vector3 syncPos, Vector3 syncRot, Vector3[] syncStickPos, float[] syncStickRot, int[] syncAnimationStates, bool[] syncRunParticles, bool[] syncKickParticles, string audio, float audioVolume, float syncTimer_, PhotonMessageInfo info)
    {
        // An end marker that arrives with nothing buffered is dropped.
        if (syncStickPos == null && syncData.Count == 0)
        {
            return;
        }

        // A frame sample with any stick array null or shorter than 22 is dropped whole.
        if (syncStickPos != null &&
            !(HasStickEntries(syncStickPos) && HasStickEntries(syncStickRot) && HasStickEntries(syncAnimationStates) &&
              HasStickEntries(syncRunParticles) && HasStickEntries(syncKickParticles)))
        {
            return;
        }
        try
        {
            SyncData sync = new SyncData(syncPos, syncRot, syncStickPos, syncStickRot, syncAnimationStates, syncRunParticles, syncKickParticles);

            if (reason != Game.Out.NotSet)
            {
                sync.reason = reason;
            }

            if (!string.IsNullOrEmpty(audio))
            {
                sync.audio = audio;
                sync.audioVolume = audioVolume;
            }

            // Frame samples are always stored; an end marker only if none has been received yet. A
            // timestamp already in the list makes Add throw, and the catch drops that sample.
            if (syncStickPos != null || syncEndReceived == false)
            {
                syncData.Add(syncTimer_, sync);
            }
        }
        catch (Exception)
        {
        }

        if (syncTimer_ > maxSyncTimeReceived)
        {
            maxSyncTimeReceived = syncTimer_;
        }

        // Null stick positions mean the sender's turn is over, so SyncPlayback may start even with
        // under one second buffered.
        if (syncStickPos == null)
        {
            syncEndReceived = true;
        }
    }

    private static bool HasStickEntries<T>(T[] values)
    {
        return values != null && values.Length >= 22;
    }

    /// <summary>
    /// Restarts the playback clock, mirrors the ball's parent on x and clears ball possession (-1)
    /// so the local game does not act on the ball during replay.
    /// </summary>
    public void StartSyncPlayback()
    {
        syncTimer = 0;
        syncPlayback = true;

        Game game = Global.global.game;
        Transform ball_parent_transform = game.ball.transform.parent;
        Vector3 ball_saved_position = game.ball.transform.position;

        ball_parent_transform.localScale = new Vector3(-Mathf.Abs(ball_parent_transform.localScale.x), ball_parent_transform.localScale.y, ball_parent_transform.localScale.z);

        // Flipping the parent's scale moves its child in world space, so the ball is put back at
        // its saved world position.
        game.ball.transform.position = ball_saved_position;

        game.getBall = -1;
        game.hasBall = -1;
        game.hadBall = -1;
    }

    /// <summary>
    /// Does nothing unless playback is running; otherwise resets locally only, without notifying
    /// the other client.
    /// </summary>
    public void StopSyncPlayback()
    {
        if (!syncPlayback)
        {
            return;
        }

        OnResetSync();
    }

    /// <summary>
    /// Resets this client and, by RPC, the other, so both drop buffered samples and timers
    /// together.
    /// </summary>
    public void ResetSync()
    {
        OnResetSync();

        photonView.RPC("OnResetSync", PhotonTargets.Others);
    }

    [PunRPC]
    public void OnResetSync()
    {
        syncPlayback = false;
        syncEndSent = false;
        syncEndReceived = false;
        syncTimer = 0;
        maxSyncTimeReceived = 0;
        syncData.Clear();

        Game game = Global.global.game;
        Transform ball_parent_transform = game.ball.transform.parent;
        Vector3 ball_saved_position = game.ball.transform.position;

        // Undoes StartSyncPlayback's mirroring with a positive x scale, again restoring the ball's
        // world position.
        ball_parent_transform.localScale = new Vector3(Mathf.Abs(ball_parent_transform.localScale.x), ball_parent_transform.localScale.y, ball_parent_transform.localScale.z);

        game.ball.transform.position = ball_saved_position;
    }

    public void SyncPlayback()
    {
        Game game = Global.global.game;
        Rigidbody ball_rigidbody = game.ball.GetComponent<Rigidbody>();
        Transform ball_transform = game.ball.transform;

        if (syncPlayback)
        {
            // Replay starts once more than one second of samples is buffered or the end marker has
            // arrived, giving a jitter buffer; until then nothing moves.
            if (maxSyncTimeReceived > 1f || syncEndReceived)
            {
                ball_rigidbody.isKinematic = true;

                if (syncData.Count > 0)
                {
                    bool validData;
                    SyncData sync = GetHistorySyncPosition(out validData);

                    if (validData)
                    {
                        // End marker: place the ball, keep the sender's reason for OnChangeTurn,
                        // stop replay and ask to switch turns.
                        if (sync.stickPositions == null && syncData.Count > 0)
                        {
                            Vector3 position = sync.ballPosition;

                            position.x = -position.x;

                            ball_transform.position = position;
                            reasonTurnChange = sync.reason;

                            StopSyncPlayback();
                            RequestTurnChange();
                        }
                        else
                        {
                            Vector3 position = sync.ballPosition;

                            position.x = -position.x;

                            ball_transform.position = position;
                            ball_transform.localRotation = Quaternion.Euler(sync.ballRotation);

                            if (sync.stickPositions != null){
                                for (int i = 0; i < 22; i++)
                                {
                                    // The sender's team at 0..10 maps to 11..21 here and back,
                                    // e.g. i = 3 gives j = 14 and i = 14 gives j = 3.
                                    int j = (i < 11) ? i + 11 : i - 11;

                                    position = sync.stickPositions[i];
                                    position.x = -position.x;

                                    game.stick[j].transform.position = game.stick[j].pos3d = game.stick[j].runTo = position;
                                    // Rotation is mirrored along with the flipped x, e.g. a sent
                                    // 30 becomes 150.
                                    game.stick[j].rot3d = game.stick[j].rot3dnow = 180f - sync.stickRotations[i];

                                    if (sync.animationStates[i] != 0)
                                    {
                                        game.stick[j].SetAnimationStateFromOnline((Stick.AnimationState)sync.animationStates[i]);
                                    }

                                    game.stick[j].ActivateRunParticle(sync.runParticles[i]);
                                    game.stick[j].ActivateKickParticle(sync.kickParticles[i]);
                                }
                            }

                            if (!string.IsNullOrEmpty(sync.audio))
                            {
                                AudioClip clip = null;
                                syncAudioClips.TryGetValue(sync.audio, out clip);

                                if (clip != null)
                                {
                                    AudioSource.PlayClipAtPoint(clip, Vector3.zero, sync.audioVolume);

                                    // A clip whose name contains "Whistle" also makes the local
                                    // referee whistle.
                                    if (clip.name.Contains("Whistle"))
                                    {
                                        game.referee.doRefWhistle();
                                    }
                                }
                            }
                        }
                    }

                    // The clock advances only while samples are buffered, so replay waits rather
                    // than runs ahead when the buffer is empty.
                    syncTimer += Time.deltaTime;
                }
            }
        }
    }

    /// <summary>
    /// Picks the sample to show at syncTimer and drops older ones from the front of syncData.
    /// </summary>
    SyncData GetHistorySyncPosition(out bool validData)
    {
        Game game = Global.global.game;
        Transform ball = game.ball.transform;
        SyncData ret;

        // Without a match the result is the current ball pose, and validData stays false.
        ret = new SyncData();
        ret.ballPosition = ball.position;
        ret.ballRotation = ball.eulerAngles;

        validData = false;

        int skipFrame = 0;
        float timeStep = 1f / 60f;

        // An end marker met before any current sample is returned at once, ending replay.
        foreach (KeyValuePair<float, SyncData> data in syncData)
        {
            if (data.Value.stickPositions == null)
            {
                ret = data.Value;
                validData = true;

                break;
            }

            // A sample more than half a frame (1/120 s) behind the clock is stale. Example:
            // syncTimer 0.5 with keys 0.45, 0.48, 0.5 skips the first two and returns 0.5.
            if (data.Key + timeStep * 0.5f < syncTimer)
            {
                skipFrame++;
            }
            else
            {
                if (Mathf.Abs(data.Key - syncTimer) < timeStep * 0.5f)
                {
                    ret = data.Value;
                    validData = true;

                    break;
                }
                else
                {
                    ret = data.Value;
                    validData = true;

                    break;
                }
            }
        }

        // Stale samples are removed; the returned one stays, so it can be shown again until the
        // clock passes it. If every sample was stale, all are removed and validData is false.
        for (int j = 0; j < skipFrame; j++)
        {
            syncData.RemoveAt(0);
        }

        return ret;
    }
    #endregion
}
