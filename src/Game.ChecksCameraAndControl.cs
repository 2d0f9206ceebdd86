/*
 * Sets up per-match stick attributes, then drives the match flow through a set of shared integer
 * phase flags (goal, out_, foul, kickoff, goalkick, corner, throwin, penalty, shootout, end) plus
 * the stick indices hasBall, hadBall, getBall, lastTouch and lastShot, where -1 means no stick.
 * CheckBall detects goals and balls leaving the field and sets goal or out_, resetting timer.
 * MoveCamera reads those flags to pick a camera, show overlays and count statistics. GameStarters
 * then waits on timer, timerCloseUp, timerReplay or a button press before calling the matching
 * Prepare method. ChangeControl picks which stick a human controls, and ShowPlayerInfo mirrors
 * that choice in the HUD.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public partial class Game : MonoBehaviour
{
    /// <summary>
    /// Builds the goal, defense and offense base values for both teams and derives every stick's
    /// name and attributes from them. The arrays are indexed by the Team enum cast to int, so slot
    /// 0 is never written here. Team1 values are computed before the single-player level shift and
    /// Team2 values after it, so that shift only changes Team2.
    /// </summary>
    private void CalcStickmenAttributes()
    {
        // 0-Ki, 1-Team1, 2-Team2
        float[] gk = new float[3], de = new float[3], gs = new float[3];
        // Difficulty levels 1, 2 and 3 raise the base from 0.2; any other level keeps 0.2.
        // Example: level 2, team defense 80 gives 0.8 * 0.6 + 0.38 = 0.86.
        float gameDifficulty = 0.2f;
        if (pp.gameSettingDifficultyLevel == 1) gameDifficulty = 0.25f;
        if (pp.gameSettingDifficultyLevel == 2) gameDifficulty = 0.38f;
        if (pp.gameSettingDifficultyLevel == 3) gameDifficulty = 0.5f; //custom shift based on game difficulty level
        gk[1] = pp.selectedTeam1.goal / 100f * 0.6f + gameDifficulty; //custom shift based on team settings
        de[1] = pp.selectedTeam1.defense / 100f * 0.6f + gameDifficulty;
        gs[1] = pp.selectedTeam1.offense / 100f * 0.6f + gameDifficulty;

        // With one player, playerLevel 0 to 100 is passed with a -0.1 to 0.2 target range, so a
        // strong player faces a stronger Team2.
        if (pp.players == 1)
        {
            //custom shift based on player level
			gameDifficulty += GameEngineMath.ScaleValueWithSourceClamped(pp.playerLevel, 0f, 100f, -0.1f, 0.2f);

			// custom game difficulty as a function of game and player level
			calculatedDifficultyLevel = pp.gameSettingDifficultyLevel + pp.playerLevel / 100f;
        }
        else
        {
            // With more than one player the setting is used as is, and no player-level shift is
            // applied to Team2.
            calculatedDifficultyLevel = pp.gameSettingDifficultyLevel;
        }

        if (isSeason)
        {
            // In a season, calculatedDifficultyLevel grows by up to 0.5 as the division's rounds
            // progress, including knockout rounds.
            int round = GameEngineSingleton<SeasonManager>.Instance.storage.Division(pp.selectedDivisionDefinition).Round;
            int rounds = pp.selectedDivisionDefinition.rounds;
            // 8 knockout teams add 3 stages and 16 add 4, each stage counted as 1 + KoBestof / 2
            // rounds with integer division. Example: 14 rounds, 8 teams, best of 3 gives 14 + 3 *
            // 2 = 20; at round 10 progress is 0.5, so a scale of 1 adds 0.25.
            if (pp.selectedDivisionDefinition.KoTeams == 8) rounds += 3 * (1 + pp.selectedDivisionDefinition.KoBestof / 2);
            if (pp.selectedDivisionDefinition.KoTeams == 16) rounds += 4 * (1 + pp.selectedDivisionDefinition.KoBestof / 2);
	        float progress = Mathf.Clamp((float)round / rounds, 0, 1);
            var scale = pp.GetSeasonIncreaseDifficultyScale();
            calculatedDifficultyLevel += 0.5f * progress * scale;
        }

        gk[2] = pp.selectedTeam2.goal / 100f * 0.6f + gameDifficulty;
        de[2] = pp.selectedTeam2.defense / 100f * 0.6f + gameDifficulty;
        gs[2] = pp.selectedTeam2.offense / 100f * 0.6f + gameDifficulty;

        for (int i = 0; i < sticks; i++)
        {

	        // Sticks 0 to 10 belong to the first roster slots and sticks 11 and up map back to
	        // slots 0 onward through playerIndex.
	        CharacterDefinition characterDefinition = pp.matchResults.playerResult[i].characterDefinition;
            TeamDefinition team = stick[i].team == Team.Team1 ? pp.selectedTeam1 : pp.selectedTeam2;
            int playerIndex = (i <= 10 ? i : i - 11);
            // Name priority: a non-empty playerName_ in the team definition, then the item name of
            // a purchasable character, then the team's default playerName.
            if (!string.IsNullOrEmpty(team.players[playerIndex].playerName_))
	            stick[i].playerName = team.players[playerIndex].playerName_;

	        else if (characterDefinition.itemType == GameEngineItemDefinition.ItemType.Purchasable)
	            stick[i].playerName = characterDefinition.itemName;

	        else
	            stick[i].playerName = team.players[playerIndex].playerName;

            // The shirt number is always appended, even when the name came from the character
            // item.
            stick[i].playerName += " " + team.players[playerIndex].no;

			// These two start at 0.5; fallrueckAttribute is overwritten with the final shooting
			// value further down.
			stick[i].staminaAttribute = 0.5f;
			stick[i].fallrueckAttribute = 0.5f;

			// initial values (depend on team attributes)
			//custom shift
			if (stick[i].role == Role.Def || stick[i].role == Role.Mid)
			{
				// Speed is 0.6 plus 40% of the role's base value. Example: base 0.86 gives 0.6 +
				// 0.344 = 0.944 before the shifts below.
				stick[i].speedAttribute = 0.6f + de[(int)stick[i].team] * 0.4f;
				stick[i].defendingAttribute = de[(int)stick[i].team];
				stick[i].passingAttribute = de[(int)stick[i].team];
				stick[i].shootingAttribute = de[(int)stick[i].team];
			}
			else if (stick[i].role == Role.Off)
			{
				stick[i].speedAttribute = 0.6f + gs[(int)stick[i].team] * 0.4f;
				stick[i].defendingAttribute = gs[(int)stick[i].team];
				stick[i].passingAttribute = gs[(int)stick[i].team];
				stick[i].shootingAttribute = gs[(int)stick[i].team];
			}
			else
			{
				// Every role other than Def, Mid and Off uses the goal value, and only this branch
				// sets goaltendingAttribute.
				stick[i].speedAttribute = 0.6f + gk[(int)stick[i].team] * 0.4f;
				stick[i].defendingAttribute = gk[(int)stick[i].team];
				stick[i].passingAttribute = gk[(int)stick[i].team];
				stick[i].shootingAttribute = gk[(int)stick[i].team];
				stick[i].goaltendingAttribute = gk[(int)stick[i].team];
			}
			// The global game speed shift is added after the role value and before the character
			// bonus.
			stick[i].speedAttribute += GameEngineSingleton<GameProfile>.Instance.GetGameSpeedShift();

			//custom - scale up pay stick speed, skill & shoot values
			var speedValue = GameEngineMath.ScaleValueWithSourceClamped(characterDefinition.attributeSpeed.value, 0f, 100f, 0f, 0.2f);
			var skillValue = GameEngineMath.ScaleValueWithSourceClamped(characterDefinition.attributeSkill.value, 0f, 100f, 0f, 0.2f);
			var shootValue = GameEngineMath.ScaleValueWithSourceClamped(characterDefinition.attributeShoot.value, 0f, 100f, 0f, 0.2f);
			stick[i].speedAttribute += speedValue;
			stick[i].staminaAttribute += speedValue;
			stick[i].goaltendingAttribute += skillValue;
			stick[i].defendingAttribute += skillValue;
			stick[i].passingAttribute += skillValue;
			stick[i].shootingAttribute += shootValue;
			stick[i].fallrueckAttribute = stick[i].shootingAttribute;

			// The final speed is passed with source range 0.5 to 1.2 and target range 0 to 0.4.
			stick[i].staminaSpeedCorrection = GameEngineMath.ScaleValueWithSource(stick[i].speedAttribute, 0.5f, 1.2f, 0f, 0.4f);
        }
    }

    /// <summary>
    /// Makes the ball holder fake and drops possession. hadBall keeps the former holder so later
    /// logic still knows who touched the ball last.
    /// </summary>
    public void TestPhysic()
    {
        if (hasBall != -1)
        {
	        stick[hasBall].doFaint();
	        getBall = -1; hadBall = hasBall; hasBall = -1; timer = 0f;
        }
    }

    /// <summary>
    /// When playback starts, the recorder saves object state before the sticks, referee and ball
    /// switch mode. When playback ends, that state is restored before they switch back. The flag is
    /// set last, so Recording stays active until the switch finishes.
    /// </summary>
    public void OnPlayback(bool playbackMode)
    {
        if (playbackMode)
        {
			recorder.SaveObjects();
            for (int i = 0; i < sticks; i++)
                stick[i].OnPlayback(playbackMode);
            referee.OnPlayback(playbackMode);
            ball.OnPlayback(playbackMode);
        }
        else
        {
			recorder.RestoreObjects();

            for (int i = 0; i < sticks; i++)
                stick[i].OnPlayback(playbackMode);
            referee.OnPlayback(playbackMode);
            ball.OnPlayback(playbackMode);
        }

        playbackModeActive = playbackMode;
    }

    /// <summary>
    /// A frame is recorded only while recording is allowed, no playback is running, the game is not
    /// paused and life is above 0.5. Record stores the current time step before RecordNextFrame
    /// advances.
    /// </summary>
    public void Recording()
    {
        if (isRecording && !playbackModeActive && !IsPause() && (life > 0.5f))
        {
            recorder.Record(time, deltaTime);
            recorder.RecordNextFrame();
        }
    }

    /// <summary>
    /// Updates cameraShiftX, the horizontal lead of the following camera, then chooses one camera
    /// mode by priority. Online, then penalty, shootout or won, then goal, close-up, foul, out or
    /// set piece, and finally open play. The enabled flags at the end keep only one camera on.
    /// </summary>
    private void MoveCamera()
    {
	    // inverse points the shift toward the attacking direction for the current side. At kickoff
	    // the shift halves on every call, so it decays toward zero.
	    float inverse = side * -1;
	    float maxShift = 12f;
	    if (kickoff != 0)
		    cameraShiftX *= 0.5f;
	    
	    else if (goalkick != 0)
	    {
		    // On a goal kick the lead grows 2 units per deltaTimeFactor toward the kicking team's
		    // attack, with a wider limit of 18.
		    cameraShiftX += (stick[hadBall].team == Team.Team1 ? 2f : -2f) * inverse * deltaTimeFactor;
		    maxShift = 18f;
	    }
	    
	    else if (hadBall != -1)
	    {
		    // stick turns back
		    bool team1T = stick[hadBall].team == Team.Team1 && inverse > 0 && stick[hadBall].runDir.x < 0;
		    bool team2T = stick[hadBall].team == Team.Team1 && inverse < 0 && stick[hadBall].runDir.x > 0;
		    // A backward run cuts the lead to a quarter. Otherwise it grows 0.5 per
		    // deltaTimeFactor toward the holder's attack.
		    if (team1T || team2T)
		    {
			    cameraShiftX *= 0.25f;
		    }
		    else
			    cameraShiftX += (stick[hadBall].team == Team.Team1 ? 0.5f : -0.5f) * inverse * deltaTimeFactor;
	    }

	    // Example: a shift of 13 under the normal limit of 12 is clamped to 12.
	    cameraShiftX = Mathf.Clamp(cameraShiftX, -maxShift, maxShift);
	    
        bool isGoalCam = goal != 0 && shootout == 0 && end == 0;

        // seconds until closeup
        bool isCloseUp = end == 0 && closeUpStick != -1 && timerCloseUp > 0.75f;
        
        // endphase, seconds until cam turns on team logos
        bool isEndCam = end != 0 && timer > 3f;
        
        // foul phase - seconds until zoomcam
        bool isFoulCam = foul != 0 && timer > 1.4f && distToRunTo(referee) < 12.0f;

        // Recording stops once the goal camera has run for 2 seconds, so the saved clip ends
        // shortly after the goal.
        isRecording = isGoalCam && timer > 2 ? false : true;

        if (isOnline)
		{
			// Online play always follows the ball with setting 1. The lead is halved while the
			// local player is not on turn.
			ActivateCameraSetting(1);
			if (!networkManager.localPlayer.hasTurn)
				cameraShiftX *= 0.5f;
			cameraMove.Follow(ball.gameObject, 0f, cameraShiftX, cameraMove.basePos.y, cameraMove.basePos.z, 0f);
        }
        else if (penalty != 0 || shootout != 0 || won != Team.NotSet) 
        {
	        ActivateCameraSetting(1);
	        cameraMove.Follow(ball.gameObject, 0f, 0f, cameraMove.basePos.y, cameraMove.basePos.z, 0f);
        }
        else if (isGoalCam)
        {
            // Picks the goal camera at the end where the ball went in, from the scoring team and
            // the current side.
            Camera goCam = goal == 1 && side == -1 || goal == 2 && side == 1 ? cameraGoalRight : cameraGoalLeft;
            cameraMove.TransformTo(goCam.transform);
            cameraMove.lerpFactor = 0.25f;
            
            if (lastShot == -1) lastShot = lastTouch;
            // The overlay check also guards the statistics, so goals are counted only when no
            // overlay is showing. The overlay stays up until GameStarters closes it. A scorer on
            // the scoring team is a normal goal; otherwise it is an own goal, shown with the
            // shooter's team.
            if (!hud.panelOverlay.Visible() && lastShot != -1 && !isOnline)
            {
                if ((int) stick[lastShot].team == goal)
                {
                    // statistics
                    stick[lastShot].stat_shots++;
                    stick[lastShot].stat_goals++;
                    pp.matchResults.playerResult[lastShot].score ++;

                    TeamDefinition teamx = goal == 1 ? pp.selectedTeam1 : pp.selectedTeam2;

                    hud.panelOverlay.Show(teamx, stick[lastShot].stat_goals + ". GOAL IN THIS MATCH", stick[lastShot].playerName);
                }
                else
                {
                    TeamDefinition teamx = goal == 1 ? pp.selectedTeam2 : pp.selectedTeam1;

                    hud.panelOverlay.Show(teamx, "OWN GOAL", stick[lastShot].playerName);
                    stick[lastShot].doEmotion();
                }
            }
        }
        else if (closeUpStick != -1)
		{
			// timer is held at 0 during the close-up so the out_ timeout in GameStarters waits.
			// The close-up itself starts after 0.75 s of timerCloseUp.
			timerCloseUp += deltaTime;
			timer = 0f;
			if (isCloseUp)
			{
				// The emotion is triggered only during the first second and only if none is
				// playing.
				if (timerCloseUp < 1 && stick[closeUpStick].emotion == 0)
				{
					stick[closeUpStick].doEmotion();
				}
				
				// As with goals, the shot counter rises only when the overlay is not already
				// visible.
				if (!hud.panelOverlay.Visible() && !isOnline)
				{
					stick[closeUpStick].stat_shots++;
					TeamDefinition teamx = stick[closeUpStick].team == Team.Team1 ? pp.selectedTeam1 : pp.selectedTeam2;

					hud.panelOverlay.Show(teamx, stick[closeUpStick].stat_shots + (stick[closeUpStick].stat_shots == 1 ? " SHOT " : " SHOTS ") + "ON GOAL",
					                      stick[closeUpStick].playerName);
				}

				ActivateCameraSetting(1);
				// The close-up camera starts 6 units in front of the stick in z and slides 0.35
				// units toward it per second of timerCloseUp.
				if (cameraMove.follow != null)
					cameraCloseUp.transform.position = new Vector3(stick[closeUpStick].pos3d.x, cameraCloseUp.transform.position.y,
						stick[closeUpStick].pos3d.z - 6 + timerCloseUp * 0.35f);
			}
		}
        else if (isFoulCam)
        {
            // The foul camera sits midway in x between the referee and the fouling stick, 9 units
            // from the referee in z.
            cameraFoul.transform.position = new Vector3((referee.pos3d.x + stick[foulStick].pos3d.x) * 0.5f, cameraFoul.transform.position.y, referee.pos3d.z - 9);
        }
        else if (out_ != 0 || throwin != 0 || corner != 0)
        {
	        // Setting 2 is used when the ball is at positive z and setting 3 otherwise, with the
	        // lead halved on each call.
	        if (ball.z > 0)
	        {
		        ActivateCameraSetting(2);
	        }
	        else
	        {
		        ActivateCameraSetting(3);
			}
	        cameraShiftX *= 0.5f;
	        cameraMove.lerpFactor = 0.25f;
	        cameraMove.Follow(ball.gameObject, 0f, cameraShiftX, cameraMove.basePos.y, cameraMove.basePos.z, 0f);
        }
        else
        {
            if (kickoff != 0)
            {
                ActivateCameraSetting(4);
            }
            else if (goalkick != 0 )
            {
            	ActivateCameraSetting(5);
            }
            else
            {
                ActivateCameraSetting(1);
            }

            cameraMove.lerpFactor = 0.5f;
            // The camera looks at its target only during kickoff.
            cameraMove.doLookat = kickoff != 0;

            if (hasBall == -1 || kickoff != 0)
                cameraMove.Follow(ball.gameObject, 0f, cameraShiftX, cameraMove.basePos.y, cameraMove.basePos.z, 0f);
            else
                cameraMove.Follow(stick[hasBall].gameObject, 0f, cameraShiftX, cameraMove.basePos.y, cameraMove.basePos.z, 0f);
        }

        // The follow camera is enabled only when none of the close-up, end or foul cameras are.
        cameraCloseUp.enabled = isCloseUp && !isGoalCam;
        cameraCenter.enabled = isEndCam;
        cameraFoul.enabled = isFoulCam;
        cameraMove.GetComponent<Camera>().enabled = !cameraCloseUp.enabled && !cameraCenter.enabled && !cameraFoul.enabled;
    }

    /// <summary>
    /// Sets the follow camera's base position and pitch from a table of four values per setting: x,
    /// y, z and x-rotation. Row 0 is a placeholder. Example: setting 2 reads indices 8 to 11,
    /// giving position (0, 60, -150) and pitch 25. Repeating the current setting returns early, so
    /// the base is not reset on every call. A setting above 5 runs past the table.
    /// </summary>
    public void ActivateCameraSetting(int setting)
    {
        if (cameraSetting == setting)
            return;

        cameraSetting = setting;

        float[] ss = new float[]
        {
            0f,   0f,    0f,  0f,		// dummy line
            0f,  92f, -132f, 35f,
            0f,  60f, -150f, 25f,
            0f,  60f, -110f, 25f,
            0f,  80f, -110f, 35f,
            0f, 110f, -155f, 35f
        };

        cameraMove.basePos.x = ss[setting * 4];
        cameraMove.basePos.y = ss[setting * 4 + 1];
        cameraMove.basePos.z = ss[setting * 4 + 2];

        var euler = Vector3.zero;
        euler.x = ss[setting * 4 + 3];
        cameraMove.orgRotation = Quaternion.Euler(euler);
    }

    void OnApplicationPause(bool paused)
    {
        // Unity calls this when the application pauses or resumes; only pauses are counted.
        if (paused) pauseCount++;
    }

    /// <summary>
    /// Runs goal and out detection only while no stoppage is already flagged, so the first detected
    /// event wins until GameStarters clears it.
    /// </summary>
    void CheckBall()
    {
        //goal
        if (goal == 0 && out_ == 0 && foul == 0 && end == 0 && throwin == 0)
        {
            //player outside
            if (hadBall != -1) 
                lastTouch = hadBall;

            // lastTouch defaults to stick 0 so stick[lastTouch] is always a valid index below.
            if (lastTouch == -1) 
                lastTouch = 0;

            // The ball has crossed a goal line. A goal needs both its current position and
            // posOverGoalLine inside the goal limits.
            if (Mathf.Abs(ball.x) > HALFX + BALL_R)
            {
                // In normal play the scoring team follows from which end was crossed and the side.
                // In a shootout the kicking team from penalty is credited, and a miss sets no
                // out_.
                if (Mathf.Abs(ball.x) <= HALFX + GOALX && Mathf.Abs(ball.posOverGoalLine.z) <= GOALZ && Mathf.Abs(ball.z) <= GOALZ && ball.posOverGoalLine.y <= GOALY && ball.y <= GOALY)
                {
                    // goal, no shootout, goal for left or right team depends on ball position
                    if (shootout == 0)
                        goal = (side == -1 && ball.x > 0f) || (side == 1 && ball.x < 0f) ? 1 : 2;
                    // goal, shootout, goal for left or right team
                    else
                        goal = penalty;

                    timerSound = 0f;
                }
                else if (shootout == 0) // no score, no shootout
                {
                   // out
					
                    if (side == -1 && ball.x > 0) 
                        out_ = stick[lastTouch].team == Team.Team1 ? 2 : 10;
                    if (side == -1 && ball.x < 0)
                        out_ = stick[lastTouch].team == Team.Team2 ? 1 : 11;
                    
                    if (side == 1 && ball.x < 0)
                        out_ = stick[lastTouch].team == Team.Team1 ? 2 : 10;
                    if (side == 1 && ball.x > 0)
                        out_ = stick[lastTouch].team == Team.Team2 ? 1 : 11;
                }

                // corner kick
                if (out_ == 10 || out_ == 11)
                    if (!hud.panelOverlay.Visible() && !isOnline)
                    {
                        // Code 10 belongs to Team1 and 11 to Team2. The overlay shows the count so
                        // far plus one, so 2 earlier corners give "3. CORNER".
                        TeamDefinition teamx = out_ == 10 ? pp.selectedTeam1 : pp.selectedTeam2;

                        hud.panelOverlay.Show(teamx,
                            (pp.matchResults.corners[out_ == 10 ? 1 : 2] + 1) + ". CORNER", " ");
                    }

                // close up
                if (out_ == 1 || out_ == 2)
                {
                    // With a recorded shot and offline play, goal-kick codes 1 and 2 become 3 and
                    // 4 to run a shot close-up first. GameStarters maps them back.
                    if (lastShot != -1 && !isOnline)
                    {
                        closeUpStick = lastShot;
                        timerCloseUp = 0.0f;
                        out_ = (out_ == 1 ? 3 : 4);
                    }
                }
            }

            // Sideline crossing: code 21 if Team1 touched last and 20 otherwise, with 20 belonging
            // to Team1. This check runs after the goal-line one and overwrites its out_.
            if (ball.z > HALFZ + BALL_R || ball.z < -(HALFZ + BALL_R))
            {
	            if (shootout == 0) // no score, no shootout
	            {
		            // out
		            out_ = stick[lastTouch].team == Team.Team1 ? 21 : 20;
		            if (!hud.panelOverlay.Visible() && !isOnline)
		            {
			            TeamDefinition teamx = out_ == 20 ? pp.selectedTeam1 : pp.selectedTeam2;
			            hud.panelOverlay.Show(teamx, (pp.matchResults.throwin[out_ == 20 ? 1 : 2] + 1) + ". THROW-IN", " ");
		            }
		            
		            PlayRandomCrowdCheer();
	            }
            }

            // When isSpace is set, no out is ever kept.
            if (isSpace)
                out_ = 0;

            // On any stoppage each stick gets a random reaction. Half stop running, run targets
            // extend 6 units along the run direction outside a penalty, and 10% stay in place.
            if (out_ != 0 || goal != 0)
            {
                timer = 0f;
                outPos = new Vector3(ball.x, 0f, ball.z);

                foreach (Stick st in stick)
                {
                    st.dontRun = RandomValue() < 0.5;
                    st.dontWalk = false;
                    st.defend = 0f;
                    if (penalty == 0)
                    {
                        st.runTo.x = st.pos3d.x + st.runDir.x * 6.0f;
                        st.runTo.z = st.pos3d.z + st.runDir.y * 6.0f;
                    }
                    if (RandomValue() < 0.1) 
                        st.runTo = st.pos3d;
                }

                if (goal != 0)
                {
					     // In a shootout goal equals penalty, so the same team is credited either
					     // way.
					     if (goal == 1 || penalty == 1)
		                    pp.matchResults.score[1]++;
		                else if (goal == 2 || penalty == 2)
		                    pp.matchResults.score[2]++;

		             // The goal cheer plays with a 0.2 s delay, and the clip is also passed to the
		             // recorder and the network synchronizer so replays and peers hear it.
		             audioSourceGoal.PlayDelayed(0.2f);
	                 recorder.RecordAudioClip(audioSourceGoal.clip, 1f);
		             gameSynchronizer.AudioToSync(audioClipCrowdGoal.name, 1f);
		             
		             // The dance clip plays only offline outside any shootout.
		             if (!isShootout && shootout == 0 && !isOnline)
		             {
			             audioSourceDance.PlayDelayed(1f);
		             }
                }

                if (out_ == 3 || out_ == 4)
                {
                    PlayRecordableAudioClip(audioClipCrowdAuuu, Vector3.zero);
                }
            }
        }

		// Pole hits are handled even during stoppages, but only while the game runs. Possession is
		// cleared and lastTouch keeps the last holder.
		if (ball.hitPole && isGameRunning)
        {
            ball.hitPole = false;
            PlayRecordableAudioClip(audioClipCrowdAuuu, Vector3.zero);
            if (hadBall != -1) lastTouch = hadBall;
            getBall = -1; hasBall = -1; hadBall = -1;
        }
       
    }
    
    /// <summary>
    /// Tests both ends at once, because x and z are compared as absolute values: true only when |x|
    /// is above 35.699997 and |z| is below 19.56.
    /// </summary>
    private bool In16er(Vector3 pos)
    {
	    return Mathf.Abs(pos.x) > 35.699997f && Mathf.Abs(pos.z) < 19.56f;
    }

    void GameStarters()
    {
        HasCtrl(hasBall, true);
        
        // goal
        if (goal != 0 && end == 0)
        {
            // goalTeam stays NotSet unless both teams have players; then the scoring team is
            // passed to the button check.
            var goalTeam = Team.NotSet;
            if (HasPlayers(Team.Team1) && HasPlayers(Team.Team2))
                goalTeam = (Team)goal;

            // After a goal, play continues after 15 s, on a button press after 0.5 s, or after 3 s
            // in demo. In a shootout only the button state is reset here.
            if (timer > 15f || (timer > 0.5f && joypad.ButtonPushStart(0, true, goalTeam)) || (pp.demo && timer > 3f))
            {
                joypad.Reset();
                if (shootout == 0)
                {
                    hud.panelOverlay.Close();
                    hud.PlaySwipeImage();
                    PrepareReplay();
                }
            }
        }

        if (replay != 0 && end == 0)
        {
            // timerReplay uses Unity's Time.deltaTime and runs the replay until a press after 0.5
            // s or, in demo, the configured replay length, then prepares a kickoff.
            timerReplay += Time.deltaTime;
            RestartReplay();
            var goalTeam = Team.NotSet;
            if (HasPlayers(Team.Team1) && HasPlayers(Team.Team2))
                goalTeam = (Team)replay;

            if ((timerReplay > 0.5f && joypad.ButtonPushStart(0, true, goalTeam)) || (pp.demo && timerReplay > Defs.replayTimeInSeconds))
            {
                joypad.Reset();
                EndReplay();
                hud.PlaySwipeImage();
                PrepareKickoff();
            }
        }

        if (out_ != 0 && foul == 0 && end == 0)
        {
            // Throw-ins wait 2 s and other outs 3 s. A close-up code whose close-up was already
            // cleared waits 0 s.
            float timeout = out_ == 20 || out_ == 21 ? 2f : 3f;
            
            if (out_ == 3 || out_ == 4) // close up
                if (closeUpStick == -1) timeout = 0.0f; // close up skipped

            Team goalTeam = Team.NotSet;
            // Codes 1, 3, 10 and 20 are Team1's restarts. Everything else is treated as Team2's.
            if (out_ == 1 || out_ == 3 || out_ == 10 || out_ == 20) goalTeam = Team.Team1;
            else goalTeam = Team.Team2;

            if (timer > timeout || (timer > 0.50f && joypad.ButtonPushStart(0, true, goalTeam)))
            {
                joypad.Reset();
                if (out_ == 1 || out_ == 2 || out_ == 3 || out_ == 4)
                {
                    // Close-up codes revert to goal-kick codes before PrepareGoalkick reads them.
                    if (out_ == 3) out_ = 1;
                    if (out_ == 4) out_ = 2;
                    PrepareGoalkick();
                }
                else if (out_ == 10 || out_ == 11)
                {
                    hud.panelOverlay.Close();
                    PrepareCorner();
                }
                else if (out_ == 20 || out_ == 21)
                {
                    hud.panelOverlay.Close();
                    PrepareThrowin();
                }
            }
        }

        if (foul != 0 && end == 0)
        {
            // A foul resolves after 8 s, or on a button press after 5 s.
            if (timer > 8f || (timer > 5 && joypad.ButtonPushStart(0, true, Team.NotSet)))
            {
                referee.doStand();
                stick[foulStick].doStand();

                // A penalty is given only when the foul was inside a penalty area on the fouling
                // stick's own half, by basePos. foul 1 gives penalty 2, and the reverse.
                bool foulSide = (stick[foulStick].basePos.x < 0 && foulPos.x < 0) || (stick[foulStick].basePos.x > 0 && foulPos.x > 0); 
                if (In16er(foulPos) && foulSide)
                {
                    penalty = foul == 1 ? 2 : 1;
                    PreparePenalty();
                }
                else
                {
                    PrepareFreekick();
                }

	            // A stick with two or more cards is taken out of play.
	            var stickHas2Cards = stick[foulStick].stat_cards >= 2;
	            if (stickHas2Cards)
	                stick[foulStick].active = false;

                referee.RefHideCard();
                hud.PlaySwipeImage();
                // foulStick is cleared last, because the steps above still index stick[foulStick].
                foulStick = -1;
            }
        }

        // In the tutorial, Team2 holding the ball past x -36 restarts with a kickoff.
        if (isTutor && hadBall != -1 && stick[hadBall].team == Team.Team2 && ball.x < -36f)
        {
            PrepareKickoff();
        }

        // Jumping timer to 1 leaves the 0.5 to 1 window, so the kickoff whistle and start = 1
        // happen only once.
        if (kickoff != 0 && timer >= 0.5 && timer < 1)
        {
            timer = 1;
            start = 1;
            joypad.ButtonReset(0,true);
            PlayWhistle(Whistle.KickOff);
        }
        
        // From the second period, a button press before the kickoff starts moves every stick
        // straight to its run target.
        if (period > 1 && kickoff != 0 && start == 0 &&
            joypad.ButtonPushStart(0, true, Team.NotSet))
        {
            joypad.Reset();
            foreach (Stick st in stick)
            {
                st.pos3d.x = st.runTo.x;
                st.pos3d.z = st.runTo.z;
            }
        }

        if (kickoff != 0 || goalkick != 0 || corner != 0 || freekick != 0 || throwin != 0 || penalty != 0)
        {
            // During a set piece, timer resets while the ball holder is more than 0.6 from its
            // target, so the wait begins only after it arrives.
            if (distToRunTo(hasBall) > 0.6f) timer = 0;
            float time = kickoff != 0 ? 1.5f : 0.5f;
            // Button input is cleared during the short startup window, in demo, for sticks without
            // human control, or before the start outside a penalty. Otherwise button1 is forced to
            // -1 after 10 s or without control.
            if ((!pp.demo && timer <= time) || ((pp.demo && timer < 2) || (!HasCtrl(hasBall, true) && timer <= 2f) || (start == 0 && penalty == 0)))
                joypad.ButtonReset(0,false);
            else if (pp.demo || (!HasCtrl(hasBall, true)) || (timer > 10f))
                joypad.button1 = -1;
        }

        // During a close-up, other sticks within 6 units in x whose z is below the stick's z plus
        // 6 get their run target pushed 6 further away in x.
        if (closeUpStick != -1)
        {
            foreach (Stick st in stick)
            {
                if (st.KI != closeUpStick && st.pos3d.z - 6 < stick[closeUpStick].pos3d.z &&
                    Mathf.Abs(st.runTo.x - stick[closeUpStick].pos3d.x) < 6)
                    st.runTo.x += (st.runTo.x < stick[closeUpStick].pos3d.x ? -6 : 6);
            }

            Team goalTeam = Team.NotSet;
            if (HasPlayers(Team.Team1) && HasPlayers(Team.Team2))
                goalTeam = stick[closeUpStick].team;

            // The close-up ends after 5 s, on a press after 0.5 s, or after 3 s in demo. Clearing
            // lastShot keeps the next out from starting another close-up.
            if (timerCloseUp > 5f || (timerCloseUp > 0.5f && joypad.ButtonPushStart(0, true, goalTeam)) || (pp.demo && timerCloseUp>3f))
            {
                joypad.Reset();
                stick[closeUpStick].doStand();
                timer = 0.0f;
                closeUpStick = -1;
				lastShot = -1;
                hud.panelOverlay.Close();
                hud.PlaySwipeImage();
            }
        }

        if (penalty != 0 && penaltyStep == 0)
        {
            joypad.ButtonReset(0, false);
            // Sticks 0 to 10 and 11 to 21 are the two teams. p1 is the first stick of the
            // defending team and p2 the kicker from the attacking team.
            int p1 = penalty == 1 ? 11 : 0;
            int p2 = penalty == 1 ? 10 : 21;

			// The kicker rotates every two shootout kicks over five sticks. Example: shootout 7
			// gives adder 3, so penalty 2 uses stick 21 - 3 = 18; after five steps the modulo
			// wraps back.
			int adder = (shootout-1) / 2; // 1,2 > 0,0 ; 3,4 > 1,1 ; 5,6 > 2,2 ; 7,8 > 3,3

			p2 -= adder % 5;

            // The penalty step advances only when both sticks are within 0.6 of their targets.
            // Until then timer and out_ are reset on every call.
            if (distToRunTo(p1) < 0.6f && distToRunTo(p2) < 0.6f)
            {
                penaltyStep = 1;
            }

            if (penaltyStep == 1) PlayWhistle(Whistle.KickOff);

            timer = 0;
            out_ = 0;
        }
    }

    /// <summary>
    /// Adds the referee's whistle animation and plays the sound at the origin.
    /// </summary>
    void PlayWhistle(Whistle whistle, float volume = 1f)
    {
        referee.doRefWhistle();
        PlayWhistle(whistle, Vector3.zero, volume);
    }
    
    /// <summary>
    /// Kickoff uses clip 0. An intervention uses a random clip from index 1 upward when
    /// GetRandomBool(90) is true, and clip 0 otherwise.
    /// </summary>
    void PlayWhistle(Whistle whistle, Vector3 point, float volume = 1f)
    {
        switch (whistle)
        {
            case Whistle.GameEnd:
                PlayRecordableAudioClip(audioClipWhistleEnd, point, volume);
                break;
            case Whistle.KickOff:
                PlayRecordableAudioClip(audioClipWhistle[0], point, volume);
                break;
            case Whistle.Intervention:
				int start = 0;
	            if (GameEngineMath.GetRandomBool(90))
	            {
		            start = Random.Range(1, audioClipWhistle.Length);
	            }
                PlayRecordableAudioClip(audioClipWhistle[start], point, volume);
                break;
        }
    }

    /// <summary>
    /// Switches each human player's controlled stick on a short button-1 tap, choosing the teammate
    /// with the lowest weighted distance to the ball's landing point.
    /// </summary>
    void ChangeControl()
    {
        Vector3 pb = ball.transform.position;

        if (hasBall == -1)
        {
            // For a loose ball, the preview is sampled every 5 steps. The first point that is not
            // rising and is below height 4 becomes the target; otherwise the current ball position
            // is kept.
            for (int i = 5; i < 60; i += 5)
            {
	            if (ball.preview[i].y <= ball.preview[i - 1].y && ball.preview[i].y < 4)
	            {
		            pb = ball.preview[i];
		            break;
	            }
            }
        }

        for (int i = 0; i < pp.players; i++)
        {
            if (pp.playersTeam[i] == Team.NotSet) continue; //ki
            if (hasCtrl[i] == getBall) continue; //has already ctrl

            joypad.currentJoypad = i;
            bool canControlChange = false;
            if (start != 0 && (joypad.ButtonPushEnd(1, false, Team.NotSet)))
            {
                // Only a tap held longer than 0.0333 s and shorter than 0.5 s counts, and only
                // after the start and outside penalties.
                canControlChange = joypad.buttonPressTime > 0.0333f &&
                                   joypad.buttonPressTime < 0.5f;
            }

            if (hasBall != hasCtrl[i] && canControlChange && penalty == 0)
            {
                Goal g = null;

                // gdir is the direction from the target point to the goal picked by side and
                // GoalPosition. invert flips the attack direction for Team2.
                if (side == -1)
                    g = (goals[0].position == GoalPosition.Left) ? goals[0] : goals[1];
                else
                    g = (goals[0].position == GoalPosition.Right) ? goals[0] : goals[1];

                float gdir = GameEngineMath.VectorToAngle(new Vector2(g.gameObject.transform.position.x - pb.x,
                    g.gameObject.transform.position.z - pb.z));
                float jdir = GameEngineMath.VectorToAngle(joypad.joy);

                bool gk = pp.playersTeam[i] == Team.Team2;
                float invert = side * -1;
                if (gk) invert = -invert;

                float shortestDistance = 999;
                int connectMate = -1;
                int u = pp.playersTeam[i] == Team.Team1 ? 0 : 11;
                // Candidates are the team's sticks from offset 1 to 10, so the first stick of each
                // team is never picked, nor any unselectable, inactive or already controlled
                // stick.
                for (int j = 1 + u; j < 11 + u; j++)
                {
                    if (!stick[j].isSelectable || !stick[j].active ||
                        (canControlChange && HasCtrl(j, false))) continue;
                    float dist = 999;
                    if (hasBall != -1 || getBall != -1)
                    {
                        playerDistanceHelper.x = (stick[j].pos3d.x - pb.x);
                        playerDistanceHelper.y = (stick[j].pos3d.z - pb.z);
                        dist = playerDistanceHelper.magnitude;
                        int who = hasBall != -1 ? hasBall : getBall;
                        // When the opponent holds or is getting the ball, sticks past the ball in
                        // the attack direction are penalised. They get +25 if at least 3 away in
                        // x, else ×1.5, then up to ×3 as the joystick points away from them.
                        // Example: distance 10 with dx 2 gives 15.
                        if (stick[who].team != pp.playersTeam[i])
                        {
                            float pldir =
                                GameEngineMath.VectorToAngle(new Vector2(pb.x - stick[j].pos3d.x,
                                    pb.z - stick[j].pos3d.z));
                            float angleDifference = Mathf.Abs(pldir - jdir);
                            if (angleDifference > 180f)
                                angleDifference = 360f - angleDifference;

                            if (stick[j].pos3d.x * invert > pb.x * invert)
                            {
                                float dx = Mathf.Abs(stick[j].pos3d.x - pb.x);
                                if (dx >= 3.0f)
                                    dist += 25.0f; // 1 field after all other player
                                else
                                    dist *= 1.5f; // get 2 field after all other player
                                if (jdir != 0) 
                                    dist *= GameEngineMath.ScaleValueWithSource(angleDifference, 0f, 180f, 1.0f, 3f);
                            }
                            else
                            {
                                // Sticks behind the ball gain a bonus of up to 15% of distance for
                                // joystick alignment. A further bonus grows as the stick lies
                                // closer to the line from the ball to the goal.
                                float distBonus = 0f;
                                if (jdir !=0 && angleDifference < 180f)
                                    distBonus += dist * GameEngineMath.ScaleValueInvertedWithSourceClamped(angleDifference, 0f, 180f, 0.15f, 0f);

                                float pldir2 =
                                    GameEngineMath.VectorToAngle(new Vector2(stick[j].pos3d.x - pb.x,
                                        stick[j].pos3d.z - pb.z));
                                float angleDifference2 = Mathf.Abs(gdir - pldir2);
                                if (angleDifference2 > 180f) angleDifference2 = 360f - angleDifference2;
                                float goalBonusScale =
                                    GameEngineMath.ScaleValueInvertedWithSourceClamped(angleDifference2, 0f, 60f,
                                        0.30f, 0.10f);
                                distBonus += dist * GameEngineMath.ScaleValueWithSourceClamped(angleDifference2, 0f, 90f, goalBonusScale, 0f);

                                dist -= distBonus;
                            }
                        }
                        else
                        {
                            // When their own team has the ball, sticks less than 6 ahead of the
                            // ball get HALFZ added.
                            if (stick[j].pos3d.x * invert < pb.x * invert + 6)
                                dist += HALFZ; // penalty for stick in same half (fieldhalf)
                        }
                    }
                    else
                    {
                        dist = distance(stick[j].pos3d.x, stick[j].pos3d.z, pb.x, pb.z); // just normal distance
                    }

                    // The strict comparison keeps the first stick on ties, and a stick scoring 999
                    // or more is never picked.
                    if (dist < shortestDistance)
                    {
                        shortestDistance = dist;
                        connectMate = j;
                    }
                }

                if (connectMate != -1)
                    SetCtrl(connectMate, i, true);

                if (canControlChange)
                {
                    joypad.ButtonReset(0, false);
                }
            }
        }
    }

    void ShowPlayerInfo()
    {
        // All player info is hidden before the start, at the end, and during close-ups, fouls,
        // replays and the intro.
        if (!(start == 0 || end > 0 || closeUpStick != -1 || foulStick != -1 || replay > 0 || intro!=0))
        {
            // In demo, each panel shows the stick that had or is getting the ball, only while it
            // belongs to that panel's team.
            if (pp.demo)
            {
                int stickIndex = hadBall;
                if (hadBall == -1) stickIndex = getBall;
                if (stickIndex == -1 || stick[stickIndex].team != Team.Team1)
                    hud.HidePlayerInfo(true, false);
                else
                    hud.ShowPlayerInfo(stick[stickIndex], null);
                if (stickIndex == -1 || stick[stickIndex].team != Team.Team2)
                    hud.HidePlayerInfo(false, true);
                else
                    hud.ShowPlayerInfo(null, stick[stickIndex]);
            }
            else
            {
                // The first panel follows player 0's control. The second shows player 1's control
                // in multiplayer, or otherwise Team2's current ball stick.
                if (hasCtrl[0] == -1)
                    hud.HidePlayerInfo(true, false);
                else
                    hud.ShowPlayerInfo(stick[hasCtrl[0]], null);

                if (!isMultiplayer)
                {
                    int stickIndex = hadBall;
                    if (hadBall == -1) stickIndex = getBall;
                    if (stickIndex == -1 || stick[stickIndex].team != Team.Team2)
                        hud.HidePlayerInfo(false, true);
                    else
                        hud.ShowPlayerInfo(null, stick[stickIndex]);
                }
                else
                {
                    if (hasCtrl[1] == -1)
                        hud.HidePlayerInfo(false, true);
                    else
                        hud.ShowPlayerInfo(null, stick[hasCtrl[1]]);
                }
            }
        }
        else
        {
            hud.HidePlayerInfo(true, true);
        }
    }
}
