using UnityEngine;
using UnityEngine.UI;

public class GameModeLeagueNode : MonoBehaviour
{
    public DivisionDefinition divisionDefinition;
    public Image imageLeagueLogo;
    public Text labelLeagueName;

    public void OnUpdate()
    {
        imageLeagueLogo.sprite = divisionDefinition.logo;
        labelLeagueName.text = divisionDefinition.seasonName;
    }
}
