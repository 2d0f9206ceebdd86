/*
 * Tutorial button: after the click sound it detaches the game mode menu's callbacks, then has the
 * menu manager start the tutorial, passing the current menu's name.
 */
using UnityEngine;

/// <summary>
/// Menu button for the tutorial.
/// </summary>
public class MenuButtonTutorial : MenuButton
{
    public override void Start()
    {
        base.Start();
    }

    public override void OnClicked()
    {
        base.OnClicked();
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        menuGameMode.RemoveCallbacks();
        ((MenuManager)GameEngineMenuManager.menuManager).StartTutorial(GameEngineMenuManager.menuManager.CurrentMenu.name);
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
    }
}
