// Builds the match scene "Level_Stadium1" as the Unity scene held it: Global (first, so that it wakes
// before Game and the sticks), Game with its audio listener, the HUD with its panels, record menu and
// the joypad, the "Stickman" template with its animator controller, ball, recorder, cameras, goals,
// stadium, spectators, flags and the intro's top-player cards. Art and sounds are blank placeholders.
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class LevelScene
{
    public const string Name = "Level_Stadium1";

    public static void Register()
    {
        SceneManager.builders[Name] = Build;
    }

    // The animator controller of the sticks: the states that Stick plays with their clip lengths, the
    // events of the throw-in and card clips, and the clips played once that end in "Stand".
    static RuntimeAnimatorController Controller()
    {
        var controller = new RuntimeAnimatorController { name = "Stickman", defaultLength = 1f };
        foreach (var state in new[] { "Stand", "Run", "JogBackward", "Walk", "Dancing", "Emotion", "Faint" }) controller.AddState(state, 1f);
        controller.AddState("Kick", 0.7f);
        controller.AddState("Header", 1f);
        controller.AddState("FallRueck", 1.2f);
        controller.AddState("ThrowIn", 1.5f, (0.5f, "throwInReleaseBallEvent"));
        controller.AddState("Tackle", 1f);
        controller.AddState("Stumble", 1.2f);
        controller.AddState("BodyBlock", 1.2f);
        controller.AddState("Slide", 1.2f);
        controller.AddState("ChearJump", 1f);
        controller.AddState("StandUpBack", 1.5f);
        controller.AddState("StandUpFront", 1.5f);
        controller.AddState("RefWhistle", 1f);
        controller.AddState("RefShowCard", 2f, (0.3f, "RefShowCard"));
        for (int i = 1; i <= 3; i++) controller.AddState("Dancing" + i, 2f);
        for (int i = 1; i <= 12; i++) controller.AddState("Emotion" + i, 2f);
        foreach (var once in new[] { "Kick", "Header", "FallRueck", "ThrowIn", "Tackle", "Stumble", "BodyBlock", "Slide", "ChearJump", "StandUpBack", "StandUpFront", "RefWhistle", "RefShowCard" }
            .Concat(Enumerable.Range(1, 12).Select(i => "Emotion" + i)))
            controller.AddExit(once, "Stand");
        return controller;
    }

    // The menu scene's manager is gone with its scene: the match still finds the menu manager's rewards.
    static void Profile()
    {
        if (GameEngineMenuManager.menuManager == null)
        {
            var menuManager = SceneBuilder.Create("MenuManager");
            menuManager.SetActive(false);
            var manager = menuManager.AddComponent<MenuManager>();
            manager.rewardPlayedTutorial = AssetLoader.Asset<GameEngineItemDefinition>("Reward_PlayedTutorial");
            manager.rewardTrainingTeams = AssetLoader.Asset<GameEngineItemDefinition>("Reward_TrainingTeams");
        }
        // The character models' bones, at the heights the game reads (hands for throw-ins, the head
        // for headers and interceptions, the feet for volleys).
        foreach (var character in AssetLoader.assets.Values.OfType<CharacterDefinition>())
        {
            var model = character.prefabAnimatedCharacter;
            if (model == null) continue;
            model.transformLeftHand.localPosition = new Vector3(0.1f, 1.9f, 0.3f);
            model.transformRightHand.localPosition = new Vector3(0.1f, 1.9f, -0.3f);
            model.transformLeftFoot.localPosition = new Vector3(0f, 0.1f, 0.15f);
            model.transformRightFoot.localPosition = new Vector3(0f, 0.1f, -0.15f);
            model.bodyHead.transform.localPosition = new Vector3(0f, 1.7f, 0f);
            model.bodyPelvis.transform.localPosition = new Vector3(0f, 1f, 0f);
        }
    }

    public static void Build()
    {
        Profile();
        SceneBuilder.shared = new Dictionary<System.Type, Component> { { typeof(NetworkManager), GameEngineSingleton<NetworkManager>.Instance } };
        var global = SceneBuilder.Add<Global>("Global");
        var game = SceneBuilder.Create("Game", null, typeof(AudioListener)).AddComponent<Game>();
        global.game = game;

        var synchronizer = SceneBuilder.Create("GameSynchronizer", null, typeof(PhotonView));
        global.gameSynchronizer = synchronizer.AddComponent<GameSynchronizer>();

        global.hud = game.hud = BuildHUD(out game.joypad, out game.tutorial);

        var stickman = SceneBuilder.Create("Stickman");
        stickman.AddComponent<Animator>().runtimeAnimatorController = Controller();
        var stick = stickman.AddComponent<Stick>();
        stick.visualParts = SceneBuilder.Create("VisualParts", stickman.transform).transform;
        stick.control = SceneBuilder.Create("Control", stickman.transform, typeof(SpriteRenderer)).transform;
        stick.arrow = SceneBuilder.Create("Arrow", stickman.transform, typeof(SpriteRenderer)).transform;

        // The ball under a parent of its own (the online sync's playback mirrors it by the parent's scale) and with its rigidbody.
        var ball = SceneBuilder.Add<Ball>("Ball", SceneBuilder.Create("BallParent").transform);
        ball.gameObject.AddComponent<Rigidbody>();
        SceneBuilder.Create("BallMesh", ball.transform, typeof(MeshRenderer));
        ball.shadow1 = SceneBuilder.Create("BallShadow", null, typeof(SpriteRenderer)).transform;
        SceneBuilder.Add<Recorder>("Recorder");
        var fps = SceneBuilder.Add<FPSDisplay>("FPSDisplay");

        game.yellowCard = SceneBuilder.Create("YellowCard", null, typeof(SpriteRenderer)).transform;
        game.redCard = SceneBuilder.Create("RedCard", null, typeof(SpriteRenderer)).transform;

        game.mainCamera = Camera("Main Camera", new Vector3(0, 92, -132), new Vector3(35, 0, 0));
        game.mainCamera.gameObject.AddComponent<CameraMove>();
        game.cameraCloseUp = Camera("CameraCloseUp", new Vector3(0, 3, -10), Vector3.zero);
        game.cameraGoalLeft = Camera("CameraGoalLeft", new Vector3(-64, 8, 0), new Vector3(20, 90, 0));
        game.cameraGoalRight = Camera("CameraGoalRight", new Vector3(64, 8, 0), new Vector3(20, -90, 0));
        game.cameraCenter = Camera("CameraCenter", new Vector3(0, 20, -50), new Vector3(20, 0, 0));
        game.cameraFoul = Camera("CameraFoul", new Vector3(0, 6, -9), new Vector3(15, 0, 0));
        game.cameraTopPlayers = Camera("CameraTopPlayers", new Vector3(0, 2, -12), Vector3.zero);
        game.camerasReplay = new[]
        {
            Camera("CameraReplay1", new Vector3(40, 6, -20), new Vector3(10, 60, 0)),
            Camera("CameraReplay2", new Vector3(66, 4, 10), new Vector3(8, -100, 0)),
            Camera("CameraReplay3", new Vector3(30, 25, 30), new Vector3(35, 120, 0)),
        };
        foreach (var camera in game.camerasReplay) camera.gameObject.AddComponent<SaveTransformOnStart>();
        var intro = Camera("CameraIntro", new Vector3(0, 40, -80), new Vector3(20, 0, 0));
        intro.gameObject.AddComponent<PlayableDirector>().duration = 4;

        for (int i = 0; i < 2; i++)
        {
            var goal = SceneBuilder.Create(i == 0 ? "GoalLeft" : "GoalRight", null, typeof(MeshRenderer)).AddComponent<Goal>();
            goal.position = i == 0 ? GoalPosition.Left : GoalPosition.Right;
            goal.transform.position = new Vector3(i == 0 ? -Game.HALFX : Game.HALFX, 0, 0);
        }

        SceneBuilder.BuildStadium();
        var stadium = GameObject.Find("Stadium");
        stadium.AddComponent<Stadium>().hidePartsIngame = new List<MeshRenderer> { SceneBuilder.Create("Advertising", stadium.transform, typeof(MeshRenderer)).GetComponent<MeshRenderer>() };
        BuildLawn(stadium.transform);
        foreach (var name in new[] { "SpectatorsTop", "SpectatorsBottom" })
        {
            var stand = SceneBuilder.Create(name, stadium.transform);
            stand.transform.position = new Vector3(0, 3, name == "SpectatorsTop" ? 40 : -40);
            var flag = SceneBuilder.Create(name + "Flag", stand.transform, typeof(MeshRenderer));
            flag.GetComponent<MeshRenderer>().sharedMaterial = SceneBuilder.Blank(name + "Flag");
            flag.AddComponent<SpectatorsFlag>();
            var flagColor = SceneBuilder.Create(name + "FlagColor", stand.transform, typeof(MeshRenderer));
            flagColor.GetComponent<MeshRenderer>().sharedMaterial = SceneBuilder.Blank(name + "FlagColor");
            flagColor.AddComponent<SpectatorsFlagColor>();
        }
        SceneBuilder.Create("SpectatorsStart", stadium.transform).transform.position = new Vector3(0, 0, -36);
        SceneBuilder.Create("FlagsParticlesTop", stadium.transform, typeof(ParticleSystem));
        SceneBuilder.Create("FlagsParticlesBottom", stadium.transform, typeof(ParticleSystem));
        SceneBuilder.Create("TeamFlagLeft", stadium.transform, typeof(SkinnedMeshRenderer)).transform.position = new Vector3(-20, 10, 40);
        SceneBuilder.Create("TeamFlagRight", stadium.transform, typeof(SkinnedMeshRenderer)).transform.position = new Vector3(20, 10, 40);

        var topPlayers = SceneBuilder.Create("TopPlayers").transform;
        foreach (var side in new[] { "Left", "Right" })
            for (int i = 1; i <= 3; i++)
            {
                var card = SceneBuilder.Create("Card" + side + i, topPlayers, typeof(SpriteRenderer));
                card.transform.localPosition = new Vector3((side == "Left" ? -1 : 1) * (1 + 2 * i), 0, 0);
                SceneBuilder.Create("Name", card.transform, typeof(TextMeshPro));
            }
        SceneBuilder.Create("TitleBack", topPlayers, typeof(SpriteRenderer));

        // The references that Game finds or makes itself at Start, so that the filler leaves them.
        game.ball = ball;
        game.stadium = stadium.GetComponent<Stadium>();
        game.gameSynchronizer = global.gameSynchronizer;
        game.referee = game.flitzer = stick;
        foreach (var component in new Component[] { game, global.gameSynchronizer, ball, stick, fps, global.hud }.Concat(global.hud.GetComponentsInChildren<MonoBehaviour>(true)))
            SceneBuilder.Fill(component);
        game.audioClipWhistle = new[] { Clip("Whistle0"), Clip("Whistle1"), Clip("Whistle2") };
        game.audioClipCrowdWhistle = new[] { Clip("CrowdWhistle0"), Clip("CrowdWhistle1") };
        game.stadiumAtmospheres = new[] { new StadiumAtmosphere { clip = Clip("CrowdCheer"), priority = 100 }, new StadiumAtmosphere { clip = Clip("CrowdChant"), priority = 50 } };
        game.audioSourceGoal.clip = game.audioClipCrowdGoal;
        foreach (var renderer in Object.FindObjectsOfType<Renderer>(true))
            if (renderer.sharedMaterial == null) renderer.sharedMaterial = SceneBuilder.Blank(renderer.name);
    }

    static AudioClip Clip(string name) => new AudioClip { name = name };

    static Camera Camera(string name, Vector3 position, Vector3 rotation)
    {
        var camera = SceneBuilder.Create(name, null, typeof(Camera)).GetComponent<Camera>();
        camera.transform.position = position;
        camera.transform.eulerAngles = rotation;
        return camera;
    }

    // The lawn: one tile of 6 by 6 per cell of the pitch, coloured by the home team's pattern.
    static void BuildLawn(Transform stadium)
    {
        var lawn = SceneBuilder.Add<LawnTiles>("Lawn", stadium);
        lawn.material1 = SceneBuilder.Blank("Lawn1");
        lawn.material2 = SceneBuilder.Blank("Lawn2");
        lawn.material3 = SceneBuilder.Blank("Lawn3");
        for (int x = 0; x < 20; x++)
            for (int z = 0; z < 12; z++)
                SceneBuilder.Create("LawnTile", lawn.transform, typeof(MeshRenderer)).transform.position = new Vector3(-57 + 6 * x + 3, 0, -33 + 6 * z + 3);
    }

    static HUD BuildHUD(out Joypad joypad, out Tutorial tutorial)
    {
        var canvas = SceneBuilder.Create("HUD", null, typeof(RectTransform), typeof(Canvas));
        var hud = canvas.AddComponent<HUD>();
        joypad = SceneBuilder.Add<Joypad>("Joypad", canvas.transform);
        joypad.canvas = canvas.GetComponent<Canvas>();
        joypad.joyBack = SceneBuilder.Create("JoyBack", joypad.transform, typeof(RectTransform), typeof(Image));
        joypad.joyFront = SceneBuilder.Create("JoyFront", joypad.joyBack.transform, typeof(RectTransform), typeof(Image));
        joypad.button1go = SceneBuilder.Create("Button1", joypad.transform, typeof(RectTransform), typeof(Image));
        joypad.button2go = SceneBuilder.Create("Button2", joypad.transform, typeof(RectTransform), typeof(Image));
        joypad.button3go = SceneBuilder.Create("Button3", joypad.transform, typeof(RectTransform), typeof(Image));
        var panelOverlay = SceneBuilder.Add<PanelOverlay>("PanelOverlay", canvas.transform);
        panelOverlay.gameObject.AddComponent<Animator>();
        panelOverlay.imageTeamLogo = SceneBuilder.Create("TeamLogo", panelOverlay.transform, typeof(Image), typeof(GameEngineSpriteResource)).GetComponent<Image>();
        hud.panelOverlay = panelOverlay;
        var record = SceneBuilder.Add<MenuRecord>("MenuRecord", canvas.transform);
        record.panelControls = SceneBuilder.Create("PanelControls", record.transform);
        SceneBuilder.Label(record.panelControls.transform, "ButtonPlay", "PLAY").gameObject.AddComponent<Button>().onClick.AddListener(record.Play);
        SceneBuilder.Label(record.panelControls.transform, "ButtonClose", "CLOSE").gameObject.AddComponent<Button>().onClick.AddListener(record.OnCloseClicked);
        hud.menuRecord = record;
        hud.panelEasyGameHint = SceneBuilder.Add<PanelEasyGameHint>("PanelEasyGameHint", canvas.transform);

        hud.panelTopBar = SceneBuilder.Create("PanelTopBar", canvas.transform);
        hud.labelTeamLeft = SceneBuilder.Label(hud.panelTopBar.transform, "LabelTeamLeft", "");
        hud.labelScore = SceneBuilder.Label(hud.panelTopBar.transform, "LabelScore", "");
        hud.labelTeamRight = SceneBuilder.Label(hud.panelTopBar.transform, "LabelTeamRight", "");
        hud.labelTime = SceneBuilder.Label(hud.panelTopBar.transform, "LabelTime", "");
        hud.buttonPause = SceneBuilder.Label(hud.panelTopBar.transform, "ButtonPause", "II").gameObject;
        hud.buttonPause.AddComponent<Button>().onClick.AddListener(hud.OnPauseClicked);
        hud.spriteResourceTeamFlagLeft = SceneBuilder.Create("ImageTeamFlagLeft", hud.panelTopBar.transform, typeof(Image)).AddComponent<GameEngineSpriteResource>();
        hud.spriteResourceTeamFlagRight = SceneBuilder.Create("ImageTeamFlagRight", hud.panelTopBar.transform, typeof(Image)).AddComponent<GameEngineSpriteResource>();
        hud.panelPause = SceneBuilder.Create("PanelPause", canvas.transform);
        hud.panelPause.SetActive(false);
        SceneBuilder.Label(hud.panelPause.transform, "LabelPause", "PAUSE");
        SceneBuilder.Label(hud.panelPause.transform, "ButtonResume", "RESUME").gameObject.AddComponent<Button>().onClick.AddListener(hud.OnResumeClicked);
        SceneBuilder.Label(hud.panelPause.transform, "ButtonQuit", "QUIT").gameObject.AddComponent<Button>().onClick.AddListener(hud.OnQuitClicked);
        hud.panelPenaltyScore = SceneBuilder.Create("PanelPenaltyScore", canvas.transform);
        hud.labelPenaltyLeft = SceneBuilder.Label(hud.panelPenaltyScore.transform, "LabelPenaltyLeft", "");
        hud.labelPenaltyRight = SceneBuilder.Label(hud.panelPenaltyScore.transform, "LabelPenaltyRight", "");
        hud.zendatorTV = SceneBuilder.Create("ZendatorTV", canvas.transform);
        SceneBuilder.Label(hud.zendatorTV.transform, "LabelReplay", "REPLAY");
        hud.zendatorTV.SetActive(false);

        var tutor = tutorial = SceneBuilder.Add<Tutorial>("Tutorial", canvas.transform);
        tutorial.panelTouch = SceneBuilder.Create("PanelTouch", tutorial.transform);
        tutorial.panelController = SceneBuilder.Create("PanelController", tutorial.transform);
        var hints = new[] { "MOVE WITH THE STICK", "PASS: PRESS PASS", "SHOOT: HOLD AND RELEASE SHOOT", "SPRINT: HOLD SPEED" };
        hud.prefabDialog = Object.FindObjectsOfType<Dialog>(true).FirstOrDefault(d => !d.gameObject.activeInHierarchy) ?? DialogTemplate();
        tutorial.hints = hints.Select((text, i) =>
        {
            var hint = SceneBuilder.Create("Hint" + i, tutor.transform, typeof(CanvasGroup)).AddComponent<TutorialText>();
            hint.labelText = SceneBuilder.Label(hint.transform, "Label", text);
            hint.gameObject.SetActive(false);
            return hint;
        }).ToArray();
        return hud;
    }

    // The dialog that the HUD clones (the menu scene's template when it was built before).
    static Dialog DialogTemplate()
    {
        var dialog = SceneBuilder.Add<Dialog>("Dialog");
        dialog.labelHeader = SceneBuilder.Label(dialog.transform, "labelHeader", "");
        dialog.labelTitle = SceneBuilder.Label(dialog.transform, "labelTitle", "");
        dialog.gameObject.SetActive(false);
        Object.DontDestroyOnLoad(dialog.gameObject);
        return dialog;
    }

    // An online player's time left (kept in frames of 1/60 s) as M:SS.
    static string Clock(float frames) => ((int)(frames / 60) / 60) + ":" + ((int)(frames / 60) % 60).ToString("00");

    // What the match screen shows: the top bar, the open panels and overlays, the tutorial's hint,
    // the players that the joypads steer, the ball and the state of play.
    public static string Describe()
    {
        var game = Global.global != null ? Global.global.game : null;
        if (game == null) return "no match";
        var hud = game.hud;
        var pp = GameEngineSingleton<GameProfile>.Instance;
        var text = new StringBuilder();
        text.AppendLine("MATCH " + hud.labelTeamLeft.text + " " + hud.labelScore.text + " " + hud.labelTeamRight.text + "  " + hud.labelTime.text + "  period " + game.period + (Game.IsPause() ? "  (paused)" : ""));
        string state = game.intro != 0 ? "intro" : game.end != 0 ? "end of period" : game.replay != 0 ? "replay" : game.goal != 0 ? "goal" : game.kickoff != 0 ? "kick-off"
            : game.penalty != 0 ? "penalty" : game.freekick != 0 ? "free kick" : game.corner != 0 ? "corner" : game.throwin != 0 ? "throw-in" : game.goalkick != 0 ? "goal kick"
            : game.foul != 0 ? "foul" : game.out_ != 0 ? "ball out" : "play";
        text.AppendLine("state: " + state);
        var network = game.networkManager;
        if (game.isOnline && network != null && network.localPlayer != null && network.opponentPlayer != null)
            text.AppendLine("online: " + (network.localPlayer.hasTurn && network.opponentPlayer.hasTurn ? "both" : network.localPlayer.hasTurn ? "your turn" : "opponent's turn")
                + ", time left " + Clock(network.localPlayer.timer) + ", opponent " + Clock(network.opponentPlayer.timer)
                + (network.localPlayer.hasFinished ? ", you have finished" : "") + (network.opponentPlayer.hasFinished ? ", opponent has finished" : "")
                + (game.gameSynchronizer.isMatchRunning ? "" : ", waiting for the opponent to start"));
        if (hud.panelOverlay.Visible()) text.AppendLine("overlay: " + hud.panelOverlay.labelTextMain.text);
        if (hud.panelPause.activeSelf) text.AppendLine("pause panel: RESUME, QUIT");
        if (hud.menuRecord.gameObject.activeSelf) text.AppendLine("replay" + (hud.menuRecord.panelControls.activeSelf ? " menu: PLAY, CLOSE" : ""));
        if (game.tutorial.gameObject.activeSelf && game.tutorial.hint >= 0 && game.tutorial.hint < game.tutorial.hints.Length)
            text.AppendLine("tutorial: " + game.tutorial.hints[game.tutorial.hint].labelText.text);
        for (int i = 0; i < pp.players; i++)
            if (game.hasCtrl[i] >= 0)
                text.AppendLine("player " + (i + 1) + " (" + (pp.playersTeam[i] == Game.Team.Team1 ? hud.labelTeamLeft.text : hud.labelTeamRight.text) + ") steers " + game.stick[game.hasCtrl[i]].playerName);
        text.Append("ball at " + game.ball.transform.position + (game.hasBall >= 0 ? " with " + game.stick[game.hasBall].playerName : ""));
        if (GUI.drawn.Count > 0) text.Append("\ndebug: " + string.Join(" ", GUI.drawn));
        return text.ToString();
    }
}
