/*
 * Runs the moment-to-moment match flow: penalty and shootout kicks, dispatch of the outfield AI,
 * the referee, the match clock, the end-of-period and end-of-match sequences, and the setup of
 * kickoffs, goal kicks, corners and free kicks. All methods share Game's mode fields (penalty,
 * shootout, goal, out_, foul, end, endMatch, period) and a single timer. Most one-off steps fire
 * inside a narrow timer window and then push timer past that window, so each runs once. The setup
 * methods move sticks through runTo, hand ball and control to a taker, then clear the mode fields
 * that called them. Sticks 0–10 form team 1 and 11–21 team 2, with 0 and 11 as goalkeepers.
 */
using UnityEngine;
using System;

public partial class Game : MonoBehaviour {
	/// <summary>
	/// Works only once the penalty setup has reached step 2, and advances penaltyStep on every call
	/// after that; me is the keeper facing the kick, stick 11 when team 1 shoots and stick 0
	/// otherwise.
	/// </summary>
	private void HandlePenalty() {
		if (penalty == 0 || penaltyStep < 2)  return;
		penaltyStep++;

		int me = penalty == (int)Team.Team1 ? 11 : 0;
		bool pole = false;
		// block
		if (!pole && Mathf.Abs(stick[me].pos3d.x - ball.x) < 0.48f && Mathf.Abs(stick[me].pos3d.z - ball.z) < 1.5f) {
			// Only a ball still heading outward (x and accX with the same sign) is turned back, at
			// a fifth of its speed: accX 10 at x 50 becomes -2.
			if (ball.x > 0 && ball.accX > 0 || ball.x < 0 && ball.accX < 0)
				ball.accX *= -0.2f;
			pole = true;
			if (chearer == -1)
				PlayRecordableAudioClip(ball.audioClipBallStop, Vector3.zero, Defs.kVolumeBallStop);
		}

		// chearer is -1 until this kick is resolved, so the result is recorded only once per kick.
		if (chearer == -1 && shootout != 0) {
			// The kick is over after one second of flight, a goal, a save, the ball going out, or
			// x beyond 54.335.
			if (ball.flyTime >= 1f || goal != 0 || pole || out_ != 0  || ball.x > HALFX + BALL_R) {
				if (goal == 0) {
					// A miss plays the crowd clip and sets out_, which the shootout check in
					// UpdateTime treats as a finished kick.
					PlayRecordableAudioClip(audioClipCrowdGoal, Vector3.zero, 1f);
					out_ = 30;
				}

				// (shootout - 1) / 2 is the round index: kicks 1 and 2 give 0, kicks 3 and 4 give
				// 1.
				hud.SetPenaltyResult(penalty, goal != 0, (shootout - 1) / 2);

				// The scorer celebrates after a goal, the keeper otherwise; from here UpdateSticks
				// lets only this stick act.
				if (goal != 0)
					chearer = lastShot;
				else 
					chearer = penalty == (int)Team.Team1 ? 11 : 0;
				timer = 0f;

				// A keeper as cheerer stays where he is; an outfield scorer walks back to base.
				if (stick[chearer].role != Role.Goal) {
					if (shootout != 0)
						RunToBase(chearer, false);
					else {
						stick[chearer].runTo.z -= 12f;
						for (int i = 0; i < sticks; i++) {
							if (goal != 0 && (int)stick[i].team == penalty && stick[i].role != Role.Goal) {
								stick[i].runTo = stick[chearer].pos3d;
								stick[i].runTo.z -= 6f;
							}
							else 
								RunToBase(i, false);
						}
					}
				}
			}
		}
		
		// A penalty during normal play ends once the ball has flown a second, hit the post or been
		// saved; clearing penalty hands play back to the normal AI.
		if (shootout == 0) {
			if (ball.flyTime >= 1f || ball.hitPole || pole) {
				joypad.Reset();
				penalty = 0;
			}
		}
		// In a shootout the next kick is set up 2.8 seconds into the shot's flight; each kick
		// counts as one more period and one more shootout step.
		if (shootout != 0 && ball.flyTime > 2.8f) {
			period++;
			shootout++;
			PreparePenalty();
		}
	}

	// ~~~~~ ai for sticks ~~~~~

	void SetDancePosition(Stick stick, float sign) {
		const float w = 33f;
		const float h = 24f;
		int j = (int)stick.role - 2;
		stick.runTo.x = w + j * 6f * 0.6f;
		stick.runTo.z = -h + stick.KI % 4 * 6f * 0.9f;
		stick.runTo.x += UnityEngine.Random.Range(-1f, 1f) * 6f * 0.2f; 
		stick.runTo.z += UnityEngine.Random.Range(-1f, 1f) * 6f * 0.2f; 
		stick.runTo.x *= sign;
	}

