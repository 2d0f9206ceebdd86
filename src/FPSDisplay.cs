/*
 * Debug-only overlay that removes itself on Start unless the profile is a debug build. Update
 * keeps a smoothed frame time and running totals, and OnGUI turns them into a status line at the
 * bottom centre with FPS, average FPS, ball-possession indices, difficulty, turn and sync-list
 * count. It then lays out two test windows whose buttons directly change the global Game,
 * GameProfile and NetworkManager state to restart, end periods, fake results, script shots and
 * force fouls.
 */
using UnityEngine;
using System;

public class FPSDisplay : MonoBehaviour
{
	/// <summary>
	/// Exponentially smoothed frame time in seconds; while it is still tiny the FPS it yields is
	/// capped at 99 in OnGUI.
	/// </summary>
	private	float deltaTime	= 0.0f;

	Game		game;
	/// <summary>
	/// Running totals for the average FPS; Start and ResetAvgFPSCounter seed them with one frame
	/// and its delta rather than zeros.
	/// </summary>
	int			totalFrames	= 0;
	float		totalTime	= 0;

	/// <summary>
	/// A zero width marks a window as not yet placed; after first placement the rect returned by
	/// GUILayout.Window is kept.
	/// </summary>
	Rect		testRect1 = new Rect();
	Rect		testRect2 = new Rect();

	public bool hideTestMenu = false;

	/// <summary>
	/// Cycles 0, 1, 2 to pick which of the three scripted Test Net shots fires next.
	/// </summary>
	int			testNet	= 0;

	void Start()
	{
		if (!GameEngineSingleton<GameProfile>.Instance.isDebugBuild)
		{
			Destroy(this);
			return;
		}
	
		game = Global.global.game;

		totalFrames = 1;
		totalTime = Time.deltaTime;
	}

    void Update () 
	{
		// Moves 10% of the way toward the latest delta, e.g. 0.020 and a 0.030 frame gives 0.021.
		deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
		totalFrames++;
		totalTime += Time.deltaTime;
    }

	public void ResetAvgFPSCounter()
	{
		totalFrames = 1;
		totalTime = Time.deltaTime;
	}

    void OnGUI()
	{
		// Presentation mode hides the status line and both test windows.
		if (GameEngineSingleton<GameProfile>.Instance.presentationMode) return;

		int w = Screen.width, h = Screen.height;
        GUIStyle style = new GUIStyle();

        Rect rect = new Rect(0, 0, w, h);
        style.alignment = TextAnchor.LowerCenter;
        // Font is 1/30 of screen height, e.g. 36 px at 1080.
        style.fontSize = (int)(h * 2.0f / 60);
        style.normal.textColor = new Color (0.0f, 0.0f, 0.5f, 1.0f);
        float fps = 1.0f / deltaTime;
		if (fps > 99) fps = 99;

		// {0:0.} prints whole numbers; hasTurn shows "-" while there is no local player.
		string text = string.Format(
			"{0:0.} fps, {1:0.} avg, getball: {2}, hasball: {3}, hadball: {4}, level: {5}, calcLevel: {6:0.000}, hasTurn: {7}, list: {8}",
			fps,
			totalFrames/totalTime,
			Global.global.game.getBall,
			Global.global.game.hasBall,
			Global.global.game.hadBall,
			GameEngineSingleton<GameProfile>.Instance.gameSettingDifficultyLevel,
			Global.global.game.calculatedDifficultyLevel,
			Global.global.game.networkManager.localPlayer != null ? Global.global.game.networkManager.localPlayer.hasTurn.ToString() : "-",
			Global.global.game.gameSynchronizer.syncData.Count
		);

        GUI.Label(rect, text, style);

		// Only the status line is drawn once Hide has set hideTestMenu, outside debug builds or on
		// Android TV.
		if (hideTestMenu || !GameEngineSingleton<GameProfile>.Instance.isDebugBuild || GameEngineSingleton<GameEngineDevice>.Instance.IsAndroidTV()) return;

		GUIStyle	defStyle;

		defStyle = GUI.skin.button;
		// Button, toggle and label fonts are 1/35 of screen height, e.g. 30 px at 1050.
		defStyle.fontSize = (int)(h / 35.0f);
		GUI.skin.button = defStyle;

		defStyle = GUI.skin.toggle;
		defStyle.fontSize = (int)(h / 35.0f);
		GUI.skin.toggle = defStyle;

		defStyle = GUI.skin.label;
		defStyle.fontSize = (int)(h / 35.0f);
		GUI.skin.label = defStyle;

		bool firstTime = testRect1.width == 0.0f;

		// Window layout is laid out for a 600 px tall screen, so at 1200 px each window is 320 by
		// 80.
		float scaleFactor = h / 600f;
		float wWidth = 160f;

		if (testRect1.width == 0.0f) testRect1 = new Rect(0f * scaleFactor, 1f * scaleFactor, wWidth * scaleFactor, 40 * scaleFactor);
		// The second window is right-aligned to the screen edge, 120 scaled units down.
		if (testRect2.width == 0.0f) testRect2 = new Rect(w - wWidth * scaleFactor, 120f * scaleFactor, wWidth * scaleFactor, 40 * scaleFactor);
		// Window IDs 101 and 102 keep the two windows apart; the returned rects store their
		// current placement.
		testRect1 = GUILayout.Window(101, testRect1, TestWindow1, "Testmenu1");
		testRect2 = GUILayout.Window(102, testRect2, TestWindow2, "Testmenu2");
	}

