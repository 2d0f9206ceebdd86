using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The popup listing the player's notifications; its images are the built-in pictures they name.
/// </summary>
public class MenuNotificationPopup : Menu
{
    public Image[] images;
}
