// Stand-in for the maker's framework: a message from the backend (title data "Notifications") for the player;
// its read mark is kept in the device storage, by title.
using UnityEngine;

public class GameEnginePlayerAccountNotification
{
    public enum NotificationType { News, Popup }

    public NotificationType Type;
    public string TopHeader;
    public string Title;
    public string Message;
    public string MessageCenterHeader;
    public string MessageCenterTitle;
    public string MessageCenterText;
    public string Image;
    public Texture2D texture;

    static GameEngineStorage Storage => GameEngineSingleton<GameEngineStorage>.Instance;

    public bool read
    {
        get => Storage.plist.getBool("NotificationRead_" + Title);
        set
        {
            Storage.plist.setBool("NotificationRead_" + Title, value);
            Storage.Save();
        }
    }

    public bool IsRead() => read;
}
