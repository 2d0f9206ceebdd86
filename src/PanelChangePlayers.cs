using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PanelChangePlayers : MonoBehaviour
{
    public GameEngineShopPanel shopPanel;
    public Text labelPlayerName;
    public PlayerDefinition playerDefinition;

    // Lists the purchasable characters that fit the slot: the keeper (0), a midfielder (1 to 7) or a striker (8 to 10).
    public void RebuildShop(TeamDefinition team, int playerIndex)
    {
        CharacterType slotType = playerIndex == 0 ? CharacterType.Goalkeeper : playerIndex < 8 ? CharacterType.Midfielder : CharacterType.Striker;
        List<string> categories = new List<string>();
        foreach (CharacterDefinition character in GameEngineSingleton<GameProfile>.Instance.characterDefinitions)
        {
            if (character.itemType == GameEngineItemDefinition.ItemType.Purchasable && character.playerType == slotType && !categories.Contains(character.itemCategory))
            {
                categories.Add(character.itemCategory);
            }
        }
        shopPanel.Rebuild(string.Join(",", categories));
        SetPlayer(team.players[playerIndex]);
    }

    public void SetPlayer(PlayerDefinition player)
    {
        playerDefinition = player;
        labelPlayerName.text = player.playerName;
    }

    public void UpdateAllCharacters(PlayerDefinition player)
    {
        foreach (Transform node in shopPanel.snapScrollView.content)
        {
            node.GetComponent<ShopItemCharacter>().UpdateContent();
        }
        SetPlayer(player);
    }
}
