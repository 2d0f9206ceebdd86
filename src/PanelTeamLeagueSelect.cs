/*
 * Groups the league picker and team picker of one selection screen.
 */
using UnityEngine;

public class PanelTeamLeagueSelect : MonoBehaviour
{

    public PanelTeamLeagueSelectLeague panelLeagueSelect;
    public PanelTeamLeagueSelectTeam panelTeamSelect;
}
