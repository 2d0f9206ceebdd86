/*
 * Shows a team's goal, defense and offense values. When the summed bonus from the given players is
 * positive and showDiff is on, it also shows each stat's bonus as a plus label; otherwise the
 * bonus labels are hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelTeamStats : MonoBehaviour
{
    public Text labelGoalValue;
    public Text labelDefValue;
    public Text labelOffValue;

    public Text labelGoalDiff;
    public Text labelDefDiff;
    public Text labelOffDiff;
    public bool showDiff = true;

    /// <summary>
    /// playerDefinition is passed through to the team's delta methods; the shown callers pass none.
    /// </summary>
    public void SetTeamDefinition(TeamDefinition teamDefinition, PlayerDefinition[] playerDefinition = null)
    {
        labelGoalValue.text = string.Empty + teamDefinition.goal;
        labelDefValue.text = string.Empty + teamDefinition.defense;
        labelOffValue.text = string.Empty + teamDefinition.offense;

        // Only the sum decides visibility: bonuses of +2, 0 and 0 sum to 2, so all three labels
        // show, reading "+2", "+0" and "+0".
        int delta = teamDefinition.GetStatsDeltaGoal(playerDefinition) + teamDefinition.GetStatsDeltaOffense(playerDefinition) + teamDefinition.GetStatsDeltaDefense(playerDefinition);

        if (delta > 0 && showDiff == true)
        {
            labelGoalDiff.gameObject.SetActive(true);
            labelDefDiff.gameObject.SetActive(true);
            labelOffDiff.gameObject.SetActive(true);

            labelGoalDiff.text = "+" + teamDefinition.GetStatsDeltaGoal(playerDefinition);
            labelDefDiff.text = "+" + teamDefinition.GetStatsDeltaDefense(playerDefinition);
            labelOffDiff.text = "+" + teamDefinition.GetStatsDeltaOffense(playerDefinition);
        }
        else
        {
            labelGoalDiff.gameObject.SetActive(false);
            labelDefDiff.gameObject.SetActive(false);
            labelOffDiff.gameObject.SetActive(false);
        }

    }
}
