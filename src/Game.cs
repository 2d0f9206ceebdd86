/*
 * Runs a stickman football match as a single MonoBehaviour part. It holds the match state, the
 * camera and audio references, and a set of integer set-piece counters (kickoff, corner, penalty
 * and so on) where any non-zero value means that phase is active. Awake caches singletons, and
 * Start configures the mode, players, stickmen, cameras and replay recording, then enters either a
 * kickoff or a penalty shootout. Each frame, Update either plays the intro or runs the match steps
 * in a fixed order, and FixedUpdate dribbles the ball and exchanges online sync data depending on
 * which side has the turn. LateUpdate culls the lower spectator stand, resyncs physics once a
 * ragdoll switches, and moves the camera.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class Game : MonoBehaviour
{
    public float[] timeTable = new float[] { 0f, 45f, 90f, 105f, 120f };
    public const float HALFX = 54f;
    public const float HALFZ = 30f;
    public const float BLOCKX = 6f;
    public const float BLOCKZ = 6f;
    public const float MAXXGOAL = 56f;
    public const float MAXX = 64.4f;
    public const float MAXZ = 37.8f;
    public const float BALL_R = 0.335f;
    public const float GOALX = 2.6f;
    public const float GOALY = 3.6f;
    public const float GOALZ = 4.65f;
    public const float HEADY = 2f;
    public const float CHESTY = 1.25f;
    public const float HEAD_R = 0.5f;
    private Global global;

    private GameProfile pp;

    public HUD hud;

    /// <summary>
    /// Sized to sticks by CreateStickmen: indices 0 to 10 are Team1 and 11 to 21 are Team2.
    /// </summary>
    public Stick[] stick;

    public Stick referee;

    public Transform yellowCard;

    public Transform redCard;

    public Stick flitzer;

    public Ball ball;

    public Joypad joypad;

    public Stadium stadium;

    /// <summary>
    /// CreateStickmen assigns teams by index (10 or lower is Team1), so a value other than 22
    /// changes how the teams are split.
    /// </summary>
    public int sticks = 22;

    /// <summary>
    /// These and the following tracking values start at -1, which matches no position in the stick
    /// array.
    /// </summary>
    public int hasBall = -1;

    public int hadBall = -1;

    public int getBall = -1;

    public int lastTouch = -1;

    public int lastPass = -1;

    public int lastShot = -1;

    public int passTarget = -1;

    public int closeUpStick = -1;

    public int foulStick = -1;

    public int chearer = -1;

    public int period;

    public bool overtime;

    public float time;

    /// <summary>
    /// Set once in Start to 90 divided by the profile's absolute match time; a match time of 6, for
    /// example, gives 15.
    /// </summary>
    public float timeStep;

    public float calculatedDifficultyLevel;

    /// <summary>
    /// The shown code never assigns this flag, so CreateStickmen's space-mode branch runs only if
    /// it is set elsewhere.
    /// </summary>
    public int timeAdd;

    public int side;

    public int goal;

    public int out_;

    public int start;

    public int end;

    public int endMatch;

    public Game.Team won;

    public Vector3 outPos;

    public Vector3 foulPos;

    public float timer;

    public float timerSound;

    public float timerCloseUp;

    public float timerReplay;

    public int replayCount;

    public float life;

    public float timeSincePrepareKickoff;

    public int replay;

    public int replayCam;

    private bool skipIntro;

    public int intro;

    public int kickoff;

    public int goalkick;

    public int corner;

    public int freekick;

    public int throwin;

    public int penalty;

    public int penaltyStep;

    public int shootout;

    public int foul;

    /// <summary>
    /// Start replaces this with five entries, all -1, the same length as joyRunTo.
    /// </summary>
    public int[] hasCtrl;

    public float evalRun;

    public float evalCtrl;

    public float dribble;

    public float dribbleDistance;

    public float timeBall;

    public float goalieDelay;

    public int goalChearType;

    /// <summary>
    /// Start allocates three slots for this and for teamRedCards.
    /// </summary>
    public int[] teamSlides;

    public int[] teamRedCards;

    /// <summary>
    /// Static so PlayRecordableAudioClip can reach it without an instance; Start assigns it from
    /// the scene object named "Recorder".
    /// </summary>
    public static Recorder recorder;

    public Tutorial tutorial;

    public GameSynchronizer gameSynchronizer;

    public NetworkManager networkManager;

    public bool isTutor;

    public bool isOnline;

    private bool isTutorFirstTime;

    private bool isFastGame;

    private bool isSpace;

    private bool isShootout;

    private bool isSeason;

    private bool isMultiplayer;

    private bool isRecording;

    private bool header;

    private bool fallrueck;

    private int lastButtonPushed;

    private float lastButtonTime;

    private float throwinPassX;

    private float throwinPassZ;

    private int throwinPassTo;

    private string unlockAchievementAtNextKickoff;

    private int pauseCount;

    private int scoreWithoutShootout1;

    private int scoreWithoutShootout2;

    private Vector2[] joyRunTo = new Vector2[5];

    /// <summary>
    /// One flag per outfield index 0 to 10; CreateStickmen sets the flags for randomly chosen
    /// slots.
    /// </summary>
    public bool[] useRandomSpecialCharacter = new bool[11];

    public Camera mainCamera;

    private CameraMove cameraMove;

    public Camera cameraCloseUp;

    public Camera cameraGoalLeft;

    public Camera cameraGoalRight;

    public Camera cameraCenter;

    public Camera cameraFoul;

    public Camera cameraTopPlayers;

    public Camera[] camerasReplay;

    public Camera[] extraCameras;

    private Camera cameraIntro;

    private int cameraSetting;

    private GameObject spectatorsTop;

    private GameObject spectatorsBottom;

    private Transform spectatorsStart;

    private ParticleSystem flagsParticlesTop;

    private ParticleSystem flagsParticlesBottom;

    private Goal[] goals;

    private GameObject teamFlagLeft;

    private GameObject teamFlagRight;

    private Transform topPlayersTransform;

    private List<Stick> topList1 = new List<Stick>();

    private List<Stick> topList2 = new List<Stick>();

    private float cameraShiftX;

    private float[,] distanceTable;

    private const int distanceTableSize = 450;

    public static bool playbackModeActive;

    /// <summary>
    /// Set by FixedUpdate: true while this client replays the opponent's sync data, false while it
    /// has the turn and sends.
    /// </summary>
    public bool syncPlaybackModeActive;

    private float timerPhysic;

    [Header("Audio Clips")]
    public AudioClip audioClipCrowdExcite;

    public AudioClip[] audioClipWhistle;

    public AudioClip[] audioClipCrowdWhistle;

    public AudioClip audioClipWhistleEnd;

    public AudioClip audioClipCrowdGoal;

    public AudioClip audioClipCrowdAuuu;

    public StadiumAtmosphere[] stadiumAtmospheres;

    /// <summary>
    /// Sum of every atmosphere's priority, computed in Awake.
    /// </summary>
    private int atmospheresMaxRandom;

    public AudioSource audioSourceGoal;

    public AudioSource audioSourceDance;

    private bool showVideoHalftime;

    private bool showVideoEndgame;

    private bool showVideoHalftimeRewarded;

    private bool showVideoEndgameRewarded;

    private float timeBeforeAllowAudioCheer;

    private string videoTagHalftime;

    private string videoTagEndgame;

    private Vector2 playerDistanceHelper;

    private Game.Team teamWithBall;

    private float crowdWhistleTimer;

    private int crowdWhistlesDone;

    /// <summary>
    /// Refreshed from isGameRunning at the start of each Update, so it holds that frame's state for
    /// any code that reads it.
    /// </summary>
    public bool isGameRunningCached;

    /// <summary>
    /// Ensures PlayerReady is sent to the synchronizer only once, after the online intro ends.
    /// </summary>
    private bool playerReadySent;

    private bool userQuit;

    private bool skipIntroStep1;

    private List<Transform> cards = new List<Transform>();

    private Transform cardsTitle;

    private int tutorShown;

    /// <summary>
    /// The clip is recorded for replay and then played at the world origin, whatever pos holds. It
    /// is forwarded to the online synchronizer as well, unless the synchronizer's current sync
    /// audio name contains "Goal"; in that case the clip plays locally but is not sent.
    /// </summary>
    public static void PlayRecordableAudioClip(AudioClip clip, Vector3 pos, float volume = 1f)
    {
        Game.recorder.RecordAudioClip(clip, volume, 0);
        AudioSource.PlayClipAtPoint(clip, Vector3.zero, volume);
        if (!string.IsNullOrEmpty(Global.global.gameSynchronizer.syncAudioName) && Global.global.gameSynchronizer.syncAudioName.Contains("Goal"))
        {
            return;
        }
        Global.global.gameSynchronizer.AudioToSync(clip.name, volume);
    }

    /// <summary>
    /// Detaches the four handlers that Start attaches to static events. Those events keep a
    /// reference to this Game until the handlers are removed.
    /// </summary>
    public void RemoveDelegates()
    {
        GameEngineAds.OnShowInterstitial -= OnShowInterstitial;
        GameEngineAds.OnHideInterstitial -= OnHideInterstitial;
        GameEngineInput.onControllerConnected -= OnControllerConnected;
        GameEngineInput.onControllerDisconnected -= OnControllerDisconnected;
    }

    /// <summary>
    /// While the match is still running (endMatch 0), an ad goes through the HUD pause so the pause
    /// UI appears. After the match ends, it pauses through Global directly.
    /// </summary>
    public void OnShowInterstitial()
    {
        if (this.endMatch == 0)
        {
            this.hud.OnPauseClicked();
            return;
        }
        this.global.Pause();
    }

    /// <summary>
    /// Resumes only after the match has ended. A mid-match pause started by OnShowInterstitial
    /// stays in place when the ad closes.
    /// </summary>
    public void OnHideInterstitial()
    {
        if (this.endMatch == 0)
        {
            return;
        }
        this.global.Resume();
    }

    public void OnControllerConnected()
    {
        this.tutorial.UpdateController();
    }

    public void OnControllerDisconnected()
    {
        this.hud.ShowDialog("CONTROLLER DISCONNECTED", "Please reconnect the controller and press a button");
        this.tutorial.UpdateController();
    }

    /// <summary>
    /// A time scale of exactly zero is treated as paused; slow motion above zero is not.
    /// </summary>
    public static bool IsPause()
    {
        return Time.timeScale == 0f;
    }

    private void Awake()
    {
        // Frees unused assets and memory before the match scene builds its own objects.
        Resources.UnloadUnusedAssets();
        GC.Collect();
        this.global = Global.global;
        this.networkManager = GameEngineSingleton<NetworkManager>.Instance;
        this.gameSynchronizer = this.global.gameSynchronizer;
        // Example: atmosphere priorities 3, 1 and 1 give a total of 5.
        this.atmospheresMaxRandom = 0;
        foreach (StadiumAtmosphere stadiumAtmosphere in this.stadiumAtmospheres)
        {
            this.atmospheresMaxRandom += stadiumAtmosphere.priority;
        }
    }

    private void Start()
    {
        // Clears cloud settings and previous match results so that nothing from an earlier match
        // carries over.
        this.pp = GameEngineSingleton<GameProfile>.Instance;
        this.pp.ResetCloudSettings();
        this.pp.matchResults.Reset();
        Game.recorder = GameObject.Find("Recorder").GetComponent<Recorder>();
        Game.recorder.game = this;
        GameEngineSingleton<GameEngine>.Initialize();
        GameEngineSingleton<GameEngineAudio>.Instance.StopBackgroundMusic();
        GameEngineAds.OnShowInterstitial += this.OnShowInterstitial;
        GameEngineAds.OnHideInterstitial += this.OnHideInterstitial;
        GameEngineInput.onControllerConnected += this.OnControllerConnected;
        GameEngineInput.onControllerDisconnected += this.OnControllerDisconnected;
        GameEngineSingleton<GameEngine>.Instance.location = "Game";
        this.hasCtrl = new int[]
        {
            -1,
            -1,
            -1,
            -1,
            -1
        };
        this.teamSlides = new int[3];
        this.teamRedCards = new int[3];
        this.intro = 1;
        // With no team selected, falls back to two fixed teams by unique id: the first in its
        // dress 0 and the second in its dress 1.
        if (this.pp.selectedTeam1 == null)
        {
            this.pp.selectedTeam1 = GameEngineSingleton<TeamManager>.Instance.GetTeamByUniqueId("GER");
            this.pp.selectedTeam2 = GameEngineSingleton<TeamManager>.Instance.GetTeamByUniqueId("BRA");
            this.pp.selectedTeam1.selectedMaterialTeam1 = this.pp.selectedTeam1.materialDresses[0];
            this.pp.selectedTeam2.selectedMaterialTeam2 = this.pp.selectedTeam2.materialDresses[1];
        }
        this.isTutor = (this.pp.selectedGameModeDefinition.gameMode == GameMode.Tutorial);
        this.isTutorFirstTime = !((MenuManager)GameEngineMenuManager.menuManager).rewardPlayedTutorial.unlockedOrOfflineCacheUnlocked;
        this.isFastGame = (this.pp.selectedGameModeDefinition.gameMode == GameMode.FastGame || this.pp.selectedGameModeDefinition.gameMode == GameMode.Event);
        this.isShootout = (this.pp.selectedGameModeDefinition.gameMode == GameMode.Shootout);
        this.isSeason = (this.pp.selectedGameModeDefinition.gameMode == GameMode.Season || this.pp.selectedGameModeDefinition.gameMode == GameMode.League || this.pp.selectedGameModeDefinition.gameMode == GameMode.Worldcup);
        this.isOnline = (this.pp.selectedGameModeDefinition.gameMode == GameMode.Online);
        this.isRecording = true;
        // Online, the master client takes the first turn and the opponent gets the opposite value,
        // so exactly one side starts with the turn.
        if (this.isOnline)
        {
            this.networkManager.localPlayer.hasTurn = this.networkManager.localPlayer.photonPlayer.IsMasterClient;
            this.networkManager.opponentPlayer.hasTurn = !this.networkManager.localPlayer.hasTurn;
            this.hud.playerInfoLeft.gameObject.SetActive(true);
            this.hud.playerInfoRight.gameObject.SetActive(true);
            this.hud.playerInfoLeft.SetPlayerDetails(null);
            this.hud.playerInfoRight.SetPlayerDetails(this.networkManager.opponentPlayer);
            this.hud.labelTime.gameObject.SetActive(false);
            this.skipIntroStep1 = true;
            GameEngineSingleton<NetworkManager>.Instance.ResumeMessageQueue();
        }
        else
        {
            this.hud.playerInfoLeft.gameObject.SetActive(false);
            this.hud.playerInfoRight.gameObject.SetActive(false);
            // Offline, the synchronizer object is destroyed at once, since it is only used online.
            UnityEngine.Object.DestroyImmediate(this.gameSynchronizer.gameObject);
        }
        // Two local humans play only in fast or event games where two players were selected and at
        // least two controllers are connected. They take opposite teams. Demo mode has no human
        // players, and every other case gives one human on Team1.
        if (this.isFastGame && this.pp.selectedNumberOfPlayers >= 2 && GameEngineSingleton<GameEngineInput>.Instance.ConnectedControllersCount() >= 2)
        {
            this.pp.players = 2;
            this.pp.playersTeam[0] = Game.Team.Team1;
            this.pp.playersTeam[1] = Game.Team.Team2;
        }
        else if (this.pp.demo)
        {
            this.pp.players = 0;
            this.pp.playersTeam[0] = Game.Team.NotSet;
            this.pp.playersTeam[1] = Game.Team.NotSet;
        }
        else
        {
            this.pp.players = 1;
            this.pp.playersTeam[0] = Game.Team.Team1;
            this.pp.playersTeam[1] = Game.Team.NotSet;
        }
        this.isMultiplayer = (this.pp.players > 1);
        this.pp.SendGameAnalytics("Play");
        // The stick array must exist before PreparePeriod and CalcStickmenAttributes run, because
        // both come after it.
        this.CreateStickmen();
        this.PreparePeriod();
        this.CalcStickmenAttributes();
        this.ball = GameObject.Find("Ball").GetComponent<Ball>();
        // The ball texture comes from the selected division if there is one, otherwise from
        // Team1's league; if neither exists, the ball keeps its current texture.
        if (this.pp.selectedDivisionDefinition != null)
        {
            this.ball.SetTexture(this.pp.selectedDivisionDefinition.ballTexture);
        }
        else
        {
            DivisionDefinition leagueDefinitionForTeam = GameEngineSingleton<TeamManager>.Instance.GetLeagueDefinitionForTeam(this.pp.selectedTeam1);
            if (leagueDefinitionForTeam != null)
            {
                this.ball.SetTexture(leagueDefinitionForTeam.ballTexture);
            }
        }
        this.goals = UnityEngine.Object.FindObjectsOfType<Goal>();
        this.cameraMove = this.mainCamera.GetComponent<CameraMove>();
        this.cameraMove.gameObject.SetActive(true);
        this.cameraMove.lerpFactor = 0.5f;
        this.cameraMove.GetComponent<Camera>().enabled = false;
        // The inspector value is overwritten with these three cameras. They and the replay cameras
        // stay active but are disabled until chosen.
        this.extraCameras = new Camera[]
        {
            this.cameraCloseUp,
            this.cameraCenter,
            this.cameraFoul
        };
        foreach (Camera camera in this.extraCameras)
        {
            camera.enabled = false;
            camera.gameObject.SetActive(true);
        }
        foreach (Camera camera in this.camerasReplay)
        {
            camera.enabled = false;
            camera.gameObject.SetActive(true);
        }
        this.cameraIntro = GameObject.Find("CameraIntro").GetComponent<Camera>();
        this.cameraIntro.enabled = false;
        // Overtime is allowed in fast games, and in season modes only during a knockout phase for
        // Team1's division.
        this.overtime = (this.isFastGame || (this.isSeason && GameEngineSingleton<SeasonManager>.Instance.isKOPhase(this.pp.selectedDivisionDefinition, this.pp.selectedTeam1)));
        this.stadium = UnityEngine.Object.FindObjectOfType<Stadium>();
        this.stadium.ShowHiddenParts(true);
        this.spectatorsTop = GameObject.Find("SpectatorsTop");
        this.spectatorsBottom = GameObject.Find("SpectatorsBottom");
        this.spectatorsStart = GameObject.Find("SpectatorsStart").transform;
        this.flagsParticlesTop = GameObject.Find("FlagsParticlesTop").GetComponent<ParticleSystem>();
        this.flagsParticlesBottom = GameObject.Find("FlagsParticlesBottom").GetComponent<ParticleSystem>();
        GameEngineSingleton<GameEngineAudio>.Instance.audioListener = base.GetComponent<AudioListener>();
        GameEngineSingleton<GameEngineAudio>.Instance.audioSourceBackground.volume = 1f;
        Game.logText = string.Empty;
        this.timeStep = 90f / this.pp.GetAbsoluteMatchTime();
        this.InitDistanceTable();
        this.hud.HidePlayerInfo(true, true);
        this.hud.ShowPenaltyScore(false);
        this.hud.ShowPanelTopBar(false);
        this.hud.panelEasyGameHint.Prepare();
        // Online, the ball, referee and crowd clips are registered under their names so that names
        // sent through AudioToSync can be matched to clips. Online matches do not call
        // PrepareKickoff here.
        if (this.isOnline)
        {
            this.gameSynchronizer.syncAudioClips.Add(this.ball.audioClipBallKick.name, this.ball.audioClipBallKick);
            this.gameSynchronizer.syncAudioClips.Add(this.ball.audioClipBallBounce.name, this.ball.audioClipBallBounce);
            this.gameSynchronizer.syncAudioClips.Add(this.ball.audioClipBallPole.name, this.ball.audioClipBallPole);
            this.gameSynchronizer.syncAudioClips.Add(this.ball.audioClipBallFence.name, this.ball.audioClipBallFence);
            this.gameSynchronizer.syncAudioClips.Add(this.ball.audioClipBallStop.name, this.ball.audioClipBallStop);
            this.gameSynchronizer.syncAudioClips.Add(this.ball.audioClipBallNet.name, this.ball.audioClipBallNet);
            this.gameSynchronizer.syncAudioClips.Add(this.referee.audioClipPain.name, this.referee.audioClipPain);
            this.gameSynchronizer.syncAudioClips.Add(this.audioClipCrowdExcite.name, this.audioClipCrowdExcite);
            this.gameSynchronizer.syncAudioClips.Add(this.audioClipCrowdAuuu.name, this.audioClipCrowdAuuu);
            this.gameSynchronizer.syncAudioClips.Add(this.audioClipCrowdGoal.name, this.audioClipCrowdGoal);
            this.gameSynchronizer.syncAudioClips.Add(this.audioClipWhistleEnd.name, this.audioClipWhistleEnd);
            foreach (AudioClip audioClip in this.audioClipWhistle)
            {
                this.gameSynchronizer.syncAudioClips.Add(audioClip.name, audioClip);
            }
        }
        else if (!this.isShootout)
        {
            this.PrepareKickoff();
        }
        else
        {
            // A shootout starts in period 5 with the penalty setup, and every stick is snapped to
            // its runTo target so nobody walks into position.
            this.period = 5;
            this.PreparePenalty();
            this.hud.ShowPenaltyScore(true);
            this.shootout = 1;
            foreach (Stick stick in this.stick)
            {
                stick.basePos = (stick.pos3d = stick.runTo);
            }
        }
        this.hud.gameObject.SetActive(true);
        this.hud.InitInfo();
        if (this.isShootout)
        {
            this.skipIntro = true;
        }
        if (this.isTutor)
        {
            GameEngineSingleton<Items>.Instance.AccountForReward(RewardConditionType.TutorialStarted, null);
            GameEngineSingleton<GameEngineStorage>.Instance.plist.setBool("OfflineModeTutorialStarted", true);
        }
        this.teamFlagLeft = GameObject.Find("TeamFlagLeft");
        this.teamFlagRight = GameObject.Find("TeamFlagRight");
        this.topPlayersTransform = GameObject.Find("TopPlayers").transform;
        this.topPlayersTransform.gameObject.SetActive(false);
        this.ActivateCameraSetting(1);
        // In the shown code only a shootout skips the intro. Online players without the turn keep
        // their positions (the assignment changes nothing); everyone else is put on basePos.
        if (this.skipIntro)
        {
            this.EndIntro();
            if (this.isOnline && !this.networkManager.localPlayer.hasTurn)
            {
                this.isOnline = this.isOnline;
            }
            else
            {
                foreach (Stick stick in this.stick)
                {
                    stick.pos3d = stick.basePos;
                }
            }
            this.teamFlagLeft.SetActive(false);
            this.teamFlagRight.SetActive(false);
        }
        this.hud.UpdateGameControlBlocking();
        // Registers the ball (with scale), its shadow, the main camera and, for each stick and the
        // referee, every ragdoll body, the root transform and the visual parts, so replays can
        // rebuild them.
        if (this.isRecording)
        {
            Game.recorder.AddObject(this.ball.transform, RecordObject.RecordFlags.RecordDefaults | RecordObject.RecordFlags.Scale);
            Game.recorder.AddObject(this.ball.shadow1.transform, RecordObject.RecordFlags.RecordDefaults);
            Game.recorder.AddObject(this.mainCamera.transform, RecordObject.RecordFlags.RecordDefaults);
            for (int n = 0; n < this.sticks; n++)
            {
                foreach (Rigidbody rigidbody in this.stick[n].animatedCharacter.ragdollBodyParts)
                {
                    Game.recorder.AddObject(rigidbody.transform, RecordObject.RecordFlags.RecordDefaults);
                }
                Game.recorder.AddObject(this.stick[n].transform, RecordObject.RecordFlags.RecordDefaults);
                Game.recorder.AddObject(this.stick[n].visualParts, RecordObject.RecordFlags.RecordDefaults);
            }
            foreach (Rigidbody rigidbody in this.referee.animatedCharacter.ragdollBodyParts)
            {
                Game.recorder.AddObject(rigidbody.transform, RecordObject.RecordFlags.RecordDefaults);
            }
            Game.recorder.AddObject(this.referee.transform, RecordObject.RecordFlags.RecordDefaults);
            Game.recorder.AddObject(this.referee.visualParts, RecordObject.RecordFlags.RecordDefaults);
        }
        this.UpdateVideoState();
        this.tutorial.gameObject.SetActive(false);
    }

    /// <summary>
    /// Resets all four ad flags, then chooses tags for tutorial, energy-system or normal play. Each
    /// ad check may later set its show flag, and its rewarded flag, and start fetching a rewarded
    /// video; the empty failure callbacks leave the flags false.
    /// </summary>
    public void UpdateVideoState()
    {
        this.showVideoEndgame = false;
        this.showVideoHalftime = false;
        this.showVideoEndgameRewarded = false;
        this.showVideoHalftimeRewarded = false;
        if (this.isTutor)
        {
            this.videoTagEndgame = "EndgameTutorial";
            this.videoTagHalftime = "HalftimeTutorial";
        }
        else if (GameEngineSingleton<PlayerAccount>.Instance.UseEnergySystem())
        {
            this.videoTagEndgame = "EndgameEnergySystem";
            this.videoTagHalftime = "HalftimeEnergySystem";
        }
        else
        {
            this.videoTagEndgame = "Endgame";
            this.videoTagHalftime = "Halftime";
        }
        GameEngineSingleton<GameEngineAds>.Instance.ShouldShowInterstitial(this.videoTagEndgame, delegate(bool rewarded)
        {
            this.showVideoEndgameRewarded = rewarded;
            this.showVideoEndgame = true;
            GameEngineSingleton<GameEngineAds>.Instance.FetchRewardedVideo();
        }, delegate
        {
        });
        GameEngineSingleton<GameEngineAds>.Instance.ShouldShowInterstitial(this.videoTagHalftime, delegate(bool rewarded)
        {
            this.showVideoHalftimeRewarded = rewarded;
            this.showVideoHalftime = true;
            GameEngineSingleton<GameEngineAds>.Instance.FetchRewardedVideo();
        }, delegate
        {
        });
    }

    /// <summary>
    /// Controls are hidden during replay playback and throughout the intro.
    /// </summary>
    public bool hideControls
    {
        get
        {
            return Game.playbackModeActive || this.intro > 0;
        }
    }

    public bool ignoreControls
    {
        get
        {
            return !this.global.hud.isGameControlAllowed;
        }
    }

    /// <summary>
    /// True while any set-piece counter is non-zero.
    /// </summary>
    private bool isSpecial
    {
        get
        {
            return this.kickoff != 0 || this.goalkick != 0 || this.corner != 0 || this.freekick != 0 || this.throwin != 0 || this.foul != 0 || this.penalty != 0 || this.shootout != 0;
        }
    }

    /// <summary>
    /// Live play requires no set piece, no ball out, no goal sequence and no replay.
    /// </summary>
    private bool isGameRunning
    {
        get
        {
            return !this.isSpecial && this.out_ == 0 && this.goal == 0 && !Game.playbackModeActive;
        }
    }

    private void Update()
    {
        // Before an online match starts, the intro keeps playing; once it ends, readiness is
        // reported a single time. The frame ends here unless either player has disconnected, in
        // which case the normal path below handles it.
        if (this.isOnline && !this.gameSynchronizer.isMatchRunning)
        {
            if (this.intro != 0)
            {
                this.timer += Game.deltaTime;
                this.joypad.showButton1 = true;
                this.DoIntro();
            }
            else if (this.intro == 0 && !this.playerReadySent)
            {
                this.playerReadySent = true;
                this.gameSynchronizer.PlayerReady();
            }
            if (!this.gameSynchronizer.HasLocalPlayerDisconnected() && !this.gameSynchronizer.HasOpponentDisconnected())
            {
                return;
            }
        }
        // Timers advance only outside replays. Automatic transform syncing is turned off, and
        // LateUpdate calls Physics.SyncTransforms when a ragdoll switch needs it.
        if (!Game.playbackModeActive)
        {
            this.timer += Game.deltaTime;
            this.timerSound += Game.deltaTime;
            this.life += Game.deltaTime;
            this.timeSincePrepareKickoff += Game.deltaTime;
            Physics.autoSyncTransforms = false;
        }
        // The left stick needs no blocking state (no goal, foul, end or hidden controls), a
        // started match or shootout, and no visible overlay. Buttons 2 and 3 follow the same rule,
        // and button 1 shows while endMatch is at most 3.
        this.joypad.showJoyLeft = (!this.hideControls && this.goal == 0 && this.foul == 0 && this.end == 0 && (this.start != 0 || this.shootout != 0) && !this.hud.panelOverlay.Visible());
        this.joypad.showButton1 = (this.endMatch <= 3);
        this.joypad.showButtons2and3 = this.joypad.showJoyLeft;
        this.isGameRunningCached = this.isGameRunning;
        // The intro takes over the whole frame. A first-time tutorial also hides button 1.
        if (this.intro != 0)
        {
            this.DoIntro();
            if (this.isTutor && this.isTutorFirstTime)
            {
                this.joypad.showButton1 = false;
            }
            return;
        }
        else if (this.isOnline)
        {
            // When GameOnline returns false, only the referee and the end-of-period checks run on
            // this frame.
            if (!this.GameOnline())
            {
                this.UpdateReferee();
                this.EndPeriodAndGame();
                return;
            }
        }
        else
        {
            this.GameStarters();
        }
        if (Game.playbackModeActive)
        {
            return;
        }
        // The order below matters: ball and control state are settled before sticks, referee,
        // clock and end-of-game checks read them.
        if (this.isTutor)
        {
            this.ShowTutor();
        }
        this.CheckBall();
        this.ChangeControl();
        this.ShowPlayerInfo();
        this.HandlePenalty();
        this.UpdateSticks();
        this.UpdateReferee();
        this.UpdateTime();
        this.CheckCrowdWhistle();
        this.EndPeriodAndGame();
    }

    /// <summary>
    /// Dribbling runs on the physics step. Online, the side with the turn sends sync data until the
    /// end message has gone; the other side starts playback once and then applies it on each step.
    /// </summary>
    private void FixedUpdate()
    {
        if (Game.playbackModeActive)
        {
            return;
        }
        this.DribbleBall();
        if (this.isOnline && this.gameSynchronizer.isMatchRunning && this.endMatch == 0)
        {
            if (this.networkManager.localPlayer.hasTurn)
            {
                if (!this.gameSynchronizer.syncEndSent)
                {
                    this.gameSynchronizer.SendSyncData();
                }
                this.syncPlaybackModeActive = false;
                return;
            }
            if (!this.gameSynchronizer.syncPlayback)
            {
                this.gameSynchronizer.StartSyncPlayback();
            }
            this.gameSynchronizer.SyncPlayback();
            this.syncPlaybackModeActive = true;
        }
    }

    public void LateUpdate()
    {
        // The lower stand and its flag particles stay on while the main camera is disabled, or
        // while the reference point's screen y is below the screen height; otherwise both are
        // switched off or paused.
        Vector3 spectatorsStartOnScreen = this.mainCamera.WorldToScreenPoint(this.spectatorsStart.position);
        if (!this.mainCamera.enabled || spectatorsStartOnScreen.y < Screen.height)
        {
            this.spectatorsBottom.SetActive(true);
            if (this.flagsParticlesBottom.isPaused)
            {
                this.flagsParticlesBottom.Play();
            }
        }
        else
        {
            this.spectatorsBottom.SetActive(false);
            if (this.flagsParticlesBottom.isPlaying)
            {
                this.flagsParticlesBottom.Pause();
            }
        }
        if (Game.playbackModeActive)
        {
            return;
        }
        // A single SyncTransforms covers the frame. Because of the break, only the first flagged
        // stick is cleared, so any other flagged sticks trigger further syncs on later frames, one
        // per frame.
        foreach (Stick stick in this.stick)
        {
            if (stick.switchedFromPhysicToRagdoll)
            {
                stick.switchedFromPhysicToRagdoll = false;
                Physics.SyncTransforms();
                break;
            }
        }
        // The camera is moved only after the intro. LateUpdateCamera runs only while its Camera
        // component is enabled.
        if (this.cameraMove != null)
        {
            if (this.intro == 0)
            {
                this.MoveCamera();
            }
            if (this.cameraMove.GetComponent<Camera>().enabled)
            {
                this.cameraMove.LateUpdateCamera();
            }
        }
    }

    /// <summary>
    /// The scene's "Stickman" object is the template and becomes stick 0. The referee and the other
    /// figure are cloned from it before the loop changes its fields, so they copy its state as
    /// found. Both get KI 99, and the second clone starts hidden.
    /// </summary>
    private void CreateStickmen()
    {
        this.stick = new Stick[this.sticks];
        this.stick[0] = GameObject.Find("Stickman").GetComponent<Stick>();
        this.referee = UnityEngine.Object.Instantiate<Stick>(this.stick[0]);
        this.referee.KI = 99;
        this.referee.role = Game.Role.Referee;
        this.referee.speedAttribute = 0.8f;
        this.referee.name = "Referee";
        this.referee.doStand();
        this.flitzer = UnityEngine.Object.Instantiate<Stick>(this.stick[0]);
        this.flitzer.KI = 99;
        this.flitzer.role = Game.Role.Flitzer;
        this.flitzer.speedAttribute = 1f;
        this.flitzer.name = "Flitzer";
        this.flitzer.doStand();
        this.flitzer.gameObject.SetActive(false);
        // Chooses distinct outfield slots from 0 to 10. The first pick is limited to 8, 9 or 10
        // because Random.Range excludes its upper bound. A taken slot does not count, so the
        // amount must be at most 11 for the loop to finish.
        if (!this.isTutor && !this.pp.selectedTeam2.isAlwaysUnlocked)
        {
            int randomSpecialCharactersAmount = this.pp.GetRandomSpecialCharactersAmount();
            int placed = 0;
            while (placed < randomSpecialCharactersAmount)
            {
                int slot = UnityEngine.Random.Range((placed == 0) ? 8 : 0, 11);
                if (!this.useRandomSpecialCharacter[slot])
                {
                    this.useRandomSpecialCharacter[slot] = true;
                    placed++;
                }
            }
        }
        // Life and the evaluation timer are staggered by 0.015 per index (stick 10 starts at
        // 0.15), so the sticks do not all evaluate on the same frame. Team1 faces rotation 0 and
        // Team2 faces 180.
        for (int i = 0; i < this.sticks; i++)
        {
            if (i != 0)
            {
                this.stick[i] = UnityEngine.Object.Instantiate<Stick>(this.stick[0]);
            }
            this.stick[i].KI = i;
            this.stick[i].life = i * 0.015f;
            this.stick[i].timerEvalRun = i * 0.015f;
            this.stick[i].team = ((i <= 10) ? Game.Team.Team1 : Game.Team.Team2);
            this.stick[i].rot3d = ((this.stick[i].team == Game.Team.Team1) ? 0 : 180);
            // Normally every stick is active. Space mode activates ten fixed indices and the
            // tutorial eight, leaving the rest inactive.
            this.stick[i].active = (!this.isSpace && !this.isTutor);
            if (this.isSpace && (i == 0 || i == 2 || i == 3 || i == 8 || i == 9 || i == 11 || i == 13 || i == 14 || i == 19 || i == 20))
            {
                this.stick[i].active = true;
            }
            if (this.isTutor && (i == 5 || i == 6 || i == 8 || i == 9 || i == 10 || i == 11 || i == 13 || i == 14))
            {
                this.stick[i].active = true;
            }
            // Produces names such as "Stickman/Team1/KI:3".
            this.stick[i].name = "Stickman/" + this.stick[i].team + "/KI:" + this.stick[i].KI;
            this.stick[i].doStand();
        }
        // Collects whether either team's chosen dress counts as yellow or dark. Home and away
        // dresses use the team's own flags, dress 2 always counts as dark and dress 5 as yellow.
        bool yellowUsed = false;
        bool darkUsed = false;
        if (this.pp.selectedTeam1.selectedMaterialTeam1 == this.pp.selectedTeam1.materialDresses[0])
        {
            yellowUsed |= this.pp.selectedTeam1.yellowUsedForHome;
            darkUsed |= this.pp.selectedTeam1.darkUsedForHome;
        }
        else if (this.pp.selectedTeam1.selectedMaterialTeam1 == this.pp.selectedTeam1.materialDresses[1])
        {
            yellowUsed |= this.pp.selectedTeam1.yellowUsedForAway;
            darkUsed |= this.pp.selectedTeam1.darkUsedForAway;
        }
        else if (this.pp.selectedTeam1.selectedMaterialTeam1 == this.pp.selectedTeam1.materialDresses[2])
        {
            darkUsed = true;
        }
        else if (this.pp.selectedTeam1.selectedMaterialTeam1 == this.pp.selectedTeam1.materialDresses[5])
        {
            yellowUsed = true;
        }
        if (this.pp.selectedTeam2.selectedMaterialTeam2 == this.pp.selectedTeam2.materialDresses[0])
        {
            yellowUsed |= this.pp.selectedTeam2.yellowUsedForHome;
            darkUsed |= this.pp.selectedTeam2.darkUsedForHome;
        }
        else if (this.pp.selectedTeam2.selectedMaterialTeam2 == this.pp.selectedTeam2.materialDresses[1])
        {
            yellowUsed |= this.pp.selectedTeam2.yellowUsedForAway;
            darkUsed |= this.pp.selectedTeam2.darkUsedForAway;
        }
        else if (this.pp.selectedTeam2.selectedMaterialTeam2 == this.pp.selectedTeam2.materialDresses[2])
        {
            darkUsed = true;
        }
        else if (this.pp.selectedTeam2.selectedMaterialTeam2 == this.pp.selectedTeam2.materialDresses[5])
        {
            yellowUsed = true;
        }
        // The referee wears yellow unless yellow is taken, then gray unless dark is taken, then
        // pink. Example: if Team1's home dress sets yellowUsedForHome and Team2's away dress sets
        // nothing, the referee is gray.
        if (!yellowUsed)
        {
            this.referee.SetMaterial(this.pp.refereeYellow);
        }
        else if (!darkUsed)
        {
            this.referee.SetMaterial(this.pp.refereeGray);
        }
        else
        {
            this.referee.SetMaterial(this.pp.refereePink);
        }
        // Both cards are attached to the referee's right hand at the same local pose, then hidden
        // until they are shown.
        this.yellowCard.SetParent(this.referee.animatedCharacter.transformRightHand);
        this.yellowCard.localPosition = new Vector3(0.157f, 0.033f, 0.086f);
        this.yellowCard.localRotation = Quaternion.Euler(0f, 158f, 79f);
        this.redCard.SetParent(this.referee.animatedCharacter.transformRightHand);
        this.redCard.localPosition = new Vector3(0.157f, 0.033f, 0.086f);
        this.redCard.localRotation = Quaternion.Euler(0f, 158f, 79f);
        this.referee.RefHideCard();
    }
}
