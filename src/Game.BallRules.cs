/*
 * Runs the per-frame ball rules of a match: who chases, receives, catches, deflects, tackles or
 * slides, which defender presses, who sprints, and the kick-off line-up. All methods share the
 * Game state: hasBall (holder), hadBall (last holder), getBall (the stick sent to receive a loose
 * ball), lastPass, lastShot, lastTouch, timeBall and evalRun, where -1 means nobody. Decisions
 * read ball.preview, the predicted flight path, sampled every fifth frame up to index 55. Sticks
 * 0–10 form one team and 11–21 the other, and the first index of each block is treated as the
 * goal-side stick. Possession changes always clear getBall before setting hasBall and hadBall,
 * then pass control on with SetCtrl.
 */
using UnityEngine;

public partial class Game : MonoBehaviour {

	/// <summary>
	/// Chooses a point on the predicted path for the stick in getBall and resolves its catch,
	/// deflection, trap or header. Catch checks read the stick in who. Does nothing while out_ is
	/// non-zero.
	/// </summary>
	private void RunReceive(int who) {

		int side = -this.side;

		if (stick[who].team == Team.Team2) {
			side = -side;
		}

		int team = (int)stick[who].team;

		float posX = stick[who].pos3d.x * side;
		float posZ = stick[who].pos3d.z;

		if (out_ == 0) {

			float minDist = 999.0f;
			int runTo = -1;

			// Scores 12 samples (indices 0, 5 … 55) by flat distance from the receiver, plus 6
			// when the sample is above 3, so low samples win over high ones.
			for (int i=0; i<60; i+=5) {
				float dist = distance (stick[getBall].pos3d.x, stick[getBall].pos3d.z, ball.preview [i].x, ball.preview [i].z);

				// if ball is flying penalty for different Y pos
				if (ball.preview [i].y > 3.0f) {
					dist += 6.0f;
				}

				if (stick[getBall].role == Role.Goal) { // runTo for goal

					if (Mathf.Abs(ball.preview [i].x) > HALFX || dist < 1.5f) {
						runTo = i-1;
						break;
					}

				} else { // runTo for field stick

					// runTo for field stick
					float distX = Mathf.Abs(stick[getBall].pos3d.x - ball.preview [i].x);
					float distZ = Mathf.Abs(stick[getBall].pos3d.z - ball.preview [i].z);

					// Z offset weighs ten times, so the receiver prefers samples on its own lane.
					// Example: 2 away in x and 1 in z scores about 2.24 + 10 = 12.24.
					dist += distZ * 10.0f;

					// Samples behind the stick, lying more along x than z, cost 6 more when the
					// ball is faster than 15, so the stick does not turn back for a hard ball.
					if (ball.preview [i].x * side < stick [getBall].pos3d.x * side && distX > distZ && ball.speed > 15.0f) {
						dist += 6.0f;
					}
				
					if (dist < minDist) {
						minDist = dist;
						runTo = i;
					}

				}

			}

			if (stick [getBall].role == Role.Goal) {


				// goalieDelay drains every frame. The keeper only moves once it reaches zero, a
				// target exists and he is not already diving.
				goalieDelay -= Game.deltaTime;

				if (goalieDelay <= 0.0f && runTo >= 0 && stick [getBall].goaljump == 0) {
					stick [getBall].runTo.Set (ball.preview [runTo].x, 0, ball.preview [runTo].z);
					stick [getBall].dontWalk = true;
					const float kSideMargin = 1.2f;
					// Keeps the target 1.2 inside the side lines and within ±6 of the goal centre
					// in z.
					stick [getBall].runTo.x = Mathf.Clamp (stick [getBall].runTo.x, -HALFX + kSideMargin, HALFX - kSideMargin);
					stick [getBall].runTo.z = Mathf.Clamp (stick [getBall].runTo.z, -6.0f, 6.0f);

					// A target within the first 20 preview frames is close enough to dive for.
					if (runTo < 20) {

						// Chance to aim at the predicted height is 0.5 + 0.2·difficulty +
						// 0.3·goaltending; otherwise the current ball height is used. Example:
						// preview y 2.0 × 1.1 gives a 2.2 jump, and every jump is capped at 2.7.
						bool previewJump = RandomValue () < 0.5f + calculatedDifficultyLevel * 0.2f + stick [who].goaltendingAttribute * 0.3f;

						stick [getBall].doGoalJump (Mathf.Min (2.6999998f, (previewJump ? ball.preview [runTo].y : ball.y) * RandomRange (0.8f, 1.2f)));
					}
				}


				if (distToBall (getBall) < 1.2f && ball.y < 4.32f) { 

					bool hasHandClearance = true;

					// During a dive older than 0.1, the ball must be within 0.72 in height of
					// either hand, or nothing can be caught or deflected.
					if (stick [who].goaljump != 0 && stick [who].timer > 0.1f) {
						hasHandClearance =
							Mathf.Abs (ball.y - stick [who].animatedCharacter.transformLeftHand.position.y) < 0.71999997f ||
							Mathf.Abs (ball.y - stick [who].animatedCharacter.transformRightHand.position.y) < 0.71999997f;
					}

					bool caught = false;

					// Catching needs a ball slower than 35, or a goaltending·0.5 chance, plus a
					// height under 3.6 and clear hands. A catch stops the ball and gives
					// possession to who.
					if (ball.speed < 35.0f || RandomValue () < stick [who].goaltendingAttribute * 0.5f) {
						if (ball.y < 3.6f && hasHandClearance) { // catch

							ball.accX = 0;
							ball.accY = 0;
							ball.accZ = 0;

							getBall = -1;

							lastPass = -1;
							lastShot = -1;
							hasBall = who;
							hadBall = who;

							SetCtrl (hasBall, true);

							caught = true;
						}
					}

					if (!caught && hasHandClearance) { // fail to catch, deflect
						
						float rndStart = RandomRange (-0.2f, 0.2f);
						float rndAmp = RandomRange (-0.3f, 0.3f);

						// The deflection branch; a clearing save happens with chance
						// goaltending·0.85, which is 85% at attribute 1.0.
						bool willClear = RandomValue () < stick[who].goaltendingAttribute * 0.85f;

						if (willClear) {
							// Clears: 75% send the ball back at about -0.25 ± 0.2 of its x speed.
							// Half of these push z out toward the ball's own side and lift it, the
							// other half drive it down. The other 25% tip it up with y set to
							// 17–19 and x and z cut to a fifth.
							if (RandomValue () < 0.75f) {
								if (RandomValue () < 0.5f) {
									ball.accX *= -0.25f + rndStart;
									ball.accZ = Mathf.Abs (ball.accX * 0.5f) * Mathf.Sign (ball.z) + RandomRange (-2.0f, 2.0f);
									ball.accY *= 1.2f + RandomRange (-0.2f, 0.2f);
								} else {
									ball.accX *= -0.25f + rndStart;
									ball.accZ = Mathf.Abs (ball.accX) * RandomRange (-1, 1);
									ball.accY = -Mathf.Abs (ball.accX) + RandomRange (-2.0f, 2.0f);
								}
							} else {
								ball.accX *= 0.2f;
								ball.accZ *= 0.2f;
								ball.accY = 17.0f + RandomRange (0, 2.0f);
							}
						} else {
							
							// Failed clears: with chance goaltending·0.8 the ball is steered
							// toward the posts while keeping a reduced forward x. Otherwise it is
							// only damped, either lifted or pushed down.
							bool willClearOnPosts = RandomValue () < stick[who].goaltendingAttribute * 0.8f;

							if (willClearOnPosts) {
								ball.accZ = Mathf.Abs (ball.accX * 0.5f) * Mathf.Sign (ball.z) + RandomRange (-2.0f, 2.0f);
								ball.accX *= 0.2f + rndStart;
							} else {
								bool isBottomMoved = RandomValue () < 0.5f;
								if (isBottomMoved) {
									ball.accX *= 0.25f + rndStart;
									ball.accZ *= 0.25f + rndStart;
									ball.accY *= 1.2f + RandomRange (-0.2f, 0.2f);
								} else {
									ball.accX *= 0.5f + rndAmp;
									ball.accZ *= 0.5f + rndAmp;
									ball.accY = -Mathf.Abs (ball.accX) + RandomRange (-0.2f, 0.2f);
								}
							}

						}

						// Plays a receive animation only if the keeper is neither diving nor
						// already receiving.
						if (stick [who].goaljump == 0 && stick [who].receive == 0) {
							stick[who].doReceive (false, true);
						}

						// A deflection leaves the ball loose and records the keeper as last touch.
						lastTouch = who;

						getBall = -1;

						hasBall = -1;
						hadBall = -1;

					}

					// getBall is -1 here only after a catch or a deflection. With no hand
					// clearance neither happens and the keeper keeps trying next frame.
					if (getBall == -1) {
						if (HasCtrl(who)) {
							joypad.ButtonReset (0);
						}
						PlayRecordableAudioClip (ball.audioClipBallStop, Vector3.zero, Defs.kVolumeBallStop);
						timeBall = 0;
						evalRun = 0;
					}
				}

			} else {

				stick [getBall].runTo.Set (ball.preview [runTo].x, 0, ball.preview [runTo].z);

				// Walking is forbidden only when the chosen sample is within the first 20 frames.
				stick [getBall].dontWalk = runTo < 20;

				if (stick [getBall].receive == 0 && stick [getBall].kick == 0) {
					
					bool received = false;
					int receivePos = 0;

					// Look-ahead for starting a receive: 10 frames, 15 for a header, 30 for a
					// falling header. The loop never checks index 0, and it takes the latest close
					// sample. Example: a header checks 15, then 10, then 5.
					int maxHeadIndex = header ? (fallrueck ? 30 : 15) : 10;

					for (int i = maxHeadIndex; i > 0 && !received; i -= 5) {
						if (distance (stick [getBall].pos3d.x, stick [getBall].pos3d.z, ball.preview[i].x, ball.preview[i].z) < 1.2f) {
							received = true;
							receivePos = i;
						}
					}

					// A controlled stick can force a header with button 0 even with no close
					// sample; receivePos then stays 0.
					if (header && HasCtrl(getBall) && !received) {
						received = joypad.ButtonPushStart (0);
					}

					if (received) {
						
						// Both flags are true for balls above 2.5, and both are false for balls at
						// or below 0.9375.
						bool receiveUp = ball.preview [receivePos].y > 2.5f;
						bool receiveDown = ball.preview [receivePos].y > 0.9375f;

						// A header request turns into a normal receive when the ball is already
						// below 2.
						if (ball.y < 2.0f && header) {
							header = fallrueck = false;
						}

						if (header) {
							stick [getBall].doKick (header, fallrueck);
							lastShot = getBall;
						} else {
							stick [getBall].doReceive (receiveUp, receiveDown);
						}

					}

				}

				// Possession needs the stick within 1.2, still closing in, the receive animation
				// running and the ball below head height + 0.5.
				if (stick [who].distanceToBall < 1.2f && stick [who].distanceToBall < stick [who].distanceToBallPrev) {

					if (ball.y < stick [getBall].animatedCharacter.bodyHead.transform.position.y + 0.5f && stick [getBall].receive > 0) {

						// A jumping receive kills the ball dead. Otherwise it rebounds at a tenth
						// of its flat speed and loses vertical speed.
						if (stick [getBall].jump > 0) {
							ball.accX = 0;
							ball.accY = 0;
							ball.accZ = 0;
						} else {
							ball.accX *= -0.1f;
							ball.accY = 0;
							ball.accZ *= -0.1f;
						}

						if (stick [getBall].role != Role.Goal) {
							pp.matchResults.passesCompleted [(int)stick [getBall].team]++;
						}

						// 1.06 make sound of ball stopping so players feel that ball is really received
						PlayRecordableAudioClip (ball.audioClipBallStop, Vector3.zero, Defs.kVolumeBallStop);

						getBall = -1;

						// lastPass must read hadBall before hadBall is overwritten with the
						// receiver.
						lastPass = hadBall;
						lastShot = -1;
						hasBall = who;
						hadBall = who;

						timeBall = 0;
						evalRun = 0;

						SetCtrl (hasBall, true);

					}

				}
			}
		}
	}


