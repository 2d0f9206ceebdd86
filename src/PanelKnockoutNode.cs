/*
 * Holds the widget references for one knockout match: the score, both team names and both logos.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelKnockoutNode : MonoBehaviour
{
    public Text labelScore;
    public Text labelTeamLeft;
    public Text labelTeamRight;
    public Image logoTeamLeft;
    public Image logoTeamRight;
}