	/// <summary>
	/// For each stick the first matching state wins and ends its turn: inactive, intro, a cheerer,
	/// a goal celebration, match end; only then does the special or normal AI run. Team-wide
	/// GoForBall or Defend follows the loop.
	/// </summary>
	void UpdateSticks() {

		// passTarget stays -1 unless a user-controlled stick has the ball outside a penalty.
		passTarget = -1;
		if (HasCtrl(hasBall) && penalty == 0) {
			passTarget = StickOnUserPassline(hasBall);
		}

		// A ball pinned by fixedPos is released along its direction at 20 when play has stopped
		// for a goal or out; fixedPos is cleared every call, so a pin lasts only until the next
		// update.
		if (ball.fixedPos != Vector3.zero) {
			if (out_ != 0 || goal != 0)
				ball.SetAcceleration(ball.dir.x * 20f, 0f, ball.dir.z * 20f);
		}
		ball.fixedPos = Vector3.zero;
		
		for (int i = 0; i < sticks; i++) {
			stick[i].doDribbleKick = false;

			// Inactive sticks are parked in a row near z -36, 2.1 apart in x with a small offset
			// from pos; stick 2 (pos 8) lands at x = -21.84 + 4.2 - 0.96 = -18.6, z = -35.04
			// outside tutorial and space modes.
			if (!stick[i].active) {
				int[] pos = new int[] { 4,1, 8,3, 6,3, 7,2, 9,5, 4,8, 3,7, 1,4, 6,2, 9,5, 2,3, 0,0,0};
				stick[i].pos3d.x = -21.84f + i * 6f * 0.35f - pos[i] * 6f * 0.02f;
				stick[i].pos3d.z = -36f + pos[i] * 6f * 0.02f + (isTutor ? 2.1f : (isSpace ? -2.1f : 0f));
				stick[i].runTo = stick[i].pos3d;
				stick[i].doStand();
				continue;
			}

			if (intro != 0)
				continue;

			// While a penalty result is shown only the cheerer acts, with a 10% chance per call to
			// cheer.
			if (chearer != -1) {
				if (i == chearer && RandomValue() < 0.1f)
					stick[i].doChear(0);
				continue;
			}
			
			if (goal != 0) {
				// Checked only on stick 0's turn, so the crowd clip fires at most once per loop,
				// after which timerSound restarts.
				if (i == 0 && timerSound > 4f) {
					timerSound = 0;
					PlayRecordableAudioClip(audioClipCrowdExcite, Vector3.zero, 1f);
				}

				stick[i].dontRun = false;

				// Scoring outfield sticks get a dance spot in the first 0.1 s; goalChearType 0
				// makes them jump near the spot (3.5% per call within 6), other values play a
				// cheer animation on arrival.
				if ((int)stick[i].team == goal && stick[i].role != Role.Goal) {
					if (timer < 0.1f)
						SetDancePosition(stick[i], Mathf.Sign(ball.x));
					if (goalChearType == 0)
					{
						if (distToRunTo(i) < 6f && RandomValue() < 0.035f)
							stick[i].doChearJump();
					}
					else
					{
						if (distToRunTo(i) < 0.6f)
							stick[i].doChear(UnityEngine.Random.Range(1, 4));
					}
				}
				else {
					// Everyone else walks back to base; outfield sticks aim at half their base z
					// plus 15, so a base z of -20 becomes 5.
					stick[i].dontRun = true;
					stick[i].dontWalk = false;

					if (timer < 0.1f) {
						stick[i].defend = 0f;
						RunToBase(i, false);
						if (stick[i].role != Role.Goal)
							stick[i].runTo.z = stick[i].runTo.z * 0.5f + 15f;	// jump a little
					}
				}
				continue;
			}

			if (end != 0) // in forwards end, don't run anymore
				continue;

			if (isSpecial)
				SpecialAI(i);
			else
			if (out_ == 0)
				GameAI(i);

			// Intercept runs only for sticks not busy with a faint, trip, stand-up, goal jump,
			// pass, kick or throw-in.
			if (!isSpecial && 
			    stick[i].faint == 0 && stick[i].trip == 0 && stick[i].standup == 0 && stick[i].goaljump == 0 &&
			    stick[i].pass == 0 && stick[i].kick == 0 && stick[i].throwin == 0) 
				Intercept(i);
		}

		// With nobody holding the ball the teams chase it; otherwise they defend.
		if (!isSpecial && out_ == 0 && goal == 0 && end == 0 && hasBall == -1)
			GoForBall();
		if (!isSpecial && out_ == 0 && goal == 0 && end == 0 && hasBall != -1)
			Defend();
	}

	/// <summary>
	/// Replaces an inactive stick with the active teammate nearest the ball, skipping the holder
	/// and getBall. It scans outfield indexes 1–10 for team 1 and 12–21 for team 2; -1 and active
	/// sticks come back unchanged, and if no teammate qualifies the inactive index is returned.
	/// </summary>
	int CheckSticksAndRedCards(int who)
	{
		if (who != -1 && !stick[who].active) {
			int start = stick[who].team == Team.Team1 ? 1 : 13 - 1;
			float d1 = 999f;
			for (int i = start; i < start + 10; i++) {
				if (!stick[i].active)
					continue;
				if (i == who || i == hasBall || i == getBall)
					continue;
				float d2 = distToBall(i);
				if (d2 < d1) {
					d1 = d2;
					who = i;
				}
			}
			
		}
		return who;
	}

