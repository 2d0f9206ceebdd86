/*
 * One team entry in the season team list: it shows the team's logo, name and stats and keeps its
 * definition for lookups by the list.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelSeasonSelectTeamNode : MonoBehaviour
{
    public Image imageTeamLogo;
    public Text labelTeamName;
    public PanelTeamStats panelTeamStats;

    public TeamDefinition teamDefinition;
    public Button button;

    public void SetTeam(TeamDefinition team)
    {
        team.SetTeamLogo(imageTeamLogo.GetComponent<GameEngineSpriteResource>());
        labelTeamName.text = team.nameTeam;
        
        panelTeamStats.SetTeamDefinition(team);

        teamDefinition = team;
    }

    public void Awake()
    {

    }

}
