/*
 * Lists leagues as clickable nodes; unlike the team lists, selection comes from button clicks, not
 * from scrolling. A click is forwarded through onLeagueSelected, and SelectLeague highlights at
 * most one node. SetLeagues rebuilds the nodes and jumps back to the first page without animation.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PanelTeamLeagueSelectLeague : MonoBehaviour
{
    public Transform nodes;
    public PanelTeamLeagueSelectLeagueNode prefabPanelTeamLeagueSelectLeagueNode;
    public GameEngineSnapScrollView scrollView;

    public System.Action<PanelTeamLeagueSelectLeagueNode> onLeagueSelected;

    public void SetLeagues(List<DivisionDefinition> leagues)
    {
        GameEngineMisc.DestroyChildGameObjects(nodes);

        foreach (var league in leagues)
        {
            var leagueNode = GameObject.Instantiate(prefabPanelTeamLeagueSelectLeagueNode.gameObject).GetComponent<PanelTeamLeagueSelectLeagueNode>();
            leagueNode.SetLeague(league);
            // Each new node starts unhighlighted; the caller picks one with SelectLeague.
            leagueNode.isSelected = false;
            // The lambda captures this iteration's leagueNode, so each button reports its own
            // node.
            leagueNode.button.onClick.AddListener(() => OnLeagueSelected(leagueNode));
            leagueNode.transform.SetParent(nodes, false);
        }

        // The scroll view is rebuilt only after all nodes are parented, so it sees the full set.
        scrollView.RebuildContent();

        scrollView.ScrollTo(0, false);
    }

    /// <summary>
    /// Reloads each node's logo from its stored definition without rebuilding the list.
    /// </summary>
    public void UpdateNodes()
    {
        foreach (Transform node in nodes)
        {
            var leagueNode = node.GetComponent<PanelTeamLeagueSelectLeagueNode>();
            leagueNode.UpdateNode();
        }
    }

    public void OnLeagueSelected(PanelTeamLeagueSelectLeagueNode leagueNode)
    {
        if (onLeagueSelected != null)
        {
            onLeagueSelected(leagueNode);
        }
    }

    /// <summary>
    /// Requires at least one node under nodes.
    /// </summary>
    public PanelTeamLeagueSelectLeagueNode GetFirstLeagueNode()
    {
        return nodes.GetChild(0).GetComponent<PanelTeamLeagueSelectLeagueNode>();
    }

    /// <summary>
    /// Compares definitions by reference; returns null when nothing matches.
    /// </summary>
    public PanelTeamLeagueSelectLeagueNode GetLeagueNode(DivisionDefinition divisionDefinition)
    {
        if (divisionDefinition == null) return null;

        foreach (Transform item in nodes)
        {
            var node = item.GetComponent<PanelTeamLeagueSelectLeagueNode>();
            if (node.divisionDefinition == divisionDefinition)
            {
                return node;
            }
        }

        return null;
    }

    /// <summary>
    /// Clears every highlight first, so passing null leaves no node highlighted.
    /// </summary>
    public void SelectLeague(PanelTeamLeagueSelectLeagueNode leagueNode)
    {
        foreach (Transform node in nodes)
        {
            var leagueNodeTemp = node.GetComponent<PanelTeamLeagueSelectLeagueNode>();
            leagueNodeTemp.isSelected = false;
        }

        if (leagueNode != null)
        {
            leagueNode.isSelected = true;
        }
    }
}
