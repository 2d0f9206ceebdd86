/*
 * Lists an event's prize table and later fills in winners' names from the cached leaderboard.
 * SetEventConfiguration must run first: it builds one row per prize and records maxRank.
 * UpdateLeaderboard then uses maxRank and the stored configuration to decide which leaderboard
 * positions map onto rows.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelEventInfo : MonoBehaviour
{
    public Text                         labelEventName      = null;
    public EventPrizeMoney              prefabPrizeMoney    = null;

    public GameEngineScrollView         scrollViewTable     = null;
    public ScrollRect                   scrollRectTable     = null;

    private int                         maxRank             = 0;

    private EventConfiguration          eventConfiguration  = null;

    public void SetEventConfiguration(EventConfiguration _eventConfiguration)
    {
        eventConfiguration = _eventConfiguration;

        GameEngineMisc.DestroyChildGameObjects(scrollRectTable.content.transform, true, true, true);

        int i = 1;

        if (eventConfiguration.Prizes != null)
        {
            foreach (int prize in eventConfiguration.Prizes)
            {
                EventPrizeMoney eventPrizeMoney = null;
                eventPrizeMoney = Instantiate(prefabPrizeMoney.gameObject,
                    scrollRectTable.content.transform).GetComponent<EventPrizeMoney>();

                eventPrizeMoney.labelRank.text          = string.Empty + i;
                eventPrizeMoney.labelPrize.SetVirtualCurrency("CN", prize);
                eventPrizeMoney.labelName.text          = "WAITING...";

                ++i;
            }
        }

        // i ends one past the last rank, e.g. three prizes give rows 1 to 3 and maxRank 4.
        maxRank = i;
        
        scrollViewTable.Scroll(GameEngineScrollView.ScrollTo.Beginning, true);
    }

    public void UpdateLeaderboard()
    {
        GameEnginePlayerAccountLeaderboardResults cached =
                GameEngineSingleton<PlayerAccount>.Instance.GetCachedLeaderboardEntries(eventConfiguration.Leaderboard);

        if (cached != null)
        {

            foreach (Transform transform in scrollRectTable.content.transform)
            {
                EventPrizeMoney eventPrizeMoney = transform.GetComponent<EventPrizeMoney>();
                // Every row is reset to the placeholder first so ranks missing from the new
                // results don't keep old names.
                eventPrizeMoney.labelName.text = "WAITING...";
            }
            
            foreach (var entry in cached.entries)
            {
                // Positions are 1-based, so position 3 fills child index 2; positions at or beyond
                // maxRank have no row and are skipped.
                if (entry.position < maxRank)
                {   
                    EventPrizeMoney eventPrizeMoney = scrollRectTable.content.transform.GetChild(entry.position - 1).GetComponent<EventPrizeMoney>();
                    eventPrizeMoney.labelName.text = entry.userDisplayName;
                }
            }
        }
    }
}
