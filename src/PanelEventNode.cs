/*
 * Displays one online event as a card: both teams, match length, difficulty, XP reward, the
 * player's leaderboard rank and prize, and a rewarded-video offer. Assigning eventConfiguration
 * fills the static parts and calls Refresh, which runs UpdateEventStats against the cached
 * leaderboard. UpdateLeaderboard fetches fresh entries, tells menuOnlineChallenges and reruns the
 * stats. Each frame the card fades by its horizontal distance from the viewport, and navigation,
 * prize and video clicks are passed on to menuOnlineChallenges.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PanelEventNode : MonoBehaviour
{
    [HideInInspector] public int                        panelNodeIndex              = 0;
    
    public TeamDefinition                               teamHome                    = null;
    public TeamDefinition                               teamAway                    = null;

    public RectTransform                                panelPlayed                 = null;

    public Image                                        imageTeamHomeLogo           = null;
    public Text                                         labelTeamHomeName           = null;
    public PanelTeamStats                               panelTeamStatsHome          = null;

    public Image                                        imageTeamAwayLogo           = null;
    public Text                                         labelTeamAwayName           = null;
    public PanelTeamStats                               panelTeamStatsAway          = null;

    public Text                                         labelXP                     = null;

    public Image                                        imageTime                   = null;
    public Image                                        imageDifficulty             = null;

    public Sprite[]                                     spriteTime                  = null;
    public Sprite[]                                     spriteDifficulty            = null;


    public Button                                       buttonEventNode             = null;
    public Button                                       buttonInfo                  = null;
    
    // The watch video panel
    public RectTransform                                panelWatchVideo             = null;
    public GameEnginePlayerAccountCurrencyLabelRepresentation
                                                        labelWatchVideoPrice        = null;
    public GameEngineItemDefinition                     itemFreeCoinsVideo          = null;


    public RectTransform                                viewport                    = null;
    public RectTransform                                rectTransform               = null;
    public CanvasGroup                                  canvasGroup                 = null;

	public MenuOnlineChallenges                         menuOnlineChallenges        = null;

    // Rank panel
    public RectTransform                                panelRank                   = null;

    // Prize panel
    public RectTransform                                panelPrize                  = null;

    // Eventstats panel
    public RectTransform                                panelEventStats             = null;
    public Text                                         labelEventRank              = null;
    public Text                                         labelEventPrizeFront        = null;
    public Text                                         labelEventPrizeBack         = null;
    public GameEnginePlayerAccountCurrencyLabelRepresentation
                                                        labelEventPrize             = null;

    public Text                                         labelPlayedGoalDifference   = null;
    public Text                                         labelPlayedRank             = null;
    public GameEnginePlayerAccountCurrencyLabelRepresentation
                                                        labelPlayedPrizeMoney       = null;

    /// <summary>
    /// Backing field for eventConfiguration; it is null until first assigned, which
    /// UpdateEventStats and the leaderboard callback check before doing anything.
    /// </summary>
    private EventConfiguration                          eventConfiguration_         = null;

    public EventConfiguration eventConfiguration
    {
        get { return eventConfiguration_; }
        set
        {
            eventConfiguration_ = value;

            // The team IDs in the configuration must resolve through TeamManager, since the name,
            // logo and stats are read from the result straight away.
            this.teamHome = GameEngineSingleton<TeamManager>.Instance.GetTeamByUniqueId(eventConfiguration_.TeamHome);
            this.labelTeamHomeName.text = this.teamHome.nameTeam;
            this.teamHome.SetTeamLogo(this.imageTeamHomeLogo.GetComponent<GameEngineSpriteResource>());
            this.panelTeamStatsHome.SetTeamDefinition(this.teamHome, null);

            this.teamAway = GameEngineSingleton<TeamManager>.Instance.GetTeamByUniqueId(eventConfiguration_.TeamAway);
            this.labelTeamAwayName.text = this.teamAway.nameTeam;
            this.teamAway.SetTeamLogo(this.imageTeamAwayLogo.GetComponent<GameEngineSpriteResource>());
            this.panelTeamStatsAway.SetTeamDefinition(this.teamAway, null);

            // Minutes and Difficulty are used directly as indexes into the sprite arrays, so each
            // array needs an entry for every value the configuration can hold.
            this.imageTime.sprite = this.spriteTime[eventConfiguration_.Minutes];
            this.imageDifficulty.sprite = this.spriteDifficulty[eventConfiguration_.Difficulty];
            this.labelXP.text = "+" + eventConfiguration.XP + " XP";

            // The played panel follows the profile's record for this event's UniqueID each time a
            // configuration is assigned.
            if (this.didPlay)
                this.panelPlayed.gameObject.SetActive(true);
            else
                this.panelPlayed.gameObject.SetActive(false);

            Refresh();
        }
    }

	private bool isLocked_ = false;
    public bool isLocked
    {
        get { return isLocked_; }
        set { isLocked_ = value; }
    }

    /// <summary>
    /// Evaluated from the user profile on every read, so it reflects a match played after the card
    /// was set up; it needs eventConfiguration_ to be set.
    /// </summary>
    public bool didPlay
    {
        get
        {
            return GameEngineSingleton<PlayerAccount>.Instance
                .userProfile.DidPlayEvent(eventConfiguration_.UniqueID);
        }
    }

    public void Refresh()
    {
    	UpdateEventStats();
    }


    public void Awake()
    {
        // The played panel starts hidden until a configuration says otherwise.
        this.panelPlayed.gameObject.SetActive(false);
        
        // Cached for Update, which reads its width and position every frame.
        this.rectTransform = this.GetComponent<RectTransform>();
    }

    public void Update()
    {
        if (viewport != null)
        {
            float eventNodeWidth    = rectTransform.rect.width;
            float distance          = rectTransform.position.x - viewport.position.x;
                  distance          = Math.Abs(distance);

            // Alpha falls linearly with distance measured in node widths, e.g. width 400 and
            // distance 200 give 0.5; from distance 280 on, the clamp below holds it at 0.3.
            float                                               alpha_                      = 1.0f - ((1.0f / eventNodeWidth) * distance);

            alpha_ = Math.Max(0.3f, alpha_);
            
            this.canvasGroup.alpha = alpha_;
        }
    }
    
    public void OnInfoClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
    }

    public void OnNextEventClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        menuOnlineChallenges.SelectNextEvent();
    }

    public void OnPrevEventClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        menuOnlineChallenges.SelectPrevEvent();
    }

    /// <summary>
    /// Requests entries for the event's leaderboard; when they arrive the menu is told first, then
    /// UpdateEventStats reads the cached results. The guard stops the callback when the
    /// configuration or the stats panel is null by the time it runs.
    /// </summary>
    public void UpdateLeaderboard(bool scrollToTop=true)
    {
        GameEngineSingleton<PlayerAccount>.Instance.GetLeaderboardEntries(
            eventConfiguration.Leaderboard, true,
            (result) =>
            {
				if (eventConfiguration == null || panelEventStats == null)
					return;

                menuOnlineChallenges.LeaderboardUpdated(this, scrollToTop);

                UpdateEventStats();
            },
            (error) =>
            {
            });
    }

    public void UpdateEventStats()
    {
        if (eventConfiguration == null || panelEventStats == null)
            return;


        // Stays -1 when the player has no leaderboard entry, which routes the prize logic below to
        // the generic message.
        int                                                 rank_                       = -1;

        GameEnginePlayerAccountLeaderboardResults eventLeaderboard  =
            GameEngineSingleton<PlayerAccount>.Instance.GetCachedLeaderboardEntries(eventConfiguration.Leaderboard);

        // Both panels start hidden and are turned on only by the branches below.
        panelEventStats.gameObject.SetActive(false);
        panelRank.gameObject.SetActive(false);

        if (eventLeaderboard != null && eventLeaderboard.playerEntry != null)
        {
            // Event stats show only for events not yet played, while the rank panel shows whenever
            // the player has an entry.
            panelEventStats.gameObject.SetActive(!didPlay);
            panelRank.gameObject.SetActive(true);
            
            rank_                   = eventLeaderboard.playerEntry.position;

            labelEventRank.text     = "#" + rank_;
            
            labelPlayedGoalDifference.text = string.Empty + eventLeaderboard.playerEntry.value;
            labelPlayedRank.text = string.Empty + rank_;
        }
        else
        {
            labelPlayedGoalDifference.text  = "-";
            labelPlayedRank.text            = "-";
        }
        
        // With prizes, the stats panel follows didPlay even when the player has no entry yet.
        if (eventConfiguration.Prizes != null && eventConfiguration.Prizes.Count > 0)
        {
            panelEventStats.gameObject.SetActive(!didPlay);
            
            // rank_ picks the prize by 1-based position, e.g. rank 2 with prizes [500, 300, 100]
            // shows 300 and clears the surrounding text; rank 4 there, or -1, falls to the else
            // branch.
            if (rank_ > 0 && rank_ - 1 < eventConfiguration.Prizes.Count)
            {
                ShowEventPrizes(true);

                labelEventPrize.SetVirtualCurrency("CN", eventConfiguration.Prizes[rank_ - 1]);

                labelEventPrizeFront.text = string.Empty;
                labelEventPrizeBack.text = string.Empty;

                labelPlayedPrizeMoney.SetVirtualCurrency("CN", eventConfiguration.Prizes[rank_ - 1]);
            }
            else
            {
                // The teaser line about the first-place prize is shown only when that prize is
                // above zero, and the played prize reads 0 because the player's rank earns
                // nothing.
                bool positive = eventConfiguration.Prizes[0] > 0;

                ShowEventPrizes(positive);

                if (positive)
                {
                    labelEventPrizeFront.text = "Player with most goals will win additional ";
                    labelEventPrizeBack.text = "in this event";
                    labelEventPrize.SetVirtualCurrency("CN", eventConfiguration.Prizes[0]);
                }

                labelPlayedPrizeMoney.SetVirtualCurrency("CN", 0);
            }
        }
        else
        {
            panelPrize.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Keeps the three parts of the prize sentence visible or hidden together.
    /// </summary>
    private void ShowEventPrizes(bool show)
    {
        labelEventPrizeFront.gameObject.SetActive(show);
        labelEventPrizeBack.gameObject.SetActive(show);
        labelEventPrize.gameObject.SetActive(show);
    }

    public void OnEventStatsClicked()
    {
        menuOnlineChallenges.OnEventPrizesClicked();
    }

    /// <summary>
    /// Empty; OnVideoWatched still calls it after a successful grant.
    /// </summary>
    public void UpdateVideoWatch()
    {
    }

    public void OnWatchVideoClicke()
    {

        GameEngineSingleton<GameEngineAudio>.Instance.Click();

        // The menu, the "OnlineChallenges" label and OnVideoWatched, which grants the coins, are
        // handed to the ad system; no coins are granted in this method.
        GameEngineSingleton<GameEngineAds>.Instance.ShowRewardedVideo(
            menuOnlineChallenges,
            "OnlineChallenges",
            OnVideoWatched,
            null);
    }

    public void OnVideoWatched()
    {
        // Analytics are recorded before the grant request, so they are logged even if granting
        // fails.
        GameEngineSingleton<GameEngineAnalytics>.Instance.AddVirtualCurrency(itemFreeCoinsVideo, "Offer");

        // The spinner is shown before the request, and both the success and the error callback
        // hide it so it does not stay up.
        menuOnlineChallenges.ShowSpinner();

        GameEngineSingleton<PlayerAccount>.Instance.GrantItem(itemFreeCoinsVideo,
            (result) =>
            {
                UpdateVideoWatch();

                menuOnlineChallenges.HideSpinner();

            },
            (error) =>
            {

                menuOnlineChallenges.HideSpinner();
            });

    }
}
