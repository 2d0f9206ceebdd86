/*
 * Tints the renderer's shared material with the home or away team colour, waiting 0.1 s if no team
 * is selected at Start.
 */
using UnityEngine;

public class SpectatorsFlagColor : MonoBehaviour
{
    void Start()
    {
        if (GameEngineSingleton<GameProfile>.Instance.selectedTeam1 != null)
        {
            SetColor();
        }
        else
        {
            // Retried only once; if team 1 is still null then, the colour stays unchanged.
            Invoke("SetColor", 0.1f);
        }
    }

    public void SetColor()
    {
        Material material = GetComponent<Renderer>().sharedMaterial;
        if (GameEngineSingleton<GameProfile>.Instance.selectedTeam1 != null)
        {
            material.color = GameEngineSingleton<GameProfile>.Instance.homeMatch ? GameEngineSingleton<GameProfile>.Instance.selectedTeam1.teamColor : GameEngineSingleton<GameProfile>.Instance.selectedTeam2.teamColor;
        }
    }
}
