using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The daily events menu: the event collections, their events with leaderboards and prizes.
/// </summary>
public class MenuOnlineChallenges : Menu
{
    public Menu menuGameSettings;
    public MenuOutOfCoinsPopup menuOutOfCoinsPopup;
    public MenuPlayerProfilePopup menuPlayerProfilePopup;

    public PanelEventCollections panelEventCollections;
    public EventCollectionButton prefabEventCollectionButton;

    public GameEngineSnapScrollView scrollViewEvents;
    public PanelEventNode prefabEventNode;

    public GameEngineScrollView scrollViewLeaderboard;
    public LeaderboardEntry prefabLeaderboardEntry;

    public PanelEventInfo panelEventInfo;
    public PanelEventCollectionInfo panelEventCollectionInfo;

    public Button buttonNext;
    public Text labelNext;

    private EventCollection selectedEventCollection;

    public PanelEventNode selectedEventNode
    {
        get
        {
            Transform node = scrollViewEvents.selectedTransform;
            return node != null ? node.GetComponent<PanelEventNode>() : null;
        }
    }

    public override void Awake()
    {
        base.Awake();
        scrollViewEvents.onPageChange += OnEventPageChange;
    }

    public override void OnMenuOpen()
    {
        base.OnMenuOpen();

        panelEventInfo.gameObject.SetActive(false);
        panelEventCollectionInfo.gameObject.SetActive(false);

        GameEngineMisc.DestroyChildGameObjects(panelEventCollections.transform, true, true, true);
        selectedEventCollection = null;

        if (GameEngineSingleton<PlayerAccount>.Instance.titleData.EventCollections != null)
        {
            foreach (EventCollection eventCollection in GameEngineSingleton<PlayerAccount>.Instance.titleData.EventCollections)
            {
                if (eventCollection.IsDisabled())
                    continue;

                EventCollectionButton button = Instantiate(prefabEventCollectionButton.gameObject, panelEventCollections.transform).GetComponent<EventCollectionButton>();
                button.name = eventCollection.uniqueKey;
                button.panelEventCollections = panelEventCollections;
                button.SetEventCollection(eventCollection);
                button.UpdateEventCollection();
            }
        }

        string lastPlayed = GameEngineSingleton<GameProfile>.Instance.GetLastPlayedEventCollection();
        foreach (EventCollectionButton button in panelEventCollections.GetComponentsInChildren<EventCollectionButton>())
        {
            if (button.eventCollection.uniqueKey == lastPlayed && button.IsSelectable())
            {
                panelEventCollections.OnEventCollectionSelect(button);
                return;
            }
        }
        panelEventCollections.OnEventCollectionSelectFirstSelectable();
        if (selectedEventCollection == null)
            ShowEventCollection(null);
    }

    public override void OnMenuOpened()
    {
        base.OnMenuOpened();
        InvokeRepeating("UpdateEventCollections", 1f, 1f);
    }

    public override void OnMenuClosing()
    {
        CancelInvoke("UpdateEventCollections");
        base.OnMenuClosing();
    }

    // The time left, locks and badges of the collections, once a second while the menu is open.
    public void UpdateEventCollections()
    {
        foreach (EventCollectionButton button in panelEventCollections.GetComponentsInChildren<EventCollectionButton>())
            button.UpdateEventCollection();
    }

    public void ShowEventCollection(EventCollection eventCollection)
    {
        selectedEventCollection = eventCollection;

        GameEngineMisc.DestroyChildGameObjects(scrollViewEvents.content, true, true, true);
        GameEngineMisc.DestroyChildGameObjects(scrollViewLeaderboard.content, true, true, true);

        int selectPage = 0;
        if (eventCollection != null)
        {
            string lastPlayed = GameEngineSingleton<GameProfile>.Instance.GetLastPlayedEvent(eventCollection);
            foreach (EventConfiguration eventConfiguration in eventCollection.EventConfigurations)
            {
                if (eventConfiguration.Disabled)
                    continue;

                PanelEventNode eventNode = Instantiate(prefabEventNode.gameObject, scrollViewEvents.content).GetComponent<PanelEventNode>();
                eventNode.name = eventConfiguration.uniqueKey;
                eventNode.menuOnlineChallenges = this;
                eventNode.panelNodeIndex = scrollViewEvents.content.childCount - 1;
                eventNode.eventConfiguration = eventConfiguration;
                if (eventConfiguration.uniqueKey == lastPlayed)
                    selectPage = eventNode.panelNodeIndex;
            }
        }

        scrollViewEvents.RebuildContent();
        scrollViewEvents.ScrollTo(selectPage, false);
        UpdateNextButton();

        foreach (PanelEventNode eventNode in scrollViewEvents.content.GetComponentsInChildren<PanelEventNode>())
            eventNode.UpdateLeaderboard();
    }

    private void OnEventPageChange(int page, Transform node)
    {
        UpdateNextButton();
        if (node != null)
            LeaderboardUpdated(node.GetComponent<PanelEventNode>(), true);
    }

