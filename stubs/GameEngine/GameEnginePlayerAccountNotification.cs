// Stand-in for the maker's framework: a message from the backend (title data "Notifications") for the player.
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
    public bool read;

    public bool IsRead() => read;
}
