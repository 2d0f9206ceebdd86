/*
 * The in-match UI: top bar, player infos, overlays, shoot-out board, pause, dialogs and the
 * replay menu. Game control is blocked while the pause panel or the replay menu's controls show.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class HUD : MonoBehaviour
{
    public PlayerInfoOnline playerInfoLeft;
    public PlayerInfoOnline playerInfoRight;
    public Text labelTime;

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

    public bool isGameControlAllowed { get; private set; } = true;

    public void InitInfo()
    {
        throw new NotImplementedException();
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

    public void SetPenaltyResult(int team, bool scored, int round)
    {
        throw new NotImplementedException();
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
        throw new NotImplementedException();
    }
}
