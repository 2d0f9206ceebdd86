/*
 * Builds a hall-of-fame screen with a snap-scrolling row of trophy categories and a grid of
 * trophies for the selected category. Opening the menu registers it as the row's selection
 * interface and rebuilds the row, with one node per configured definition showing its unlocked and
 * total counts, then selects the first category. Selecting a category, at start or by click,
 * rebuilds the grid from the profile's trophy definitions that match its filter and sets the
 * description label. Grid navigation is linked by hand as four columns, and the top row leads back
 * up to the category row.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One category entry edited in the inspector; its categoryFilter becomes a dictionary key, so each
/// entry needs a distinct filter.
/// </summary>
[Serializable]
public class TrophyOverviewDefinition
{
    public string categoryName;

    public string categoryDesc;

    public string categoryFilter;

    public Sprite spriteTrophy;

    /// <summary>
    /// When set, its season name replaces categoryDesc in the description label.
    /// </summary>
    public DivisionDefinition divisionDefinition;
}

/// <summary>
/// This menu shows the trophies of the player, divided per season/division.
/// </summary>
public class MenuHallOfFame : Menu, IGameEngineSnapScrollViewSelection
{
    public Button buttonNext;

    public NodeTrophy prefabTrophyNode;

    public Transform nodePanel;

    public GameEngineScrollView scrollView;

    public Text labelTrophyDescription;

    public TrophyOverviewNode trophyOverviewNodePrefab;

    public GameEngineSnapScrollView scrollViewTrophyOverview;

    public Transform nodeTrophyOverviewPanel;

    public List<TrophyOverviewDefinition> overviewDefinitionList;

    /// <summary>
    /// Maps each categoryFilter to its node; recreated on every BuildTrophyOverview, so it holds
    /// only the current nodes.
    /// </summary>
    public Dictionary<string, TrophyOverviewNode> dictTrophyOverview;

    public override void OnMenuOpening()
    {
        base.OnMenuOpening();

        // Set before the row is built so the snap view can ask for the selected index through
        // GameEngineSnapScrollViewGetSelectedIndex.
        scrollViewTrophyOverview.selectionInterface = this;

        BuildTrophyOverview();
    }

    public override void OnMenuOpened()
    {
        base.OnMenuOpened();
        notificationsEnabled = true;
    }

    void BuildTrophyOverview()
    {
        dictTrophyOverview = new Dictionary<string, TrophyOverviewNode>();

        // Clears nodes from any earlier opening so the row is rebuilt rather than appended to.
        GameEngineMisc.DestroyChildGameObjects(nodeTrophyOverviewPanel, true, true, true);

        foreach (TrophyOverviewDefinition overviewDefinition in overviewDefinitionList)
        {
            TrophyOverviewNode nodeOverview = Instantiate(trophyOverviewNodePrefab.gameObject).GetComponent<TrophyOverviewNode>();
            nodeOverview.SetTrophyOverviewDefinition(overviewDefinition);
            nodeOverview.transform.SetParent(nodeTrophyOverviewPanel, false);
            nodeOverview.isSelected = false;
            nodeOverview.onClicked += OnTrophyOverviewNodeClicked;

            // Dictionary.Add throws if two definitions share the same categoryFilter.
            dictTrophyOverview.Add(overviewDefinition.categoryFilter, nodeOverview);

            // Counters start at zero here and are filled by the next loop.
            nodeOverview.count = 0;
            nodeOverview.unlocked = 0;
        }

        // A trophy is counted in every category whose filter CommaSeparatedStringMatches accepts,
        // so one trophy may raise the totals of several categories.
        foreach (TrophyDefinition trophyDefinition in GameEngineSingleton<GameProfile>.Instance.trophyDefinitions)
        {
            foreach (string filter in dictTrophyOverview.Keys)
            {
                if (GameEngineMisc.CommaSeparatedStringMatches(trophyDefinition.trophyCategoryFilter, filter))
                {
                    TrophyOverviewNode nodeOverview = dictTrophyOverview[filter];

                    nodeOverview.count++;

                    if (trophyDefinition.unlocked)
                    {
                        nodeOverview.unlocked++;
                    }
                }
            }
        }

        foreach (Transform node in nodeTrophyOverviewPanel)
        {
            TrophyOverviewNode nodeOverview = node.GetComponent<TrophyOverviewNode>();
            // For example, 3 unlocked out of 10 matching trophies shows "3 / 10"; these totals
            // skip the rank check that BuildTrophyNodes applies.
            nodeOverview.labelState.text = string.Empty + nodeOverview.unlocked + " / " + nodeOverview.count;
        }

        scrollView.Scroll(GameEngineScrollView.ScrollTo.Beginning, false);

        // Needs at least one definition, since GetChild(0) throws on an empty panel.
        SelectTrophyOverview(nodeTrophyOverviewPanel.GetChild(0).GetComponent<TrophyOverviewNode>());
    }

    void SelectTrophyOverview(TrophyOverviewNode node)
    {
        foreach (Transform child in nodeTrophyOverviewPanel)
        {
            TrophyOverviewNode nodeOverview = child.GetComponent<TrophyOverviewNode>();
            nodeOverview.isSelected = false;
        }

        if (node != null)
        {
            node.isSelected = true;
        }

        BuildTrophyNodes(node.trophyOverviewDefinition.categoryFilter);

        // The description defaults to the uppercased category text and is replaced below when a
        // division is set.
        labelTrophyDescription.text = node.trophyOverviewDefinition.categoryDesc.ToUpper();

        if (node.trophyOverviewDefinition.divisionDefinition != null)
        {
            labelTrophyDescription.text = node.trophyOverviewDefinition.divisionDefinition.seasonName.ToUpper();
        }
    }

    void OnTrophyOverviewNodeClicked(TrophyOverviewNode node)
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        SelectTrophyOverview(node);
    }

    void BuildTrophyNodes(string filter)
    {
        GameEngineMisc.DestroyChildGameObjects(nodePanel, true, true, true);

        // The player's current rank, derived from account XP, is compared with each trophy's
        // "Rank" store data below.
        int rank = GameEngineSingleton<GameProfile>.Instance.rankDefinition.xpToRank(GameEngineSingleton<PlayerAccount>.Instance.userProfile.xp);

        // Sorting first makes the grid follow the profile's sorted order.
        GameEngineSingleton<GameProfile>.Instance.SortTrophiesUnlocked();

        foreach (TrophyDefinition trophyDefinition in GameEngineSingleton<GameProfile>.Instance.trophyDefinitions)
        {
            if (GameEngineMisc.CommaSeparatedStringMatches(trophyDefinition.trophyCategoryFilter, filter))
            {
                if (trophyDefinition.itemCustomStoreData != null && trophyDefinition.itemCustomStoreData.ContainsKey("Rank"))
                {
                    // int.Parse throws if the stored value is not an integer. With rank 5, a
                    // trophy whose required rank is 3 is skipped, while one requiring 5 or more is
                    // shown.
                    int requiredRank = int.Parse(trophyDefinition.itemCustomStoreData["Rank"].ToString());

                    if (rank > requiredRank)
                    {
                        continue;
                    }
                }

                NodeTrophy nodeTrophy = Instantiate(prefabTrophyNode.gameObject).GetComponent<NodeTrophy>();

                nodeTrophy.SetTrophy(trophyDefinition);
                nodeTrophy.transform.SetParent(nodePanel, false);

                nodeTrophy.onTrophyClicked += OnTrophyClicked;
            }
        }

        scrollView.RebuildFocusableNodesList();

        // Links each cell as a four-column grid; up and down move by four and clamp at the ends,
        // so with 10 cells cell 5 goes up to 1 and down to 9, and cell 9 links down to itself.
        for (int i = 0; i < scrollView.content.childCount; ++i)
        {
            var inColumns = 4;
            scrollView.SetNavigationUp(scrollView.content.GetChild(i).transform, scrollView.content.GetChild(Math.Max(0, i - inColumns)).GetComponent<Selectable>());
            scrollView.SetNavigationDown(scrollView.content.GetChild(i).transform, scrollView.content.GetChild(Math.Min(scrollView.content.childCount - 1, i + inColumns)).GetComponent<Selectable>());

            int x = i % inColumns;
            int xr = (i + 1) % inColumns; // right
            // In C# the remainder keeps the dividend's sign, so for i = 0 this is -1.
            int xl = (i - 1) % inColumns; // left

            // This fails only in the last column (x = 3 gives xr = 0), so right never wraps to the
            // next row; the last cell in a partial row links right to itself.
            if (xr > x)
            {
                scrollView.SetNavigationRight(scrollView.content.GetChild(i).transform, scrollView.content.GetChild(Math.Min(scrollView.content.childCount - 1, i + 1)).GetComponent<Selectable>());
            }

            // This fails for first-column cells after the first (i = 4 gives xl = 3 > x = 0), so
            // left never wraps; cell 0 gets xl = -1 and links left to itself.
            if (xl < x)
            {
                scrollView.SetNavigationLeft(scrollView.content.GetChild(i).transform, scrollView.content.GetChild(Math.Max(0, i - 1)).GetComponent<Selectable>());
            }
        }

        // The first row's up link leads out of the grid to the category row.
        for (int i = 0; i < Math.Min(4, scrollView.content.childCount); ++i)
        {
            scrollView.SetNavigationUp(scrollView.content.GetChild(i).transform, scrollViewTrophyOverview.GetComponent<Selectable>());
        }

        if (scrollView.content.childCount > 0)
        {
            // Going down from the category row enters the grid at its first cell, only when the
            // grid has cells.
            scrollViewTrophyOverview.GetComponent<GameEngineFocusable>().SetNavigationDown(scrollView.content.GetChild(0).GetComponent<Selectable>());
        }

        scrollView.Scroll(GameEngineScrollView.ScrollTo.Beginning, false);
    }

    public void OnNextClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
    }

    public void OnBackClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        // Back returns to the previous menu, while Home below jumps straight to the game-mode
        // menu.
        menuManager.BackMenu();
    }

    public void OnHomeClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        menuManager.ShowMenu(menuManager.menuGameMode);
    }

    public void OnTrophyClicked(NodeTrophy nodeTrophy)
    {

    }

    /// <summary>
    /// Returns the position of the first selected node in the category row's content, or -1 for any
    /// other snap view or when none is selected.
    /// </summary>
    public int GameEngineSnapScrollViewGetSelectedIndex(GameEngineSnapScrollView snapScrollView)
    {
        if (snapScrollView == scrollViewTrophyOverview)
        {
            int i = 0;

            foreach (Transform node in scrollViewTrophyOverview.content)
            {
                TrophyOverviewNode nodeOverview = node.GetComponent<TrophyOverviewNode>();

                if (nodeOverview.isSelected)
                {
                    return i;
                }

                i++;
            }
        }

        return -1;
    }
}
