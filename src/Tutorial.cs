/*
 * The in-match tutorial overlay, labelled for touch or for a controller. In tutorial mode it shows
 * its hints one at a time (move, pass, shoot, sprint); a hint gives way to the next when player 1
 * does what it says on the joypad, or after hintTime seconds.
 */
using UnityEngine;

public class Tutorial : MonoBehaviour
{
    public GameObject panelTouch;
    public GameObject panelController;
    public TutorialText[] hints = new TutorialText[0];
    public float hintTime = 8f;

    [HideInInspector] public int hint = -1;
    private float hintTimer;

    public void UpdateController()
    {
        bool controller = GameEngineSingleton<GameEngineInput>.Instance.IsControllerConnected();
        panelController.SetActive(controller);
        panelTouch.SetActive(!controller);
    }

    public void SetMode(bool mode)
    {
        hint = mode ? 0 : -1;
        hintTimer = 0f;
        ShowHint();
    }

    void Update()
    {
        if (hint < 0 || hint >= hints.Length)
        {
            return;
        }
        hintTimer += Time.deltaTime;
        JoypadData player = Global.global.game.joypad.data[0];
        bool done = hint == 0 ? player.joyL != Vector2.zero : hint == 1 ? player.button1 > 0 : hint == 2 ? player.button2 > 0 : player.button3 > 0;
        if (done || hintTimer > hintTime)
        {
            hint++;
            hintTimer = 0f;
            ShowHint();
        }
    }

    private void ShowHint()
    {
        for (int i = 0; i < hints.Length; i++)
        {
            hints[i].gameObject.SetActive(i == hint);
        }
        if (hint >= hints.Length)
        {
            gameObject.SetActive(false);
        }
    }
}
