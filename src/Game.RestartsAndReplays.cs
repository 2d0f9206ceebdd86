/*
 * Sets up and runs match restarts and goal replays on a partial Game component, sharing its fields
 * with the rest of the class: the stick array, ball, hasBall/getBall/hadBall, timer and the
 * restart flags. PrepareThrowin and PreparePenalty place players and ball, then clear goal, out_
 * and timer. SpecialAI waits for the taker's button release, or decides for a computer player,
 * walks the taker onto the ball and kicks. Each kick moves possession from hasBall to getBall.
 * PrepareReplay, RestartReplay and EndReplay park goal in replay and restore it, cycling mirrored
 * cameras on each pass.
 */
using UnityEngine;

public partial class Game : MonoBehaviour
{
    /// <summary>
    /// Places every player for a throw-in at outPos and picks the thrower. out_ is expected to hold
    /// 20 or 21: 20 takes the thrower from indices 1..7, any other value from 12..18. The value is
    /// then copied into throwin, and out_, goal and timer are cleared, which is what SpecialAI's
    /// throw-in branches key on.
    /// </summary>
    private void PrepareThrowin()
    {
        for (int i = 0; i < sticks; i++)
        {
            stick[i].dontRun = false;
            stick[i].defend = 0f;
            // Keepers return to their base spot; outfield players shift with the ball instead.
            if (stick[i].role == Role.Goal)
                this.RunToBase(i, false);
            else
            {
                float shiftX = this.outPos.x;
                // Index 6 (17 for Team2) is the reference player whose base x measures how far the
                // whole team slides toward the ball.
                int refIndex = 6;
                if (this.stick[i].team == Team.Team2)
                    refIndex += 11;

                shiftX = this.outPos.x - this.stick[refIndex].basePos.x;
                // The slide is capped at 6*8=48 when the ball and the reference base are in
                // opposite halves, or 6*3=18 when they are on the same side. Example: outPos.x=30
                // with base x=10 gives 20, clamped to 18; outPos.x=30 with base x=-10 gives 40,
                // which stays.
                int maxShift = 8;
                if ((this.outPos.x < 0f && this.stick[refIndex].basePos.x < 0f) || (this.outPos.x > 0f && this.stick[refIndex].basePos.x > 0f))
                    maxShift = 3;

                if (shiftX > 6 * maxShift)
                    shiftX = 6 * maxShift;

                if (shiftX < -6 * maxShift)
                    shiftX = -6 * maxShift;

                // Midfielders follow 80% of the slide and defenders 70%, so the lines spread
                // instead of moving as one block; other roles take the full amount.
                if (this.stick[i].role == Role.Mid)
                    shiftX *= 0.8f;
                else if (this.stick[i].role == Role.Def)
                    shiftX *= 0.7f;

                // The throwing team (Team1 on 20, Team2 on 21) moves 6 toward the touchline the
                // ball left by, and the other team moves 3 away from it; the sign flips for the
                // negative-z line.
                float shiftZ = 0f;
                if ((this.stick[i].team == Team.Team1 && this.out_ == 20) || (this.stick[i].team == Team.Team2 && this.out_ == 21))
                    shiftZ = 6f;
                else
                    shiftZ = -3f;

                if (this.outPos.z < 0f)
                    shiftZ = -shiftZ;

                float jitter = 2.4f;
                float targetX = this.stick[i].basePos.x + this.RandomRange(-1f, 1f) * jitter + shiftX;
                float targetZ = this.stick[i].basePos.z + this.RandomRange(-1f, 1f) * jitter + shiftZ;
                // Targets beyond 24 in either z direction are pulled 6 back in, so jitter plus
                // shift cannot put a player right on the line.
                if (targetZ > 24f)
                    targetZ -= 6f;
                else if (targetZ < -24f)
                    targetZ += 6f;

                this.stick[i].runTo.Set(targetX, 0f, targetZ);
            }
        }
        float x = this.outPos.x;
        // The thrower stands at z ±36 on the ball's side, and the ball is reset slightly inside
        // that, at 95% (±34.2).
        float throwZ = ((this.outPos.z > 0f) ? 6 : -6) * 6f;
        int firstIndex = (this.out_ == 20) ? 1 : 12;
        float bestDist = 999f;
        int thrower = -1;
        // Only the seven players from firstIndex are considered, and the active one nearest the
        // throw spot wins.
        for (int j = firstIndex; j < firstIndex + 7; j++)
        {
            if (this.stick[j].active)
            {
                float dist = this.distance(x, throwZ, this.stick[j].pos3d.x, this.stick[j].pos3d.z);
                if (dist < bestDist)
                {
                    bestDist = dist;
                    thrower = j;
                }
            }
        }
        this.stick[thrower].runTo.Set(x, 0f, throwZ);
        this.ball.Reset(x, 0f, throwZ * 0.95f);
        this.hasBall = thrower;
        // hadBall is set together with hasBall so that CheckCrowdWhistle counts the thrower's team
        // as holding the ball.
        this.hadBall = this.hasBall;
        this.SetCtrl(this.hasBall, true);
        // throwin keeps the 20/21 value, which SpecialAI reads to pin the ball to the thrower's
        // hands and to draw receivers from the right slots.
        this.throwin = this.out_;
        this.goal = 0;
        this.out_ = 0;
        this.timer = 0f;
        this.ResetGoals();
    }
    /// <summary>
    /// Sets up either a penalty after a foul (foul != 0) or the next kick of a shootout, then puts
    /// shooter, keeper and ball along z=0 on the side given by dir. With penalty 1 the shooter
    /// comes from slots 0..10 and slot 11 keeps goal; with 2 it is the reverse. penaltyStep
    /// restarts at 0, and foul, goal, out_ and timer are cleared.
    /// </summary>
    private void PreparePenalty()
    {
        int dir = 1;
        if (this.foul != 0)
        {
            // A foul value of 1 gives penalty 2, and any other non-zero value gives 1. dir then
            // turns the whole setup toward negative x when penalty 1 meets side 1 or penalty 2
            // meets side -1.
            this.penalty = ((this.foul != 1) ? 1 : 2);
            if (this.penalty == 1 && this.side == 1)
                dir = -1;

            if (this.penalty == 2 && this.side == -1)
                dir = -1;

            for (int i = 0; i < this.sticks; i++)
            {
                if (this.stick[i].role != Role.Goal)
                {
                    // Outfield players keep their z but move to x = 6*lineX: 30.6 near the middle
                    // (|z|<9) or 34.8 wider out, with ±0.54 jitter. Defenders whose team value
                    // equals penalty hold at 24 instead.
                    float lineX = (Mathf.Abs(this.stick[i].runTo.z) < 9f) ? 5.1f : 5.8f;
                    if (this.stick[i].team == (Team)this.penalty && this.stick[i].role == Role.Def)
                        lineX = 4f;

                    this.stick[i].runTo.x = (6 * lineX + this.RandomRange(-1f, 1f) * 6 * 0.09f) * (dir);
                }
            }
        }
        else
        {
            // In a shootout, penalty is 1 in odd periods. Both squads line up in fans at x
            // 28.2+0.6j and z ±(4.5+1.14j) with small jitter, slots 0..10 on positive z; j=10
            // stands near x 34.2, z 15.9. dir stays 1 here, so shootout kicks go to positive x.
            this.penalty = ((this.period % 2 == 1) ? 1 : 2);
            for (int j = 0; j < 11; j++)
            {
                this.stick[j].runTo.Set(28.199999f + j * 6 * 0.1f + this.RandomRange(-1f, 1f) * 6 * 0.1f, 0f, 4.5f + j * 6 * 0.19f + this.RandomRange(-1f, 1f) * 6 * 0.05f);
                this.stick[j + 11].runTo.Set(28.199999f + j * 6 * 0.1f + this.RandomRange(-1f, 1f) * 6 * 0.1f, 0f, ((-4.5f) + (-j) * 6 * 0.19f) + this.RandomRange(-1f, 1f) * 6 * 0.05f);
            }
        }
        int keeper = (this.penalty == 1) ? 11 : 0;
        int shooter = (this.penalty == 1) ? 10 : 21;
        // The shooter steps back one slot every two shootout kicks and wraps after five, because
        // integer division runs before the modulo. Shootout 1-2 gives offset 0, 3-4 gives 1, 9-10
        // gives 4, and 11-12 gives 0 again. The resulting index is passed through
        // CheckSticksAndRedCards and its result is used.
        shooter -= (this.shootout - 1) / 2 % 5;
        shooter = this.CheckSticksAndRedCards(shooter);
        // Shooter at 37.2, ball at 42 and keeper at 52.8, all on z=0 and mirrored by dir.
        this.stick[shooter].runTo.Set(37.199997f * dir, 0f, 0f);
        this.stick[keeper].runTo.Set(52.800003f * dir, 0f, 0f);
        this.ball.Reset(42f * dir, 0f, 0f);
        for (int k = 0; k < this.sticks; k++)
        {
            this.stick[k].dontRun = false;
            this.stick[k].defend = 0f;
        }
        this.hasBall = shooter;
        this.hadBall = this.hasBall;
        this.lastShot = shooter;
        // SetCtrl is called for both shooter and keeper; SpecialAI later uses HasCtrl on each to
        // choose between joystick input and a random computer decision.
        this.SetCtrl(shooter, true);
        this.SetCtrl(keeper, true);
        this.foul = 0;
        this.goal = 0;
        this.out_ = 0;
        this.timer = 0f;
        // SpecialAI acts on the kick only once penaltyStep is 1, and sets it to 2 when the ball is
        // struck.
        this.penaltyStep = 0;
        this.chearer = -1;
        if (this.hud.panelOverlay.Visible())
            this.hud.panelOverlay.Close();

        this.ResetGoals();
    }

