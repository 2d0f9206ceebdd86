/*
 * Drives the players ("sticks") for one step of a match. RunNoBall picks a run target for each
 * player without the ball. RunWithBall steers the ball carrier and returns 0, PASS_ or SHOT_.
 * DoShotPass turns that decision, or the gamepad buttons, into a ball shot, high ball or pass.
 * DribbleBall keeps a carried ball in front of the holder, and DoHeaderShot finishes a header or
 * volley that a cross set up. They share hasBall, hadBall, getBall, timeBall, header and
 * fallrueck, which these methods hand over whenever the ball leaves a player. In every method,
 * multiplying x by side turns positions into the team's attacking frame, where the opponents' goal
 * line lies at +HALFX.
 */
using UnityEngine;

public partial class Game : MonoBehaviour {

	/// <summary>
	/// Re-targets runTo.x on a 0.3 s timer. It uses a role band that is shifted by where the ball
	/// is and by the score. It caps forwards at the offside line. It moves runTo.z with the ball
	/// only when the player is near the ball. Targets change only when the current one falls
	/// outside a tolerance window, so players do not jitter.
	/// </summary>
	void RunNoBall (int who) {
		int side = -this.side;
		if (stick[who].team==Team.Team2) side = -side;
		int t=(int)stick[who].team;
		// st1 is the first index of this player's team and st2 the first index of the opponents;
		// each team takes 11 consecutive slots.
		int st1 = t == 1 ? 0 : 11;
		int st2 = t == 1 ? 11 : 0;
		float mx = stick[who].pos3d.x * side;
		float mz = stick[who].pos3d.z;
		
		// in break
		if (hasBall == -1 || stick[hasBall].team == stick[who].team) stick[who].defend = 0;

		// A goalkeeper is never steered here; during a kickoff even the controlled player is run
		// by the AI.
		bool ctrl = ( (stick[who].role != Role.Goal) && HasCtrl (who,true) && kickoff==0);

		// evaluate runTo coordinates
		
		if (stick[who].role == Role.Goal && stick[who].timerEvalRun>0.15f) {
			stick[who].timerEvalRun = 0;
			// goalie
			if (stick[who].goaljump==0 && stick[who].standup==0) {
				stick[who].runTo.x = stick[who].basePos.x;
				// The goalkeeper shifts toward the ball's side of the goal, further when the ball
				// is within 12 of a goal line. For example, ball.z=10 gives runTo.z=3.6 near a
				// goal and 1.8 otherwise.
				float f = Mathf.Abs(ball.x)>HALFX-12.0f ? 0.6f : 0.3f;
				if (ball.z>6) stick[who].runTo.z = 6 * f;
				else if (ball.z<-6) stick[who].runTo.z = -6 * f;
				else stick[who].runTo.z = 0;

			}
		} else if (!ctrl) {
			if (stick[who].role != Role.Goal && stick[who].timerEvalRun > 0.3f) {
				stick[who].timerEvalRun = 0;
				float bx = ball.x * side;
				float bz = ball.z;
				bool ownBall = false;
				bool oppBall = false;
				// Possession is judged from the last holder. With hadBall == -1 both flags stay
				// false, so runTo.x is left unchanged.
				if (hadBall != -1) {
					ownBall = (stick[who].team==stick[hadBall].team);
					oppBall = !ownBall;
				}
				stick[who].dontWalk = false;

				float k;
				float mink = 0;
				float maxk = 0;
				// The random offset is pushed back when defending and pushed forward by role when
				// attacking. It is added after the band clamp, so a target can overshoot maxk or
				// mink by off.
				float off = RandomRange(0, 6);
				if (oppBall) {
					off *= -1;
					// running against opponent
					if (stick[who].role == Role.Def) {
						mink = -36;
						maxk = -24;
					} else if (stick[who].role == Role.Mid) {
						mink = -24;
						maxk = -6;
					} else if (stick[who].role == Role.Off) {
						mink = -12;
						maxk = 6;
					}
				} else {
					if (ownBall) {
						// running with own team
						if (stick[who].role == Role.Def) {
							mink = -36;
							maxk = 0;
						} else if (stick[who].role == Role.Mid) {
							off += 6;
							mink = -18;
							maxk = 18;
						} else if (stick[who].role == Role.Off) {
							off += 12;
							mink = -6;
							maxk = HALFZ;
						}
                    }
                }

                int otherSide = t == 1 ? 2 : 1;

                bool winning = false;
                bool losing = false;

                winning = pp.matchResults.score[t] > pp.matchResults.score[otherSide];
                losing = pp.matchResults.score[t] < pp.matchResults.score[otherSide];

                if (losing) {
                    if (ownBall) {
                        off += 4.5f;
                    } else if (oppBall && stick[who].role == Role.Off) {
                        off += 6f;
                    }
                } else if (winning && oppBall) {
                    off -= 3;
                }

                // The target x follows the player's own x plus a share of the band width scaled by
                // ball x. For example, Def with own ball, mx=-10, bx=24, off=4 gives
                // k=-10+36+4=30; that is above maxk 0, so k=0+4=4.
                if (oppBall || ownBall) {
                    k = mx + ((bx / 24) * ((maxk - mink))) + off;
                    if (k > maxk) k = maxk + off;
                    if (k < mink) k = mink + off;
                    float tx = stick[who].runTo.x * side;
                    // The window is asymmetric: attackers tolerate being up to 24 ahead of k,
                    // defenders up to 24 behind it.
                    if ((ownBall && (tx < k - 6 || tx > k + 24)) || (oppBall && (tx < k - 24 || tx > k + 6))) {
                        stick[who].runTo.x = k * side;
                    }
                }
                if (stick[who].role == Role.Off) {
                    // check offside
                    float maxOp = 0;
                    // The offside line is the largest attacking-frame x among the four sticks
                    // after index st2. It starts at 0, so a forward may always run up to the
                    // halfway line.
                    for (int i = st2 + 1; i < st2 + 5; i++) {
                        float ox = stick[i].pos3d.x * side;
                        if (ox > maxOp) maxOp = ox;
                    }
                    // A loose ball beyond that line lifts the limit. A team-mate holder further
                    // forward raises it to the holder's x.
                    if (hasBall == -1 && ball.x * side > maxOp) maxOp = 999;
                    if (hadBall != -1 && stick[hadBall].team == stick[who].team) {
                        float ox = stick[hadBall].pos3d.x * side;
                        if (ox > maxOp) maxOp = ox;
                    }
                    if (stick[who].runTo.x * side > maxOp) stick[who].runTo.x = (maxOp - 0.6f) * side;
                }

                // Near the ball the z target follows the ball, clamped to basePos.z ±9. For
                // example, mz=2, bz=30, basePos.z=0 gives k=2+9=11, clamped to 9.
                if (distToBall(who) < 24) {
                    float z = 60;
                    float over=stick[who].basePos.z-9;
                    float under=stick[who].basePos.z+9;
                    k = mz + ((bz / z) * (under-over));
                    if (k > under) k = under;
                    if (k < over) k = over;
                    float tz = stick[who].runTo.z;
                    if (tz < k - 3 || tz > k + 3) stick[who].runTo.z = k;
                } else {
                    float tz = stick[who].runTo.z;
                    // Away from the ball the player drifts back to basePos.z with up to ±3 of
                    // random jitter, and re-targets only when more than 3 off.
                    float basepos=stick[who].basePos.z+(RandomRange(-1,1)*6*0.5f);
                    if (tz < basepos - 3 || tz > basepos + 3) stick[who].runTo.z = basepos;

                }

            }
        } else {
            // For a human player, the stick sets a target 15 units away. A point 1.5 units away is
            // also remembered, so the player keeps moving there after the stick is released. A
            // remembered (0,0) counts as none, and the player stops.
            if (joypad.joy.x != 0 || joypad.joy.y != 0) {
                float x = stick[who].pos3d.x + joypad.joy.x * 6 * 2.5f;
                float z = stick[who].pos3d.z + joypad.joy.y * 6 * 2.5f;
                stick[who].runTo.Set(x, 0, z);
                joyRunTo[joypad.currentJoypad].x = stick[who].pos3d.x + joypad.joy.x * 6 * 0.25f;
                joyRunTo[joypad.currentJoypad].y = stick[who].pos3d.z + joypad.joy.y * 6 * 0.25f;
            } else if (joyRunTo[joypad.currentJoypad].x != 0 || joyRunTo[joypad.currentJoypad].y != 0) {
                stick[who].runTo.Set(joyRunTo[joypad.currentJoypad].x, 0, joyRunTo[joypad.currentJoypad].y);
                stick[who].dontWalk = false;
            } else {
                stick[who].runTo = stick[who].pos3d;
            }

        }
    }

