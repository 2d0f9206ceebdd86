using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PanelEditTeam : MonoBehaviour
{
    public Transform nodes;
    public PanelEditTeamNode prefabPanelEditTeamNode;
    public GameEngineSnapScrollView scrollView;

    public Action<PanelEditTeamNode> onTeamSelected;
    public Action onTeamEdited;
    public Action onTeamLogoEdit;
    public Action onDownloadKitHome;
    public Action onDownloadKitAway;

    public void SetTeams(List<TeamDefinition> teams, Selectable focusUp, Selectable focusDown)
    {
        GameEngineMisc.DestroyChildGameObjects(nodes);

        foreach (var team in teams)
        {
            var node = GameObject.Instantiate(prefabPanelEditTeamNode.gameObject).GetComponent<PanelEditTeamNode>();
            node.SetTeam(team, focusUp, focusDown);
            node.transform.SetParent(nodes, false);
            node.onTeamEdited = OnTeamEdited;
            node.onTeamLogoEdit = OnTeamLogoEdit;
            node.onDownloadKitHome = OnDownloadKitHome;
            node.onDownloadKitAway = OnDownloadKitAway;
        }

        scrollView.onPageChange -= OnTeamSelected;
        scrollView.onPageChange += OnTeamSelected;
        scrollView.RebuildContent();
    }

    public void OnTeamSelected(int page, Transform transform)
    {
        if (onTeamSelected != null && transform != null)
        {
            onTeamSelected(transform.GetComponent<PanelEditTeamNode>());
        }
    }

    public void OnTeamEdited()
    {
        if (onTeamEdited != null)
            onTeamEdited();
    }

    public void OnTeamLogoEdit()
    {
        if (onTeamLogoEdit != null)
            onTeamLogoEdit();
    }

    public void OnDownloadKitHome()
    {
        if (onDownloadKitHome != null)
            onDownloadKitHome();
    }

    public void OnDownloadKitAway()
    {
        if (onDownloadKitAway != null)
            onDownloadKitAway();
    }

    public PanelEditTeamNode GetFirstTeamNode()
    {
        return nodes.GetChild(0).GetComponent<PanelEditTeamNode>();
    }

    public PanelEditTeamNode GetTeamNode(TeamDefinition teamDefinition)
    {
        if (teamDefinition == null) return null;

        foreach (Transform item in nodes)
        {
            var node = item.GetComponent<PanelEditTeamNode>();
            if (node.teamDefinition == teamDefinition)
            {
                return node;
            }
        }

        return null;
    }

    public void SelectTeam(PanelEditTeamNode teamNode)
    {
        if (teamNode != null)
        {
            scrollView.ScrollToNode(teamNode.transform);
        }
    }
}