	void TestWindow1(int windowId)
    {
		GameProfile		profile = GameEngineSingleton<GameProfile>.Instance;
		Game			game	= Global.global.game;
		Ball			ball	= game.ball;

		if (GUILayout.Button("Hide"))
		{
			hideTestMenu = true;
		}

		if (GUILayout.Button("Restart"))
		{
			// Online matches reset both players' timers to the match length and clear their turn,
			// ready, finished and time-over flags before the reload.
			if (game.isOnline)
			{
				NetworkManager networkManager = GameEngineSingleton<NetworkManager>.Instance;
				
				// Reset timer
				networkManager.localPlayer.timer = Defs.kOnlineMatchTime;
				networkManager.opponentPlayer.timer = Defs.kOnlineMatchTime;
				networkManager.localPlayer.hasTurn = false;
				networkManager.localPlayer.isReady = false;
				networkManager.localPlayer.hasFinished = false;
				networkManager.localPlayer.timeOver = false;
				networkManager.opponentPlayer.hasTurn = false;
				networkManager.opponentPlayer.isReady = false;
				networkManager.opponentPlayer.hasFinished = false;
				networkManager.opponentPlayer.timeOver = false;
			}
			game.RemoveDelegates();
			// Reloading the active scene restarts the match.
			UnityEngine.SceneManagement.SceneManager.LoadScene(SceneManagerHelper.ActiveSceneName);
		}

		if (GUILayout.Button("Recorder"))
		{
			game.hud.ShowRecordMenu();
		}

		if (GUILayout.Button("Demo (" + (profile.demo ? "o" : " ") + ")"))
		{
			profile.demo = !profile.demo;

			// Demo mode runs with zero players and team 0; leaving it restores one player on
			// Team1.
			profile.players = profile.demo ? 0 : 1;
			profile.playersTeam[0] = profile.demo ? 0 : Game.Team.Team1;
		}

		if (GUILayout.Button("Remove 8"))
		{
			// Deactivates twelve sticks: indices 1 to 4 and 14 to 21.
			game.stick[1].active = false;
			game.stick[2].active = false;
			game.stick[3].active = false;
			game.stick[4].active = false;
			game.stick[14].active = false;
			game.stick[15].active = false;
			game.stick[16].active = false;
			game.stick[17].active = false;
			game.stick[18].active = false;
			game.stick[19].active = false;
			game.stick[20].active = false;
			game.stick[21].active = false;
		}

		if (GUILayout.Button("Overtime (" + (game.overtime ? "o" : " ") + ")"))
		{
			game.overtime = !game.overtime;
		}

		if (GUILayout.Button("End Period"))
		{
			// Sets time to the current period's timeTable entry plus 0.9, times 3600, e.g. an
			// entry of 1 gives 6840.
			game.timeAdd = 1;
			game.time = (game.timeTable[game.period] + 0.9f) * 3600;
		}

		if (GUILayout.Button("Flitzer"))
		{
			// Forces a 3 to 0 score, then ends the period as End Period does.
			profile.matchResults.score[1] = 3;
			profile.matchResults.score[2] = 0;

			game.timeAdd = 1;
			game.time = (game.timeTable[game.period] + 0.9f) * 3600;
		}

 		if (GUILayout.Button("Sim Win"))
		{
			game.timeAdd = 1;
			game.period = 2;
			// Random.Range on ints excludes the top, so side 2 gets 0 to 4 goals and side 1 wins
			// by 1 to 4; each of the 22 player scores gets 0 to 9.
			profile.matchResults.score[2] = UnityEngine.Random.Range(0, 5);
			profile.matchResults.score[1] = profile.matchResults.score[2] + UnityEngine.Random.Range(1, 5);
			game.time = (game.timeTable[game.period] * 2 + 0.9f) * 3600;
			for (int i=0; i<22; i++) GameEngineSingleton<GameProfile>.Instance.matchResults.playerResult[i].score = UnityEngine.Random.Range(0, 10);
		}

 		if (GUILayout.Button("Sim Loose"))
		{
			game.timeAdd = 1;
			game.period = 2;
			// Mirror of Sim Win: side 2 wins by 1 to 4 goals.
			profile.matchResults.score[1] = UnityEngine.Random.Range(0, 5);
			profile.matchResults.score[2] = profile.matchResults.score[1] + UnityEngine.Random.Range(1, 5);
			game.time = (game.timeTable[game.period] * 2 + 0.9f) * 3600;
			for (int i=0; i<22; i++) GameEngineSingleton<GameProfile>.Instance.matchResults.playerResult[i].score = UnityEngine.Random.Range(0, 10);
		}

		// Disconnect is offered only while the user is logged in.
		if (GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn())
		{
			if (GUILayout.Button("NW Disconnect"))
			{
				GameEngineSingleton<NetworkManager>.Instance.Disconnect();
			}
		}
	}