	/// <summary>
	/// Decides what the carrier does next and returns it as doPass (0, PASS_ or SHOT_) for
	/// DoShotPass. The AI tests shot and pass conditions only when evalRun has run out. Otherwise
	/// it scans a list of run directions for one clear of opponents and sets runTo.
	/// </summary>
	int RunWithBall (int who) {
		int side = -this.side;
		if (stick[who].team==Team.Team2) side = -side;
		int t=(int)stick[who].team;
		int st1 = t == 1 ? 0 : 11;
		int st2 = t == 1 ? 11 : 0;
		float mx = stick[who].pos3d.x * side;
		float mz = stick[who].pos3d.z;

		// A human steers only when the holder is not receiving, kicking or in a goalkeeper jump.
		bool ctrl = ( stick[hasBall].receive==0 && stick[hasBall].kick==0 && stick[hasBall].goaljump==0 && HasCtrl (who,true) );

		int doPass = 0;
		// timeBall is the time in possession. It feeds the pass and shot chances and, in
		// DoShotPass, the ball power.
		timeBall += deltaTime;

		stick[hasBall].dontWalk=true;
		if (!ctrl && stick[hasBall].receive == 0 && stick[hasBall].kick == 0 && stick[hasBall].standup == 0 && stick[hasBall].trip == 0) {
			// run with ball
			evalRun -= deltaTime;
			// Better shooters more often accept a far shooting line: xwish is 21–27 when far and
			// 30–36 otherwise, in attacking-frame x.
			bool far=RandomValue() <= stick[who].shootingAttribute * 0.25f;
			float xwish = 6 * ((far ? 3.5f : 5f) + RandomValue());
			if (stick[hasBall].role == Role.Goal) {
				// goalkeeper events
				// pass or shoot very fast
				if (timeBall > 1.5f || (timeBall > 0.5f && Mathf.Abs(mx)<HALFX-6)) {
					if (RandomValue() < 0.5f) doPass = PASS_;
					else doPass = SHOT_;
				}
				

			} else {
				// pass or shoot
				if (evalRun<=0 && timeBall>0.5f && mx>xwish && ( (mx<HALFX-3 && Mathf.Abs(mz) < 18) || Mathf.Abs(mz)<6) && !stick[hasBall].isSprinting) {
					doPass = SHOT_;
				} else if (evalRun<=0 && timeBall>0.5f && (Mathf.Abs(stick[st2].pos3d.x)<45 || Mathf.Abs(stick[st2].pos3d.z)>6) && !stick[hasBall].isSprinting) {
					doPass = SHOT_;
				} else if (evalRun<=0 && RandomValue()*((int)stick[hasBall].role*1.0f)<timeBall && !stick[hasBall].isSprinting) {
					for (int i=st1;i<st1+11;i++) {
						if (i==who) continue;
						if (!stick[i].active) continue;
						if (stick[i].pos3d.x*side>mx) {
							doPass = PASS_;
							break;
						}
					}
					if (mx>=HALFX-12 && Mathf.Abs(mz)>HALFX-36) doPass=PASS_;
				} else if (evalRun<=0 && timeBall>0.5f && mx>HALFX-3 && !stick[hasBall].isSprinting) {
					doPass=PASS_;
				} else if (evalRun<=0) {
					// movement
					// check around
					if (calculatedDifficultyLevel<=2) {
						// Sets the delay before the next evaluation from
						// calculatedDifficultyLevel, using two GameEngineMath ranges (levels up to
						// 2, and 2–4).
						evalRun = GameEngineMath.ScaleValueInvertedWithSourceClamped(calculatedDifficultyLevel,0,1.5f,1,0.33f);
					} else {
						evalRun = GameEngineMath.ScaleValueInvertedWithSourceClamped(calculatedDifficultyLevel,2,4,0.3f,0.1f);
					}
					stick[hasBall].timerEvalSprint=0;
					
					// Pairs of (forward, sideways) steps, ordered from straight ahead to straight
					// back; 999 ends the list. The first clear pair wins, so forward runs are
					// preferred.
					int[] dirs = new[] { 30,0, 29,5, 29,-5, 26,10, 26,-10, 
						22,15, 22,-15, 17,21, 17,-21, 10,27, 
						10,-27, 0,30, 0,-30, -22,15, -22,-15,
						-30,0, 999,999 };
					// Past x 30, each pair is turned by j radians. j is 0.5, or 1 past x 42, and
					// is negated when the carrier is on the z>0 side.
					if (mx>30) {
						float j=0.5f;
						if (mx>42) j=1;
						if (mz>0) j*=-1;
						for (int i=0;dirs[i]!=999;i+=2) {
							float x = dirs[i];
							float y = dirs[i+1];
							dirs[i] = (int)(Mathf.Cos(j)*x-Mathf.Sin(j)*y);
							dirs[i+1] = (int)(Mathf.Sin(j)*x+Mathf.Cos(j)*y);
						}
					} else {
						// Elsewhere the sideways parts are shifted by the current runDir.y,
						// truncated to an int. On the z>0 side they are mirrored.
						int x = (int)(stick[hasBall].runDir.y*6*0.25f);
						for (int i=0;dirs[i]!=999;i+=2) {
							if (mz>0) {
								dirs[i+1]-=x;
								dirs[i+1]*=-1;
							} else dirs[i+1]+=x;
						}
					}
					// lock some directions
					bool deflock = false;
					// Once a player is past its role's line (Def 12, Mid 24, Off 42), steep
					// forward steps above 17 are skipped.
					if ((stick[hasBall].role == Role.Def && mx > 12) || (stick[hasBall].role == Role.Mid && mx > 24) || (stick[hasBall].role == Role.Off && mx > 42)) deflock = true;

					int dir = -1;
					for (int i=0;dirs[i]!=999;i+=2) {
						// Each pair is probed at a 0.198 scale, so (30,0) is tested 5.94 ahead.
						// Probes within 3 of a touchline or goal line are skipped.
						float xx = dirs[i]*6*0.033f;
						float zz = dirs[i+1]*6*0.033f;
						if (deflock && dirs[i] > 17) continue;
						if (Mathf.Abs(mx+xx)>HALFX-3) continue;
						if (Mathf.Abs(mz+zz)>HALFZ-3) continue;
						float opp = 999;
						for (int q=st2;q<st2+11;q++) {
							if (!stick[q].active) continue;
							float d = distance(mx+xx,mz+zz,stick[q].pos3d.x*side,stick[q].pos3d.z);
							// An opponent counts only when nearer the probe than the carrier. A
							// direction needs more than 4.2 clearance from all such opponents.
							if (d<opp && dist2Sticks(hasBall,q)>d) opp=d;
						}
						if (opp>4.2f) {
							dir=i;
							break;
						}
					}
					if (dir!=-1) {
                        float r = 0;
                        float minProx = 999;
                        float maxProx = 999;
                        // Opponents level with the carrier count for the sidestep: forward offset
                        // between -1.5·level and 1.5+1.5·level. At level 2 the window is -3..4.5.
                        float maxProxAdd = -6 * (calculatedDifficultyLevel * 0.25f);
                        float minProxAdd = 6 * (0.25f + (calculatedDifficultyLevel * 0.25f));
                        for (int q = st2 + 1; q < st2 + 11; q++) {
                            if (!stick[q].active) continue;

                            float qx = stick[q].pos3d.x * side - mx;
                            if (qx > maxProxAdd && qx < minProxAdd) {
                                float qz = stick[hasBall].pos3d.z - (stick[q].pos3d.z);
                                // is behind, check for minProx
                                if (qz < 0 && Mathf.Abs(qz) < minProx) {
                                    minProx = Mathf.Abs(qz);
                                }
                                // is in front, check for maxProx
                                if (qz > 0 && qz < maxProx) {
                                    maxProx = qz;
                                }

                            }
                        }
                        // The carrier sidesteps away from whichever side has the nearer opponent
                        // within 6. qz<0 means the opponent has the larger z, which gives r=-6.
                        if (minProx < maxProx && minProx < 6) {
                            r = -6;
                        } else if (maxProx < minProx && maxProx < 6) {
                            r = 6;
                        }

                        r *= GameEngineMath.ScaleValueWithSourceClamped(calculatedDifficultyLevel,0,3,0.5f,3);

                        // The run target is the chosen pair at scale 0.6, converted back to world
                        // x, plus the sidestep on z. For example, (30,0) puts it 18 ahead. z is
                        // clamped to the pitch width.
                        stick[hasBall].runTo.Set(stick[hasBall].pos3d.x + dirs[dir] * side * 6 * 0.1f, 0, stick[hasBall].pos3d.z + dirs[dir + 1] * 6 * 0.1f+r);
                        stick[hasBall].runTo.z = Mathf.Clamp(stick[hasBall].runTo.z, -HALFZ, HALFZ);
                    } else {
                        // forced pass
                        doPass = PASS_;
                    }
                }
            }
			// An AI keeper not jumping moves 6 forward once the evaluation timer is spent.
			if (stick[hasBall].role==Role.Goal && stick[hasBall].goaljump == 0 && !HasCtrl(hasBall,true) && evalRun<0) stick[hasBall].runTo.Set(stick[hasBall].pos3d.x+6*side,0,stick[hasBall].pos3d.z);
			
		}
		
		// While the keeper's jump animation holds the ball, the ball is pinned between the two
		// hands.
		if (isGameRunningCached && stick[hasBall].role == Role.Goal && stick[hasBall].goaljump != 0) {
			ball.fixedPos = new Vector3((stick[hasBall].animatedCharacter.transformLeftHand.position.x + stick[hasBall].animatedCharacter.transformRightHand.position.x) * 0.5f,ball.y,
			                            (stick[hasBall].animatedCharacter.transformLeftHand.position.z + stick[hasBall].animatedCharacter.transformRightHand.position.z) * 0.5f*0.98f);

			ball.fixedHeight = (stick[hasBall].animatedCharacter.transformLeftHand.position.y + stick[hasBall].animatedCharacter.transformRightHand.position.y) * 0.5f;
        }


		if (ctrl) {
			// control run with ball
			if ((joypad.joy.x != 0 || joypad.joy.y != 0 || joypad.ButtonPushStart(0)) && !joypad.ButtonPushAfterStart(0)) {
				float x = stick[who].pos3d.x + joypad.joy.x * 6 * 2.5f;
				float z = stick[who].pos3d.z + joypad.joy.y * 6 * 2.5f;
				stick[who].runTo.Set(x,0,z);
				// With button 0 held, the remembered target is 108 units along the stick, instead
				// of 3.
				joyRunTo[joypad.currentJoypad].x = stick[who].pos3d.x + joypad.joy.x * (joypad.ButtonPush(0) ? (6 * 6 * 3) : (6 * 0.5f));
				joyRunTo[joypad.currentJoypad].y = stick[who].pos3d.z + joypad.joy.y * (joypad.ButtonPush(0) ? (6 * 6 * 3) : (6 * 0.5f));
			} else if (joyRunTo[joypad.currentJoypad].x != 0 || joyRunTo[joypad.currentJoypad].y != 0) {
				stick[who].runTo.Set(joyRunTo[joypad.currentJoypad].x,0,joyRunTo[joypad.currentJoypad].y);
				stick[who].dontWalk = false;
			} else stick[who].runTo = stick[who].pos3d;
		}
		
		return doPass;
	}

