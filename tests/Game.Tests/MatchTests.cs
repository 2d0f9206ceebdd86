using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The match scene as the host builds it, started from the menu scene the way MenuManager.StartGame does.
public class MatchTests : SceneTest
{
    static GameProfile Profile => GameEngineSingleton<GameProfile>.Instance;
    static GameEngineInput Input => GameEngineSingleton<GameEngineInput>.Instance;

    // The match scene's quick game with its intro run through.
    static Game StartMatch()
    {
        var game = MatchScene();
        Assert.True(RunUntil(() => game.intro == 0 && game.start != 0, 30));
        return game;
    }

    // A quick game started from the host as a player starts it, run on until someone holds the ball in play.
    static Game QuickGameFromTheHost()
    {
        Start();
        foreach (var button in new[] { "buttonPlay", "MenuButtonQuickGame", "buttonNext", "buttonNext" }) Click(button);
        Run("wait 2");
        var game = Global.global.game;
        RunUntil(() => game.intro == 0 && game.kickoff == 0 && game.out_ == 0 && game.hasBall >= 0, 60);
        return game;
    }

    [Fact]
    public void AutoplayPlaysAQuickGameToItsEndAndTheResultMenuShowsTheScore()
    {
        var game = MatchScene(autoplay: true);
        Assert.True(RunUntil(() => game.intro == 0 && game.start != 0, 30));
        Assert.Equal("GER", Find<Text>("LabelTeamLeft").text);
        int periods = 0;
        Assert.True(RunUntil(() =>
        {
            if (SceneManager.GetActiveScene().name != LevelScene.Name) return true;
            periods = Mathf.Max(periods, game.period);
            return false;
        }, 900));
        var result = Profile.matchResults;
        string score = result.score[1] + ":" + result.score[2];
        Assert.True(periods >= 2);
        Assert.True(result.passes[1] + result.passes[2] > 0);
        // The bot goes on from the result menu at once.
        FrameLoop.Step();
        var menu = Menu<MenuMatchResult>();
        Assert.Equal(score, menu.labelScore.text);
        Assert.InRange(menu.scrollView.pages, 1, 2); // the top players' cards
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void PauseHoldsTheClockResumeRunsItAndQuitGivesUp()
    {
        var game = StartMatch();
        Click("ButtonPause");
        float time = game.time;
        FrameLoop.Run(1);
        Assert.Equal(time, game.time);
        Assert.False(game.hud.isGameControlAllowed);
        Click("ButtonResume");
        FrameLoop.Run(1);
        Assert.True(game.time > time);
        Click("ButtonPause");
        Click("ButtonQuit");
        FrameLoop.Step();
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Assert.True(Menu<MenuMatchResult>().IsOpen);
        Assert.Equal("GAVE UP", Find<Text>("labelResult").text);
        Assert.DoesNotContain("[buttonHome]", MenuScene.Describe()); // its ways on are NEXT and TEAM MANAGER, locked till it is booked
        Assert.False(Menu<MenuMatchResult>().resultStatGoals.gameObject.activeInHierarchy); // no stats for a give-up
        Assert.Equal(1f, Time.timeScale);
        // The news popup closed, HOME cuts the back history as before any match: BACK goes where the player came from.
        Run("wait 1");
        foreach (var button in new[] { "buttonBack", "buttonTeamManager", "buttonHome", "MenuButtonQuickGame", "buttonTeamManager", "buttonBack" }) Click(button);
        Assert.True(Menu<MenuQuickGame>().IsOpen);
    }

    // The backend is out when the result is sent: the result says so and is sent again when it opens again.
    [Fact]
    public void AResultTheBackendMissedIsToldAndSentAgainWhenTheResultOpensAgain()
    {
        StartMatch();
        PlayFab.PlayFabClientAPI.offline = true;
        Click("ButtonPause");
        Click("ButtonQuit");
        FrameLoop.Step();
        Assert.Contains("labelHeaderCenter \"GO ONLINE TO EARN PRIZE MONEY\"", MenuScene.Describe());
        Assert.False(Profile.matchResults.didAccount);
        PlayFab.PlayFabClientAPI.offline = false;
        foreach (var button in new[] { "buttonBack", "buttonTeamManager", "buttonBack" }) Click(button); // the news, TEAM MANAGER and back
        Assert.True(Menu<MenuMatchResult>().IsOpen);
        Assert.True(Profile.matchResults.didAccount);
        Assert.DoesNotContain("labelHeaderCenter", MenuScene.Describe());
    }

    [Fact]
    public void TheTutorialShowsItsHintsInTurnAndGoesBackToTheMenuItCameFrom()
    {
        Start();
        Profile.demo = false;
        ((MenuManager)GameEngineMenuManager.menuManager).StartTutorial("MenuGameMode");
        FrameLoop.Step();
        Assert.DoesNotContain("debug:", LevelScene.Describe());     // a release build: no debug overlay, not even at first
        var game = Global.global.game;
        var tutorial = game.tutorial;
        Assert.True(RunUntil(() => tutorial.gameObject.activeSelf, 60));
        Assert.Equal(0, tutorial.hint);
        Assert.Contains("MOVE", LevelScene.Describe());
        Input.SetAxis("Move Horizontal", 0, 1f);
        FrameLoop.Run(0.2f);
        Input.SetAxis("Move Horizontal", 0, 0f);
        Assert.Equal(1, tutorial.hint);
        Assert.True(GameEngineSingleton<GameEngineStorage>.Instance.plist.getBool("OfflineModeTutorialStarted", false));
        Click("ButtonPause");
        Click("ButtonQuit");
        FrameLoop.Step();
        Assert.True(Menu<MenuGameMode>().IsOpen);
    }

    [Fact]
    public void TwoControllersGiveEachTeamAPlayerWhoSteersHisStick()
    {
        Start();
        Run("controllers 2"); // the input goes with the program: the next test's start has none
        foreach (var button in new[] { "buttonPlay", "MenuButtonQuickGame", "button2Players", "buttonNext", "buttonNext" }) Click(button);
        Run("wait 2");
        var game = Global.global.game;
        Assert.Equal(2, Profile.players);
        Assert.Equal(Game.Team.Team2, game.stick[game.hasCtrl[1]].team);
        Assert.Equal(Game.Team.Team1, game.stick[game.hasCtrl[0]].team);
        RunUntil(() => game.intro == 0 && game.kickoff == 0 && game.hasCtrl[1] >= 0, 30);
        var stick = game.stick[game.hasCtrl[1]];
        float z = stick.pos3d.z;
        Run("stick 0 1 2");
        FrameLoop.Run(1);
        Run("stick 0 0 2");
        Assert.True(stick.pos3d.z > z + 2f);
        Assert.Contains("player 2 (BRA) steers", LevelScene.Describe());
    }

    [Fact]
    public void TheStadiumTakesTheHomeTeamsLawnAndColours()
    {
        // The first match of a start, not set up by the quick game's menu: the player's team is at home.
        StartMatch();
        var tiles = GameObject.Find("Lawn").GetComponentsInChildren<MeshRenderer>();
        Assert.Contains(tiles, t => t.sharedMaterial.name == "Lawn1");
        Assert.Contains(tiles, t => t.sharedMaterial.name == "Lawn2");
        var home = Profile.selectedTeam1;
        Assert.NotEqual(home.teamColor, Profile.selectedTeam2.teamColor);
        Assert.All(Object.FindObjectsOfType<SpectatorsFlagColor>(true), flag => Assert.Equal(home.teamColor, flag.GetComponent<MeshRenderer>().sharedMaterial.color));
    }

    [Fact]
    public void DebugBuildShowsTheOverlayAndItsFoulButtonLeadsToACardAndAFreeKick()
    {
        var game = MatchScene(debug: true);
        RunUntil(() => game.intro == 0 && game.start != 0 && game.kickoff == 0 && game.hadBall >= 0, 60);
        Assert.Contains(GUI.drawn, label => label.Contains("fps") && label.Contains("hasball"));
        Assert.Contains("[Foul]", GUI.drawn);
        GUILayout.press = "Foul";
        FrameLoop.Step();
        int fouler = game.foulStick;
        Assert.NotEqual(0, game.foul);
        Assert.True(RunUntil(() => game.hud.panelOverlay.Visible() && game.hud.panelOverlay.labelTextMain.text.EndsWith("CARD"), 20));
        Assert.Equal(1, game.stick[fouler].stat_cards);
        Assert.True(RunUntil(() => game.freekick != 0 || game.penalty != 0, 20));
    }

    [Fact]
    public void AFoulWhileTheBallIsOutIsTakenAloneAndTheMatchGoesOnToItsEnd()
    {
        var game = MatchScene(debug: true);
        RunUntil(() => game.intro == 0 && game.start != 0 && game.kickoff == 0 && game.out_ == 0 && game.hasBall >= 0, 60);
        game.hasBall = game.getBall = -1;
        game.ball.Reset(20f, 0f, 28f);
        game.ball.PassTo(20f, 40f, 1f, false, true);
        Assert.True(RunUntil(() => game.out_ != 0, 2));
        GUILayout.press = "Foul";
        FrameLoop.Step();
        Assert.NotEqual(0, game.foul);
        Assert.True(RunUntil(() => game.freekick != 0, 20));
        Assert.Equal(0, game.corner + game.goalkick + game.throwin);
        Assert.True(Mathf.Abs(game.ball.z) <= Game.HALFZ); // taken from inside the pitch
        Assert.True(RunUntil(() => SceneManager.GetActiveScene().name != LevelScene.Name, 900));
    }

    [Fact]
    public void AShotIntoTheGoalScoresAndABallOverTheTouchLineIsThrownBackIn()
    {
        var game = StartMatch();
        RunUntil(() => game.kickoff == 0 && game.out_ == 0 && game.hasBall >= 0, 20);
        var ball = game.ball;
        int goals = Profile.matchResults.score[1] + Profile.matchResults.score[2];
        game.hasBall = game.getBall = -1;
        ball.Reset(48f, 1f, 0f);
        ball.ShotTo(54f, 3.5f, 3f, false, false);
        Assert.True(RunUntil(() => game.goal != 0, 1));
        Assert.Equal(goals + 1, Profile.matchResults.score[1] + Profile.matchResults.score[2]);
        Assert.True(RunUntil(() => game.kickoff != 0, 40));

        RunUntil(() => game.kickoff == 0 && game.out_ == 0 && game.hasBall >= 0, 20);
        game.hasBall = game.getBall = -1;
        ball.Reset(0f, 0f, 28f);
        ball.PassTo(0f, 40f, 1f, false, true);
        Assert.True(RunUntil(() => game.out_ == 20 || game.out_ == 21, 1));
        Assert.EndsWith("THROW-IN", game.hud.panelOverlay.labelTextMain.text);
        Assert.True(RunUntil(() => game.throwin != 0, 5));
        Assert.True(RunUntil(() => game.throwin == 0 && Mathf.Abs(ball.z) < 30f, 15));
    }

    [Fact]
    public void ThePlayersThrowInByTheGoalLineAimedAlongTheTouchLineComesBackIntoThePitch()
    {
        var game = QuickGameFromTheHost();
        game.hasBall = game.getBall = -1;
        game.hadBall = 15; // the other team touched it last
        game.ball.Reset(45f, 0f, 28f);
        game.ball.PassTo(45f, 40f, 1f, false, true);
        Assert.True(RunUntil(() => game.throwin == 20 && game.hasBall == game.hasCtrl[0], 5));
        Run("stick 1 0"); // towards the near goal line, where no team-mate stands
        Assert.True(RunUntil(() => Run("press Pass 0.2") == null && game.throwin != 20, 15));
        Assert.True(RunUntil(() => game.throwin == 0 && Mathf.Abs(game.ball.z) < 30f, 15));
    }

    [Fact]
    public void ThePlayersKeeperPassingOnHisGoalLineWithTheStickAtRestAndNoTeamMateNearPlaysTheBallOn()
    {
        var game = QuickGameFromTheHost();
        var team = game.stick[game.hasCtrl[0]].team;
        int keeper = System.Array.FindIndex(game.stick, s => s.team == team && s.role == Game.Role.Goal);
        // He holds the ball on his goal line, as far out as he runs, with every team-mate up at the halfway line.
        float goal = Mathf.Sign(game.stick[keeper].pos3d.x);
        foreach (var mate in game.stick) if (mate.team == team && mate.role != Game.Role.Goal) mate.pos3d = mate.runTo = new Vector3(0f, 0f, mate.pos3d.z);
        game.stick[keeper].pos3d = game.stick[keeper].runTo = new Vector3(53.19f * goal, 0f, -0.5f);
        game.ball.Reset(Game.HALFX * goal, 0f, -0.5f);
        game.hasBall = game.hadBall = game.hasCtrl[0] = keeper;
        game.getBall = -1;
        Run("stick 0 0");
        Run("wait 0.5");
        Run("press Pass 0.2");
        Assert.True(RunUntil(() => game.hasBall == -1, 1));
        Assert.True(RunUntil(() => game.hasBall >= 0, 10)); // taken by someone
        Assert.True(Mathf.Abs(game.ball.x) < 50f);
    }

    [Fact]
    public void ThePlayersCornerAskingForAHeaderWithNobodyInTheBoxIsNotCrossedToTheTaker()
    {
        var game = QuickGameFromTheHost();
        float end = -game.side; // the goal line his team attacks
        game.hasBall = game.getBall = -1;
        game.hadBall = 15; // the other team touched it last
        game.ball.Reset(50f * end, 0f, 20f);
        game.ball.PassTo(60f * end, 20f, 1f, false, true);
        Assert.True(RunUntil(() => game.corner == 10 && game.hasBall == game.hasCtrl[0] && game.timer > 0.6f, 15)); // at the ball
        int taker = game.hasBall;
        // Shoot asks for a header, with every team-mate back at the halfway line: the ball goes along the stick.
        foreach (var mate in game.stick) if (mate.team == game.stick[taker].team && mate != game.stick[taker]) mate.pos3d = mate.runTo = new Vector3(0f, 0f, mate.pos3d.z);
        Run("stick 0 -1"); // into the pitch
        Run("press Shoot 0.2");
        Assert.True(RunUntil(() => game.corner == 0, 5));
        Run("wait 0.5");
        Assert.True(Vector3.Distance(game.ball.transform.position, game.stick[taker].pos3d) > 3f, "the ball went along the stick");
    }

    // Every roll 0.9: a 75% chance fails and a draw from RandomRange(0, 5.99) is always its last slot.
    class FailingRolls : System.Random { public override double NextDouble() => 0.9; }

    [Fact]
    public void AComputerCornerWithTheHeaderRollFailedAndNoTeamMateInItsSlotsIsKickedAndTheMatchGoesOn()
    {
        var game = MatchScene(debug: true);
        RunUntil(() => game.intro == 0 && game.start != 0 && game.kickoff == 0 && game.out_ == 0 && game.hasBall >= 0, 60);
        GUILayout.press = "Remove 8"; // 16..21 inactive
        FrameLoop.Step();
        game.hadBall = 5;
        GUILayout.press = "Corner"; // ARG's stick 5 plays it over his own goal line
        FrameLoop.Step();
        Assert.True(RunUntil(() => game.corner == 11 && game.hasBall >= 0, 15));
        typeof(UnityEngine.Random).GetField("random", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, new FailingRolls());
        // Frames that never end fail here instead of holding the test run.
        var kick = System.Threading.Tasks.Task.Run(() => RunUntil(() => game.corner == 0, 15));
        Assert.True(kick.Wait(System.TimeSpan.FromSeconds(20)) && kick.Result, "the corner was kicked");
        UnityEngine.Random.InitState(1);
        Assert.Equal(-1, game.getBall); // to no one
        float time = game.time;
        Assert.True(RunUntil(() => game.hasBall >= 0 && game.time > time, 15)); // taken by someone, the clock running
    }

    [Fact]
    public void APassRollsToItsTargetALoftedOneLandsThereAndOneAgainstAPostIsTurnedBackIntoPlay()
    {
        var game = StartMatch();
        RunUntil(() => game.kickoff == 0 && game.hasBall >= 0, 20);
        var ball = game.ball;
        // With the match held, as during a replay, only the ball moves.
        Game.playbackModeActive = true;
        try
        {
            ball.Reset(0f, 0f, 0f);
            ball.PassTo(20f, 10f, 1f, false, true);
            Assert.True(RunUntil(() => Vector3.Distance(ball.transform.position, new Vector3(20f, 0f, 10f)) < 0.5f, 3));
            Assert.True(ball.speed > 5f);
            ball.Reset(0f, 0f, 0f);
            ball.PassTo(-30f, 0f, 1f, true, true);
            FrameLoop.Step();
            Assert.True(ball.y > 0f);
            Assert.True(RunUntil(() => ball.bounce, 3));
            Assert.InRange(ball.x, -31.5f, -28.5f);
            // One passed from by a post towards the goal line is turned back once and comes to rest out of its reach...
            ball.Reset(53.7f, 0f, -4.7f);
            ball.PassTo(58f, -4.7f, 0f, false, true);
            Assert.True(RunUntil(() => ball.x < 53f && ball.speed == 0f, 10));
        }
        finally { Game.playbackModeActive = false; }
        // ...where it is played on.
        game.hasBall = game.getBall = game.hadBall = -1;
        Assert.True(RunUntil(() => game.hasBall >= 0, 10));
    }
}
