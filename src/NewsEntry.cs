/*
 * Fills one news list row from a player-account notification and forwards row clicks to a
 * caller-supplied action. SetNotification picks the title and message text with fallbacks, chooses
 * a picture from the popup's named images or the notification's own texture, and shows a marker
 * while the notification is unread.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


public class NewsEntry : MonoBehaviour
{
    /// <summary>
    /// Set by the owner; OnClicked plays the click sound even when this is null.
    /// </summary>
    public Action onClicked = null;

    public Text labelTitle = null;
    public Text labelMessage = null;
    public Image image = null;
    public Image imageNew = null;
    
    public GameEnginePlayerAccountNotification notification = null;

    public void OnClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();

        if (onClicked != null)
            onClicked();
    }

    public void SetNotification(GameEnginePlayerAccountNotification _notification, MenuNotificationPopup popup)
    {
        notification = _notification;

        string topString = string.Empty;
        string textString = string.Empty;

        // Message-center fields take precedence; the plain header and title are fallbacks when
        // those are null or empty.
        topString = notification.MessageCenterHeader;
        if (string.IsNullOrEmpty(topString))
           topString = notification.TopHeader;

        textString = notification.MessageCenterTitle;
        if (string.IsNullOrEmpty(textString))
            textString = notification.Title;

        // Joins whatever is present, e.g. header "Update" and title "New teams" give "Update - New
        // teams"; with neither present, the fixed "NEWS" title is used.
        if (!string.IsNullOrEmpty(topString) && !string.IsNullOrEmpty(textString))
        {
            labelTitle.text = string.Empty + topString + " - " + textString;
        }
        else if (!string.IsNullOrEmpty(topString))
        {
            labelTitle.text = string.Empty + topString;
        }
        else if (!string.IsNullOrEmpty(textString))
        {
            labelTitle.text = string.Empty + textString;
        }
        else
        {
            labelTitle.text = "NEWS";
        }
        
        labelMessage.text = notification.MessageCenterText;
        if (string.IsNullOrEmpty(labelMessage.text))
            labelMessage.text = notification.Message;
        // The message label is hidden when both message sources are empty.
        if (string.IsNullOrEmpty(labelMessage.text))
            labelMessage.gameObject.SetActive(false);
        else
            labelMessage.gameObject.SetActive(true);


        // The picture starts cleared and fully transparent so a previous picture does not remain
        // when no image matches.
        image.sprite = null;
        image.color = new Color32(0, 0, 0, 0);


        foreach (var  popupImage in popup.images)
        {

            if (popupImage.name == notification.Image)
            {
                image.sprite = popupImage.sprite;
                image.color = new Color32(255, 255, 255, 255);
                break;
            }
        }
        // A notification texture overrides a matched popup image; if Sprite.Create throws, the
        // popup sprite (or none) stays, and the color is made opaque only when some sprite is set.
        if (notification.texture != null)
        {
            try
            {
                var texture2D = notification.texture;

                image.sprite = Sprite.Create(notification.texture,
                    new Rect(0, 0, texture2D.width, texture2D.height),
                    new Vector2(0.5f, 0.5f));
            }
            catch (Exception)
            {
                
            }


            if (image.sprite != null) image.color = new Color32(255, 255, 255, 255);
        }


        imageNew.gameObject.SetActive(!notification.IsRead());
    }

}
