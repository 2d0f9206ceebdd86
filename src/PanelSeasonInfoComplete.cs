/*
 * Fills the season-complete panel with the division result text from the season manager and the
 * given team's logo and name.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelSeasonInfoComplete : MonoBehaviour
{
	public Text labelSeasonCompleteResult;
	public Text labelSeasonCompleteTeamName;
	public Image imageSeasonCompleteTeamLogo;

	
	public void SetDivision(DivisionDefinition division, TeamDefinition team1)
	{
        string text = string.Empty;
        // GetSeasonResult writes the display text into the ref argument, which starts empty.
        int place = GameEngineSingleton<SeasonManager>.Instance.GetSeasonResult(division, ref text);

        labelSeasonCompleteResult.text = text;

        team1.SetTeamLogo(imageSeasonCompleteTeamLogo.GetComponent<GameEngineSpriteResource>());
        labelSeasonCompleteTeamName.text = team1.nameTeam;
    }
}
