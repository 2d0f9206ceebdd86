// Stand-in for the maker's framework: a screen or popup on the menu manager's stack, with the hooks
// the manager runs when it opens and closes it.
using UnityEngine;

public class GameEngineMenu : NetworkManagerInterfaceMonoBehaviour
{
    public GameObject initialSelectedGameObject;
    public bool notificationsEnabled;

    public bool IsOpen { get; internal set; }
    public GameEngineMenuManager menuManager => GameEngineMenuManager.menuManager;
    public MenuHeader menuHeader => GameEngineMenuManager.menuManager.menuHeader;
    public bool spinnerActive => GameEngineMenuManager.menuManager.spinnerActive;

    public virtual void Awake()
    {
    }

    public virtual void Update()
    {
    }

    public virtual void UpdateAutoplay()
    {
    }

    public virtual void OnMenuOpening()
    {
    }

    public virtual void OnMenuOpen()
    {
    }

    public virtual void OnMenuOpened()
    {
    }

    public virtual void OnMenuClosing()
    {
    }

    public virtual void OnMenuClose()
    {
    }

    public virtual void OnMenuClosed()
    {
    }

    public virtual void OnMenuPoped(GameEngineMenu popedMenu = null)
    {
    }

    public virtual bool NotificationCanShow(GameEnginePlayerAccountNotification.NotificationType notificationType)
    {
        return notificationsEnabled;
    }

    public void ShowSpinner(string text = null, float timeout = -1f)
    {
        GameEngineMenuManager.menuManager.ShowSpinner(text, timeout);
    }

    public void HideSpinner()
    {
        GameEngineMenuManager.menuManager.HideSpinner();
    }
}