	/// <summary>
	/// During a foul with a known fouler the referee plays a timed card scene; otherwise he trails
	/// the ball at a distance.
	/// </summary>
	void UpdateReferee() {
		if (end != 0) { // dance position
			referee.runTo.Set(6f, 0f, 6f);
			return;
		}

		// show foul
		if (foul != 0 && foulStick != -1) {
			Stick stick = this.stick[foulStick];

			// Steps of the card scene: whistle between 0.5 and 1, card between 2 and 2.5, reaction
			// between 4 and 4.5, each jumping timer past its window.
			if (timer > 0.5f && timer < 1f) {
				PlayWhistle(Whistle.Intervention);
				timer = 1f;
			}

			// other sticks step back
			foreach (Stick st in this.stick) {
				// Every stick stops, and those within about 12 in x of the fouler move 12 further
				// away on their own side.
				st.runTo = st.pos3d;
				if (st.KI == foulStick)
					continue;
				if (Mathf.Abs(st.runTo.x - stick.pos3d.x) < 11.940001f)
					st.runTo.x += st.runTo.x < stick.pos3d.x ? -12f : 12f;
			}
			stick.runTo = stick.pos3d;

			referee.dontRun = false;
			referee.runTo = stick.pos3d;
			referee.runTo.x += 0.8f * 3f;

			// Until the referee is within 0.6 of the spot 2.4 beside the fouler, timer is held at
			// 1.5, so the card waits for him to arrive.
			if (distToRunTo(referee) > 0.6f) {
				if (timer > 1.5f)
					timer = 1.5f;
			}
			else {
				stick.rot3d = 45f;
				referee.rot3d = 135f;
				if (timer > 2f && timer < 2.5f) {
					// A second card on the same stick is red and adds to that team's teamRedCards.
					this.stick[foulStick].stat_cards++;
					bool red = this.stick[foulStick].stat_cards >= 2;
					referee.doRefShowCard(red);
					if (red)
						teamRedCards[(int)this.stick[foulStick].team]++;
					timer = 2.5f;
					PlayRecordableAudioClip(audioClipCrowdExcite, Vector3.zero, 1f);
				}
				if (timer > 4f && timer < 4.5f) {
					stick.doEmotion(true);
					timer = 4.5f;
					// Random.Range(0, 100) > 25 holds for 74 of 100 values, so the crowd pair
					// plays about three times in four and a random whistle clip otherwise.
					if (UnityEngine.Random.Range(0, 100) > 25) {
						PlayRecordableAudioClip(audioClipCrowdAuuu, Vector3.zero, 1f);
						PlayRecordableAudioClip(audioClipCrowdExcite, Vector3.zero, 1f);
					}
					else {
						int r = UnityEngine.Random.Range(0, audioClipCrowdWhistle.Length);
						PlayRecordableAudioClip(audioClipCrowdWhistle[r], Vector3.zero, 1f);
					}

					if (!hud.panelOverlay.Visible()) {
						// foul == 1 shows team 1, matching PrepareFreekick, where foul 1 gives
						// team 2 the kick.
						TeamDefinition team = foul == 1 ? pp.selectedTeam1 : pp.selectedTeam2;
						if ( this.stick[foulStick].stat_cards == 1 ) {
							hud.panelOverlay.Show(team, "YELLOW CARD", this.stick[foulStick].playerName);
						}
						else {
							hud.panelOverlay.Show(team, "RED CARD", this.stick[foulStick].playerName);
						}
					}
				}
			}
		}
		else {
			Vector3 where = Vector3.zero;

			// At a penalty the referee stands at x ±45 on the ball's side, z 12.
			if (penalty != 0) { // penalty
				where.x = ball.x < 0 ? -45f : 45f;
				where.z = 12f;
			} else {
			// Before an offline kickoff with no free kick pending he stays where he is.
			if (!isGameRunningCached && freekick == 0 && !isOnline) { // kickoff
				where = referee.pos3d; // stay in place
			} else {
				// Near the middle he follows the ball's x; further out he keeps 6 nearer the
				// centre, clamped to ±33, so ball x 40 gives 33.
				if (Mathf.Abs(ball.x) < 12f)
					where.x = ball.x;
				else {
					where.x = Mathf.Clamp(ball.x > 0 ? ball.x - 6f : ball.x + 6f, -33f, 33f);
				}

				// While the last holder's base is at negative x he does not move further negative,
				// and the same for positive x.
				if (hadBall != -1) {
					if (stick[hadBall].basePos.x < 0f && where.x < referee.pos3d.x) where.x = referee.pos3d.x;
					if (stick[hadBall].basePos.x > 0f && where.x > referee.pos3d.x) where.x = referee.pos3d.x;
				}

				where.z = ball.z > 15f ? ball.z - 12f : ball.z + 12f;
				}
			}

			float dist = distance(referee.pos3d.x, referee.pos3d.z, where.x, where.z);

			// He only gets a new target when more than 6 away, and dontRun is set inside that
			// range.
			if (dist > 6f)
				referee.runTo = where;

			referee.dontRun = dist < 6f;
		}
	}

