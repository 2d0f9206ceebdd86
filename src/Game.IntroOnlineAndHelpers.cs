/*
 * Runs the pre-match intro as a step machine over the intro counter, does the per-frame
 * bookkeeping of online turn-based matches, and supplies shared helpers for distances, angles,
 * control assignment, fades and logging. DoIntro moves intro through steps 1 to 4 with NextStep: a
 * timeline camera flight, then cards for each side's top players, and finally EndIntro, which sets
 * up the kickoff and restores the game camera. GameOnline syncs scores between pp.matchResults and
 * the network players, catches disconnects, timeouts and turn-ending events, and reports them
 * through gameSynchronizer. ResetForChangeTurn then prepares the matching restart. The distance
 * helpers read a lookup table that InitDistanceTable must fill first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class GameConfiguration
{
	public bool	dummy;
}

public partial class Game : MonoBehaviour {
    /// <summary>
    /// Log appends to this buffer and drops its oldest line whenever it holds more than 20 line
    /// breaks.
    /// </summary>
    private static string logText = "";
    
    static int PASS_ = 1;
    static int SHOT_ = 2;
    
    public enum Whistle { KickOff, Intervention, GameEnd }
    /// <summary>
    /// Values are grouped by tens: goal kicks and closeups below 10, corners at 10, throw-ins at
    /// 20, penalty at 30, online turn-end reasons at 40. GameOnline compares out_ with the raw
    /// numbers 10 and 40 and casts out_ to Out, so these explicit values must not change.
    /// </summary>
    public enum Out
    {
		NotSet,
		Goalkick1,
		Goalkick2,
        Closeup1,
        Closeup2,
		Corner1=10,
		Corner2=11,
		Throwin1=20,
		Throwin2=21,
        ThrowinDone=24,
        PenaltyMiss=30,
		OnlineLostBall=40,
		OnlineTimeup=41,
		OnlineGoal=42,
		OnlineNoTurnChange=43
    };
    public enum Role { Referee, Goal, Def, Mid, Off, Flitzer }
    public enum Team { NotSet, Team1, Team2 }

    /// <summary>
    /// Each call checks the steps in order, and NextStep changes intro partway through. So a later
    /// block in the same call can already see the next step, for example the skip check right after
    /// step 1.
    /// </summary>
    void DoIntro()
    {
		if (intro == 1)
        {
            PrepareStartup();
            // Rotation stays locked for the whole intro. EndIntro clears rotationFixed again.
            foreach (Stick s in stick)
            {
                s.rot3d = s.rot3dnow = 90.0f;
                s.rotationFixed = true;
            }
            // A custom logo texture goes straight onto the flag material. Otherwise the hud sprite
            // loader gets the default logo path and calls OnTeamLogoLoaded once loading completes.
            if (pp.selectedTeam1 != null)
            {
                if(pp.selectedTeam1.customLogo !=null)
                {
                    teamFlagLeft.GetComponent<SkinnedMeshRenderer>().material.mainTexture = pp.selectedTeam1.customLogo.texture;
                }
                else
                {
                    hud.spriteResourceTeamFlagLeft.spritePath = pp.selectedTeam1.logoDefaultPath;
                    hud.spriteResourceTeamFlagLeft.onCompleted = OnTeamLogoLoaded;                    
                }              
            }
            if (pp.selectedTeam2 != null)
            {
                if (pp.selectedTeam2.customLogo != null)
                {
                    teamFlagRight.GetComponent<SkinnedMeshRenderer>().material.mainTexture = pp.selectedTeam2.customLogo.texture;
                }
                else
                {
                    hud.spriteResourceTeamFlagRight.spritePath = pp.selectedTeam2.logoDefaultPath;
                    hud.spriteResourceTeamFlagRight.onCompleted=OnTeamLogoLoaded;
                }
            }

            // The game camera is aimed at the ball and then disabled, so the timeline camera
            // renders until EndIntro turns the game camera back on.
            cameraMove.Follow(ball.gameObject, 0, 0, cameraMove.basePos.y, cameraMove.basePos.z, 0);
            cameraMove.GetComponent<Camera>().enabled = false;
            cameraIntro.enabled=true;
            cameraIntro.GetComponent<UnityEngine.Playables.PlayableDirector>().Play();

            NextStep(ref intro);
            // Setting userQuit makes the block after the skip check run at once, cutting the
            // camera flight short.
            if (skipIntroStep1)
                userQuit = true;
        }
        // Button 0 is cleared during the first step and the first second, so an early press is
        // discarded rather than skipping the intro.
        if (intro <= 1 && timer < 1.0f)
            joypad.ButtonReset(0);
        // The first tutorial match can only be skipped if the profile allows it. All other matches
        // can always be skipped.
        if (intro == 2 && joypad.ButtonPush(0) && (!isTutor || !isTutorFirstTime || GameEngineSingleton<GameProfile>.Instance.AllowSkipFirstTutorial()) )
        {
            joypad.ButtonReset(0);
            userQuit = true;
            timer = 1.0f;
        }

        bool cameraActive = cameraIntro.GetComponent<UnityEngine.Playables.PlayableDirector>().state == UnityEngine.Playables.PlayState.Playing;
		// && binds tighter than ||, so userQuit alone triggers this block whatever the step.
		// Otherwise it waits until the timeline has stopped playing and more than two seconds have
		// passed.
		if (intro == 2 && timer > 2.0f && !cameraActive || userQuit)
        {
            teamFlagRight.SetActive(false);
            teamFlagLeft.SetActive(false);
            cameraIntro.GetComponent<UnityEngine.Playables.PlayableDirector>().Stop();
            cameraIntro.enabled=false;
            cameraTopPlayers.gameObject.SetActive(true);
            topPlayersTransform.gameObject.SetActive(true);
			
			// Sticks 0 to 10 form the left list and 11 to 21 the right. Only special characters
			// are candidates.
			for (int i = 0; i < 11; i++)
            {
                if (stick[i].isSpecialCharacter)
                    topList1.Add(stick[i]);
            }
            // The parameters are named (y, x) and the result is x minus y, so the list sorts by
            // speed plus shooting in descending order. The difference is multiplied by 100 and
            // truncated to int, so totals closer than 0.01 compare as equal: 1.504 against 1.500
            // gives 0.4, which becomes 0.
            topList1.Sort(delegate(Stick y, Stick x)
            {
                return (int)((x.speedAttribute+x.shootingAttribute - y.speedAttribute - y.shootingAttribute) *100);
            });
            // Only three cards exist per side, so the weakest entries beyond three are dropped.
            while ( topList1.Count > 3)
            {
                topList1.RemoveAt(topList1.Count-1);
            }
			for (int i = 11; i < 22; i++)
            {
                if (stick[i].isSpecialCharacter)
                    topList2.Add(stick[i]);
            }
            topList2.Sort(delegate (Stick y, Stick x)
            {
                return (int)((x.speedAttribute + x.shootingAttribute - y.speedAttribute - y.shootingAttribute) * 100);
            });
            while (topList2.Count > 3)
            {
                topList2.RemoveAt(topList2.Count-1);
            }
			
            // userQuit is cleared so that the press which ended the camera flight does not also
            // end the card step.
            userQuit = false;
            NextStep(ref intro);
        }


		// All sticks are dropped to y -10 with their visual parts hidden and the goal's shader
		// applied. Only the top players are then scaled up and later placed over the cards.
		if (intro == 3) 
        {
            hud.ShowPanelTopBar(true);
            foreach (Stick s in stick)
            {
                s.GetComponent<Transform>().SetY(-10.0f);
                s.poseMode = true;
                s.visualParts.gameObject.SetActive(false);
                s.SetShader(goals[0].GetComponent<MeshRenderer>().material.shader);
            }
            for(int a=1; a<=2; a++)
            {
                for (int b = 1; b <= 3; b++)
                {
                    // Cards are added as CardLeft1 to 3, then CardRight1 to 3, so indexes 0 to 2
                    // are the left side and 3 to 5 the right. This is why c starts at 0 or 3.
                    cards.Add(topPlayersTransform.Find((a == 1 ? "CardLeft" : "CardRight") + b));
                }
                cardsTitle = topPlayersTransform.Find("TitleBack");  
                int i = 0; 
                int c=(a==1?0:3);
                foreach(Stick s in (a==1?topList1:topList2))
                {

                    s.transform.localScale = new Vector3(2.25f, 2.25f, 2.25f);
                    s.animatedCharacter.transform.rotation = Quaternion.Euler(-90.0f, 180.0f, 0);
                    var card = cards[c++];
                    card.GetComponent<SpriteRenderer>().sprite = s.characterDefinition.itemSpriteBackground;
                    card.GetComponentInChildren<TMPro.TextMeshPro>().text = s.playerName;
                    i++;
                }
                // Cards without a player are hidden. For example, two special players on the left
                // leave CardLeft3 inactive.
                if(a==1)
                {
                    cards[0].gameObject.SetActive(i >= 1);
                    cards[1].gameObject.SetActive(i >= 2);
                    cards[2].gameObject.SetActive(i >= 3);
                }else if (a==2)
                {
                    cards[3].gameObject.SetActive(i >= 1);
                    cards[4].gameObject.SetActive(i >= 2);
                    cards[5].gameObject.SetActive(i >= 3);
                }
            }
            // Each target position is read before the object is moved off-screen. The title starts
            // at z 35 and each card at z -35 with its x tripled, and iTween slides them back over
            // 0.75 seconds.
            var cardsTitlePos = cardsTitle.position;
            cardsTitle.transform.position = new Vector3(0, 2.0f, 35.0f);
            iTween.MoveTo(cardsTitle.gameObject, cardsTitlePos, 0.75f);
            foreach (var card in cards)
            {
                var pos = card.position;
                card.transform.position = new Vector3(pos.x*3, 2.0f, -35.0f);
                iTween.MoveTo(card.gameObject, pos, 0.75f);
            }
            PlayRecordableAudioClip(audioClipCrowdExcite, Vector3.zero,1.0f);
            NextStep(ref intro);
        }
        // Every call puts each top player 7 units up and 3.5 units toward -z from its card, so the
        // player follows the card while it is still tweening.
        if (intro == 4) 
        {
            for (int a = 1; a <= 2; a++)
            {
                int c=(a==1?0:3);
                foreach (Stick s in (a==1?topList1:topList2))
                {
                    var card = cards[c++];
                    s.transform.position = new Vector3(card.position.x, 7.0f, card.position.z-3.5f);
                }
            }
        }
        // If neither side has a special character there are no cards to show, so the step ends at
        // once.
        if (intro == 4 && topList1.Count==0 && topList2.Count==0)
        {
            userQuit = true;
        }
        // The 0.1 second delay keeps the same press that entered this step from also ending it.
        if (intro == 4 && timer > 0.1f && joypad.ButtonPush(0))
        {
            joypad.ButtonReset(0);
            userQuit = true;
        }
        // Debug builds hold the cards for 999 seconds instead of 10, so there the screen waits for
        // a press.
        if (intro == 4 && (timer > ( pp.isDebugBuild ? 999.0f : 10.0f) || userQuit))
        {
            joypad.ButtonReset(0);
            EndIntro();
            foreach(Stick s in stick )
            {
                s.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                s.animatedCharacter.transform.rotation = Quaternion.Euler(0, 0, 0);
                s.poseMode = false;
                s.visualParts.gameObject.SetActive(true);
                s.SetOriginalShader();
            }
            // This runs after EndIntro, so on a skip each stick jumps to the runTo that the
            // kickoff setup left, instead of running there.
            if(userQuit)
            {
                foreach (Stick s in stick)
                {
                    s.pos3d = s.runTo;
                }
            }
        }
    }
    /// <summary>
    /// Online, only the side with the turn prepares the kickoff. The waiting side copies each
    /// stick's current z into runTo.z, so the sticks stop moving along z.
    /// </summary>
    void EndIntro()
    {
        intro = 0;
        timer = 0;
        if(isOnline)
        {
            if(networkManager.localPlayer.hasTurn)
                PrepareKickoffOnline();
            else
            {
                foreach (Stick s in stick)
                {
                    s.runTo.z = s.pos3d.z;
                }
            }
        }
        else
        {
            PrepareKickoff();
        }
        GameObject.Find("Clouds").SetActive(false);
        stadium.ShowHiddenParts(false);
        topPlayersTransform.gameObject.SetActive(false);
        cameraIntro.GetComponent<UnityEngine.Playables.PlayableDirector>().Stop();
        cameraIntro.enabled = false;
        cameraTopPlayers.gameObject.SetActive(false);
        cameraMove.GetComponent<Camera>().enabled = true;
        cameraMove.lerpFactor = 0.5f;
        ActivateCameraSetting(1);
        foreach (Stick s in stick)
        {
            s.dontRun = false;
            s.rotationFixed = false;
        }
        spectatorsTop.SetActive(false);
        flagsParticlesTop.gameObject.SetActive(false);
        spectatorsBottom.SetActive(true);

        hud.PlaySwipeImage();
        hud.ShowPanelTopBar(true);
        
    }
    /// <summary>
    /// tutorShown makes the tutorial open only once, and only after the timer passes half a second.
    /// </summary>
    void ShowTutor()
    {
        if (tutorShown == 0 && timer > 0.5f)
        {
            tutorShown++;
            tutorial.gameObject.SetActive(true);
            tutorial.UpdateController();
            tutorial.SetMode(true);
        }
    }
    /// <summary>
    /// Index 1 of the matchResults arrays is the local side and index 2 the opponent. Returns false
    /// while the match is not running, or while the local player has no turn or has finished. Once
    /// endMatch is set it returns true at once and skips the turn logic.
    /// </summary>
    bool GameOnline()
    {
        // Controls show only while the local player holds an unfinished turn and hideControls is
        // off.
        joypad.showJoyLeft = !hideControls && networkManager.localPlayer.hasTurn && !networkManager.localPlayer.hasFinished;
        joypad.showButton1 = joypad.showJoyLeft;
        joypad.showButtons2and3 = joypad.showJoyLeft;
        // The local score is published from matchResults, and the opponent's score is copied back
        // in.
        networkManager.localPlayer.score.Value = pp.matchResults.score[1];
        pp.matchResults.score[2] = networkManager.opponentPlayer.score.Value;

        // The end block below sets endMatch in the same call, so each disconnect branch reports
        // the final score only once.
        if (gameSynchronizer.HasLocalPlayerDisconnected() && endMatch == 0)
        {
            pp.matchResults.score[1] = networkManager.localPlayer.score.Value;
            pp.matchResults.score[2] = networkManager.opponentPlayer.score.Value;
            pp.matchResults.didGiveUp = true;
            PlayWhistle(Whistle.GameEnd);
            gameSynchronizer.TimeOver();
            gameSynchronizer.SendFinalScore(networkManager.localPlayer.score.Value, pp.matchResults.shotsOnGoal[1], pp.matchResults.passes[1], pp.matchResults.passesCompleted[1], pp.matchResults.corners[1]);
        }

        if (gameSynchronizer.HasOpponentDisconnected() && endMatch == 0)
        {
            pp.matchResults.score[1] = networkManager.localPlayer.score.Value;
            pp.matchResults.score[2] = networkManager.opponentPlayer.score.Value;
            // didGiveUpRemote marks the opponent as the one who left, where the branch above sets
            // didGiveUp for the local player.
            pp.matchResults.didGiveUpRemote = true;
            PlayWhistle(Whistle.GameEnd);
            gameSynchronizer.TimeOver();
            gameSynchronizer.SendFinalScore(networkManager.localPlayer.score.Value, pp.matchResults.shotsOnGoal[1], pp.matchResults.passes[1], pp.matchResults.passesCompleted[1], pp.matchResults.corners[1]);
        }

        // The match ends when both players have finished or either side has disconnected. The
        // endMatch guard makes this setup run once: both players get hasTurn, period becomes 2 and
        // the summary is requested.
        if ((networkManager.localPlayer.hasFinished && networkManager.opponentPlayer.hasFinished) || (gameSynchronizer.HasLocalPlayerDisconnected() || gameSynchronizer.HasOpponentDisconnected()))
        {
            if (endMatch == 0)
            {
                ball.fixedPos = Vector3.zero;
                end = 1;
                endMatch = 1;
                period = 2;
                timer = 0;
                networkManager.localPlayer.hasTurn = true;
                networkManager.opponentPlayer.hasTurn = true;
                syncPlaybackModeActive = false;
                gameSynchronizer.TrySummary(false);
            }
        }

        if (!gameSynchronizer.isMatchRunning)
            return false;
        
        start = 1;

        if (endMatch != 0)
            return true;  // Für System-Update
        
        // UPDATE BEFORE Simulation Start
		
        if(networkManager.opponentPlayer.hasTurn && gameSynchronizer.maxSyncTimeReceived>1.0f)
        {
            networkManager.opponentPlayer.timer -= 1.0f * Game.deltaTimeFactor;
        }
        if(networkManager.opponentPlayer.timer < 0)
            networkManager.opponentPlayer.timer = 0;

        // Everything below runs only on the side that holds the turn.
        if (!networkManager.localPlayer.hasTurn || networkManager.localPlayer.hasFinished)
        {
            hud.HidePlayerInfo(true, true);
            return false;
        }

        // The local clock stops counting once syncEndSent is set.
        if (networkManager.localPlayer.hasTurn && !gameSynchronizer.syncEndSent)
        {
            networkManager.localPlayer.timer -= 1.0f * Game.deltaTimeFactor;
        }

        if (networkManager.localPlayer.timer < 0)
            networkManager.localPlayer.timer = 0;

        // CHECK LOCAL PLAYER TIMEOUT
        if (networkManager.localPlayer.timer <= 0 && !networkManager.localPlayer.hasFinished)
        {
            PlayWhistle(Whistle.GameEnd);
            gameSynchronizer.TimeOver();
            gameSynchronizer.SendFinalScore(networkManager.localPlayer.score.Value, pp.matchResults.shotsOnGoal[1], pp.matchResults.passes[1], pp.matchResults.passesCompleted[1], pp.matchResults.corners[1]);
            gameSynchronizer.SendSyncEnd(Out.OnlineTimeup);
        }

        // HasCtrl is called here only for its effect on joypad.currentJoypad.
        HasCtrl(hasBall);
        
        // The early return above guarantees hasTurn, so ownTeam is always Team1 at this point.
        Team ownTeam = networkManager.localPlayer.hasTurn ? Team.Team1 : Team.Team2;
        // CHANGE TURN WHEN OPPONENT CONTROL BALL
        if (out_ == 0 && hasBall != -1 && stick[hasBall].team != ownTeam)
        {
            out_ = 40;
            timer = 0;
            ball.Reset(ball.x, ball.y, ball.z);
            PlayWhistle(Whistle.Intervention);
        }
        // COMMIT CORNERS
        if (out_ == 10 && timer > 0.8f)
        {
            PrepareCorner();
            TeleportHasball();
        }
        // DELAYED TURN CHANGE ON GOAL AND BALL OUT OF FIELD
        if ((goal != 0 && timer > 1.0f) || (out_ != 0 && timer > 1.0f))
        {
            if (goal != 0)
                gameSynchronizer.SendSyncEnd(Out.OnlineGoal);
            else
                gameSynchronizer.SendSyncEnd((Out)out_);
        }

        // Kickoff reset button
        if (kickoff != 0 && timer < 0.5f)
        {
            joypad.Reset();
        }
        // Kickoff Handling
        if (kickoff != 0 && timer >= 0.5f && timer < 1.0f)
        {
            timer = 1.0f;
            start = 1;
            joypad.ButtonReset(0);
            PlayWhistle(Whistle.KickOff, 0.3f);
        }
        
        // During any set piece, button 0 is ignored for the first 1.5 seconds. After 3 seconds in
        // demo mode, or 5 otherwise, button1 is forced to -1.
        if (kickoff != 0 || goalkick != 0 || corner != 0 || freekick != 0 || throwin != 0 || penalty != 0)
        {
            if (timer <= 1.5f)
            {
                joypad.ButtonReset(0);
            }
            else if (pp.demo && timer > 3 || !pp.demo && timer > 5)
            {
                joypad.button1 = -1;
            }
        }
        return true;        
    }
    /// <summary>
    /// Each panel is turned off before its state is set, so an already active panel goes through
    /// deactivation and activation again.
    /// </summary>
    public void ResetForChangeTurn(Out reasonTurnChange)
    {
        hud.panelTurnPlay.gameObject.SetActive(false);
        hud.panelTurnPlay.gameObject.SetActive(networkManager.localPlayer.hasTurn);
        hud.panelTurnWait.gameObject.SetActive(false);
        hud.panelTurnWait.gameObject.SetActive(!networkManager.localPlayer.hasTurn);

        // When the turn stays with the local player, the restart comes from the local out_.
        // Corner2 becomes Goalkick1 and Goalkick2 becomes a kickoff. For example, out_ 11 leads to
        // PrepareGoalkickOnline.
        if (networkManager.localPlayer.hasTurn && reasonTurnChange==Out.OnlineNoTurnChange)
        {
            reasonTurnChange = (Out) out_;
            if(reasonTurnChange == Out.Corner2)
                reasonTurnChange = Out.Goalkick1;
            if (reasonTurnChange == Out.Goalkick2)
                reasonTurnChange = Out.NotSet;
        }
        // The out, goal, foul, kickoff, goalkick, corner and throw-in state is cleared before
        // dispatching, so each Prepare call starts from open play.
        out_ = goal = foul =0;
        kickoff = goalkick = corner = throwin = 0;
        ball.fixedPos = Vector3.zero;

        if (networkManager.localPlayer.hasTurn)
        {
            if(pp.isDebugBuild)
                Log(reasonTurnChange.ToString());
            gameSynchronizer.ResetSync();
            gameSynchronizer.AudioToSync("");
            // Kickoff for NotSet or OnlineGoal, then goal kicks, corners and throw-ins. Any other
            // reason, such as OnlineLostBall or PenaltyMiss, gives a free kick at the ball.
            if (reasonTurnChange == Out.NotSet || reasonTurnChange == Out.OnlineGoal)
                PrepareKickoffOnline();
            else if (reasonTurnChange == Out.Goalkick1 || reasonTurnChange == Out.Goalkick2)
                PrepareGoalkickOnline();
            else if (reasonTurnChange == Out.Corner1 || reasonTurnChange == Out.Corner2)
                PrepareCornerOnline();
            else if (reasonTurnChange == Out.Throwin1 || reasonTurnChange == Out.Throwin2)
                PrepareThrowInOnline();
            else
                PrepareFreekickOnline();
            Global.global.hud.playerInfoRight.speechBubble.Hide();
        }
        else
        {
            Global.global.hud.playerInfoRight.speechBubble.Show("Watch me play!", 999 );
        }
    }

    /// <summary>
    /// Only x and z are taken from runTo, and each stick keeps its own height.
    /// </summary>
    void Teleport()
    {
        foreach (Stick s in stick)
        {
            s.pos3d.x = s.runTo.x;
            s.pos3d.z = s.runTo.z;
            s.transform.position = s.pos3d;
        }
    }
    /// <summary>
    /// Moves only the stick holding the ball. With no holder (-1) nothing changes.
    /// </summary>
    void TeleportHasball()
    {
        if (hasBall == -1)
            return;
        Stick s = stick[hasBall];
        s.pos3d.x = s.runTo.x;
        s.pos3d.z = s.runTo.z;
        s.transform.position = s.pos3d;
    }
    void PrepareKickoffOnline()
    {
        goal = 0;
        PrepareKickoff();
        Teleport();
    }
    /// <summary>
    /// The free kick spot is the ball clamped to x between -48 and HALFZ and z within ±24. A ball
    /// at z 30 gives z 24.
    /// </summary>
    void PrepareFreekickOnline()
    {
        foul = 2;
        foulPos = ball.transform.position;
        foulPos.x = Mathf.Clamp(foulPos.x, -48.0f, HALFZ);
        foulPos.z = Mathf.Clamp(foulPos.z, -24.0f, 24.0f);
        PrepareFreekick();
    }
    void PrepareGoalkickOnline()
    {
        out_ = 1;
        PrepareGoalkick();
    }
    void PrepareCornerOnline()
    {
        out_ = 10;
		outPos = ball.transform.position;
        PrepareCorner();
        TeleportHasball();
    }	
    /// <summary>
    /// Only x is clamped, to ±51. z stays where the ball left the field.
    /// </summary>
    void PrepareThrowInOnline()
    {
        out_ = 20;
        outPos = ball.transform.position;
        outPos.x = Mathf.Clamp(outPos.x, -51.0f, 51.0f);
        PrepareThrowin();
        TeleportHasball();
    }

    /// <summary>
    /// Equals 1.0 at 60 fps and 2.0 at 30 fps, so per-frame amounts written for 60 fps scale with
    /// frame time.
    /// </summary>
    public static float deltaTimeFactor { get { return deltaTime * 60.0f; } }
    public static float deltaTime{ get { return Time.deltaTime; } }
    public float distToRunTo(Stick stick)
    {
        return distance(stick.pos3d.x, stick.pos3d.z, stick.runTo.x, stick.runTo.z);
    }
    /// <summary>
    /// -1 (no stick) returns 0 instead of indexing stick.
    /// </summary>
    float distToRunTo(int who)
    {
        if (who == -1)
            return 0;
        return distToRunTo(stick[who]);
    }
    public float dist2Sticks(Stick who, Stick check)
    {
        return distance(who.pos3d.x, who.pos3d.z, check.pos3d.x, check.pos3d.z);
    }
    float dist2Sticks(int who, int check)
    {
        return dist2Sticks(stick[who], stick[check]);
    }
    public float distToBall(int who)
    {
        return distToBall(stick[who]);
    }
    public float distToBall(Stick who)
    {
        return distance(who.pos3d.x, who.pos3d.z, ball.x, ball.z);
    }
    public float distToPos(Stick who, Vector3 pos)
    {
        return distance(who.pos3d.x, who.pos3d.z, pos.x, pos.z);
    }
    /// <summary>
    /// Entry [a, b] is the length of (a·0.1, b·0.1), so [30, 40] holds 5.0. distance reads this
    /// table and fails until this has run.
    /// </summary>
    void InitDistanceTable()
    {
        distanceTable = new float[distanceTableSize, distanceTableSize];
        for (int a = 0; a < distanceTableSize; a++)
        {
            for (int b = 0; b < distanceTableSize; b++)
            {
                distanceTable[a, b] = new Vector2(a * 0.1f, b * 0.1f).magnitude;
            }
        }
    }
    /// <summary>
    /// Without addTime the entry still starts with ": ". The count search starts one past each
    /// found break.
    /// </summary>
    public static void Log(string txt, bool addTime=true)
    {
        logText += (addTime ? Time.timeSinceLevelLoad.ToString() : string.Empty) + ": " + txt + "\n";
        int count = 0;
        int idx = 0;
        while (idx != -1)
        {
            idx = logText.IndexOf('\n', idx+1);
            if (idx != -1)
                count++;
        }
        if (count > 20)
            logText = logText.Substring( logText.IndexOf('\n')+1);
    }
    /// <summary>
    /// Each axis difference is truncated to steps of 0.1 and capped at MAX_. For example, dx 3.07
    /// and dz 4.0 give [30, 40], which is 5.0, so results can fall short by up to about 0.14. When
    /// the x offset is capped, z is capped too, so every such pair returns the table's far corner.
    /// </summary>
    public float distance(float x1, float z1, float x2, float z2)
    {
        const int MAX_ = distanceTableSize - 1;
        int val1 = (int)(Mathf.Abs(x1 - x2) * 10.0f);
        if (val1 > MAX_)
            val1 = MAX_;
        int val2 = (int)(Mathf.Abs(z1 - z2) * 10.0f);
        if (val2 > MAX_)
            val2 = MAX_;
        if (val1 == MAX_)
            val2 = MAX_;
        return distanceTable[val1, val2];
    }
    public float RandomRange(float min, float max)
    {
        return UnityEngine.Random.Range(min, max);
    }
    public float RandomValue()
    {
        return UnityEngine.Random.value;
    }

    /// <summary>
    /// Alpha is reset to 1 and drops by twice the frame time on each frame after the wait. Fading
    /// from 1 to 0.05 therefore takes about 0.475 seconds, and the sprite ends disabled.
    /// </summary>
    IEnumerator FadeOut(float waitTime, SpriteRenderer sprite)
    {
        sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, 1.0f);
        sprite.enabled = true;
        yield return new WaitForSeconds(waitTime);
        while (sprite.color.a > 0.05f)
        {
            sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, Mathf.Clamp01(sprite.color.a - (deltaTime * 2)));
            yield return null;
        }
        sprite.enabled = false;
    }
    /// <summary>
    /// Same fade on a material's color, after which the object is deactivated rather than the
    /// renderer disabled.
    /// </summary>
    IEnumerator FadeOut(float waitTime, GameObject go, Material material)
    {
        material.color = new Color(material.color.r, material.color.g, material.color.b, 1.0f);
        yield return new WaitForSeconds(waitTime);
        while (material.color.a > 0.05f)
        {
            material.color = new Color(material.color.r, material.color.g, material.color.b, Mathf.Clamp01(material.color.a - (deltaTime * 2)));
            yield return null;
        }
        go.SetActive(false);
    }
    public void SwipeOverScreenBottomToTop(float time, Transform image)
    {
        StartCoroutine(SwipeOverScreenBottomToTopCoroutine(time, image));
    }
    /// <summary>
    /// range is the image's current distance from y 0. The image starts at -range and moves for
    /// time·60 frames, then snaps to +range and hides. For example, y 600 and time 1 give 60 frames
    /// of about 19.67 units each at 60 fps, about 1180 in total, before the snap to 600.
    /// </summary>
    IEnumerator SwipeOverScreenBottomToTopCoroutine(float time, Transform image)
    {
        image.gameObject.SetActive(true);
        float range = Mathf.Abs(image.transform.localPosition.y);
        float steps = time * 60;
        float step = (range * 2) / (steps + 1);
        image.transform.localPosition = new Vector3(0.0f, -range, 0.0f);
        for (int i=0; i<steps; i++)
        {
            image.transform.localPosition = image.transform.localPosition + new Vector3(0.0f, step * deltaTimeFactor, 0.0f);
            yield return null;
        }
        image.transform.localPosition = new Vector3(0.0f, range, 0.0f);
        image.gameObject.SetActive(false);
    }

    /// <summary>
    /// Uses the first of the four player slots whose team matches the stick. Nothing changes for
    /// -1, demo mode, a stick already controlled, or a team with no slot, but resetJoy still clears
    /// the press time.
    /// </summary>
    void SetCtrl(int who, bool resetJoy = true)
    {
        if (resetJoy)
            joypad.buttonPressTime = 0;

        if (who == -1 || pp.demo)
            return;

        if (CtrlUsed(who))
            return;

        int player = -1;
        for (int a = 0; a < 4; a++)
        {
            if (pp.playersTeam[a] == stick[who].team)
            {
                player = a;
                break;
            }
        }
        if (player == -1)
            return;
        SetCtrl(who, player, resetJoy);
    }
    /// <summary>
    /// Clears the slot's joyRunTo and sets evalCtrl to 0 even when the stick is already controlled.
    /// Unlike the overload above, it does not check the slot's team.
    /// </summary>
    void SetCtrl(int who, int player, bool resetJoy = true)
    {
        if (resetJoy)
        {
            joyRunTo[player] = Vector2.zero;
            joypad.buttonPressTime = 0;
        }

        if (who == -1 || pp.demo)
            return;

        evalCtrl = 0;

        if (CtrlUsed(who))
            return;

        hasCtrl[player] = who;
    }
    /// <summary>
    /// Works on a copy of playersTeam and marks each filled slot NotSet there, so each slot
    /// receives at most one stick from the list. With Team1 in slots 0 and 1, list {3, 5} puts
    /// stick 3 in slot 0 and stick 5 in slot 1.
    /// </summary>
    void SetCtrls(int[] list)
    {
        Team[] team = new Team[pp.playersTeam.Length];
        pp.playersTeam.CopyTo(team, 0);
        foreach (int a in list)
        {
            if (CtrlUsed(a))
                continue;
            for (int b = 0; b < team.Length; b++)
            {
                if (stick[a].team == team[b])
                {
                    hasCtrl[b] = a;
                    team[b] = Team.NotSet;
                    break;
                }
            }
        }
    }
    /// <summary>
    /// Checks all four slots, including slots whose team is NotSet.
    /// </summary>
    bool CtrlUsed(int who)
    {
        for (int a = 0; a < 4; a++)
            if (hasCtrl[a] == who)
                return true;
        return false;
    }
    /// <summary>
    /// currentJoypad stays 4 unless an active slot controls check, in which case it becomes that
    /// slot's index. Slots with team NotSet are skipped.
    /// </summary>
    public bool HasCtrl(int check, bool setCurrentJoypad = true)
    {
        if(setCurrentJoypad)
            joypad.currentJoypad = 4;

        if (check == -1)
            return false;

        for (int a = 0; a < 4; a++)
        {
            if (pp.playersTeam[a] == Team.NotSet)
                continue;
            if (hasCtrl[a] == check)
            {
                if (setCurrentJoypad)
                    joypad.currentJoypad = a;
                return true;
            }
        }
        return false;
    }
    public bool HasPlayers(Team team)
    {
        for (int a = 0; a < 4; a++)
            if (pp.playersTeam[a] == team)
                return true;
        return false;
    }
    public Stick HasBall()
    {
        if (hasBall == -1)
            return null;
        return stick[hasBall];
    }
    
    public static void Swap<T>(ref T lhs, ref T rhs)
    {
        T temp = lhs;
        lhs = rhs;
        rhs = temp;
    }
    /// <summary>
    /// Returns the unsigned angle, from 0 to 180 degrees, between the directions from the stick to
    /// the two points in the x/z plane.
    /// </summary>
    public static float angleDiff(Stick stick, float point1x, float point1y, float point2x, float point2y)
    {
        return Vector2.Angle(new Vector2(point1x - stick.pos3d.x, point1y - stick.pos3d.z), new Vector2(point2x - stick.pos3d.x, point2y - stick.pos3d.z));
    }
    public static float angle(Stick stick, float x, float z)
    {
        // 57.29578 is 180/π, so the result is in degrees measured from +x. The sign is flipped, so
        // points toward +z give negative angles.
        return -57.29578f * Mathf.Atan2(z - stick.pos3d.z, x - stick.pos3d.x);
    }
}
