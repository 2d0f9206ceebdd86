using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A message popup made from a prefab for each use: a header, a text and up to two buttons. It closes
/// itself when a button is pressed and is gone once closed.
/// </summary>
public class Dialog : GameEngineMenu
{
    public Text labelHeader;
    public Text labelTitle;
    public Text labelText;
    public Text labelButtonLeft;
    public Text labelButtonRight;
    public GameObject panelButtonLeft;
    public GameObject panelButtonRight;
    public Action<Dialog> onLeftButton;
    public Action<Dialog> onRightButton;
    public bool onCloseIsLeft;
    public bool onCloseIsRight;

    public void OnLeftButtonClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        menuManager.PopMenu();

        if (onLeftButton != null)
        {
            onLeftButton(this);
        }
    }

    public void OnRightButtonClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        menuManager.PopMenu();

        if (onRightButton != null)
        {
            onRightButton(this);
        }
    }

    public void OnCloseClicked()
    {
        if (onCloseIsLeft)
        {
            OnLeftButtonClicked();
        }
        else if (onCloseIsRight)
        {
            OnRightButtonClicked();
        }
        else
        {
            GameEngineSingleton<GameEngineAudio>.Instance.Click();
            menuManager.PopMenu();
        }
    }

    public override void OnMenuClosed()
    {
        base.OnMenuClosed();

        Destroy(gameObject);
    }
}
