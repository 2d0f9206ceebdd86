/*
 * Holds references to a league select panel and a team panel, with no behaviour.
 */
using UnityEngine;

public class PanelEditTeams : MonoBehaviour
{
    public PanelTeamLeagueSelectLeague panelLeagueSelect;
    public PanelEditTeam panelTeamSelect;
}