	/// <summary>
	/// Sends a stick to the spot where the ball will cross into the goal area on its own half, and
	/// makes it the receiver when that is close.
	/// </summary>
	private void CheckGoalLine(int who) {
		
		// Acts only when the ball is on the stick's half and the stick is not already receiving.
		if (Mathf.Sign (ball.x) != Mathf.Sign (stick [who].pos3d.x)) {
			return;
		}
		if (stick [who].receive != 0) {
			return;
		}

		const float kReceivePosXStart = HALFX - 3f; // positions beyond this are being overrun for receive stick
		const float kReceivePosZRange = 5.5800004f; // positions beyond this are being overrun for receive stick
		const int kFlightIndex = 10;

		int index = -1;
		for (int i=0; i<60; i+=5) {
			// Finds the first sample beyond |x| 51, within |z| 5.58 and below GOALY, and targets
			// the frame before it. Example: a first hit at i = 10 gives index 9, which is under
			// 10, so the stick claims getBall if nobody else has it.
			if (Mathf.Abs(ball.preview[i].x) > kReceivePosXStart && Mathf.Abs(ball.preview[i].z) < kReceivePosZRange && ball.preview[i].y < GOALY) {
				index = i-1;
				break;
			}
		}

		if (index >= 0) {
			stick [who].runTo.Set (ball.preview [index].x, 0, ball.preview [index].z);
			if (index < kFlightIndex && getBall == -1) {
				getBall = who;
			}
		}
		
	}