	/// <summary>
	/// Advances the match clock and decides period ends, extra time, shootout results and
	/// background crowd cheers.
	/// </summary>
	void UpdateTime() {
		timeBeforeAllowAudioCheer -= Time.deltaTime;
		// Possession adds one per call for the last holder's team; online both teams are given
		// team 1's count.
		if (hadBall != -1 && start > 0 && end == 0)
			pp.matchResults.ballPossession[(int)stick[hadBall].team]++;
		if (isOnline)
			pp.matchResults.ballPossession[(int)Team.Team2] = pp.matchResults.ballPossession[(int)Team.Team1];

		// freeze time if...
		if (start == 0 || end != 0 || shootout != 0 || IsPause() || ((isTutor && !isTutorFirstTime) || isOnline)) {
			// nothing
			time = time;
		} else if (isGameRunning) { // play normal
			// The clock advances by timeStep while the game runs and by 1 otherwise, both scaled
			// by deltaTimeFactor; it is frozen before start, after end, in shootouts, in pause,
			// online, and in the tutorial except on its first run.
			time += timeStep * deltaTimeFactor;
		} else {
			time += 1f * deltaTimeFactor;
		}

		// period start
		if (period == 1 && end == 0 && time >= (45f + timeAdd) * 3600f && hasBall != -1) {
			// When the first half reaches 45 plus timeAdd with the ball held, the first crossing
			// draws stoppage time (int)(1 + 0..3.99), 1 to 4, and the next crossing ends the half,
			// with time set to the limit: timeAdd 3 moves the limit from 162000 to 172800. The
			// tutorial goes straight to period 2.
			if (isTutor) {
				period = 2; timeAdd = 1; overtime = false;
			} 
			else {
				if (timeAdd == 0) timeAdd = (int)(period + RandomRange(0f, 3.99f));
				else {
					end = 1; 
					timer = 0f;
					kickoff = goalkick = corner = freekick = throwin = foul = penalty = 0;
					time = (45f + timeAdd) * 3600f;
					PlayWhistle(Whistle.GameEnd);
				}
			}
		}

		// Periods 2 to 4 end the same way against timeTable[period]: period 2 draws 2 to 5 extra,
		// later periods 1 to 2. The tutorial reaches period 2 with timeAdd 1, so it ends on the
		// next call.
		if (period >= 2 && period <= 4 && end == 0 && time >= (timeTable[period] + timeAdd) * 3600f && hasBall != -1
			|| (isTutor && period == 2 && end == 0)) {
			if (timeAdd == 0) {
				if (period == 2) {
					timeAdd = (int)(period + RandomRange(0f, 3.99f));
				} else {
					timeAdd = (int)(1f + RandomRange(0f, 1.99f));
				}
			}
			else {
				end = 1; 
				timer = 0f;
				timerSound = 0f;
				kickoff = goalkick = corner = freekick = throwin = foul = penalty = 0;
				if (!isTutor) time = (timeTable[period] + timeAdd) * 3600f;
				// The match ends (endMatch = 1) unless extra time is on and the score is level
				// after period 2 or 4; the end of period 3 in extra time also closes only the
				// period.
				if (!overtime || (period == 2 && pp.matchResults.score[(int)Team.Team1] != pp.matchResults.score[(int)Team.Team2])
				    || (period == 4 && pp.matchResults.score[(int)Team.Team1] != pp.matchResults.score[(int)Team.Team2])
				    ) {
						PlayWhistle(Whistle.GameEnd);
					endMatch = 1;
				}
				else {
					PlayWhistle(Whistle.GameEnd);
				}
			}
		}

		// penalti shootout
		if (period >= 5) {
			// score - !!! block
			if (goal != 0 || out_ != 0) {
				// p marks a shootout already decided within the first five kicks per team.
				bool p = false;
				if (shootout >= 6 && shootout <= 9) {
					// remain1 and remain2 are the kicks left to team 1 and team 2; after kick 7
					// they are 5 - 4 = 1 and 5 - 3 = 2. A lead larger than the trailing team's
					// remaining kicks decides it.
					int remain1 = 5 - (shootout + 1) / 2;
					int remain2 = 5 - (shootout + 0) / 2;
					if ( pp.matchResults.score[(int)Team.Team1] > pp.matchResults.score[(int)Team.Team2] + remain2
					    || pp.matchResults.score[(int)Team.Team2] > pp.matchResults.score[(int)Team.Team1] + remain1
					) p = true;

				}
				// From kick 10 on, each completed pair with unequal scores ends the shootout as
				// sudden death.
				if ((shootout >= 10 && shootout %2 == 0) || p) {
					if (pp.matchResults.score[(int)Team.Team1] != pp.matchResults.score[(int)Team.Team2]) {
						PlayRecordableAudioClip(audioClipWhistleEnd, Vector3.zero, 1f);
						shootout = 0;
						end = 1;
						penalty = 0;
						penaltyStep = 0;
						timer = 0f;
						timerSound = 0f;
						endMatch = 1;
						
						// The shootout winner is recorded as one goal above the pre-shootout
						// score: 2–2 won by team 2 on penalties becomes 2–3.
						if (pp.matchResults.score[(int)Team.Team1] > pp.matchResults.score[(int)Team.Team2])
							won = Team.Team1;
						else
							won = Team.Team2;
						
						// we translate to normal game hack
						pp.matchResults.score[(int)Team.Team1] = scoreWithoutShootout1 + (won == Team.Team1 ? 1 : 0);
						pp.matchResults.score[(int)Team.Team2] = scoreWithoutShootout2 + (won == Team.Team2 ? 1 : 0);
					}
				}
				
				ball.hitPole = false;
			}
		}

		// play random crowd cheers
		if (end == 0) {
			// Each window fires once, because timerSound++ moves it past the window's end;
			// timerSound resets after 30, so the cycle repeats.
			if (timerSound > 5f && timerSound < 6f){
				timerSound++;
				PlayRandomCrowdCheer();
			} else if (timerSound > 20f && timerSound < 21f) {
				timerSound++;
				PlayRandomCrowdCheer();
			} else if (timerSound > 30f) {
				timerSound = 0f;
			}
		}
	}

	/// <summary>
	/// Weighted pick: r falls in [0, atmospheresMaxRandom) and the first atmosphere whose running
	/// priority total reaches r plays, so with priorities 3 and 5, r of 0–3 picks the first and 4–7
	/// the second. If r exceeds the total nothing plays. The clip length becomes the cooldown, so
	/// cheers don't overlap unless forced.
	/// </summary>
	void PlayRandomCrowdCheer(bool force = false) {
		if (force || timeBeforeAllowAudioCheer <= 0) {
			int r = UnityEngine.Random.Range(0, atmospheresMaxRandom);
			int t = 0;
			for (int i = 0; i < stadiumAtmospheres.Length; i++) {
				StadiumAtmosphere atmosphere = stadiumAtmospheres[i];
				t += atmosphere.priority;
				if (r <= t) {
					PlayRecordableAudioClip(atmosphere.clip, Vector3.zero, 1f);
					timeBeforeAllowAudioCheer = atmosphere.clip.length;
					break;
				}
			}
		}
	}