	/// <summary>
	/// Moves the carried ball through a phase angle dribble. Between π and 2π the ball stays at
	/// 0.6·r ahead of the holder; from 0 to π it bulges out by sin(dribble)·dribbleDistance. It is
	/// eased from its current position each frame rather than snapped.
	/// </summary>
	void DribbleBall () {
		if (isGameRunning && hasBall != -1) {
			if (stick[hasBall].run!=0 || stick[hasBall].receive!=0 || stick[hasBall].pass != 0 || stick[hasBall].kick != 0) {
				if (stick[hasBall].receive!=0) {
					// On receiving, the phase restarts at 18° (0.314 rad), or at 0 during a jump,
					// with a push distance of 0.72.
					dribble = stick[hasBall].jump != 0 ? 0 : (18f/360*2*Mathf.PI);
					dribbleDistance = 0.8f * 0.9f;
				} else if (dribble <= (2 * Mathf.PI) * (30f / 60)) {
					dribble += 0.12f * deltaTimeFactor;
					// The dribble-kick flag is on only during the start of the phase, up to 0.455
					// rad.
					stick[hasBall].doDribbleKick = (dribble <= 0.455f);
				} else if (stick[hasBall].run!=0) {
					// After half a turn, a running holder wraps the phase and picks a new push of
					// 0.72–0.96.
					dribble-=((2*Mathf.PI)*(30f/60));
					dribbleDistance = RandomRange(0.12f,0.16f) * 6;
					if (stick[hasBall].curSpeed>0.1f) PlayRecordableAudioClip(ball.audioClipBallKick,Vector3.zero,1.5f/4);
				}
				float r=stick[hasBall].isSprinting ? 1.5f : 1.0f;
				float fac=0.5f;
				// On turns sharper than 45°, the ball is pulled close (r 0.25). The phase is reset
				// and the ball eases faster (0.85) so the holder keeps it.
				if (Mathf.Abs(Mathf.DeltaAngle(stick[hasBall].rot3dnow,stick[hasBall].rot3d))>45 && stick[hasBall].receive==0) {
					r=0.25f;
					dribble=0;
					fac=0.85f;
					stick[hasBall].doDribbleKick=false;
				}
				float radius = 0.6f*r+Mathf.Sin(dribble)*dribbleDistance*r;
				// rot3d is in degrees; z uses minus sine, so the heading maps onto the pitch
				// plane.
				float xx=stick[hasBall].pos3d.x + Mathf.Cos(stick[hasBall].rot3d*Mathf.Deg2Rad) * radius;
				float zz=stick[hasBall].pos3d.z - Mathf.Sin(stick[hasBall].rot3d*Mathf.Deg2Rad) * radius;
				ball.fixedPos=new Vector3(Mathf.Lerp(ball.x,xx,fac),ball.y,Mathf.Lerp(ball.z,zz,fac));
				ball.fixedHeight=0;
				// A keeper inside the goal's width cannot carry the ball beyond the goal lines.
				if (stick[hasBall].role==Role.Goal && Mathf.Abs(ball.fixedPos.z)<GOALZ) {
					ball.fixedPos.x=Mathf.Clamp(ball.fixedPos.x,-HALFX,HALFX);
				}
			} else {
				// When the holder stands still, leftover ball acceleration above 1 is stopped.
				if (isGameRunningCached && hasBall != -1 && stick[hasBall].run==0 && ball.accPrev.magnitude > 1f) ball.SetAcceleration(0,0,0);
			}
		} else {
			if (isGameRunningCached && hasBall != -1 && stick[hasBall].run==0 && ball.accPrev.magnitude > 1f) ball.SetAcceleration(0,0,0);
		}
    }