	void TestWindow2(int windowId)
    {
		GameProfile		profile		= GameEngineSingleton<GameProfile>.Instance;
		Game			game		= Global.global.game;
		Ball			ball		= game.ball;

		if (GUILayout.Button("Shoot Out"))
		{
			// Without a last ball holder this returns from the whole window function, so later
			// buttons are skipped in this pass.
			if (game.hadBall == -1) return;

			Stick		stickShot	= game.stick[game.hadBall];
			// The receiver is stick 11 when the shooter is on Team1, otherwise stick 0.
			Stick		stickGet	= game.stick[stickShot.team == Game.Team.Team1 ? 11 : 0];

			stickShot.doKick(false, false);
			ball.ShotTo(stickGet.pos3d.x, 19.5f, 2.5f, false, true);
			// getBall names the receiver, hadBall and lastShot the shooter, and hasBall -1 marks
			// the ball as in flight.
			game.getBall = stickGet.KI;
			game.hadBall = stickShot.KI;
			game.lastShot = stickShot.KI;
			game.hasBall = -1;
		}

		if (GUILayout.Button("Corner"))
		{
			if (game.hadBall == -1) return;

			Stick		stickShot	= game.stick[game.hadBall];
			// Corner picks the opposite end stick to Shoot Out and uses a lower 2.0 arc.
			Stick		stickGet	= game.stick[stickShot.team == Game.Team.Team1 ? 0 : 11];

			stickShot.doKick(false, false);
			ball.ShotTo(stickGet.pos3d.x, 19.5f, 2.0f, false, false);
			game.getBall = stickGet.KI;
			game.hadBall = stickShot.KI;
			game.lastShot = stickShot.KI;
			game.hasBall = -1;
		}

		if (GUILayout.Button("Shoot Goal"))
		{
			if (game.hadBall == -1) return;

			Stick		stickShot	= game.stick[game.hadBall];
			Stick		stickGet	= game.stick[stickShot.team == Game.Team.Team1 ? 11 : 0];

			stickShot.doKick(false, false);
			// Aims at a random post offset of plus or minus 3.72; the last flag is true when ball
			// and receiver x have different signs, Mathf.Sign treating 0 as positive.
			ball.ShotTo(stickGet.pos3d.x, UnityEngine.Random.value < 0.5f ? -3.72f : 3.72f, 2.0f, false, !(Mathf.Sign(ball.x) == Mathf.Sign(stickGet.pos3d.x)));
			game.getBall = stickGet.KI;
			game.hadBall = stickShot.KI;
			game.lastShot = stickShot.KI;
			game.hasBall = -1;
			// The receiving stick runs to z 24 and jumps, with goalieDelay set to 1.
			stickGet.runTo.Set(stickGet.pos3d.x, 0, 24);
			stickGet.doGoalJump(0.72f);
			game.goalieDelay = 1;
		}

		if (GUILayout.Button("Test Net"))
		{
			if (game.hadBall == -1) return;

			Stick		stickShot	= game.stick[game.hadBall];
			Stick		stickGet	= game.stick[stickShot.team == Game.Team.Team1 ? 11 : 0];

			float		factor		= 1f;

			stickShot.doKick(false, false);
			// Three fixed start points and targets around Game.HALFX; SyncTransforms pushes the
			// reset ball position to physics before the shot.
			if(testNet == 0)
			{
				ball.Reset(Game.HALFX, 5.4f, 0);
				Physics.SyncTransforms();
				ball.ShotTo(Game.HALFX + 3f * factor, 0, 0.1f, false, false);
				testNet ++;
			}
			else if(testNet == 1)
			{
				ball.Reset(48f * factor, 0, -18f);
				Physics.SyncTransforms();
				ball.ShotTo(Game.HALFX + 3.6f * factor, 0, 1.5f, false, false);
				testNet ++;
			}
			else if(testNet == 2)
			{
				ball.Reset(0, 0.5f, 0);
				Physics.SyncTransforms();
				ball.ShotTo(Game.HALFX + 6f * factor, 0, 1.9f, false, true);
				testNet = 0;
			}

			game.getBall = stickGet.KI;
			game.hadBall = stickShot.KI;
			game.lastShot = stickShot.KI;
			game.hasBall = -1;
			stickGet.runTo.Set(stickGet.pos3d.x, 0, 24);

			stickGet.doGoalJump(0.72f);
			game.goalieDelay = 1;
		}

		if (GUILayout.Button("Faint"))
		{
			if (game.hadBall == -1) return;
			Stick		stick	= game.stick[game.hadBall];

			// The holder fakes; hasBall moves into hadBall, then nobody holds or is receiving the
			// ball and the timer restarts.
			stick.doFaint();
			game.getBall = -1;
			game.hadBall = game.hasBall;
			game.hasBall = -1;
			game.timer = 0;
		}

		if (GUILayout.Button("Foul"))
		{
			if (game.hadBall == -1) return;

			Stick		stick	= game.stick[game.hadBall];
			stick.doFaint();
			// A Team1 holder gives foul 2, otherwise foul 1; the preset foulStick is replaced by
			// the search below.
			game.foul = stick.team == Game.Team.Team1 ? 2 : 1;
			game.foulStick = stick.team == Game.Team.Team1 ? 13 : 2;
			game.foulPos = ball.transform.position;
			game.timer = 0;

			int bestStick = 0;
			// Searches sticks 1 to 10 for foul 1 or 12 to 21 for foul 2, skipping inactive ones;
			// stick 0 is kept if none is active.
			int startStick = game.foul==1 ? 1 : 12;
			float bestDist = 999;
			for (int i = startStick; i < startStick + 10; i++)
			{
				if(!game.stick[i].active) continue;
	
				var  dist = game.distToBall(i);

				if (dist < bestDist)
				{
					bestDist = dist;
					bestStick = i;
				}
			}
			game.foulStick = bestStick;
		}
	}
}