	/// <summary>
	/// Handles a stick reaching a loose or opposing ball: trapping, tackling, slide fouls,
	/// deflections, and AI or button-2 slides.
	/// </summary>
	private void Intercept(int who) {

		// Only sticks not holding the ball, facing a loose or opposing ball that has flown over
		// 0.25 or moves at 40 or more.
		bool intercept = hasBall != who && 
			( hasBall == -1 || stick[who].team != stick[hasBall].team ) && (ball.flyTime > 0.25f || ball.speed >= 40.0f );

		if (!intercept) {
			return;
		}

		int team = (int)stick[who].team;

		// Reach is 1.2. It grows by timeBall·0.6 when the stick stands at its target and the ball
		// has stayed with one owner over 2; timeBall 3 gives 3.0.
		float dist = 1.2f;
		if (distToRunTo (who) < 0.6f && timeBall > 2.0f) {
			dist += timeBall * 6 * 0.1f;
		}

		if (distToBall (who) <= dist) {
			stick[who].interceptCnt += deltaTime;
		} else {
			if (stick[who].interceptCnt > 0) {
				stick[who].interceptCnt -= deltaTime;
			}
		}

		// Right after the ball came loose, a sliding stick within 1.2 of the last holder trips him
		// if he can still run or is passing.
		bool doubleClickSlideForHasBallStick = (hasBall == -1) &&
			(hadBall != -1) && (stick [who].slide != 0) && (stick[hadBall].CanRun() || stick[hadBall].pass != 0);
		if (doubleClickSlideForHasBallStick) {
			if (dist2Sticks(who, hadBall) <= 1.2f) {
				stick [hadBall].doTrip (true);
			}
		}

		bool onBall = distToBall(who) <= 1.2f || 
			(hasBall != -1 && dist2Sticks(who, hasBall) <= 1.2f);

		if (onBall && ball.y < stick[who].animatedCharacter.bodyHead.transform.position.y + 0.5f) { // ball below 1.5 m

			// don't touch the ball if goal stick has not yet ball and is too far from line
			if (hasBall != -1 && stick[hasBall].role == Role.Goal && 
				Mathf.Abs(stick[hasBall].pos3d.x) >= HALFX - 12.0f && timeBall < 5.0f) {
				return;
			}

			// keep ball for goal stick
			if (hadBall != -1 && stick[hadBall].role == Role.Goal && ball.flyTime < 1.0f) {
				return;
			}

			// keep ball for both player sticks
			if (hasBall != -1 && ball.speed < 40.0f && stick[who].slide == 0 && stick[who].defend == 0.0f && 
				stick[who].interceptCnt < (3-calculatedDifficultyLevel)*0.0333f) {
				return;
			}

			// tackle for player sticks
			if (hasBall != -1 && stick[hasBall].kick == 0 && stick[hasBall].pass == 0) {

				// A slide makes the holder faint and counts toward the team's slide-foul tally.
				// Any other tackle trips him.
				if (stick[who].slide != 0) {

					stick [hasBall].doFaint ();
					teamSlides [team]++;
				} else {
					stick [hasBall].doTrip (true);
				}

				// 1.06 make sound of ball stopping so players feel that ball is really received
				PlayRecordableAudioClip (ball.audioClipBallStop, Vector3.zero, Defs.kVolumeBallStop);

				// Fouls are only judged for sliding non-keepers, outside tutorial and online play,
				// and while the team has at most 8 red cards.
				if (stick[who].slide != 0 && stick[who].role != Role.Goal && !isTutor && !isOnline && 
					teamRedCards[(int)stick[who].team] <= 8) {

					bool canCallSlideFoul = true;

					// A slide inside the stick's own penalty area, on its own base side, is always
					// a foul. Elsewhere it needs the slide tally at the limit, the ball no deeper
					// than 24 into the stick's base half, and not a stick with cards when the team
					// already has 2 red cards.
					if (!(In16er (ball.transform.position) && ((stick [who].basePos.x < 0 && ball.transform.position.x < 0) || (stick [who].basePos.x > 0 && ball.transform.position.x > 0)))) {

						bool cntSlidesMetForFoul = 
							teamSlides [team] >= pp.GetSlideFoulLimit ();

						bool positionProperForFoulCallInRelationToHalfLine = 
							(stick [who].basePos.x < 0 && ball.transform.position.x > -24) ||
							(stick [who].basePos.x > 0 && ball.transform.position.x < 24);

						bool exceededRedCardLimit = teamRedCards [team] >= 2 && stick [who].stat_cards > 0;

						if (!cntSlidesMetForFoul || !positionProperForFoulCallInRelationToHalfLine || exceededRedCardLimit) {
							canCallSlideFoul = false;
						}
					}

					// foul holds the fouling team's index. The foul position, timer and slide
					// tally are reset, and the limit rises for the next foul.
					if (canCallSlideFoul) {

						// it's a foul: switch to different state
						foul = team;
						foulStick = who;
						foulPos = ball.transform.position;
						timer = 0;
						teamSlides [team] = 0;

						// 1.08 increase slide foul limit with every slide foul
						pp.IncreaseSlideFoulLimit ();
					}

				}

			}

			// Reads as (speed < 40 and not receiving) or keeper, so keepers always trap.
			if (ball.speed < 40.0f && stick[who].receive == 0 || stick[who].role == Role.Goal) {
					
				if (hasBall != -1 || getBall != -1 || stick[who].distanceToBall < stick[who].distanceToBallPrev) {
					
					if (stick[who].slide == 0) {
						bool receiveUp = ball.y > 2.5f;
						bool receiveDown = ball.y > 0.9375f;
						stick[who].doReceive (receiveUp, receiveDown);
					}

					// A trapped ball at or past the goal line is pulled back to ±53.33.
					ball.accX = ball.accY = ball.accZ = 0;

					if (ball.x >= Game.HALFX) {
						ball.x = 53.33f;
					}
					if (ball.x <= -Game.HALFX) {
						ball.x = -53.33f;
					}

					// A normal trap gives possession. A slide only knocks the ball loose.
					if (stick [who].slide == 0) {
						
						getBall = -1;

						lastPass = -1;
						lastShot = -1;
						hasBall = who;
						hadBall = who;

						SetCtrl (hasBall, true);

						// fix bug missed ButtonReset for ctrlStick trapping
						if (HasCtrl (who) && stick [who].role == Role.Goal) {
							joypad.ButtonReset (0);
						}
					} else { // intercept by slide
						getBall = -1;

						hasBall = -1;
						hadBall = -1;

						if (HasCtrl (who)) {
							joypad.ButtonReset (0);
						}
					}
					if (stick [who].slide == 0) {
						// 1.06 make sound of ball stopping so players feel that ball is really received
						PlayRecordableAudioClip (ball.audioClipBallStop, Vector3.zero, Defs.kVolumeBallStop);
					}
				}

			} else {
				
				// Fast or mid-receive balls from an opponent bounce off a standing stick: x
				// reverses at about 0.2 ± 0.1, z is cut and y grows 1.2-fold.
				if (stick[who].slide == 0 && hadBall != -1 && stick[hadBall].team != stick[who].team) {
					
					stick[who].doFaint();

					float rndDir = RandomRange (-1.0f, 1.0f) / 10;
					ball.accX *= -0.2f + rndDir;
					ball.accZ *= 0.2f;
					ball.accY *= 1.2f;

					lastTouch = who;

					getBall = -1;
					hasBall = -1;
					hadBall = -1;

					// 1.06 make sound of ball stopping so players feel that ball is really received
					PlayRecordableAudioClip (ball.audioClipBallStop, Vector3.zero, Defs.kVolumeBallStop);

				}
			}

			// Any touch restarts the possession timers and ends the stick's defend state.
			timeBall = 0;
			evalRun = 0;

			if (stick[who].defend != 0.0f) {
				if (HasCtrl (who)) {
					joypad.ButtonReset (0);
				}
				stick[who].defend = 0.0f;
			}

		} else if (hasBall != -1 && !HasCtrl(who) && stick[who].role != Role.Goal && RandomValue () < stick[who].defendingAttribute * 0.03f) {
			// 1.01 these chances were judged to be offensive

			float rnd = RandomValue ();
			// After a defendingAttribute·0.03 chance, AI slides are skipped 66% of the time at
			// difficulty ≤ 0.5 and 33% below 1.5, and never skipped above.
			if ((calculatedDifficultyLevel <= 0.5f && rnd < 0.66f) || (calculatedDifficultyLevel > 0.5f && calculatedDifficultyLevel < 1.5f && rnd < 0.33f)) {
				// skip slide
			} else {

				float dist2SticksValue = dist2Sticks (who, hasBall);

				if (stick [who].CanRun () && ball.y < 3.2399998f && dist2SticksValue > 3.0f && dist2SticksValue < 3.84f) {
					// Slides toward where the holder is heading: 1.8 of runDir.x ahead in x and
					// 0.72 of runDir.y in z. runDir.y serves as z.
					stick [who].runTo.Set (stick [hasBall].pos3d.x + stick [hasBall].runDir.x * 6.0f * 0.3f, 0, stick [hasBall].pos3d.z + stick [hasBall].runDir.y * 6.0f * 0.12f);
					stick [who].doSlide ();
				}

			}

		} else if (hasBall != -1 && HasCtrl(who) && joypad.ButtonPush(2) && stick[who].CanRun()) {
			// second check for ctrl stick

			stick [who].runTo.Set (stick [hasBall].pos3d.x + stick [hasBall].runDir.x * 6.0f * 0.3f, 0, stick [hasBall].pos3d.z + stick [hasBall].runDir.y * 6.0f * 0.12f);
			stick [who].doSlide ();
			joypad.ButtonReset (0);
		}

	}


