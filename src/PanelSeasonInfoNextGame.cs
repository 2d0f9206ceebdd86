/*
 * Shows the next season game with the first team on the left and the second on the right, each
 * with logo, name and stat panel. The heading and rank labels depend on whether the season manager
 * puts the first team in the knock-out phase. In that phase the heading names the knock-out stage
 * and the rank labels are hidden. Otherwise it shows the round count and each team's rank and
 * points from division storage.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelSeasonInfoNextGame : MonoBehaviour
{
	public Image imageTeamLogoLeft;
	public Image imageTeamLogoRight;
	public Text labelTeamNameLeft;
	public Text labelTeamNameRight;
	public Text labelTeamStatsLeft;
	public Text labelTeamStatsRight;
	public Text labelNextGame;
    public PanelTeamStats panelTeamStatsLeft;
    public PanelTeamStats panelTeamStatsRight;
    /// <summary>
    /// When false, league rounds still fill the rank labels but do not switch them on; knock-out
    /// games hide them either way.
    /// </summary>
    public bool showTeamStats = true;


    public void SetDivision(DivisionDefinition division, TeamDefinition team1, TeamDefinition team2)
	{
		team1.SetTeamLogo(imageTeamLogoLeft.GetComponent<GameEngineSpriteResource>());
		team2.SetTeamLogo(imageTeamLogoRight.GetComponent<GameEngineSpriteResource>());

		labelTeamNameLeft.text = team1.nameTeam;
		labelTeamNameRight.text = team2.nameTeam;

        panelTeamStatsLeft.SetTeamDefinition(team1);
        panelTeamStatsRight.SetTeamDefinition(team2);
        

        // The phase is decided from team1 alone.
        if (GameEngineSingleton<SeasonManager>.Instance.isKOPhase(division, team1) == true)
        {
            bool seasonResultLeft = true;
            bool finalGame = false;

            // getOpponent reports through finalGame whether this knock-out game is the final.
            GameEngineSingleton<SeasonManager>.Instance.getOpponent(division, team1, ref seasonResultLeft, ref finalGame);

            if (finalGame == false)
            {
                labelNextGame.text = "Knock Out Phase";
            }
            else
            {
                labelNextGame.text = "Knock Out - Finals";
            }

            labelTeamStatsLeft.gameObject.SetActive(false);
            labelTeamStatsRight.gameObject.SetActive(false);
        }
        else
        {
            // The current round comes from storage and the total from the definition, so round 3
            // of a 10-round division reads "Round 3 / 10".
            labelNextGame.text = "Round " + GameEngineSingleton<SeasonManager>.Instance.storage.Division(division).Round + " / " + division.rounds;

            // R and P are read from the team's storage entry for this division and shown as "Rank
            // R , P points".
            labelTeamStatsLeft.text = "Rank " + GameEngineSingleton<SeasonManager>.Instance.storage.Division(division).Team(team1).R + " , " + GameEngineSingleton<SeasonManager>.Instance.storage.Division(division).Team(team1).P + " points";
            labelTeamStatsRight.text = "Rank " + GameEngineSingleton<SeasonManager>.Instance.storage.Division(division).Team(team2).R + " , " + GameEngineSingleton<SeasonManager>.Instance.storage.Division(division).Team(team2).P + " points";

            if (showTeamStats == true)
            {
                labelTeamStatsLeft.gameObject.SetActive(true);
                labelTeamStatsRight.gameObject.SetActive(true);
            }
        }
    }
}
