using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The test bot started by the "AutoPlay" command-line argument: each frame the open menu plays itself
/// through its UpdateAutoplay; a menu that has none gets one of its buttons pressed now and then.
/// Matches play themselves as in demo mode (the AI on both sides; replays and half time end by themselves).
/// </summary>
public class Autoplay : GameEngineSingleton<Autoplay>
{
    public bool isEnabled;
    public float pressInterval = 2f;

    float nextPress;

    public void EnableAutoplay()
    {
        isEnabled = true;
        GameEngineSingleton<GameProfile>.Instance.demo = true;
    }

    void Update()
    {
        if (!isEnabled || GameEngineMenuManager.menuManager == null)
        {
            return;
        }

        GameEngineMenu menu = GameEngineMenuManager.menuManager.CurrentMenu;
        if (menu == null)
        {
            return;
        }

        if (menu.GetType().GetMethod("UpdateAutoplay").DeclaringType != typeof(GameEngineMenu))
        {
            menu.UpdateAutoplay();
        }
        else if (Time.time >= nextPress)
        {
            nextPress = Time.time + pressInterval;
            List<Button> buttons = new List<Button>();
            foreach (Button button in menu.GetComponentsInChildren<Button>())
            {
                if (Pressable(button))
                {
                    buttons.Add(button);
                }
            }
            if (buttons.Count > 0)
            {
                buttons[Random.Range(0, buttons.Count)].onClick.Invoke();
            }
        }
    }

    static bool Pressable(Button button)
    {
        for (Transform t = button.transform; t != null; t = t.parent)
        {
            CanvasGroup group = t.GetComponent<CanvasGroup>();
            if (group != null && !group.interactable)
            {
                return false;
            }
        }
        return button.interactable;
    }
}
