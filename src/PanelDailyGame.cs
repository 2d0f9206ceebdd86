using UnityEngine;
using UnityEngine.UI;

public class PanelDailyGame : MonoBehaviour
{
    public Image imageTeamHomeLogo;
    public Text labelTeamHomeName;
    public Image imageTeamAwayLogo;
    public Text labelTeamAwayName;
    public Text labelXP;

    public void SetEventConfiguration(EventConfiguration eventConfiguration)
    {
        TeamDefinition teamHome = GameEngineSingleton<TeamManager>.Instance.GetTeamByUniqueId(eventConfiguration.TeamHome);
        teamHome.SetTeamLogo(imageTeamHomeLogo.GetComponent<GameEngineSpriteResource>());
        labelTeamHomeName.text = teamHome.nameTeam;

        TeamDefinition teamAway = GameEngineSingleton<TeamManager>.Instance.GetTeamByUniqueId(eventConfiguration.TeamAway);
        teamAway.SetTeamLogo(imageTeamAwayLogo.GetComponent<GameEngineSpriteResource>());
        labelTeamAwayName.text = teamAway.nameTeam;

        labelXP.text = "+" + eventConfiguration.XP + " XP";
    }
}
