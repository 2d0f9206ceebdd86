using System;
using UnityEngine;
using UnityEngine.UI;

public class PanelChangePlayers : MonoBehaviour
{
    public GameEngineShopPanel shopPanel;
    public Text labelPlayerName;
    public PlayerDefinition playerDefinition;

    public void RebuildShop(TeamDefinition team, int playerIndex)
    {
        throw new NotImplementedException();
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