	/// <summary>
	/// endMatch steps 1→2→3→4: result and season update; after one second disconnect and ad; stats
	/// after 6 seconds or a start press after 2. end counts calls since the period ended and paces
	/// staggered exits.
	/// </summary>
	void EndPeriodAndGame() {
		// stats
		if (endMatch == 1) {
			endMatch++;

			if (pp.matchResults.score[(int)Team.Team1] > pp.matchResults.score[(int)Team.Team2])
				won = Team.Team1;
			else if (pp.matchResults.score[(int)Team.Team2] > pp.matchResults.score[(int)Team.Team1])
				won = Team.Team2;
			else
				won = Team.NotSet;

			// Goal audio plays only when there is a winner; a draw leaves won as NotSet.
			if (won != Team.NotSet) {
				audioSourceGoal.PlayDelayed(0.5f);
			}

			// for season
			if (isSeason) {
				// Season mode records the result and saves the division at once.
				GameEngineSingleton<SeasonManager>.Instance.simuRound(pp.selectedDivisionDefinition, pp.selectedTeam1, pp.selectedTeam2, won, pp.matchResults.score[(int)Team.Team1], pp.matchResults.score[(int)Team.Team2]);
				// save seasons unsaved stuff - at least save winning team
				GameEngineSingleton<SeasonManager>.Instance.SaveDivision(pp.selectedDivisionDefinition);
			}

			hud.ShowPauseButton(false);
		}

		// shutdown - disconnect + ads
		if (endMatch == 2 && timer > 1f) {
			endMatch++;

			GameEngineSingleton<NetworkManager>.Instance.Disconnect();

			if (showVideoEndgame) {
				GameEngineSingleton<GameEngineAds>.Instance.ShowInterstitial(videoTagEndgame);
			}
		}

		// end
		if (endMatch == 3) {
			if (timer > 6f || (joypad.ButtonPushStart(0, true) && timer > 2f)) {
				joypad.Reset();
				endMatch++;
				hud.ShowStatsAfterGame();
			}
		}

		if (end != 0) {
			end++;

			if (timerSound > 3f) {
				timerSound = 0f;
				PlayRecordableAudioClip(audioClipCrowdExcite, Vector3.zero, 1f);
			}
		}

		if (!isOnline) {
			// flitzer
			if (period == 1 && end != 0) {
				// When end first reaches 2 after the first half with team 1 at least three goals
				// ahead, the flitzer appears at one side and runs across.
				if (end == 2) {
					if (pp.matchResults.score[(int)Team.Team1] - pp.matchResults.score[(int)Team.Team2] >= 3) {
						flitzer.pos3d = new Vector3(-36f, 0f, -43.8f);
						flitzer.runTo = new Vector3(HALFZ, 0f, 6f);
						flitzer.gameObject.SetActive(true);
						PlayRecordableAudioClip(audioClipCrowdGoal, Vector3.zero, 1f);
					}
				}
				else {
					if (flitzer.gameObject.activeSelf) {
						// On reaching its target the flitzer turns back with mirrored x and a new
						// random z; after 4 seconds the referee chases it.
						if (distToRunTo(flitzer) < 0.6f) {
							flitzer.runTo.x *= -1;
							flitzer.runTo.z = UnityEngine.Random.Range(-18f, 6f);
							PlayRecordableAudioClip(audioClipCrowdGoal, Vector3.zero, 1f);
						}
						if (timer > 4f) {
							referee.dontRun = false;
							referee.runTo = flitzer.pos3d;
						}
					}
				}
			}

			// next period
			if (period >= 1 && end != 0 && endMatch == 0) {
				// Offline and only while the match isn't over, the next period waits for a start
				// press after 1 second (6 while the flitzer runs), or 10 seconds in demo mode.
				if ( (pp.demo && timer > 10f) || (timer > (flitzer.gameObject.activeSelf ? 6f : 1f) && joypad.ButtonPushStart(0, true))) {
					joypad.Reset();
					flitzer.gameObject.SetActive(false);
					// A halftime ad shows after period 1, or after period 2 when extra time
					// follows, never in online mode.
					if (period == 1 || ( overtime && period == 2)) {
						if (showVideoHalftime && GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition.gameMode != GameMode.Online) {
							GameEngineSingleton<GameEngineAds>.Instance.ShowInterstitial(videoTagHalftime);
						}
					}
					PreparePeriod();
					// From period 5 on, a shootout replaces the kickoff, and the regular scores
					// are saved for the final translation in UpdateTime.
					if (period <= 4) {
						PrepareKickoff();
					}
					else {
						PreparePenalty();
						hud.ShowPenaltyScore(true);
						shootout = 1;
						scoreWithoutShootout1 = pp.matchResults.score[(int)Team.Team1];
						scoreWithoutShootout2 = pp.matchResults.score[(int)Team.Team2];
					}
					end = 0;
					start = 0;
				}
			}
		}

		// dance loopy
		if (end != 0) {
			getBall = -1;
			hasBall = -1;
			hadBall = -1;
			for (int i = 0; i < sticks; i++) {
				if (!stick[i].active)
					continue;
				stick[i].defend = 0f;
				// Losers, or everyone at halftime, walk off in turn: stick i leaves once end
				// exceeds 15 + 10 × role + 10 × i, so higher indexes wait longer.
				if (period == 1 || stick[i].team != won) {
					stick[i].dontRun = true;
					stick[i].dontWalk = false;
					// don't run at the same time
					if (end > 15 + (int)stick[i].role * 10 + i * 10) {
						if (!isSpace) {
							if (Mathf.Abs (stick[i].pos3d.x) < 6f)
								stick[i].runTo.Set (0f, 0f, -60f - i * 6f * 0.25f);
							else
								stick[i].runTo.Set (0f, 0f, -33f - i * 6f * 0.25f);
						} else {
							stick[i].runTo.Set (-10.92f + i * 6f * 0.18f, 0f, -14.039999f);
						}
					}
				}
				else
				if (period >= 2 && won != Team.NotSet) {
					stick[i].dontRun = false;
					// Winners get a new dance spot whenever life passes 1, and cheer at 3.5% per
					// call.
					if (stick[i].team == won) {
						if (stick[i].life > 1f) { // dance area
							stick[i].life = 0f;
							stick[i].runTo.Set (Mathf.Sin(stick[i].KI) * 6f * 0.75f, 0f, -6f + Mathf.Sin (stick[i].KI * 1.2f) * 6f * 0.75f);
						}

						// show team winning
						if (RandomValue() < 0.035f)
							stick[i].doChear(0);
					}
				}
			}
		}
	}