	/// <summary>
	/// Sends each team's nearest free stick toward the ball's current preview point, so both teams
	/// chase.
	/// </summary>
	private void GoForBall() {
		
		float field1MinDist = 999.0f;
		int field1RunTo = 0;
		int field1Min = 0;
		for (int i=0; i<11; i++) { // field 1
			// Picks the nearest stick that can run and is not controlled. The first stick of a
			// block counts even when controlled. field1Min and field2Min stay 0, so distances use
			// preview[0].
			if (stick [i].CanRun () && (i == 0 || !HasCtrl (i))) {
				float dist = distance (stick [i].pos3d.x, stick [i].pos3d.z, ball.preview [field1Min].x, ball.preview [field1Min].z);
				if (dist < field1MinDist) {
					field1MinDist = dist;
					field1RunTo = i;
				}
			}
		}
			
		float field2MinDist = 999.0f;
		int field2RunTo = 0;
		int field2Min = 0;
		for (int i=11; i<22; i++) { // field 2
			if (stick [i].CanRun () && (i == 11 || !HasCtrl (i))) {
				float dist = distance (stick [i].pos3d.x, stick [i].pos3d.z, ball.preview [field2Min].x, ball.preview [field2Min].z);
				if (dist < field2MinDist) {
					field2MinDist = dist;
					field2RunTo = i;
				}
			}
		}

		// A goal-side stick stays home when the other team's chaser is closer.
		if (stick [field1RunTo].role == Role.Goal && field1MinDist > field2MinDist) {
			field1RunTo = -1;
		}
		if (stick [field2RunTo].role == Role.Goal && field2MinDist > field1MinDist) {
			field2RunTo = -1;
		}


		float prevSpeed = ball.speed / 70.0f;
		// The current receiver is left to RunReceive when ball speed over 70 exceeds its current
		// speed.
		if (field1RunTo != -1 && field1RunTo == getBall && stick [field1RunTo].role != Role.Goal && prevSpeed > stick [field1RunTo].curSpeed) {
			field1RunTo = -1;
		}
		if (field2RunTo != -1 && field2RunTo == getBall && stick [field2RunTo].role != Role.Goal && prevSpeed > stick [field2RunTo].curSpeed) {
			field2RunTo = -1;
		}

		// <54.6 + 0.6*0.4/0.5 = 55.08
		if (field1RunTo != -1 && Mathf.Abs(ball.preview [field1Min].x) < 55.08f) {
			stick [field1RunTo].runTo.Set (ball.preview [field1Min].x, 0, ball.preview [field1Min].z);
			stick [field1RunTo].dontWalk = true;
		}
		if (field2RunTo != -1 && Mathf.Abs(ball.preview [field2Min].x) < 55.08f) {
			stick [field2RunTo].runTo.Set (ball.preview [field2Min].x, 0, ball.preview [field2Min].z);
			stick [field2RunTo].dontWalk = true;
		}

	}


