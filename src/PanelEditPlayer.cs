using System;
using UnityEngine;
using UnityEngine.UI;

public class PanelEditPlayer : MonoBehaviour
{
    public InputField inputPlayerName;
    public InputField inputPlayerNo;
    public PlayerDefinition playerDefinition;
    public Action<PlayerDefinition> onPlayerEdited;

    public void SetPlayer(PlayerDefinition player)
    {
        playerDefinition = player;
        inputPlayerName.text = player.playerName;
        inputPlayerNo.text = string.Empty + player.no;
    }

    public void OnPlayerNameEdited()
    {
        playerDefinition.playerName = inputPlayerName.text;
        inputPlayerName.DeactivateInputField();
        PlayerEdited();
    }

    public void OnPlayerNoEdited()
    {
        int no;
        if (int.TryParse(inputPlayerNo.text, out no))
        {
            playerDefinition.no = no;
        }
        inputPlayerNo.text = string.Empty + playerDefinition.no;
        inputPlayerNo.DeactivateInputField();
        PlayerEdited();
    }

    private void PlayerEdited()
    {
        if (onPlayerEdited != null)
            onPlayerEdited(playerDefinition);
    }
}