	/// <summary>
	/// pos holds (x, z) pairs per slot for team 1; x is negated by side and team 2 mirrors both
	/// axes. In period 1 (side -1), stick 2 at (-36, -6) aims for x -36, z 6 and stick 13 for x 36,
	/// z -6.
	/// </summary>
	void PreparePeriod() {
		if (period != 0) intro = 0;

		// team 1 behind half line
		float[] pos = new float[] { 0f, 0f, -33f, -19.2f, -36f, -6f, -36f, 6f, -33f, 19.2f, -21f, -16.8f, -18f, 0f, -21f, 16.8f, -6f, -15f, -6f, 0f, -6f, 15f };
		pos[0] = -6f * (isSpace ? 8.7f : 8.8f); // goalie
		Role[] role = new Role[] { Role.Goal, 
			Role.Def, Role.Def, Role.Def, Role.Def,
			Role.Mid, Role.Mid, Role.Mid,
			Role.Off, Role.Off, Role.Off };

		// timeTable is read before period increments, so time becomes the start of the period
		// being entered; from period 5 time is left alone.
		if (period <= 4) time = timeTable[period] * 3600f;
		period++;
		// side is -1 on odd periods and 1 on even ones, switching ends each period.
		side = period % 2 == 1 ? -1 : 1;
		joypad.Reset();
		timeAdd = 0;

		for (int i = 0; i < 11; i++) {
			// Sticks start lined up off to the side, or near the centre for the first space
			// period, then run to runTo.
			stick[i].pos3d.Set(14.219999f, 0f, -33f - i * 6f * 0.20f);
			stick[i + 11].pos3d.Set(-14.219999f, 0f, -36 - i * 6f * 0.20f);
			if (isSpace && period == 1) {
				stick[i].pos3d.Set(-2.16f - i * 6f * 0.09f, 0f, i * 6f * 0.2f);
				stick[i + 11].pos3d.Set( 2.16f + i * 6f * 0.09f, 0f, -i * 6f * 0.2f);
			}
			float r = 2.4f;
			// Goalkeepers get no random offset.
			if (i == 0 || i == 11) r = 0f;

			// Roles are given only in the first period and kept afterwards.
			if (period == 1) {
				stick[i].role = role[i];
				stick[i + 11].role = role[i];
			}

			float s = side == -1 ? -1 : 1;
			float s2 = -s;

			stick[i].runTo.Set     (-pos[i*2+0] * side +              RandomRange(-1f,1f) * r,  0f, ( pos[i*2+1] +             RandomRange(-1f,1f) * r) * s);
			stick[i+11].runTo.Set  ( pos[i*2+0] * side +              RandomRange(-1f,1f) * r,  0f, ( pos[i*2+1] +             RandomRange(-1f,1f) * r) * s2);

			stick[i].basePos.Set   (-pos[i*2+0] * side, 0f, pos[i*2+1] * s);
			stick[i+11].basePos.Set( pos[i*2+0] * side, 0f, pos[i*2+1] * s2);

			// Online, team 2's base z takes the same sign as team 1's.
			if (isOnline) {
				stick[i+11].basePos.z *= -1;
			}
		}
	}