	/// <summary>
	/// Picks one defender from the other team to press the holder and moves him closer the longer
	/// he presses.
	/// </summary>
	private void Defend() {

		// 1.17 beginning defend process -> reset defence state
		stick [hasBall].defend = 0.0f;

		// 1.01 defensive rule: if the team is to make too many saves then that might increase possession on owner's team and it is harder for the keeper to complete passes. 
		if (stick [hasBall].role == Role.Goal && Mathf.Abs (stick [hasBall].pos3d.x) > HALFX - 12.0f && timeBall < 5.0f) {
			return;
		}

		// 1.08 select in some round-robin way one stick from defenders in certain distance and define his behavior
		float distDef = 999.0f;
		int stickDef = -1;

		int offsetGoal = 0;
		// The defending block starts at 11 when Team1 holds the ball, and at 0 otherwise.
		if (stick [hasBall].team == Team.Team1) {
			offsetGoal = 11;
		}

		int sideDef = -side;
		if (stick [hasBall].team == Team.Team2) {
			sideDef = -sideDef;
		}
		float posDefX = stick [hasBall].pos3d.x * sideDef;
		float posDefZ = stick [hasBall].pos3d.z;

		int startIndex = offsetGoal;
		// Near the goal line the first defending stick shifts sideways to 0.75 of the holder's z,
		// clamped to ±3.6, keeping its x.
		if (Mathf.Abs (ball.x) > (HALFX - 6)) {
			stick [startIndex].runTo.Set (stick [startIndex].pos3d.x, 0.0f, Mathf.Clamp (stick [hasBall].pos3d.z * 0.75f, -3.6000001f, 3.6000001f));
		}
		startIndex++;
			
		// Candidates stand 0 to 18 ahead of the holder along sideDef. The nearest one wins.
		for (int i=startIndex; i<offsetGoal+11; i++) {
			if (stick [i].CanRun ()) {
				
				// 1.01 defensive rule: a defender (should be within 2-3 yard of the 18-yard penalty box) should only have an Intercept state if the ball is moving. Also a defender should only allow an Intercept state if the ball is within their position range (and no further). 
				if (stick [i].pos3d.x * sideDef < posDefX || stick [i].pos3d.x * sideDef > posDefX + 18.0f) {
					continue;
				}

				float distSticks = dist2Sticks (hasBall, i);
				if (distSticks < distDef) {
					distDef = distSticks;
					stickDef = i;
				}
			}
		}

		bool distDefCatchAll = false;
		// With no candidate, the nearest stick anywhere is taken. Ties go to the later index, and
		// the stick later closes in faster.
		if (stickDef == -1) {
			distDef = 999.0f;
			for (int i=startIndex; i<offsetGoal+11; i++) {
				if (stick [i].CanRun ()) {
					float distSticks = dist2Sticks (hasBall, i);
					if (distSticks <= distDef) {
						distDef = distSticks;
						stickDef = i;
					}
				}
			}
			distDefCatchAll = true;
		}


		// A controlled defender presses only while button 1 is held. Releasing it clears defend
		// for sticks 0–10.
		if (HasCtrl(stickDef)) {

			// 1.08 when this stick is controlled skip code about timeBall, joypad ctrl will be responsible
			if (!joypad.ButtonPush (1)) {
				for (int i=0; i<11; i++) {
					stick [i].defend = 0;
				}
				return;
			}

		} else {
			
			if (stickDef == -1) {
				return;
			}
			
			// first frame, reset all others sticks defense
			if (stick [stickDef].defend == 0.0f) {
				for (int i=0; i<22; i++) {
					stick [i].defend = 0.0f;
				}
				// 1.08 skip code for GoalMan
				if (stick [stickDef].role != Role.Goal) {
					// 1.11 also skip if tutorial
					if ((isTutor && timeBall < 5.0f) || (timeBall < 2.0f - calculatedDifficultyLevel || 
						RandomValue () < 0.75f - calculatedDifficultyLevel*0.5f)) {
						return;
					}
					// weaker defenders have a lesser chance to actively defend
					if (RandomRange(0.0f, 4.0f) > GameEngineMath.ScaleValueWithSourceClamped(stick [stickDef].defendingAttribute, 0.5f, 1.2f, 1f, 4f)) {
						return;
					}
				}
			}

		}

		// 1.17 add timing factor to simulate user reaction, depends on sick role and active navigated state
		float defTimeFactor = (stick [stickDef].role == Role.Def ? 1.2f : (stick [stickDef].role == Role.Mid ? 1.1f : 1.0f));

		defTimeFactor *= pp.GetDefendTimeScale();

		stick[stickDef].defend += GameEngineMath.ScaleValueWithSourceClamped(stick[stickDef].defendingAttribute, 0.5f, 1.2f, 0.9f, 2.5f) * defTimeFactor * Game.deltaTime;

		// Pressing starts after a delay that shrinks as difficulty grows. Before the delay ends
		// the target is not touched.
		float defendTimer = GameEngineMath.ScaleValueInvertedWithSourceClamped(calculatedDifficultyLevel, 0.0f, 1.5f, 0.5f, 0.0f);
		if (stick[stickDef].defend > defendTimer) {
			float defX = stick[stickDef].pos3d.x;
			// 1.08 move player back by Y if same player during defendTimer + 1.0 seconds
			if (stick[stickDef].defend > defendTimer + 1.0f || distDefCatchAll) {
				// One second past the delay, or in the fallback case, the defender targets 3.0 in
				// front of the holder along sideDef; after two seconds, 0.3. The x is clamped 0.54
				// inside the goal lines.
				float timeFactorDenominator = (stick[stickDef].defend > defendTimer + 2.0f || distDefCatchAll) ? 0.05f : 0.5f;
				defX = Mathf.Clamp(stick [hasBall].pos3d.x + 6.0f * sideDef * timeFactorDenominator, -HALFX + 0.54f, HALFX - 0.54f);
			}
			stick[stickDef].runTo.Set(defX, 0, stick[hasBall].pos3d.z);
		}


	}