	/// <summary>
	/// Carries out the carrier's action. For a human it replaces doPass with button input,
	/// including a one-touch press buffered up to 1 s. A shot starts the kick animation and
	/// releases the ball 0.1 s in, as a goal shot or a high ball. A pass picks a receiver and sets
	/// the lead, power and spread. Each release clears hasBall, moves the holder to hadBall and
	/// sets getBall.
	/// </summary>
	void DoShotPass (int who, int doPass) {
		int side = -this.side;
		if (stick[who].team==Team.Team2) side = -side;
		int t=(int)stick[who].team;
		int st1 = t == 1 ? 0 : 11;
		int st2 = t == 1 ? 11 : 0;
		float mx = stick[who].pos3d.x * side;
		float mz = stick[who].pos3d.z;
		
		if (HasCtrl(hasBall,true)) {
			doPass=0;
			if (joypad.ButtonPushEnd(0) && stick[hasBall].CanRun()) {
				if (joypad.ButtonPushEnd(1)) doPass = PASS_;
				else if (joypad.ButtonPushEnd(2)) doPass = SHOT_;
				joypad.ButtonReset(0, false);
			}
			if (joypad.lastButtonPushed == 1 || joypad.lastButtonPushed == 2) {
				if (joypad.timeSinceLastButtonPushed <= 1.0f) {
					// A buffered press counts only when the ball came by pass from a different
					// team-mate. The press time is carried over so the one-touch keeps its charged
					// power.
					if (lastPass != -1 && lastPass != hasBall && stick[lastPass].team == stick[hasBall].team) {
						if (joypad.lastButtonPushed == 1) doPass = PASS_;
						else if (joypad.lastButtonPushed == 2) doPass = SHOT_;
						if (joypad.lastButtonPushed != 0) joypad.buttonPressTime = joypad.lastButtonPressTime;
					}
					joypad.ButtonReset(0, false);
				}
			}
		}
		
		if (doPass==SHOT_ && stick[hasBall].kick==0) {
			stick[hasBall].doKick((ball.y>GOALX),false);
			lastShot = hasBall;
		} else if (stick[hasBall].kick != 0 && stick[hasBall].timer > 3f/30) {
			float bx=HALFX*side;
			float bz=0;
			if (HasCtrl(hasBall,true)) {
				bz=Mathf.Min(joypad.joy.y*1.5f,1)*GOALZ*0.9f;
			} else {
				// The AI hits a fixed spot ±4.185 on its own side with chance
				// shootingAttribute/1.5 and flips it 30% of the time; otherwise it aims anywhere
				// across the goal width.
				if (RandomRange(0,1.5f) < stick[who].shootingAttribute) {
					bz=GOALZ*0.9f;
					if (mz<0) bz=-bz;
					if (RandomValue()>0.7f) bz=-bz;
				} else {
					bz=GOALZ*RandomRange(-1,1);
				}
			}
			float dis = distance(stick[hasBall].pos3d.x,stick[hasBall].pos3d.z,bx,bz);
			dis *= 0.1f;
			// Power grows with possession time, capped at 0.7+0.7·shootingAttribute. Human charge
			// adds up to 0.5, full at 0.666 s of press. For example, attr 1 with timeBall 0.3
			// gives 1.1+0.075 for the AI.
			float wd = 0.8f+timeBall*1;
			float wd2 = 0.7f+stick[who].shootingAttribute*0.7f;
			if (wd>wd2) wd=wd2;
			if (HasCtrl(hasBall,true)) {
				wd+=Mathf.Min(0.5f,joypad.buttonPressTime/0.666f*0.5f);
			} else {
				wd += Mathf.Clamp(timeBall*0.25f,0,0.5f);
			}
			// The spread grows with power and weaker shooting, and scales with a tenth of the
			// distance to the aim point.
			float qd = (1.5f-stick[who].shootingAttribute)*wd;
			bool forcedReverse=false;
			if (t==1) {
				// forcedReverse is set when the carrier runs against the attacking direction. Near
				// goal this takes 25% off the shot power.
				if (stick[hasBall].runDir.x<-0.1f && this.side<0 || stick[hasBall].runDir.x>0.1f && this.side>0) forcedReverse=true;
			}
			if (t==2) {
				if (stick[hasBall].runDir.x>0.1f && this.side<0 || stick[hasBall].runDir.x<-0.1f && this.side>0) forcedReverse=true;
			}
			if (Mathf.Abs(ball.x-bx)<36) {
				if (forcedReverse) wd*=0.75f;
				bool forceLob=false;
				// The lob chance rises with distance: 30 from the line gives 0.286. It is negative
				// inside 18, and applies only to shots above power 1.2.
				float lobby = (Mathf.Abs(ball.x-bx)-18)/42;
				if (wd>1.2f && RandomValue()<lobby) forceLob=true;
				float pz = bz + RandomRange(-1,1)*dis*qd;
				ball.ShotTo(bx,pz,wd,false, forceLob);
				pp.matchResults.shotsOnGoal[(int)stick[hasBall].team]++;
				PlayRecordableAudioClip(audioClipCrowdExcite,Vector3.zero,1);
				// After a shot the opponents' first index is set as getBall. The keeper reacts at
				// once within 12 of a goal line; otherwise after a random delay with a 5% extra
				// 0.1 s.
				getBall=st2;
				hadBall=hasBall;
				hasBall=-1;
				if(Mathf.Abs(ball.x)>HALFX-12) goalieDelay=0;
				else {
					goalieDelay=0.1f+RandomValue()*(1.3f-stick[who].goaltendingAttribute)*0.25f;
					// odds of a fluke
					if (RandomValue()>0.95f) goalieDelay+=0.1f;
				}
			} else {
				// Out of shooting range the kick becomes a high ball 33 units out. The AI sends it
				// forward with a random z drift. A human aims it with the stick, and a neutral
				// stick means forward.
				float fx=side;
				float fz=RandomRange(0,0.75f);
				if (HasCtrl(hasBall,true)) {
					fx=joypad.joy.x;
					fz=joypad.joy.y;
					if (joypad.joy.x==0) {
						if (joypad.joy.y==0) {
							fx=side;
						}
					}
				}
				float ox = stick[hasBall].pos3d.x + fx * 6 * 5.5f;
				float oz = stick[hasBall].pos3d.z + fz * 6 * 5.5f;
				ball.PassHigh(ox,oz,wd);
				getBall = -1;
				hadBall = hasBall;
				hasBall = -1;
			}
			
		}
		
		if (doPass==PASS_ && hasBall!=-1) {
			// pass ball
			// calculate receiving stick
			int r=-1;
			header=fallrueck=false;

			// In the wide final 30 units a cross is tried. A human triggers it only by pointing
			// the stick toward the centre.
			if (stick[hasBall].pos3d.x*side>HALFX-30 && Mathf.Abs(stick[hasBall].pos3d.z)>18) {
				// check for header
				bool usedMapHeaderLng= ( (stick[hasBall].pos3d.z<0 && joypad.joy.y>0.5f) || (stick[hasBall].pos3d.z>0 && joypad.joy.y<-0.5f) );
				if (!HasCtrl(hasBall,true) || usedMapHeaderLng) {

					float lowestZproximity=999;
					// The cross goes to the most central active team-mate in slots st1+5..st1+10
					// who is beyond HALFX-18. fallrueck is set with 50% chance.
					for (int i=st1+5;i<=st1+10;i++) {
						if (i==hasBall) continue;
						if (!stick[i].active) continue;
						float z = Mathf.Abs(stick[i].pos3d.z);
						if (z < lowestZproximity && stick[i].pos3d.x * side > HALFX-18) {
							lowestZproximity = z;
							r=i;
							header=true;
							fallrueck=RandomValue()<0.5f;
						}
					}
				}
			}
			if (r==-1 && HasCtrl(hasBall,true)) {
				r = StickOnUserPassline(who);
			} else if (r==-1) {
				float lowestdist=999;
				float highestdist=0;
				// The AI sometimes plays a long ball, with chance passingAttribute/2, but never
				// from an Off player. A long ball takes the farthest forward team-mate under
				// HALFX-6; otherwise the nearest beyond 4.5 whose role value is not below the
				// holder's.
				bool upAndDown = (RandomValue() <= stick[who].passingAttribute * 0.5f && !(stick[hasBall].role==Role.Off));
				for (int i=st1+1;i<st1+11;i++) {
					if (i==who) continue;
					if (!stick[i].active) continue;
					if (stick[hasBall].role==Role.Off || (int)stick[i].role>=(int)stick[hasBall].role || upAndDown) {
						if (stick[i].pos3d.x*side>=mx) {
							float dis = dist2Sticks(who,i);
							if (!upAndDown && dis<lowestdist && dis>4.5f) {
								lowestdist=dis;
								r=i;
							} else if (upAndDown && dis>highestdist && dis<HALFX-6) {
								highestdist=dis;
								r=i;
							}
						}
					}
				}
				// If nobody is level or ahead, the nearest team-mate whose role value is at most
				// one above the holder's is chosen, in any direction.
				if (r==-1) {
					// required to pass back
					lowestdist=999;
					for (int i=st1+1;i<st1+11;i++) {
						if (i==who) continue;
						if (!stick[i].active) continue;
						if ((int)stick[i].role<=(int)stick[hasBall].role+1) {
							float dis = dist2Sticks(who,i);
							if (dis<lowestdist) {
								lowestdist=dis;
								r=i;
							}
						}
					}
				}
			}
			stick[hasBall].doPass();
			float fx=Mathf.Min(0.75f,joypad.buttonPressTime/0.666f*0.75f);
			if (r!=-1) {
				float dis = dist2Sticks(hasBall,r);
				dis *= 0.25f;
				// Pass power grows with possession time, capped at 0.6+0.5·passingAttribute (0.7
				// for a keeper). A human charge adds up to 0.75.
				float bf=0.4f+timeBall*1;
				float bf2=0.6f+stick[who].passingAttribute*0.5f;
				if (stick[hasBall].role==Role.Goal) bf2=0.7f;
				if (bf>bf2) bf=bf2;
				float dg = 1.5f-stick[who].passingAttribute;
				if (HasCtrl(hasBall,true)) {
					dg=Mathf.Clamp(dg*0.6f,0.25f,0.75f);
					bf+=fx;
				} else {
					bf+=Mathf.Clamp(timeBall*0.25f,0,0.5f);
				}
				// back pass pull
				float passpull = 0;
				if (!header) {
					// The target is led forward in proportion to distance over power, and
					// quartered for mostly sideways passes. For example, 20 apart gives dis 5, and
					// bf 1 gives 12.5, clamped to 12.
					passpull = dis * side * 2.5f / bf;
					if (Mathf.Abs(ball.x-stick[r].pos3d.x)<Mathf.Abs(ball.z-stick[r].pos3d.z)) passpull*=0.25f;
					passpull = Mathf.Clamp(passpull,-6*2,6*2);
				}
				float qq = stick[r].pos3d.x+RandomRange(-1,1)*dis*dg+passpull;
				float qw = stick[r].pos3d.z+RandomRange(-1,1)*dis*dg;
				if (!header) ball.PassTo(qq,qw,bf,false,true);
				else ball.PassHeader(qq,qw,fallrueck);
				pp.matchResults.passes[(int)stick[hasBall].team]++;
			} else {
				// fake pass without receiver
				float qq,qw;
				float bf=0.7f+RandomRange(0,0.2f);
				if (HasCtrl(hasBall,true)) {
					// A neutral stick means forward, as for a high ball.
 					qq = ball.x + (joypad.joy == Vector2.zero ? side : joypad.joy.x) * 6 * 3;
					qw = ball.z + joypad.joy.y * 6 * 3;
					bf+=fx;
				} else {
					qq=stick[hasBall].pos3d.x + 6 * side;
					qw = RandomRange(-1,1)*6*0.25f;
					bf+=RandomRange(0,0.5f);
				}
				ball.PassTo(qq,qw,bf,false,true);
			}
			getBall = r;
			hadBall = hasBall;
			hasBall = -1;
			
			// Gamepad control passes to the intended receiver.
			SetCtrl(getBall,joypad.currentJoypad,true);
		}
	}
	
