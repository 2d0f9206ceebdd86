/*
 * Fills a results card for one player with name, shirt number and team logo. When a character is
 * given, it also shows the character's preview, displayed attributes, name and background.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelResultsTopPlayer : MonoBehaviour
{
    public Text labelPlayerName;
    public Text labelPlayerNo;
    public Text labelCharacterName;
    public Image imagePreview;
    public Image imageBackground;
    public PlayerDefinition playerDefinition;
    public RectTransform panelAttributes;
    public GameEngineShopItemPanelAttribute panelAttributePrefab;
    public Sprite spriteBackgroundDefault;
    public Image imageTeamLogo;
    public RectTransform buttonNew;
    public RectTransform buttonUpgrade;
    public Button buttonPlayers;
    public Text labelTitle;


    public void SetPlayer(TeamDefinition teamDefinition, PlayerDefinition playerDefinition, CharacterDefinition characterDefinition)
    {
        // The logo is taken from the player's own team reference.
        playerDefinition.teamDefinition.SetTeamLogo(imageTeamLogo.GetComponent<GameEngineSpriteResource>());
        labelPlayerName.text = playerDefinition.playerName;
        labelPlayerNo.text = string.Empty + playerDefinition.no;
        imagePreview.sprite = characterDefinition != null ? characterDefinition.itemSprite : null;
        // Old attribute rows are destroyed before new ones are added, so repeated calls do not
        // pile up rows.
        GameEngineMisc.DestroyChildGameObjects(panelAttributes, true, true, true);

        if (characterDefinition != null)
        {
            foreach (var attribute in characterDefinition.attributes)
            {
                // Attributes not flagged for display get no row.
                if (!attribute.display)
                    continue;

                // Each row is a new instance of the prefab placed under panelAttributes, filled
                // with the attribute and refreshed to its current value.
                var attributePanel = (Instantiate(panelAttributePrefab.gameObject, panelAttributes.transform)).GetComponent<GameEngineShopItemPanelAttribute>();

                attributePanel.SetAttribute(attribute, characterDefinition);
                attributePanel.UpdateValue();
            }
        }

        // The character name appears only for purchasable characters; a null character or any
        // other item type hides it.
        if (characterDefinition != null && characterDefinition.itemType == GameEngineItemDefinition.ItemType.Purchasable)
        {
            labelCharacterName.gameObject.SetActive(true);
            labelCharacterName.text = characterDefinition.itemName;
        }
        else
        {
            labelCharacterName.gameObject.SetActive(false);
        }


        // A null character falls back to spriteBackgroundDefault here, and the preview above is
        // left empty.
        imageBackground.sprite = characterDefinition != null ? characterDefinition.itemSpriteBackground : spriteBackgroundDefault;
    }
}