	/// <summary>
	/// Every stick stands and returns to base, the kicking team puts index 9 on the ball with index
	/// 8 beside it, the other team's 20 and 19 stand off, and all set-piece state is cleared.
	/// </summary>
	void PrepareKickoff() {
		audioSourceDance.Stop();
		
		timeSincePrepareKickoff = 0f;

		// A queued achievement unlocks once at the next kickoff, then the queue is emptied.
		if (!string.IsNullOrEmpty(unlockAchievementAtNextKickoff)) {
			GameEngineSingleton<GameEngineGameCenter>.Instance.UnlockAchievement(unlockAchievementAtNextKickoff);
			unlockAchievementAtNextKickoff = string.Empty;
		}

		for (int i = 0; i < sticks; i++) {
			// goalie didn't reset bug fix if during run to goalie has the ball
			stick[i].doStand();
			// back to position
			stick[i].dontRun = false;
			stick[i].defend = 0f;
			RunToBase(i, true);
			// After a goal the sticks are placed on their spots instead of walking there.
			if (goal != 0) { // snap goal hack
				stick[i].pos3d.Set(stick[i].runTo.x, 0f, stick[i].runTo.z);
			}
		}

		float step = side * -1;

		// Team 1 kicks off when there was no goal and side is -1, after a team 2 goal, or always
		// in the tutorial; otherwise team 2 does.
		if (goal == 0 && side == -1 || goal == 2 || isTutor) { // kickoff team1
			// CheckSticksAndRedCards swaps in the nearest active teammate if a chosen index is
			// inactive.
			int p1 = CheckSticksAndRedCards(10 -1);
			int p2 = CheckSticksAndRedCards(9 -1);
			stick[p1].runTo.Set(0.6f * step, 0f, 1.2f);
			stick[p2].runTo.Set(-10.799999f * step, 0f, (stick[9-1].basePos.z < 0 ? -6f : 6f));
			
			int p3 = CheckSticksAndRedCards(21 - 1);
			int p4 = CheckSticksAndRedCards(20 - 1);
			stick[p3].runTo.Set(15f * step, 0f, 0f);
			if (isSpace) {
				stick[p3].runTo.Set(21f * step, 0f, 3f);
				stick[p4].runTo.Set(22.2f * step, 0f, -4.2f);
			}
			
			hasBall = p1;
			hadBall = hasBall;
			getBall = -1;
			kickoff = 1;
			SetCtrl(hasBall);
		}

		else if (goal == 0 && side == 1 || goal == 1) { // kickoff team2
			int p1 = CheckSticksAndRedCards(21-1);
			int p2 = CheckSticksAndRedCards(20-1);
			stick[p1].runTo.Set(-0.6f * step, 0f, 1.2f);
			stick[p2].runTo.Set(10.799999f * step, 0f, (stick[20-1].basePos.z < 0 ? -6f : 6f));
			
			int p3 = CheckSticksAndRedCards(10 - 1);
			int p4 = CheckSticksAndRedCards(9 - 1);
			stick[p3].runTo.Set(-15f * step, 0f, 0f);
			if (isSpace) {
				stick[p3].runTo.Set(-21f * step, 0f, 3f);
				stick[p4].runTo.Set(-22.2f * step, 0f, -4.2f);
			}
			
			hasBall = p1;
			hadBall = hasBall;
			getBall = -1;
			kickoff = 2;
			SetCtrl(hasBall);
		}

		// Control slots are cleared to five -1 entries and then filled from each team's preferred
		// outfield indexes.
		hasCtrl = new int[]{ -1, -1, -1, -1, -1 };
		SetCtrls(new int[] { 9,8,10,7 } );
		SetCtrls(new int[] { 20,21,19,18 } );
		
		ball.Reset(0f, 0f, 0f);
		goal = 0;
		out_ = 0;
		goalkick = corner = freekick = throwin = foul = 0;
		penalty = penaltyStep = 0;
		replay = 0;
		timer = 0f;

		if (pp.isDebugBuild) {
			FPSDisplay fps = FindObjectOfType<FPSDisplay>();
			if (fps) fps.ResetAvgFPSCounter();
		}

		// Random.Range(0, 4) yields 0 to 3, the celebration style read in UpdateSticks.
		goalChearType = Mathf.Clamp(UnityEngine.Random.Range(0, 4), 0, 3);

		referee.pos3d = referee.runTo = new Vector3(1.2f, 0f, 15f);
		ResetGoals();

		hud.panelEasyGameHint.Show();
		if (hud.panelOverlay.Visible()) {
			hud.panelOverlay.Close();
		}
	}

	private void ResetGoals() {
		// goalies
		goals[0].Reset();
		goals[1].Reset();
	}
	
	/// <summary>
	/// out_ 1 gives the goal kick to stick 0, out_ 2 to stick 11; the ball sits at x ±48 with z
	/// ±7.2 on the side where it went out, and goalkick keeps the out code.
	/// </summary>
	void PrepareGoalkick() {
		for (int i = 0; i < sticks; i++) {
			// back to position
			stick[i].dontRun = false;
			stick[i].defend = 0f;
			RunToBase(i);
		}
		
		float step = side * -1;
		float sideZ = (outPos.z > 0 ? 6f : -6f) * 1.2f;
		
		if (out_ == 1) {
			ball.Reset(-48f * step, 0f, sideZ);
			stick[0].runTo.Set(-53.399998f * step, 0f, sideZ * 0.9f);
			hasBall = 0;
			hadBall = hasBall;
			SetCtrl(hasBall);
		}
		else if (out_ == 2) {
			ball.Reset(48f * step, 0f, sideZ);
			stick[11].runTo.Set(53.399998f * step, 0f, sideZ * 0.9f);
			hasBall = 11;
			hadBall = hasBall;
			SetCtrl(hasBall);
		}
		
		goalkick = out_;
		goal = 0;
		out_ = 0;
		timer = 0f;
		chearer = -1;
		ResetGoals();
	}

