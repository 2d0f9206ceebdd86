using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The popup listing the player's notifications; its images are the built-in pictures they name.
/// The menu manager lays it over a menu that allows notifications while some are unread.
/// </summary>
public class MenuNotificationPopup : Menu
{
    public Image[] images;
    public GameEngineScrollView scrollView;
    public NewsEntry prefabNewsEntry;

    public override void OnMenuOpen()
    {
        base.OnMenuOpen();

        GameEngineMisc.DestroyChildGameObjects(scrollView.content, true, true, true);
        foreach (GameEnginePlayerAccountNotification notification in GameEngineSingleton<PlayerAccount>.Instance.notifications)
        {
            NewsEntry newsEntry = Instantiate(prefabNewsEntry.gameObject, scrollView.content).GetComponent<NewsEntry>();
            newsEntry.SetNotification(notification, this);
        }
        scrollView.Scroll(GameEngineScrollView.ScrollTo.Beginning, false);
    }

    public override void OnMenuClosed()
    {
        foreach (GameEnginePlayerAccountNotification notification in GameEngineSingleton<PlayerAccount>.Instance.notifications)
        {
            notification.read = true;
        }
        base.OnMenuClosed();
    }

    public void OnBackClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        menuManager.PopMenu();
    }
}