	// button 3
	private void DoSprint(int who) {

		if (HasCtrl (who)) {

			if (joypad.ButtonPush (3) && stick [who].CanStartSprint ()) {
				stick [who].isSprinting = true;
			}
			if (!joypad.ButtonPush (3) && stick [who].isSprinting) {
				stick [who].isSprinting = false;
			}

		} else {

			if (stick [who].CanStartSprint () && stick [who].role != Role.Goal) {

				// AI sprint is judged once per window: timerEvalSprint between 0.1 and 0.999 is
				// set to 1, which ends the window.
				bool defendingOnly = stick [who].timerEvalSprint > 0.1f && stick [who].timerEvalSprint < 0.999f;
				if (who != hasBall && hasBall != -1 && stick [who].defend != 0.0f && defendingOnly) {
					stick [who].timerEvalSprint = 1.0f;
					// A presser sprints after a sprinting holder with chance defendingAttribute/3.
					// A holder sprints with chance staminaAttribute/3 and sets evalRun to 0.333.
					if (stick[hasBall].isSprinting && RandomRange (0.0f, 3.0f) < stick[who].defendingAttribute) {
						stick [who].isSprinting = true;
					}
				} else if (who == hasBall && defendingOnly) {
					stick [who].timerEvalSprint = 1.0f;
					if (RandomRange (0.0f, 3.0f) < stick[who].staminaAttribute) {
						stick [who].isSprinting = true;
						evalRun = 0.333f;
					}
				}

			}

		}

	}