	/// <summary>
	/// step flips for out_ 11, so one formula serves both ends. The corner team's outfield sticks
	/// move 48–57 toward goal by role, the other team's 12–18, and all pull in z by a quarter.
	/// </summary>
	void PrepareCorner() {
		float step = side * -1;
		if (out_ == 11) step = -step;
		for (int i = 0; i < sticks; i++) {
			// back to position
			stick[i].dontRun = false;
			stick[i].defend = 0f;
			if (stick[i].role == Role.Goal) {
				RunToBase(i);
			}
			else {
				float j = 0f;
				if (((stick[i].team == Team.Team1) && out_ == 10) || ((stick[i].team == Team.Team2) && out_ == 11)) {
					if (stick[i].role == Role.Def) j = 51f * step;
					if (stick[i].role == Role.Mid) j = 57f * step;
					if (stick[i].role == Role.Off) j = 48f * step;
				}
				if (((stick[i].team == Team.Team1) && out_ == 11) || ((stick[i].team == Team.Team2) && out_ == 10)) {
					if (stick[i].role == Role.Def) j = 12f * step;
					if (stick[i].role == Role.Mid) j = 18f * step;
					if (stick[i].role == Role.Off) j = 18f * step;
				}
				float r = 2.4f;
				float x = stick[i].basePos.x + RandomRange(-1f,1f) * r + j;
				float z = stick[i].basePos.z * 0.75f + RandomRange(-1f,1f) * r;
				stick[i].runTo.Set(x, 0f, z);
			}
		}
		// Taker is 8 or 10 by z side, swapped when outPos.x is negative, 9 or 8 in space mode,
		// plus 11 for team 2; the helper is three lower. For out_ 10 with outPos at positive x and
		// z, j1 = 8 and j2 = 5.
		float sideZ = (outPos.z > 0 ? 6f : -6f) * 4.9f;
		int j1 = sideZ > 0 ? 8 : 10;
		if (outPos.x < 0) j1 = sideZ > 0 ? 10 : 8;
		if (isSpace) j1 = sideZ > 0 ? 9 : 8;
		if (out_ == 11) j1 += 11;
		int j2 = j1 - 3;

		j1 = CheckSticksAndRedCards(j1);
		j2 = CheckSticksAndRedCards(j2);
		stick[j2].runTo.x *= 1.2f;
		stick[j2].runTo.z *= 1.5f;

		step = side * -1;
		if (out_ == 10) {
			// The ball goes to x ±53.4 and z ±29.4, and control also goes to a stick of the other
			// team (13 or 14, or 2 or 3).
			ball.Reset(53.399998f * step, 0f, sideZ );
			stick[j1].runTo.Set(54.600002f * step, 0f, sideZ * 1.1f);
			hasBall = j1;
			hadBall = hasBall;
			SetCtrl(hasBall);
			SetCtrl(sideZ < 0 ? 13 : 14);
		}
		else if (out_ == 11) {
			ball.Reset(-53.399998f * step, 0f, sideZ );
			stick[j1].runTo.Set(-54.600002f * step, 0f, sideZ * 1.1f);
			hasBall = j1;
			hadBall = hasBall;
			SetCtrl(hasBall);
			SetCtrl(sideZ < 0 ? 2 : 3);
		}

		corner = out_;
		goal = 0;
		out_ = 0;
		timer = 0f;
		chearer = -1;
		ResetGoals();
	}

	void PrepareFreekick() {
		// foul 1 gives freekick 2, anything else gives 1, and step flips for team 2 so the shifts
		// point the same way relative to each team. A foul called while the ball is out is taken
		// from the nearest spot inside the pitch.
		foulPos.x = Mathf.Clamp(foulPos.x, -HALFX, HALFX);
		foulPos.z = Mathf.Clamp(foulPos.z, -HALFZ, HALFZ);
		freekick = foul == 1 ? 2 : 1;
		float step = side * -1;
		if (freekick == 2) step = -step;
		for (int i = 0; i < sticks; i++) {
			// back to position
			stick[i].dontRun = false;
			stick[i].defend = 0f;
			RunToBase(i);
			if (stick[i].role == Role.Goal) continue;

			float way = 0f;
			if ((int)stick[i].team == freekick)
				way = GameEngineMath.ScaleValueWithSourceClamped(foulPos.x * step, -HALFX, HALFX, -12f, 51f);
			else
				way = GameEngineMath.ScaleValueWithSourceClamped(foulPos.x * step, -HALFX, HALFX, -((int)(stick[i].role) - 1f) * 6f, ((int)(stick[i].role) - 1f) * 6f * 2f);

			// Each outfield stick shifts in x by an amount scaled from the foul's x, then steps 3
			// at a time until at least 6 (kicking team) or 9 (opponents) from the foul spot.
			way *= step;
			stick[i].runTo.x += way;

			float dist = ((int)stick[i].team == freekick ? 1.0f : 1.5f) * 6f;
			while (distance(stick[i].runTo.x, stick[i].runTo.z, foulPos.x, foulPos.z) < dist) {
				stick[i].runTo.x += 3f * step;
			}
		}
		
		ball.Reset(foulPos.x, 0f, foulPos.z);
		int s = 0;
		// The taker is the active stick nearest the ball among outfield indexes 1–7 or 12–18,
		// placed 3 behind the ball.
		int start = freekick == 1 ? 1 : 13 - 1;
		float d1 = 999f;
		for (int i = start; i < start + 7; i++) {
			if (!stick[i].active)
				continue;
			float d2 = distToBall(i);
			if (d2 < d1) {
				d1 = d2;
				s = i;
			}
		}

		stick[s].runTo.Set(foulPos.x - 3f * step, 0f, foulPos.z);
		hasBall = s;
		hadBall = hasBall;
		SetCtrl(hasBall);
		
		// offence one step behind
		int p = s + 1;
		if (s == 10 || s == 21) // left max wining
			p = s - 1;

		p = CheckSticksAndRedCards(p);
		// The supporter, swapped if inactive, stands 0.6 ahead and 6 nearer z = 0.
		stick[p].runTo.Set(foulPos.x + 0.6f * step, 0f, foulPos.z < 0 ? foulPos.z + 6f : foulPos.z - 6f);

		foul = 0;
		goal = 0;
		out_ = 0;
		timer = 0f;
		chearer = -1;
		// The whistle plays at 0.3 volume online.
		PlayWhistle(Whistle.KickOff, Vector3.zero, isOnline ? 0.3f : 1f);

		if (hud.panelOverlay.Visible()) {
			hud.panelOverlay.Close();
		}

		ResetGoals();
	}
}
