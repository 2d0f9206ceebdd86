/*
 * The in-match UI: top bar, player infos, overlays, shoot-out board, pause, dialogs and the
 * replay menu. Game control is blocked while the pause panel or the replay menu's controls show.
 * The top bar shows the teams, the score and the match clock; after the match the menu scene
 * comes back with the result menu (the tutorial goes back to the menu it started from).
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class HUD : MonoBehaviour
{
    public PlayerInfoOnline playerInfoLeft;
    public PlayerInfoOnline playerInfoRight;
    public Text labelTime;
    public Text labelScore;
    public Text labelTeamLeft;
    public Text labelTeamRight;
    public Text labelPenaltyLeft;
    public Text labelPenaltyRight;

    public PanelOverlay panelOverlay;
    public PanelEasyGameHint panelEasyGameHint;
    public MenuRecord menuRecord;

    public GameObject panelTopBar;
    public GameObject zendatorTV;
    public GameObject panelTurnPlay;
    public GameObject panelTurnWait;
    public GameObject panelPause;
    public GameObject panelPenaltyScore;
    public GameObject buttonPause;

    public GameObject panelPlayerInfoLeft;
    public GameObject panelPlayerInfoRight;
    public Text labelPlayerInfoLeft;
    public Text labelPlayerInfoRight;

    public GameEngineSpriteResource spriteResourceTeamFlagLeft;
    public GameEngineSpriteResource spriteResourceTeamFlagRight;

    public Transform imageSwipe;
    public Dialog prefabDialog;

    [HideInInspector] public bool isGameControlAllowed = true;

    public void InitInfo()
    {
        GameProfile pp = GameEngineSingleton<GameProfile>.Instance;
        labelTeamLeft.text = pp.selectedTeam1.nameShort;
        labelTeamRight.text = pp.selectedTeam2.nameShort;
        labelPenaltyLeft.text = "";
        labelPenaltyRight.text = "";
        menuRecord.gameObject.SetActive(false);
        panelPause.SetActive(false);
        UpdateInfo();
    }

    void Update()
    {
        UpdateInfo();
    }

    // The score and the match clock in match minutes and seconds.
    private void UpdateInfo()
    {
        MatchResult result = GameEngineSingleton<GameProfile>.Instance.matchResults;
        labelScore.text = result.score[1] + " : " + result.score[2];
        int seconds = (int)(Global.global.game.time / 60f);
        labelTime.text = (seconds / 60).ToString("00") + ":" + (seconds % 60).ToString("00");
    }

    public void UpdateGameControlBlocking()
    {
        isGameControlAllowed = !panelPause.activeSelf && !(menuRecord.gameObject.activeSelf && menuRecord.panelControls.activeSelf);
    }

    public void OnPauseClicked()
    {
        Global.global.Pause();
        panelPause.SetActive(true);
        UpdateGameControlBlocking();
    }

    public void OnResumeClicked()
    {
        panelPause.SetActive(false);
        Global.global.Resume();
        UpdateGameControlBlocking();
    }

    // Quitting from the pause panel gives up: the match ends into the result menu (online, the opponent
    // is told); the tutorial goes back to the menu it started from.
    public void OnQuitClicked()
    {
        if (Global.global.game.isOnline)
        {
            OnResumeClicked();
            Global.global.gameSynchronizer.LeaveGame(0f, true);
            return;
        }
        GameProfile pp = GameEngineSingleton<GameProfile>.Instance;
        pp.matchResults.didGiveUp = pp.selectedGameModeDefinition.gameMode != GameMode.Tutorial;
        ShowStatsAfterGame();
    }

    public void ShowPauseButton(bool show)
    {
        buttonPause.SetActive(show);
    }

    public void ShowDialog(string title, string text)
    {
        Dialog dialog = Instantiate(prefabDialog.gameObject).GetComponent<Dialog>();
        dialog.labelHeader.text = title;
        dialog.labelTitle.text = text;
        GameEngineMenuManager.menuManager.PushMenu(dialog);
    }

    public void ShowPanelTopBar(bool show)
    {
        panelTopBar.SetActive(show);
    }

    public void ShowPlayerInfo(Stick left, Stick right)
    {
        if (left != null)
        {
            panelPlayerInfoLeft.SetActive(true);
            labelPlayerInfoLeft.text = left.playerName;
        }
        if (right != null)
        {
            panelPlayerInfoRight.SetActive(true);
            labelPlayerInfoRight.text = right.playerName;
        }
    }

    public void HidePlayerInfo(bool left, bool right)
    {
        if (left) panelPlayerInfoLeft.SetActive(false);
        if (right) panelPlayerInfoRight.SetActive(false);
    }

    public void ShowPenaltyScore(bool show)
    {
        panelPenaltyScore.SetActive(show);
    }

    // The shoot-out board: one mark per round, O for a goal and X for a miss.
    public void SetPenaltyResult(int team, bool scored, int round)
    {
        Text label = team == (int)Game.Team.Team1 ? labelPenaltyLeft : labelPenaltyRight;
        label.text = label.text.PadRight(round, '-').Substring(0, round) + (scored ? "O" : "X");
    }

    public void PlaySwipeImage()
    {
        Global.global.game.SwipeOverScreenBottomToTop(0.5f, imageSwipe);
    }

    public void ShowRecordMenu()
    {
        menuRecord.gameObject.SetActive(true);
        menuRecord.panelControls.SetActive(true);
        UpdateGameControlBlocking();
    }

    public void StartRecordMenuWithoutControls()
    {
        menuRecord.gameObject.SetActive(true);
        menuRecord.panelControls.SetActive(false);
        UpdateGameControlBlocking();
    }

    public void ShowStatsAfterGame()
    {
        GameProfile pp = GameEngineSingleton<GameProfile>.Instance;
        if (pp.selectedGameModeDefinition.gameMode != GameMode.Tutorial)
        {
            pp.returnToMenuAfterGame = "MenuMatchResult";
        }
        LeaveMatch();
    }

    private void LeaveMatch()
    {
        if (Game.playbackModeActive)
        {
            menuRecord.OnCloseClicked();
        }
        Global.global.game.RemoveDelegates();
        Global.global.Resume();
        SceneManager.LoadScene("Menu");
    }
}