	/// <summary>
	/// Advances the caller's state and restarts the shared timer for it.
	/// </summary>
	private void NextStep(ref int state) {
		state++;
		timer = 0;
	}


	private void PrepareStartup() {

		for (int i=0; i<11; i++) {
			// Teams stand in rows at z ≈ -6 (±0.18). Team one runs from x -19.2 to -4.2 in steps
			// of 1.5, and team two mirrors it from 19.2 to 4.2. runTo equals the position so
			// nobody walks.
			stick [i].pos3d.Set ((-3.2f + i * 0.25f + RandomRange (-0.02f, 0.02f)) * 6, 0, (-1 + RandomRange (-0.03f, 0.03f)) * 6);
			stick [i+11].pos3d.Set ((3.2f - i * 0.25f + RandomRange (-0.02f, 0.02f)) * 6, 0, (-1 + RandomRange (-0.03f, 0.03f)) * 6);
			stick [i].runTo = stick [i].pos3d;
			stick [i+11].runTo = stick [i+11].pos3d;
			stick [i].doStand ();
			stick [i+11].doStand ();
		}
		referee.pos3d.Set (RandomRange (-0.02f, 0.02f) * 6, 0, (-1 + RandomRange (-0.03f, 0.03f)) * 6);
		referee.runTo = referee.pos3d;
		// The ball starts 0.3 left of and 1.2 in front of the referee.
		ball.Reset (referee.pos3d.x - 0.3f, 0.0f, referee.pos3d.z - 1.2f);

	}


	/// <summary>
	/// Copies each loaded HUD flag texture onto its flag mesh, only when that side's team is
	/// selected and its sprite exists. Reading .material gives the renderer its own material
	/// instance.
	/// </summary>
	public void OnTeamLogoLoaded() {
		// HUD loaded team flag, update corresponding materail in game 3d model

		if (pp.selectedTeam1 != null && hud.spriteResourceTeamFlagLeft.image.sprite != null) {
			teamFlagLeft.GetComponent<SkinnedMeshRenderer>().material.mainTexture = 
				hud.spriteResourceTeamFlagLeft.image.sprite.texture;
		}
		if (pp.selectedTeam2 != null && hud.spriteResourceTeamFlagRight.image.sprite != null) {
			teamFlagRight.GetComponent<SkinnedMeshRenderer>().material.mainTexture = 
				hud.spriteResourceTeamFlagRight.image.sprite.texture;
		}

	}

}
