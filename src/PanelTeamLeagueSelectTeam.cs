/*
 * Builds the scrollable team list for the team picker, where locked teams show an unlock panel.
 * Page changes become onTeamSelected calls with the node on the new page. A reward video finished
 * on any node is passed up through onTeamUnlocked. UpdateTeam refreshes nodes in place, matched by
 * unique ID, instead of rebuilding the list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PanelTeamLeagueSelectTeam : MonoBehaviour
{
    public Transform nodes;
    public PanelTeamLeagueSelectTeamNode prefabPanelTeamLeagueSelectTeamNode;
    public GameEngineSnapScrollView scrollView;

    public System.Action<PanelTeamLeagueSelectTeamNode> onTeamSelected;
    /// <summary>
    /// Raised with the team after its node has recorded the watched video and redrawn itself.
    /// </summary>
    public System.Action<TeamDefinition> onTeamUnlocked;

    public void SetTeams(List<TeamDefinition> teams, Menu menu)
    {
        GameEngineMisc.DestroyChildGameObjects(nodes);

        foreach (var team in teams)
        {
            var node = GameObject.Instantiate(prefabPanelTeamLeagueSelectTeamNode.gameObject).GetComponent<PanelTeamLeagueSelectTeamNode>();
            // Passing true lets each node show its lock state; the node keeps menu for showing
            // reward videos.
            node.SetTeam(team, true, menu);
            node.transform.SetParent(nodes, false);
            // Set after SetTeam, which does not read this callback.
            node.onVideoWatched = OnVideoWatched;
        }

        scrollView.onPageChange -= OnTeamSelected;
        scrollView.onPageChange += OnTeamSelected;
        scrollView.RebuildContent();
    }

    public void UpdateTeam(TeamDefinition teamDefinition)
    {
        // GetComponentsInChildren also finds deeper descendants and, by default, only active ones.
        var teams = nodes.GetComponentsInChildren<PanelTeamLeagueSelectTeamNode>();

        foreach (var team in teams)
        {
            // Matches by uniqueID, not by reference, so another instance describing the same team
            // still refreshes its node; every match is updated.
            if (team.teamDefinition.uniqueID == teamDefinition.uniqueID)
            {
                team.UpdateTeam();
            }
        }
    }

    public void OnTeamSelected(int page, Transform transform)
    {
        if (onTeamSelected != null)
        {
            if (transform != null)
            {
                onTeamSelected(transform.GetComponent<PanelTeamLeagueSelectTeamNode>());
            }
            else
            {
                onTeamSelected(null);
            }
        }
    }

    public void OnVideoWatched(TeamDefinition team)
    {
        if (onTeamUnlocked != null)
        {
            onTeamUnlocked(team);
        }
    }

    public PanelTeamLeagueSelectTeamNode GetFirstTeamNode()
    {
        return nodes.GetChild(0).GetComponent<PanelTeamLeagueSelectTeamNode>();
    }

    /// <summary>
    /// An index past the end falls back to the first node: with 5 nodes, index 7 returns node 0.
    /// </summary>
    public PanelTeamLeagueSelectTeamNode GetTeamNode(int index)
    {
        if (index >= nodes.childCount)
        {
            index = 0;
        }
        return nodes.GetChild(index).GetComponent<PanelTeamLeagueSelectTeamNode>();

    }

    /// <summary>
    /// Compares by reference, unlike UpdateTeam, which compares unique IDs.
    /// </summary>
    public PanelTeamLeagueSelectTeamNode GetTeamNode(TeamDefinition teamDefinition)
    {
        if (teamDefinition == null) return null;

        foreach (Transform item in nodes)
        {
            var node = item.GetComponent<PanelTeamLeagueSelectTeamNode>();
            if (node.teamDefinition == teamDefinition)
            {
                return node;
            }
        }

        return null;
    }

    /// <summary>
    /// A null node is ignored; otherwise the scroll view moves to it, which then raises
    /// OnTeamSelected through the page change.
    /// </summary>
    public void SelectTeam(PanelTeamLeagueSelectTeamNode teamNode)
    {
        if (teamNode != null)
        {
            scrollView.ScrollToNode(teamNode.transform);
        }
    }
}