    /// <summary>
    /// Moves the pending goal value into replay, so goal reads 0 until EndReplay copies it back.
    /// Recording stops, and the HUD swaps the top bar for the replay view; EndReplay must follow to
    /// undo all of this.
    /// </summary>
    private void PrepareReplay() {
        this.replay = this.goal;
        this.replayCount = 0;
        this.goal = 0;
        this.out_ = 0;
        this.timer = 0f;
        this.timerReplay = 0f;
        this.isRecording = false;
        this.hud.StartRecordMenuWithoutControls();
        this.hud.panelTopBar.SetActive(false);
        this.hud.zendatorTV.SetActive(true);
        this.ResetGoals();
    }
    /// <summary>
    /// Undoes PrepareReplay. goal gets its value back from replay, replay returns to 0, the record
    /// menu closes, the top bar returns and every replay camera is switched off.
    /// </summary>
    private void EndReplay()
    {
        this.goal = this.replay;
        this.replay = 0;
        this.timer = 0f;
        this.timerReplay = 0f;
        this.hud.menuRecord.OnCloseClicked();
        this.hud.panelTopBar.SetActive(true);
        this.hud.zendatorTV.SetActive(false);
        for (int i = 0; i < this.camerasReplay.Length; i++)
        {
            this.camerasReplay[i].enabled = false;
        }
    }
    /// <summary>
    /// Starts another pass of the replay unless the record menu is already auto-playing. Each pass
    /// plays the last Defs.replayTimeInSeconds and views it through the next replay camera, with
    /// the main and extra cameras switched off.
    /// </summary>
    private void RestartReplay()
    {
        if (this.hud.menuRecord.autoplayBack)
            return;

        this.replayCount++;
        // replayCount 1 passes false, 2 passes true and 3 false again, so consecutive passes
        // alternate this argument.
        this.hud.menuRecord.PlaybackLastSeconds((Defs.replayTimeInSeconds), (this.replayCount % 2) == 0);
        this.hud.menuRecord.Play();
        this.cameraMove.GetComponent<Camera>().enabled = false;
        for (int i = 0; i < this.extraCameras.Length; i++)
        {
            this.extraCameras[i].enabled = false;
        }
        for (int k = 0; k < this.camerasReplay.Length; k++)
        {
            this.camerasReplay[k].enabled = false;
        }
        // Camera poses are saved for one end of the pitch. When side and replay pair as (-1,2) or
        // (1,1), the pose is mirrored across x=0 by negating position.x and the yaw in rotation.y.
        bool mirrored = this.side == -1 && this.replay == 2 || this.side == 1 && this.replay == 1;
        Vector3 position = this.camerasReplay[this.replayCam].GetComponent<SaveTransformOnStart>().position;
        Vector3 rotation = this.camerasReplay[this.replayCam].GetComponent<SaveTransformOnStart>().rotation;
        if (mirrored)
        {
            position.x *= -1f;
            rotation.y *= -1f;
        }
        this.camerasReplay[this.replayCam].transform.position = position;
        this.camerasReplay[this.replayCam].transform.rotation = Quaternion.Euler(rotation);
        this.camerasReplay[this.replayCam].enabled = true;
        // Random.Range with int arguments excludes the upper bound, so the camera index advances
        // by 1, 2 or 3 and then wraps by one subtraction; with 5 cameras, 4+3=7 becomes 2.
        this.replayCam += UnityEngine.Random.Range(1, 4);
        if (this.replayCam >= this.camerasReplay.Length)
        {
            this.replayCam -= this.camerasReplay.Length;
        }
        this.ResetGoals();
    }
    /// <summary>
    /// Finds the teammate the player aims at with the joystick. A point is walked outward from the
    /// player along the joystick direction, and the method returns the first teammate by index, not
    /// the closest, that can run and lies within a radius of that point. It returns -1 if no one
    /// qualifies.
    /// </summary>
    private int StickOnUserPassline(int who)
    {
        Vector2 joy = this.joypad.joy;
        // A centred joystick normalizes to a zero vector, so the point never leaves the player and
        // only the radius grows.
        joy.Normalize();
        float stepBase = 3f;
        float stepGrowth = 0.12f;
        float radiusNear = 1.2f;
        float radiusFar = 3f;
        for (int i = 0; i < 2; i++)
        {
            float lineX = this.stick[who].pos3d.x;
            float lineZ = this.stick[who].pos3d.z;
            // There are nine steps of growing length: the point is 3.12 away after step 1, 6.36
            // after step 2 and about 32.4 after step 9.
            for (int j = 1; j < 10; j++)
            {
                lineX += joy.x * (stepBase + j * stepGrowth);
                lineZ += joy.y * (stepBase + j * stepGrowth);
                // In pass 0 the radius is 1.2*(j+1), from 2.4 at step 1 to 12 at step 9. Pass 1
                // uses 3*j, from 3 to 27, so the wider search runs only when the narrow one finds
                // nobody.
                float radius = (i == 0) ? (radiusNear + radiusNear * j) : (radiusFar * j);
                float nearest = 999f;
                // Teammates fill 11 consecutive slots, starting at 0 for Team1 and at 11
                // otherwise.
                int firstIndex = (this.stick[who].team == Team.Team1) ? 0 : 11;
                for (int k = firstIndex; k < 11 + firstIndex; k++)
                {
                    if (k != who && this.stick[k].CanRun())
                    {
                        float dist = this.distance(lineX, lineZ, this.stick[k].pos3d.x, this.stick[k].pos3d.z);
                        if (dist < radius)
                        {
                            nearest = dist;
                            return k;
                        }
                    }
                }
            }
        }
        return -1;
    }
    /// <summary>
    /// Sends a player back toward basePos with up to ±3 random offset in x and z; keepers and
    /// online games get no offset. The target is replaced only when forceSet is true or the current
    /// runTo is more than 6 off on either axis, so repeated calls do not re-roll the offset while
    /// the player already heads near base.
    /// </summary>
    private void RunToBase(int who, bool forceSet = false)
    {
        float spread = 3f;
        if (this.stick[who].role == Role.Goal || this.isOnline)
            spread = 0f;

        float targetX = this.stick[who].basePos.x + this.RandomRange(-1f, 1f) * spread;
        float targetZ = this.stick[who].basePos.z + this.RandomRange(-1f, 1f) * spread;
        if (forceSet || Mathf.Abs(this.stick[who].runTo.x - targetX) > 6f || Mathf.Abs(this.stick[who].runTo.z - targetZ) > 6f)
            this.stick[who].runTo.Set(targetX, 0f, targetZ);
    }
    /// <summary>
    /// Plays a crowd whistle when one team has been last to touch the ball for too long. The timer
    /// runs only while the game is running, and a change in hadBall's team restarts it.
    /// </summary>
    private void CheckCrowdWhistle()
    {
        if (!this.isGameRunningCached)
        {
            this.crowdWhistleTimer = 0f;
            return;
        }
        if (this.hadBall == -1)
            return;

        Team team = this.stick[this.hadBall].team;
        if (team == this.teamWithBall)
            this.crowdWhistleTimer += Time.deltaTime;
        else
        {
            this.teamWithBall = team;
            this.crowdWhistleTimer = 0f;
        }
        // The threshold grows 3.5 s for each whistle already played: more than 20 s for the first,
        // 23.5 s for the second and 27 s for the third.
        if (this.crowdWhistleTimer <= 20f + this.crowdWhistlesDone * 3.5f)
            return;

        // Past the threshold nothing plays unless the last toucher is a defender or keeper. The
        // timer is not reset in that case, so the whistle comes as soon as the ball goes back to
        // one of them.
        if (this.stick[this.hadBall].role != Role.Def && this.stick[this.hadBall].role != Role.Goal)
            return;

        // One clip is picked at random (the int Random.Range excludes the upper bound). The timer
        // then restarts, and the raised count lifts the next threshold.
        int clip = UnityEngine.Random.Range(0, this.audioClipCrowdWhistle.Length);
        PlayRecordableAudioClip(this.audioClipCrowdWhistle[clip], Vector3.zero, 1f);
        this.crowdWhistleTimer = 0f;
        this.crowdWhistlesDone++;
    }
    /// <summary>
    /// Handles set pieces for player who; each branch acts only when who holds the ball and its
    /// flag (kickoff, goalkick, corner, freekick, throwin, penalty) is non-zero. Button 0's release
    /// starts the restart, and lastButtonPushed then latches, so later calls keep walking the taker
    /// onto the ball until it is close enough to kick. Each kick moves possession: getBall takes
    /// the receiver (-1 for an aimless ball), hadBall the taker, hasBall -1; control passes to
    /// getBall and button 0 is reset.
    /// </summary>
    private void SpecialAI(int who)
    {
        this.HasCtrl(this.hasBall, true);
        // attackDir is the x sign of the goal this player's team attacks: -side for Team1 and
        // +side for Team2. The corner header search and the computer free kick use it.
        int attackDir = -this.side;
        if (this.stick[who].team == Team.Team2)
            attackDir = -attackDir;

        int teamIndex = (int)this.stick[who].team;
        int ownFirst = (teamIndex == 1) ? 0 : 11;
        int otherFirst = (teamIndex == 1) ? 11 : 0;
        // The kick-off happens at once with no run-up: on release the ball goes to slot 8 (kickoff
        // 1) or 19, after CheckSticksAndRedCards.
        if (who == this.hasBall && this.joypad.ButtonPushEnd(0, false, Team.NotSet) && this.kickoff != 0)
        {
            int receiver = (this.kickoff == 1) ? 8 : 19;
            receiver = this.CheckSticksAndRedCards(receiver);
            this.ball.PassTo(this.stick[receiver].pos3d.x, this.stick[receiver].pos3d.z, 1f, false, true);
            this.pp.matchResults.passes[(int)this.stick[this.hasBall].team]++;
            this.stick[this.hasBall].doPass();
            this.kickoff = 0;
            this.getBall = receiver;
            this.hadBall = this.hasBall;
            this.hasBall = -1;
            this.header = (this.fallrueck = false);
            this.SetCtrl(this.getBall, this.joypad.currentJoypad, true);
            this.joypad.ButtonReset(0, false);
            this.hud.panelEasyGameHint.Hide();
            return;
        }
        if (who == this.hasBall && this.goalkick != 0)
        {
            // lastButtonPushed records which button ended: 1 when button 1 also ended, 2
            // otherwise. The press time is kept to scale power. Because the value stays non-zero,
            // this branch keeps running on later calls after the button is up.
            if (this.joypad.ButtonPushEnd(0, false, Team.NotSet) || this.lastButtonPushed != 0)
            {
                if (this.lastButtonPushed == 0)
                {
                    this.lastButtonPushed = ((!this.joypad.ButtonPushEnd(1, false, Team.NotSet)) ? 2 : 1);
                    this.lastButtonTime = this.joypad.buttonPressTime;
                }
                this.stick[this.hasBall].runTo = new Vector3(this.ball.x, 0f, this.ball.z);
                this.hadBall = this.hasBall;
                // The kick happens once the taker is within 0.6 of the ball in x; until then the
                // call returns and the taker keeps running toward the ball.
                if (Mathf.Abs(this.stick[this.hasBall].pos3d.x - this.ball.x) < 0.6f)
                {
                    int receiver = this.hasBall;
                    if (this.HasCtrl(this.hasBall, true))
                    {
                        // A human who ended with button 2, or who aims at nobody, gets a high
                        // clearance; otherwise the pass goes to the aimed teammate.
                        if (this.lastButtonPushed == 2)
                            receiver = -1;
                        else
                            receiver = this.StickOnUserPassline(who);

                    }
                    else
                    {
                        // A computer taker clears high half the time. Otherwise it picks a random
                        // active teammate: (int)RandomRange(0, 9.99) yields 0..9, so slots 1..10
                        // or 12..21.
                        if (this.RandomValue() < 0.5f)
                            receiver = -1;
                        else
                        {
                            while (receiver == this.hasBall || !this.stick[receiver].active)
                            {
                                receiver = (int)this.RandomRange(0f, 9.99f) + ((this.goalkick == 1) ? 1 : 12);
                            }
                        }
                    }
                    if (receiver != -1)
                    {
                        float power = 0.9f + this.RandomRange(0f, 0.2f);
                        if (this.HasCtrl(this.hasBall, true))
                        {
                            // Holding longer adds power, up to the full 0.5 at 0.666 s. A 0.333 s
                            // hold adds 0.25, giving 1.15-1.35 on top of the 0.9-1.1 base.
                            float extra = Mathf.Min(0.5f, this.lastButtonTime / 0.666f * 0.5f);
                            power += extra;
                        }
                        else
                        {
                            power += this.RandomRange(0f, 0.5f);
                        }
                        this.ball.PassTo(this.stick[receiver].pos3d.x, this.stick[receiver].pos3d.z, power, true, true);
                        this.pp.matchResults.passes[(int)this.stick[this.hasBall].team]++;
                    }
                    else
                    {
                        float power = 1.3f;
                        if (this.HasCtrl(this.hasBall, true))
                        {
                            float nudge = 0f;
                            // With the joystick idle, the target is nudged 3.6 (0.1*36) toward
                            // x=0, so a ball at x=-50 is cleared to about x=-46.4. A pushed
                            // joystick aims up to 36 from the ball per axis.
                            if (this.joypad.joy.x == 0f && this.joypad.joy.y == 0f)
                                nudge = ((this.ball.x >= 0f) ? -0.1f : 0.1f);

                            float x = this.ball.x + (this.joypad.joy.x + nudge) * 6f * 6f;
                            float z = this.ball.z + this.joypad.joy.y * 6f * 6f;
                            float extra = Mathf.Min(0.5f, this.lastButtonTime / 0.666f * 0.5f);
                            power += extra;
                            this.ball.PassHigh(x, z, power);
                        }
                        else
                        {
                            power += this.RandomRange(0f, 0.5f);
                            // The computer clearance goes to x=0 at a random z within ±22.5.
                            this.ball.PassHigh(0f, this.RandomRange(-1f, 1f) * HALFZ * 0.75f, power);
                        }
                    }
                    this.stick[this.hasBall].doPass();
                    this.goalkick = 0;
                    this.lastButtonPushed = 0;
                    this.getBall = receiver;
                    this.hadBall = this.hasBall;
                    this.hasBall = -1;
                    this.header = (this.fallrueck = false);
                    this.SetCtrl(this.getBall, this.joypad.currentJoypad, true);
                    this.joypad.ButtonReset(0, false);
                }
                return;
            }
        }
        if (who == this.hasBall && this.corner != 0)
        {
            if (this.joypad.ButtonPushEnd(0, false, Team.NotSet) || this.lastButtonPushed != 0)
            {
                if (this.lastButtonPushed == 0)
                {
                    this.lastButtonPushed = ((!this.joypad.ButtonPushEnd(1, false, Team.NotSet)) ? 2 : 1);
                    this.lastButtonTime = this.joypad.buttonPressTime;
                }
                // Corner 10 asks for a header with a button-2 release; corner 11 decides by a 75%
                // roll when the taker reaches the ball.
                if ((this.corner == 10 && this.joypad.ButtonPushEnd(2, false, Team.NotSet)) || (this.corner == 11 && this.distToBall(this.hasBall) < 0.6f && this.RandomValue() < 0.75f))
                {
                    this.header = true;
                }
                this.stick[this.hasBall].runTo = new Vector3(this.ball.x, 0f, this.ball.z);
                this.hadBall = this.hasBall;
                if (this.distToBall(this.hasBall) < 0.6f)
                {
                    int receiver = this.hasBall;
                    if (this.header)
                    {
                        receiver = -1;
                        float bestZ = 999f;
                        // For a header, the search looks at the taker's team-mates in slots 5..10
                        // that stand beyond x 36 in the attack direction, and the one closest to
                        // z=0 wins (with none there, no one receives). fallrueck is rolled from
                        // that player's fallrueckAttribute scaled by 0.7.
                        for (int j = ownFirst + 5; j <= ownFirst + 10; j++)
                        {
                            if (j != this.hasBall && this.stick[j].active)
                            {
                                float absZ = Mathf.Abs(this.stick[j].pos3d.z);
                                if (absZ < bestZ && this.stick[j].pos3d.x * attackDir > 36f)
                                {
                                    bestZ = absZ;
                                    receiver = j;
                                    this.header = true;
                                    this.fallrueck = (this.RandomValue() < this.stick[j].fallrueckAttribute * 0.7f);
                                }
                            }
                        }
                    }
                    else if (this.HasCtrl(this.hasBall, true))
                    {
                        receiver = this.StickOnUserPassline(who);
                        // A human pass to a teammate within 18 of z=0 also becomes a header, with
                        // fallrueck set at a 50% chance.
                        if (receiver != -1 && Mathf.Abs(this.stick[receiver].pos3d.z) < 18f)
                        {
                            this.header = true;
                            this.fallrueck = (this.RandomValue() < 0.5f);
                        }
                    }
                    else if (System.Array.FindIndex(this.stick, (this.corner == 10) ? 5 : 16, 6, s => s.active && s != this.stick[this.hasBall]) == -1)
                    {
                        // With no one else active in slots 5..10 (corner 10) or 16..21, no one receives.
                        receiver = -1;
                    }
                    else
                    {
                        while (receiver == this.hasBall || !this.stick[receiver].active)
                        {
                            // A computer taker with no header picks a random active player from
                            // slots 5..10 (corner 10) or 16..21.
                            receiver = (int)this.RandomRange(0f, 5.99f) + ((this.corner == 10) ? 5 : 16);
                        }
                    }
                    if (receiver != -1)
                    {
                        // The cross can miss by up to a quarter of the distance times (1.5 -
                        // passingAttribute) on each axis. A receiver 40 away with passingAttribute
                        // 0.9 gives up to ±6.
                        float spread = this.dist2Sticks(this.hasBall, receiver);
                        spread *= 0.25f;
                        float inaccuracy = 1.5f - this.stick[who].passingAttribute;
                        float toX = this.stick[receiver].pos3d.x + this.RandomRange(-1f, 1f) * spread * inaccuracy;
                        float toZ = this.stick[receiver].pos3d.z + this.RandomRange(-1f, 1f) * spread * inaccuracy;
                        // Receivers more than 15 from z=0 get a normal pass; central ones get
                        // PassHeader with the fallrueck flag.
                        if (Mathf.Abs(this.stick[receiver].pos3d.z) > 15f)
                        {
                            this.ball.PassTo(toX, toZ, 0.7f + this.RandomRange(0f, 0.2f), true, true);
                        }
                        else
                        {
                            this.ball.PassHeader(toX, toZ, this.fallrueck);
                        }
                        this.pp.matchResults.passes[(int)this.stick[this.hasBall].team]++;
                    }
                    else
                    {
                        // With no receiver, the ball goes up to 18 from the taker per axis along
                        // the joystick; an idle joystick nudges it 1.8 toward z=0.
                        float nudge = (this.joypad.joy.x == 0f && this.joypad.joy.y == 0f) ? ((this.ball.z >= 0f) ? -0.1f : 0.1f) : 0f;
                        float tox = this.stick[this.hasBall].pos3d.x + this.joypad.joy.x * 6f * 3f;
                        float toz = this.stick[this.hasBall].pos3d.z + (this.joypad.joy.y + nudge) * 6f * 3f;
                        this.ball.PassTo(tox, toz, 0.7f + this.RandomRange(0f, 0.2f), true, true);
                    }
                    this.stick[this.hasBall].doPass();
                    // The corner tally rises on every corner kick, but the pass tally only in the
                    // receiver branch above.
                    this.pp.matchResults.corners[(int)this.stick[this.hasBall].team]++;
                    this.corner = 0;
                    this.lastButtonPushed = 0;
                    this.getBall = receiver;
                    this.hadBall = this.hasBall;
                    this.hasBall = -1;
                    this.SetCtrl(this.getBall, this.joypad.currentJoypad, true);
                    this.joypad.ButtonReset(0, false);
                }
                return;
            }
        }
        if (who == this.hasBall && this.freekick != 0)
        {
            if (this.joypad.ButtonPushEnd(0, false, Team.NotSet) || this.lastButtonPushed != 0)
            {
                if (this.lastButtonPushed == 0)
                {
                    this.lastButtonPushed = ((!this.joypad.ButtonPushEnd(1, false, Team.NotSet)) ? 2 : 1);
                    this.lastButtonTime = this.joypad.buttonPressTime;
                }
                this.stick[this.hasBall].runTo = new Vector3(this.ball.x, 0f, this.ball.z);
                this.hadBall = this.hasBall;


                if (Mathf.Abs(this.stick[this.hasBall].pos3d.x - this.ball.x) < 0.6f)
                {
                    int receiver = this.hasBall;
                    if (this.HasCtrl(this.hasBall, true))
                    {
                        if (this.lastButtonPushed == 2)
                            receiver = -1;
                        else
                            receiver = this.StickOnUserPassline(who);

                    }
                    else
                    {
                        // A computer taker plays a high ball forward 25% of the time. Otherwise it
                        // passes to the nearest active teammate more than 6 from the ball, from
                        // slots 1..10 or 12..21 depending on freekick.
                        if (this.RandomValue() < 0.25f)
                            receiver = -1;
                        else
                        {
                            int firstIndex = (this.freekick == 1) ? 1 : 12;
                            float bestDist = 999f;
                            for (int k = firstIndex; k < firstIndex + 10; k++)
                            {
                                if (k != this.hasBall && this.stick[k].active)
                                {
                                    float dist = this.distToBall(k);
                                    if (dist > 6f && dist < bestDist)
                                    {
                                        bestDist = dist;
                                        receiver = k;
                                    }
                                }
                            }
                        }
                    }
                    if (receiver != -1)
                    {
                        float power = 0.9f + this.RandomRange(0f, 0.2f);
                        if (this.HasCtrl(this.hasBall, true))
                        {
                            float extra = Mathf.Min(0.5f, this.lastButtonTime / 0.666f * 0.5f);
                            power += extra;
                        }
                        else
                        {
                            power += this.RandomRange(0f, 0.2f);
                        }
                        this.ball.PassTo(this.stick[receiver].pos3d.x, this.stick[receiver].pos3d.z, power, false, true);
                    }
                    else
                    {
                        float power = 1.3f;
                        if (this.HasCtrl(this.hasBall, true))
                        {
                            float nudge = 0f;
                            if (this.joypad.joy.x == 0f && this.joypad.joy.y == 0f)
                                nudge = ((this.ball.x >= 0f) ? -0.1f : 0.1f);

                            float x = this.ball.x + (this.joypad.joy.x + nudge) * 6f * 6f;
                            float z = this.ball.z + this.joypad.joy.y * 6f * 6f;
                            float extra = Mathf.Min(0.5f, this.lastButtonTime / 0.666f * 0.5f);
                            power += extra;
                            this.ball.PassHigh(x, z, power);
                        }
                        else
                        {
                            power += this.RandomRange(0f, 0.5f);
                            // The computer high ball goes 12 ahead in attackDir, with up to ±6
                            // sideways.
                            this.ball.PassHigh(this.ball.x + 12f * attackDir, this.ball.z + this.RandomRange(-1f, 1f) * 6f, power);
                        }
                    }
                    // Unlike the goal kick, both the pass and free-kick tallies rise whichever
                    // kind of kick was taken.
                    this.pp.matchResults.passes[(int)this.stick[this.hasBall].team]++;
                    this.pp.matchResults.freekicks[(int)this.stick[this.hasBall].team]++;
                    this.stick[this.hasBall].doPass();
                    this.freekick = 0;
                    this.lastButtonPushed = 0;
                    this.getBall = receiver;
                    this.hadBall = this.hasBall;
                    this.hasBall = -1;
                    this.SetCtrl(this.getBall, this.joypad.currentJoypad, true);
                    this.joypad.ButtonReset(0, false);
                }
                return;
            }
        }
        // While the thrower is within 1.98 of the ball, the ball is pinned between the hands on
        // each call, with z scaled by 0.98, so it follows the throw animation. Value 24 is
        // excluded because by then the ball has already been released.
        if (who == this.hasBall && this.throwin != 0 && this.throwin != 24 && this.distToBall(this.hasBall) < 1.98f)
        {
            this.ball.fixedPos = new Vector3((this.stick[this.hasBall].animatedCharacter.transformLeftHand.position.x + this.stick[this.hasBall].animatedCharacter.transformRightHand.position.x) * 0.5f, this.ball.y, (this.stick[this.hasBall].animatedCharacter.transformLeftHand.position.z + this.stick[this.hasBall].animatedCharacter.transformRightHand.position.z) * 0.5f * 0.98f);
            this.ball.fixedHeight = (this.stick[this.hasBall].animatedCharacter.transformLeftHand.position.y + this.stick[this.hasBall].animatedCharacter.transformRightHand.position.y) * 0.5f;
            if (this.throwin == 20 || this.throwin == 21)
                this.stick[this.hasBall].holdingBall = true;
        }
        if (who == this.hasBall && this.throwin != 0)
        {
            if (this.joypad.ButtonPushEnd(0, false, Team.NotSet) || this.lastButtonPushed != 0)
            {
                if (this.lastButtonPushed == 0)
                {
                    this.lastButtonPushed = ((!this.joypad.ButtonPushEnd(1, false, Team.NotSet)) ? 2 : 1);
                    this.lastButtonTime = this.joypad.buttonPressTime;
                    // The throw target is decided once, at the press, and stored in throwinPassTo,
                    // throwinPassX and throwinPassZ. The throw itself happens on a later call,
                    // when the animation reaches ThrowPhase.Throw, and aims where the receiver
                    // stood at the press.
                    this.throwinPassTo = 0;
                    if (this.HasCtrl(this.hasBall, true))
                    {
                        this.throwinPassTo = this.StickOnUserPassline(who);
                    }
                    else
                    {
                        float dist = 999f;
                        // A computer thrower draws random teammates (slots 1..10 or 12..21) until
                        // one is within 6*factor. factor grows 0.1 per draw, so the limit starts
                        // at 24 and widens until a draw fits.
                        for (float factor = 4f; dist > 6 * factor; factor += 0.1f)
                        {
                            this.throwinPassTo = this.hasBall;
                            while (this.throwinPassTo == this.hasBall || !this.stick[this.throwinPassTo].active)
                            {
                                this.throwinPassTo = (int)this.RandomRange(0f, 9.99f) + ((this.throwin == 20) ? 1 : 12);
                            }
                            dist = this.dist2Sticks(this.hasBall, this.throwinPassTo);
                        }
                    }
                    if (this.throwinPassTo != -1)
                    {
                        this.throwinPassX = this.stick[this.throwinPassTo].pos3d.x;
                        this.throwinPassZ = this.stick[this.throwinPassTo].pos3d.z;
                    }
                    else
                    {
                        float nudge = (this.joypad.joy.x == 0f && this.joypad.joy.y == 0f) ? ((this.ball.z >= 0f) ? -0.1f : 0.1f) : 0f;
                        this.throwinPassX = this.stick[this.hasBall].pos3d.x + this.joypad.joy.x * 6f * 3f;
                        this.throwinPassZ = this.stick[this.hasBall].pos3d.z + (this.joypad.joy.y + nudge) * 6f * 3f;


                        // If the aim point lies outside HALFX, x is reset to 0; a z outside
                        // HALFZ is reset to 0 too, so the aim stays inside the pitch.
                        if (Mathf.Abs(this.throwinPassX) > Game.HALFX)
                        {
                            this.throwinPassX = 0f;
                        }
                        if (Mathf.Abs(this.throwinPassZ) > Game.HALFZ)
                        {
                            this.throwinPassZ = 0f;
                        }
                    }
                    // The thrower moves 6 in x toward the target's side and to z ±31.2 on its own
                    // side of the pitch. The throw animation then starts, and holdingBall is
                    // released.
                    this.stick[this.hasBall].runTo.x += new Vector2(this.throwinPassX - this.stick[this.hasBall].pos3d.x, this.throwinPassZ - this.stick[this.hasBall].pos3d.z).normalized.x * 6f * 1f;
                    this.stick[this.hasBall].runTo.z = ((this.stick[this.hasBall].pos3d.z >= 0f) ? 6 : -6) * 5.2f;
                    this.stick[this.hasBall].doThrowin();
                    this.stick[this.hasBall].holdingBall = false;
                }

                if (this.stick[this.hasBall].throwin == ThrowPhase.Throw)
                {
                    ball.PassTo(throwinPassX, throwinPassZ, 0.7f + RandomRange(0f, 0.2f), false, false);
                    pp.matchResults.passes[(int)this.stick[this.hasBall].team]++;
                    pp.matchResults.throwin[(int)this.stick[this.hasBall].team]++;
                    this.getBall = this.throwinPassTo;
                    this.hadBall = this.hasBall;
                    this.hasBall = -1;
                    this.throwin = 24;
                    this.header = (this.fallrueck = false);
                    this.SetCtrl(this.getBall, this.joypad.currentJoypad, true);
                    this.joypad.ButtonReset(0, false);
                }
                return;
            }
        }

        // Value 24 marks a throw in flight. It clears once the ball is within 30 of z=0 and the
        // thrower's animation is back to ThrowPhase.None; until then the penalty handling below is
        // skipped.
        if (this.throwin == 24)
        {
            if (Mathf.Abs(this.ball.z) < HALFZ && this.stick[this.hadBall].throwin == ThrowPhase.None)
            {
                this.throwin = 0;
                this.lastButtonPushed = 0;
            }
            return;
        }


        // For penalty 1, button presses during the first 0.5 of timer are thrown away.
        if (this.penalty == 1 && this.timer < 0.5f)
        {
            this.joypad.ButtonReset(0, false);
        }
        if (who == this.hasBall && this.penalty != 0 && this.penaltyStep == 1)
        {
            if (this.joypad.ButtonPushEnd(0, false, Team.NotSet) || this.lastButtonPushed != 0)
            {
                if (this.lastButtonPushed == 0)
                {
                    this.lastButtonPushed = ((!this.joypad.ButtonPushEnd(1, false, Team.NotSet)) ? 2 : 1);
                    this.lastButtonTime = this.joypad.buttonPressTime;
                }
                this.stick[this.hasBall].runTo = new Vector3(this.ball.x, 0f, this.ball.z);
                this.hadBall = this.hasBall;
                if (this.distToBall(this.hasBall) < 0.6f)
                {
                    this.penaltyStep = 2;
                    bool isShot = true;
                    float aimZ;
                    float power = 0.7f;
                    this.pp.matchResults.penalties[teamIndex]++;
                    // For a human taker, button 1 gives a placed pass and anything else a shot.
                    // Power is 0.7 plus up to 0.8 for a 0.666 s hold, and the aim is joy.y*1.2
                    // with ±0.2 noise, in GOALZ units.
                    if (this.HasCtrl(this.hasBall, true))
                    {
                        if (this.lastButtonPushed == 1)
                            isShot = false;

                        float extra = Mathf.Min(0.8f, this.lastButtonTime / 0.666f * 0.8f);
                        power += extra;
                        aimZ = (this.joypad.joy.y * 1.2f + this.RandomRange(-1f, 1f) * 0.2f) * GOALZ;
                    }
                    else
                    {
                        if (this.RandomValue() < 0.3f)
                            isShot = false;

                        // A computer taker places the ball 30% of the time. A roll under
                        // shootingAttribute (drawn from 0..1.5) aims at ±4.185, otherwise anywhere
                        // within ±GOALZ. Power ends up between 0.9 and 1.4.
                        if (this.RandomRange(0f, 1.5f) < this.stick[who].shootingAttribute)
                        {
                            aimZ = GOALZ * 0.9f;
                            if (this.RandomValue() > 0.5f)
                                aimZ = -aimZ;
                        }
                        else
                        {
                            aimZ = 1f * GOALZ * this.RandomRange(-1f, 1f);
                        }
                        power += 0.2f + this.RandomRange(0f, 0.5f);
                    }
                    bool isHigh = false;
                    // Above 1.3 power the aim widens by half and a shot flies high (accY ×1.75); a
                    // full human hold gives 1.5. A placed pass is never high.
                    if (power > 1.3f)
                    {
                        aimZ *= 1.5f;
                        isHigh = isShot;
                    }
                    // The target goal is at x=±54, on the side where the ball lies.
                    int goalSide = (this.ball.x < 0f) ? -1 : 1;
                    if (isShot)
                    {
                        this.ball.ShotTo(HALFX * goalSide, aimZ, power, false, false);
                        if (isHigh)
                        {
                            this.ball.accY *= 1.75f;
                        }
                        this.stick[this.hasBall].doKick(false, false);
                        this.lastShot = this.hasBall;
                    }
                    else
                    {
                        this.ball.PassTo(HALFX * goalSide, aimZ, power, false, true);
                        this.stick[this.hasBall].doPass();
                    }
                    this.getBall = -1;
                    this.hadBall = this.hasBall;
                    this.hasBall = -1;
                    this.joypad.buttonPressTime = 0f;
                    this.lastButtonPushed = 0;
                    // The keeper's move is chosen after the kick; a human keeper follows joy.y,
                    // capped at 1, times GOALZ.
                    int keeper = (this.penalty == 1) ? 11 : 0;
                    if (this.HasCtrl(keeper, true))
                    {
                        aimZ = Mathf.Min(this.joypad.joy.y, 1f) * GOALZ;
                    }
                    else
                    {
                        // stayCentre must be tested before aimZ is overwritten: a soft (<0.8),
                        // central (|aim|<0.96) placed ball keeps the computer keeper at z=0.
                        // Otherwise the keeper dives 0.5-1 GOALZ, toward negative z on 40% of
                        // rolls, a fifth of that on 20%, and positive on the rest.
                        bool stayCentre = false;
                        if (power < 0.8f && Mathf.Abs(aimZ) < 0.96f && !isShot)
                            stayCentre = true;

                        aimZ = (0.5f + this.RandomRange(0f, 0.5f)) * GOALZ;

                        float roll = this.RandomValue();
                        if (stayCentre)
                            aimZ = 0f;
                        else if (roll < 0.4f)
                            aimZ = -aimZ;
                        else if (roll > 0.6f)
                            aimZ = aimZ;
                        else
                            aimZ *= 0.2f;
                    }
                    this.stick[keeper].runTo.z = aimZ;
                    // The jump argument is 3.6 times 0.25-0.75, so it ranges from 0.9 to 2.7.
                    this.stick[keeper].doGoalJump(3.6f * this.RandomRange(0.25f, 0.75f));
                }
                return;
            }
        }
    }
    /// <summary>
    /// Runs open play for one player per call. Ball distance from the previous call is kept before
    /// the new one is stored. A player neither holding nor due to receive runs off the ball.
    /// </summary>
    private void GameAI(int who)
    {
        int action = 0;
        this.stick[who].distanceToBallPrev = this.stick[who].distanceToBall;
        this.stick[who].distanceToBall = this.distToBall(who);

        if (who != this.hasBall && who != getBall)
            this.RunNoBall(who);

        if (who == this.hasBall)
            action = this.RunWithBall(who);

        // The action chosen by RunWithBall is carried out by DoShotPass within the same call.
        if (who == this.hasBall)
            this.DoShotPass(who, action);

        // The header attempt comes before RunReceive, so a receiver flagged for a header tries it
        // first.
        if (this.header && who == this.getBall)
            this.DoHeaderShot(who);

        if (who == this.getBall)
            this.RunReceive(who);

        // With the ball loose, a keeper who was not the last to touch it runs CheckGoalLine; any
        // player that can run then gets DoSprint.
        if (this.getBall == -1 && this.hasBall == -1 && this.hadBall != who && this.stick[who].role == Role.Goal)
            this.CheckGoalLine(who);

        if (this.stick[who].CanRun())
            this.DoSprint(who);

    }
}
