/*
 * Shows one PlayerDefinition as a small UI node with name, number, character preview, displayed
 * attributes and a background that depends on purchase state. Selection is shown through the
 * canvas group's alpha, 1 when selected and 0.6 otherwise. Clicks play a sound and are passed to
 * onPlayerNodeClicked, and Deployed plays the deploy animation and sound.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class PlayerNodeSmall : MonoBehaviour
{
    public Text labelPlayerName;
    public Text labelPlayerNo;
    public Image imagePreview;
    public Image imageBackground;
    public CanvasGroup canvasGroup;
    public PlayerDefinition playerDefinition;
    public Sprite spriteBackgroundDefault;
    public RectTransform panelAttributes;
    public GameEngineShopItemPanelAttribute panelAttributePrefab;
    public AudioClip audioClipDeploy;
    public Action<PlayerNodeSmall> onPlayerNodeClicked;

    /// <summary>
    /// Writing this public field directly skips the alpha update that the selected setter applies.
    /// </summary>
    public bool selected_;

    public bool selected
    {
        get
        {
            return selected_;
        }
        set
        {
            if (value)
            {
                canvasGroup.alpha = 1.0f;
            }
            else
            {
                canvasGroup.alpha = 0.6f;
            }

            selected_ = value;
        }
    }

    public bool fadeIfNotSelected
    {
        // Write-only: true reapplies the alpha for the current selection, and false forces full
        // opacity without changing selected_.
        set
        {
            if (value)
            {
                if (selected_)
                {
                    canvasGroup.alpha = 1.0f;
                }
                else
                {
                    canvasGroup.alpha = 0.6f;
                }
            }
            else
            {
                canvasGroup.alpha = 1.0f;
            }
        }
        
    }

    public void SetPlayer(PlayerDefinition playerDefinition_)
    {
        // The node can be refreshed with another player, because everything below is rebuilt from
        // the new definition.
        playerDefinition = playerDefinition_;
        labelPlayerName.text = playerDefinition.playerName;
        // Concatenating with an empty string turns the number into text.
        labelPlayerNo.text = string.Empty + playerDefinition.no;
        imagePreview.sprite = playerDefinition.characterDefinition != null ? playerDefinition.characterDefinition.itemSprite : null;
        // Old attribute panels are removed first so repeated calls don't stack duplicates.
        GameEngineMisc.DestroyChildGameObjects(panelAttributes, true, true, true);
        CharacterDefinition characterDefinition = playerDefinition.characterDefinition;
        if (characterDefinition != null)
        {
            foreach (GameEngineItemAttribute attribute in characterDefinition.attributes)
            {
                // Only attributes flagged for display get a panel, each filled and updated from
                // the character.
                if (attribute.display)
                {
                    GameObject attributePanel = Instantiate(panelAttributePrefab.gameObject,
                        panelAttributes.transform);
                    GameEngineShopItemPanelAttribute attributePanelScript =
                        attributePanel.GetComponent<GameEngineShopItemPanelAttribute>();
                    attributePanelScript.SetAttribute(attribute, characterDefinition);
                    attributePanelScript.UpdateValue();
                }
            }
        }

        // When purchased, characterDefinition is the purchased character, so its background sprite
        // is used.
        if (playerDefinition.IsPurchased())
        {
            imageBackground.sprite = playerDefinition.characterDefinition.itemSpriteBackground;
        }
        else
        {
            imageBackground.sprite = spriteBackgroundDefault;
        }


    }

    public void OnClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
        // With no handler attached, the click sound still plays but nothing else happens.
        if (onPlayerNodeClicked != null)
        {
            onPlayerNodeClicked(this);
        }
    }

    public void Deployed()
    {
        // Restarts the deploy state from its beginning (normalized time 0) even if it is already
        // playing.
        gameObject.GetComponent<Animator>().Play("PlayerDeploy", -1, 0.0f);
        GameEngineSingleton<GameEngineAudio>.Instance.PlayOneShot(audioClipDeploy, true, 1f);
    }
}