    private void UpdateNextButton()
    {
        PanelEventNode eventNode = selectedEventNode;
        buttonNext.gameObject.SetActive(eventNode != null);
        if (eventNode == null)
            return;
        buttonNext.interactable = !eventNode.didPlay;
        labelNext.text = eventNode.didPlay ? "PLAYED" : "PLAY";
    }

    public void SelectNextEvent()
    {
        scrollViewEvents.ScrollNext();
    }

    public void SelectPrevEvent()
    {
        scrollViewEvents.ScrollTo(scrollViewEvents.selectedPage - 1);
    }

    public void LeaderboardUpdated(PanelEventNode eventNode, bool scrollToTop)
    {
        if (eventNode != selectedEventNode)
            return;

        GameEngineMisc.DestroyChildGameObjects(scrollViewLeaderboard.content, true, true, true);

        EventConfiguration eventConfiguration = eventNode.eventConfiguration;
        GameEnginePlayerAccountLeaderboardResults results = GameEngineSingleton<PlayerAccount>.Instance.GetCachedLeaderboardEntries(eventConfiguration.Leaderboard);
        if (results != null)
        {
            foreach (GameEnginePlayerAccountLeaderboardEntry entry in results.entries)
            {
                LeaderboardEntry leaderboardEntry = Instantiate(prefabLeaderboardEntry.gameObject, scrollViewLeaderboard.content).GetComponent<LeaderboardEntry>();
                leaderboardEntry.name = "entry" + entry.position;
                leaderboardEntry.labelRank.text = string.Empty + entry.position;
                leaderboardEntry.labelName.text = entry.userDisplayName;
                leaderboardEntry.labelScore.text = string.Empty + entry.value;
                int prize = eventConfiguration.Prizes != null && entry.position <= eventConfiguration.Prizes.Count ? eventConfiguration.Prizes[entry.position - 1] : 0;
                leaderboardEntry.labelCurrency.SetVirtualCurrency("CN", prize);
                leaderboardEntry.panelBackground.gameObject.SetActive(entry == results.playerEntry);
                leaderboardEntry.UpdateProfile(entry);
                string playerID = entry.playFabId;
                leaderboardEntry.onClicked = () => OnLeaderboardEntryClicked(playerID);
            }
        }

        if (scrollToTop)
            scrollViewLeaderboard.Scroll(GameEngineScrollView.ScrollTo.Beginning, false);

        if (panelEventInfo.gameObject.activeSelf)
            panelEventInfo.UpdateLeaderboard();
    }

    public void OnLeaderboardEntryClicked(string playerID)
    {
        menuPlayerProfilePopup.playerID = playerID;
        menuManager.PushMenu(menuPlayerProfilePopup);
    }

    public void OnEventPrizesClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        panelEventInfo.gameObject.SetActive(true);
        PanelEventNode eventNode = selectedEventNode;
        panelEventInfo.labelEventName.text = eventNode.teamHome.nameTeam + " - " + eventNode.teamAway.nameTeam;
        panelEventInfo.SetEventConfiguration(eventNode.eventConfiguration);
        panelEventInfo.UpdateLeaderboard();
    }

    public void OnEventCollectionInfoClicked(EventCollection eventCollection)
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        panelEventCollectionInfo.gameObject.SetActive(true);
        panelEventCollectionInfo.SetEventCollection(eventCollection);
    }

    public void OnCloseInfoClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        panelEventInfo.gameObject.SetActive(false);
        panelEventCollectionInfo.gameObject.SetActive(false);
    }

    public void OnNextClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();

        PanelEventNode eventNode = selectedEventNode;
        if (eventNode == null || eventNode.didPlay)
            return;

        EventConfiguration eventConfiguration = eventNode.eventConfiguration;
        if (eventConfiguration.Fee > GameEngineSingleton<PlayerAccount>.Instance.GetVirtualCurrencyBalance("CN"))
        {
            menuManager.PushMenu(menuOutOfCoinsPopup);
            menuOutOfCoinsPopup.Show("CN", eventConfiguration.Fee - GameEngineSingleton<PlayerAccount>.Instance.GetVirtualCurrencyBalance("CN"), delegate () {
                menuManager.ShowMenu(menuManager.menuItems);
                menuManager.menuItems.ShowCurrency("CN", "INSUFFICIENT COINS");
            });
            return;
        }

        GameProfile gameProfile = GameEngineSingleton<GameProfile>.Instance;
        gameProfile.selectedGameModeDefinition = gameProfile.GetGameModeDefinition(GameMode.Event);
        gameProfile.selectedEventConfiguration = eventConfiguration;
        gameProfile.selectedDivisionDefinition = null;
        gameProfile.selectedTeam1 = eventNode.teamHome;
        gameProfile.selectedTeam2 = eventNode.teamAway;
        gameProfile.homeMatch = true;
        gameProfile.SetLastPlayedEventCollection(selectedEventCollection);
        gameProfile.SetLastPlayedEvent(selectedEventCollection, eventConfiguration);
        selectedEventCollection.SetPlayed();

        menuManager.ShowMenu(menuGameSettings);
    }

    public void OnBackClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        menuManager.ShowMenu(menuManager.menuGameMode);
    }

    public void OnHomeClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        menuManager.ShowMenu(menuManager.menuGameMode);
    }
}
