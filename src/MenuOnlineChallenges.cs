using System;
using UnityEngine;

/// <summary>
/// The daily events menu: the event collections, their events with leaderboards and prizes.
/// </summary>
public class MenuOnlineChallenges : Menu
{
    public void SelectNextEvent()
    {
        throw new NotImplementedException();
    }

    public void SelectPrevEvent()
    {
        throw new NotImplementedException();
    }

    public void LeaderboardUpdated(PanelEventNode eventNode, bool scrollToTop)
    {
        throw new NotImplementedException();
    }

    public void OnEventPrizesClicked()
    {
        throw new NotImplementedException();
    }

    public void OnEventCollectionInfoClicked(EventCollection eventCollection)
    {
        throw new NotImplementedException();
    }
}