	/// <summary>
	/// Finishes a header (kick 2) or volley (kick 3) when the ball is within 1.2. The ball's height
	/// must be in the timing window: head+0.5 ±0.5 after 9/30 s, or right foot ±0.5 after 12/30 s.
	/// It then shoots at goal as DoShotPass does and hands possession over.
	/// </summary>
	void DoHeaderShot (int who) {
		int side = -this.side;
		if (stick[who].team==Team.Team2) side = -side;
		int t=(int)stick[who].team;
		int st1 = t == 1 ? 0 : 11;
		int st2 = t == 1 ? 11 : 0;
		float mx = stick[who].pos3d.x * side;
		float mz = stick[who].pos3d.z;
		
		if (distToBall(who) < 1.2f) {
			float there = stick[who].animatedCharacter.transformRightFoot.position.y;
			float th = stick[who].animatedCharacter.bodyHead.transform.position.y + 0.5f;
			if ((stick[who].kick==2 && ball.y>th-0.5f && ball.y<th+0.5f && stick[who].timer > 9f/30) || (stick[who].kick==3 && ball.y>there-0.5f && ball.y<there+0.5f && stick[who].timer > 12f/30)) {
				float bx=HALFX*side;
				float bz=0;
				if (HasCtrl(who,true)) {
					// Human aim uses a 1.75 stick factor, so full aim is reached with less
					// deflection than on a normal shot.
					bz=Mathf.Min(joypad.joy.y*1.75f,1)*GOALZ*0.9f;
				} else {
					if (RandomRange(0,1.5f) < stick[who].shootingAttribute) {
						bz=GOALZ*0.9f;
						if (mz<0) bz=-bz;
						if (RandomValue()>0.7f) bz=-bz;
					} else {
						bz=GOALZ*RandomRange(-1,1);
					}
				}
				bool far=RandomRange(0,1.3f) < stick[who].shootingAttribute;
				// A cross flagged fallrueck is hit harder, at 1.6 instead of 1.2. The far flag is
				// set with chance shootingAttribute/1.3.
				ball.ShotTo(bx,bz,(fallrueck ? 1.6f : 1.2f),far,false);
				pp.matchResults.shotsOnGoal[(int)stick[who].team]++;
				PlayRecordableAudioClip(audioClipCrowdExcite,Vector3.zero,1);
				getBall=st2;
				hadBall=who;
				hasBall=-1;
				goalieDelay=0.1f+RandomValue()*(1.3f-stick[who].goaltendingAttribute)*0.25f;
				// odds of a fluke
				if (RandomValue()>0.95f) goalieDelay+=0.1f;
				header=fallrueck=false;
			}
		}
		// The cross flags are cleared once the ball has flown over 1 s and bounced, so they do not
		// carry over to later play.
		if (ball.flyTime > 1f && ball.bounce) header=fallrueck=false;
		
	}
}
