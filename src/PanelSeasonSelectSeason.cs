/*
 * Builds a snap-scrolling list with one node per division. Each node carries the XP the profile
 * gives for that division in the selected game mode. Page changes of the scroll view are forwarded
 * as node selections through onDivisionSelected. The lookup and scroll helpers read the children
 * that SetDivisions creates, so it must run first.
 */
using System.Collections.Generic;
using UnityEngine;

public class PanelSeasonSelectSeason : MonoBehaviour
{
    public Transform nodes;
    public PanelSeasonSelectSeasonNode prefabPanelSeasonSelectSeasonNode;
    public GameEngineSnapScrollView scrollView;

    /// <summary>
    /// Receives the node on the current page, or null when the scroll view reports no transform.
    /// </summary>
    public System.Action<PanelSeasonSelectSeasonNode> onDivisionSelected;

    public void SetDivisions(List<DivisionDefinition> divisions)
    {
        // Clears nodes from an earlier call so the list holds only the given divisions.
        GameEngineMisc.DestroyChildGameObjects(nodes);

        foreach (var division in divisions)
        {
            var node = GameObject.Instantiate(prefabPanelSeasonSelectSeasonNode.gameObject).GetComponent<PanelSeasonSelectSeasonNode>();
            int xp = GameEngineSingleton<GameProfile>.Instance.GetXP(GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition, null, division, null, null, -1);
            node.SetDivision(division, xp);
            node.transform.SetParent(nodes, false);
        }

        // Removing before adding keeps a single subscription when SetDivisions runs more than
        // once.
        scrollView.onPageChange -= OnDivisionSelected;
        scrollView.onPageChange += OnDivisionSelected;
        scrollView.RebuildContent();
    }

    public void OnDivisionSelected(int page, Transform transform)
    {
        if (onDivisionSelected != null)
        {
            if(transform != null)
            {
                onDivisionSelected(transform.GetComponent<PanelSeasonSelectSeasonNode>());
            }
            else
            {
                onDivisionSelected(null);
            }
        }
    }

    /// <summary>
    /// Requires at least one node under nodes.
    /// </summary>
    public PanelSeasonSelectSeasonNode GetFirstDivisionNode()
    {
        return nodes.GetChild(0).GetComponent<PanelSeasonSelectSeasonNode>();
    }

    /// <summary>
    /// Compares definitions by reference and returns the first match, or null for a null argument
    /// or no match.
    /// </summary>
    public PanelSeasonSelectSeasonNode GetDivisionNode(DivisionDefinition divisionDefinition)
    {
        if (divisionDefinition == null) return null;

        foreach (Transform item in nodes)
        {
            var node = item.GetComponent<PanelSeasonSelectSeasonNode>();
            if (node.divisionDefinition == divisionDefinition)
            {
                return node;
            }
        }

        return null;
    }

    public void SelectDivision(PanelSeasonSelectSeasonNode divisionNode)
    {
        if (divisionNode != null)
        {
            scrollView.ScrollToNode(divisionNode.transform);
        }
    }
}
