using UnityEngine;

/// <summary>
/// The test bot started by the "AutoPlay" command-line argument: each frame the open menu plays itself
/// through its UpdateAutoplay.
/// </summary>
public class Autoplay : GameEngineSingleton<Autoplay>
{
    public bool isEnabled;

    public void EnableAutoplay()
    {
        isEnabled = true;
    }

    void Update()
    {
        if (!isEnabled || GameEngineMenuManager.menuManager == null)
        {
            return;
        }

        GameEngineMenu menu = GameEngineMenuManager.menuManager.CurrentMenu;
        if (menu != null)
        {
            menu.UpdateAutoplay();
        }
    }
}
