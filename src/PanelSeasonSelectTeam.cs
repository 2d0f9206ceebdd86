/*
 * Builds a snap-scrolling list with one node per team. The scroll view's page changes reach
 * onTeamSelected as the node on the new page. The lookup and scroll helpers work on the children
 * that SetTeams creates.
 */
using System.Collections.Generic;
using UnityEngine;

public class PanelSeasonSelectTeam : MonoBehaviour
{
    public Transform nodes;
    public PanelSeasonSelectTeamNode prefabPanelTeamSeasonSelectTeamNode;
    public GameEngineSnapScrollView scrollView;

    public System.Action<PanelSeasonSelectTeamNode> onTeamSelected;

    public void SetTeams(List<TeamDefinition> teams)
    {
        GameEngineMisc.DestroyChildGameObjects(nodes);

        foreach (var team in teams)
        {
            // Null entries are skipped, so child indexes can differ from list indexes.
            if (team == null) continue;
            var node = GameObject.Instantiate(prefabPanelTeamSeasonSelectTeamNode.gameObject).GetComponent<PanelSeasonSelectTeamNode>();
            node.SetTeam(team);
            node.transform.SetParent(nodes, false);
        }

        // Unsubscribing first keeps a single handler even if SetTeams is called repeatedly.
        scrollView.onPageChange -= OnTeamSelected;
        scrollView.onPageChange += OnTeamSelected;
        scrollView.RebuildContent();

    }

    /// <summary>
    /// A null transform from the scroll view is passed on as a null node.
    /// </summary>
    public void OnTeamSelected(int page, Transform transform)
    {
        if (onTeamSelected != null)
        {
            if (transform != null)
            {
                onTeamSelected(transform.GetComponent<PanelSeasonSelectTeamNode>());
            }
            else
            {
                onTeamSelected(null);
            }
        }
    }

    /// <summary>
    /// Requires at least one node under nodes.
    /// </summary>
    public PanelSeasonSelectTeamNode GetFirstTeamNode()
    {
        return nodes.GetChild(0).GetComponent<PanelSeasonSelectTeamNode>();
    }

    /// <summary>
    /// Compares by reference; returns null for a null argument or when no node matches.
    /// </summary>
    public PanelSeasonSelectTeamNode GetTeamNode(TeamDefinition teamDefinition)
    {
        if (teamDefinition == null) return null;

        foreach (Transform item in nodes)
        {
            var node = item.GetComponent<PanelSeasonSelectTeamNode>();
            if (node.teamDefinition == teamDefinition)
            {
                return node;
            }
        }

        return null;
    }

    /// <summary>
    /// A null node is ignored, so a failed lookup can be passed straight in.
    /// </summary>
    public void SelectTeam(PanelSeasonSelectTeamNode teamNode)
    {
        if (teamNode != null)
        {
            scrollView.ScrollToNode(teamNode.transform);
        }
    }
}
