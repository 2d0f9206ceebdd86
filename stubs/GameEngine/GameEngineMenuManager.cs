// Stand-in for the maker's framework: the menu stack. ShowMenu replaces the shown menu (remembered for
// BackMenu), PushMenu lays a popup over it, PopMenu takes the top popup off. Opening activates the menu's
// object and runs its opening, open and opened hooks at once; closing runs closing and close, deactivates
// it and runs closed. It also holds the shared header and spinner, and lays the notification popup over a
// menu that allows notifications while the account has unread ones.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class GameEngineMenuManager : MonoBehaviour
{
    class Entry
    {
        public GameEngineMenu menu;
        public Action onClose, onClosed;
    }

    static GameEngineMenuManager current;

    // The menu scene's manager; after that scene is gone the last one stays readable.
    public static GameEngineMenuManager menuManager
    {
        get
        {
            if (!current)
            {
                var found = FindObjectOfType<GameEngineMenuManager>(true);
                if (found) current = found;
            }
            return current;
        }
    }

    public MenuShop menuItems;
    public MenuHeader menuHeader;
    public GameObject spinner;
    public Text labelSpinner;
    public MenuNotificationPopup menuNotificationPopup;

    Entry shown;
    readonly List<Entry> popups = new List<Entry>();
    protected readonly List<GameEngineMenu> history = new List<GameEngineMenu>();

    public GameEngineMenu CurrentMenu => popups.Count > 0 ? popups[popups.Count - 1].menu : shown?.menu;
    public bool spinnerActive { get; private set; }
    // The shown menu and the popups over it, bottom first.
    public List<GameEngineMenu> OpenMenus => (shown == null ? popups : popups.Prepend(shown)).Select(e => e.menu).ToList();

    void Awake()
    {
        current = this;
    }

    public virtual void Update()
    {
        var account = GameEnginePlayerAccountPlayFab.current;
        if (menuNotificationPopup == null || menuNotificationPopup.IsOpen || account == null) return;
        if (account.notifications.Any(n => !n.IsRead() && NotificationCanShow(n.Type)))
            PushMenu(menuNotificationPopup);
    }

    public void ShowMenu(GameEngineMenu menu, Action onOpen = null, Action onOpened = null, Action onClose = null, Action onClosed = null)
    {
        if (shown != null && shown.menu != menu) history.Add(shown.menu);
        int index = history.IndexOf(menu);
        if (index >= 0) history.RemoveRange(index, history.Count - index);
        Switch(menu, onOpen, onOpened, onClose, onClosed);
    }

    public void ShowMenu(GameEngineMenu menu, bool clearHistory, float time = -1f)
    {
        if (clearHistory) history.Clear();
        ShowMenu(menu);
    }

    public void BackMenu()
    {
        if (history.Count == 0) return;
        GameEngineMenu menu = history[history.Count - 1];
        history.RemoveAt(history.Count - 1);
        Switch(menu, null, null, null, null);
    }

    public void PushMenu(GameEngineMenu menu, Action onOpen = null, Action onOpened = null, Action onClose = null, Action onClosed = null)
    {
        var entry = new Entry { menu = menu, onClose = onClose, onClosed = onClosed };
        popups.Add(entry);
        Open(entry.menu, onOpen, onOpened);
    }

    public void PopMenu(bool animated = true)
    {
        if (popups.Count == 0) return;
        Entry entry = popups[popups.Count - 1];
        popups.RemoveAt(popups.Count - 1);
        Close(entry);
        CurrentMenu?.OnMenuPoped(entry.menu);
    }

    public bool NotificationCanShow(GameEnginePlayerAccountNotification.NotificationType notificationType)
    {
        return CurrentMenu != null && CurrentMenu.NotificationCanShow(notificationType);
    }

    public void ShowSpinner(string text = null, float timeout = -1f)
    {
        spinnerActive = true;
        spinner.SetActive(true);
        labelSpinner.text = text ?? "";
        CancelInvoke("HideSpinner");
        if (timeout > 0f) Invoke("HideSpinner", timeout);
    }

    public void HideSpinner()
    {
        spinnerActive = false;
        spinner.SetActive(false);
        CancelInvoke("HideSpinner");
    }

    void Switch(GameEngineMenu menu, Action onOpen, Action onOpened, Action onClose, Action onClosed)
    {
        while (popups.Count > 0)
        {
            Entry popup = popups[popups.Count - 1];
            popups.RemoveAt(popups.Count - 1);
            Close(popup);
        }
        if (shown != null) Close(shown);
        shown = new Entry { menu = menu, onClose = onClose, onClosed = onClosed };
        Open(menu, onOpen, onOpened);
    }

    void Open(GameEngineMenu menu, Action onOpen, Action onOpened)
    {
        menu.gameObject.SetActive(true);
        menu.IsOpen = true;
        menu.OnMenuOpening();
        menu.OnMenuOpen();
        onOpen?.Invoke();
        if (menu.initialSelectedGameObject != null) GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject = menu.initialSelectedGameObject;
        menu.OnMenuOpened();
        onOpened?.Invoke();
    }

    void Close(Entry entry)
    {
        GameEngineMenu menu = entry.menu;
        menu.OnMenuClosing();
        menu.OnMenuClose();
        entry.onClose?.Invoke();
        menu.IsOpen = false;
        menu.gameObject.SetActive(false);
        menu.OnMenuClosed();
        entry.onClosed?.Invoke();
    }
}
