/*
 * Builds the end-of-match screen: team logos and names, score, result text, per-team stats and up
 * to two top-scorer panels that auto-scroll. OnMenuOpening picks online or single-player player
 * nodes and subscribes to scroll page changes. OnMenuOpen decides whether this match is accounted
 * (logged in and one player) and whether it is a disconnect refund, then calls BuildResults.
 * BuildResults classifies the result into matchResultReason, runs the prize payout on a win or
 * refund, sends analytics and, once per match guarded by matchResults.didAccount, submits through
 * SubmitResult. The pending submission and the price panel's busy state together gate navigation
 * through UpdateInteractability, which the payout and submit callbacks re-run.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MenuMatchResult : Menu
{
	public Menu menuSeason;
	public Menu menuQuickGame;
	public Menu menuOnlineChallenges;
	public Menu menuOnlineTeamSelect;
	public Button buttonNext;
	public Button buttonTeamManager;
	public Image imageTeamLogoLeft;
	public Image imageTeamLogoRight;
	public Text labelTeamNameLeft;
	public Text labelTeamNameRight;
	public Text labelScore;
	public Text labelResult;
	public Text labelHeaderCenter;
	public RectTransform panelResultsScore;
	public RectTransform panelResultsStats;
	public RectTransform panelContent;
	public PanelResultsStat resultStatGoals;
	public PanelResultsStat resultStatPossession;
	public PanelResultsStat resultStatShots;
	public PanelResultsStat resultStatPasses;
	public PanelResultsStat resultStatPassesCompleted;
	public PanelResultsStat resultStatCorners;
	public PanelResultsStat resultStatPenalties;
	public ParticleSystem particleSystemWon;
	public ParticleSystem particleSystemStars;
	/// <summary>
	/// Set by SubmitResult and cleared when FinishMatch reports back, or at once when nothing is
	/// submitted; while true, Next and Team Manager stay disabled.
	/// </summary>
	private bool submitResultInProgress;
	/// <summary>
	/// Records whether the header is visible, so UpdateInteractability fades it in only once after
	/// OnMenuOpen hid it.
	/// </summary>
	private bool menuHeaderEnabled;
	public PanelTeachSwipe panelTeachSwipe;
	public PanelPriceInfo panelPriceInfo;
	public PanelResultsTopPlayer prefabTopPlayer;
	public GameEngineSnapScrollView scrollView;
	/// <summary>
	/// Prize taken from panelPriceInfo.price only on a win or refund, otherwise 0; it is sent to
	/// FinishMatch and written back to the price panel after the payout animation.
	/// </summary>
	private int priceMoney;
	/// <summary>
	/// True only for a logged-in user in a one-player match; it controls the price panel's
	/// visibility, the payout and the server submission.
	/// </summary>
	private bool shouldAccount;

	/// <summary>
	/// True when the match ended in a refundable disconnect; it replaces the normal result with a
	/// refund payout and suppresses the top-player panels.
	/// </summary>
	private bool doRefund;

	public RectTransform panelSinglePlayer;
	public PanelPlayerNode panelPlayerNodeLeft;
	public PanelPlayerNode panelPlayerNodeRight;

	public override void OnMenuOpening()
	{
		base.OnMenuOpening();
		GameEngineSingleton<NetworkManager>.Instance.ResumeMessageQueue();
		// BuildTopPlayers instantiates new panels on every opening, so the ones left from an
		// earlier opening are destroyed first.
		GameEngineMisc.DestroyChildGameObjectsOfType(panelContent.transform, typeof(PanelResultsTopPlayer), true, true, true);

		if (GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition.gameMode == GameMode.Online)
		{
			panelSinglePlayer.gameObject.SetActive(false);
			panelPlayerNodeLeft.gameObject.SetActive(true);
			panelPlayerNodeRight.gameObject.SetActive(true);
			// The left node is the local user, ranked from their xp; the right node's name, rank,
			// picture and country all come from matchResults.
			RankInfo rankInfo = GameEngineSingleton<GameProfile>.Instance.rankDefinition.GetRankInfo(GameEngineSingleton<PlayerAccount>.Instance.userProfile.xp);
			panelPlayerNodeLeft.SetTeam(GameEngineSingleton<GameProfile>.Instance.selectedTeam1, null);
			panelPlayerNodeLeft.SetPlayer(
				GameEngineSingleton<PlayerAccount>.Instance.userProfile.userDisplayName,
				rankInfo.rank,
				GameEngineSingleton<PlayerAccount>.Instance.userProfile.userProfilePicture,
				GameEngineSingleton<PlayerAccount>.Instance.userProfile.userCountryCode);
			panelPlayerNodeRight.SetTeam(GameEngineSingleton<GameProfile>.Instance.selectedTeam2, null);
			panelPlayerNodeRight.SetPlayer(
				GameEngineSingleton<GameProfile>.Instance.matchResults.remotePlayerName,
				GameEngineSingleton<GameProfile>.Instance.matchResults.remotePlayerRank,
				GameEngineSingleton<GameProfile>.Instance.matchResults.remotePlayerProfileImage,
				GameEngineSingleton<GameProfile>.Instance.matchResults.remotePlayerCountry);
		}
		else
		{
			panelSinglePlayer.gameObject.SetActive(true);
			panelPlayerNodeLeft.gameObject.SetActive(false);
			panelPlayerNodeRight.gameObject.SetActive(false);
		}

		// A player who gave up gets no swipe hint.
		if (GameEngineSingleton<GameProfile>.Instance.matchResults.didGiveUp)
		{
			panelTeachSwipe.gameObject.SetActive(false);
		}
		// The prize hint is shown only in a single-player, non-online match when the user is not
		// logged in.
		if (GameEngineSingleton<GameProfile>.Instance.selectedNumberOfPlayers > 1 || GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition.gameMode == GameMode.Online)
		{
			labelHeaderCenter.gameObject.SetActive(false);
		}
		else if (!GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn())
		{
			labelHeaderCenter.text = "GO ONLINE TO EARN PRIZE MONEY";
			labelHeaderCenter.gameObject.SetActive(true);
		}
		else
		{
			labelHeaderCenter.gameObject.SetActive(false);
		}
		buttonTeamManager.gameObject.SetActive(GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn());

		// Must be paired with the removal in OnMenuClose; otherwise each opening would add one
		// more handler.
		this.scrollView.onPageChange += OnPageChange;
		if (GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition.gameMode == GameMode.Online)
		{
			// The remote player's details above were read from matchResults, so the connection is
			// no longer needed for this screen.
			GameEngineSingleton<NetworkManager>.Instance.Disconnect();
		}
	}

	public override void OnMenuOpened()
	{
		base.OnMenuOpened();
	}

	public override void OnMenuOpen()
	{
		base.OnMenuOpen();

		// Frees assets no longer referenced and forces a full garbage collection before the
		// results are built.
		Resources.UnloadUnusedAssets();
		GC.Collect();

        shouldAccount = true;

		// A refund needs a multiplayerResult flagged refundableDisconnect and refunds not
		// disabled; a null multiplayerResult means no refund.
		doRefund = GameEngineSingleton<GameProfile>.Instance.multiplayerResult != null &&
			GameEngineSingleton<GameProfile>.Instance.multiplayerResult.refundableDisconnect &&
			!GameEngineSingleton<GameProfile>.Instance.refundDisconnectDisabled;

        // Only for a match not yet accounted: hide the header (UpdateInteractability brings it
        // back) and compute the prize, passing the refund flag to SetPrice.
        if (!GameEngineSingleton<GameProfile>.Instance.matchResults.didAccount)
        {
            menuHeader.HidePanel(0.2f);
            menuHeaderEnabled = false;
            priceMoney = 0;
            panelPriceInfo.SetPrice(
            GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition,
            GameEngineSingleton<GameProfile>.Instance.selectedEventConfiguration,
            GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition,
            GameEngineSingleton<GameProfile>.Instance.selectedTeam1,
            GameEngineSingleton<GameProfile>.Instance.selectedTeam2,
            GameEngineSingleton<GameProfile>.Instance.gameSettingDifficultyLevel, doRefund);
        }

        if (!GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn() || GameEngineSingleton<GameProfile>.Instance.selectedNumberOfPlayers > 1)
        {
            shouldAccount = false;
        }

        panelPriceInfo.gameObject.SetActive(shouldAccount);

        BuildResults();

        UpdateInteractability();

    }

    /// <summary>
    /// Fills every label and effect from matchResults, then does the one-time accounting; it relies
    /// on shouldAccount and doRefund having been set by OnMenuOpen.
    /// </summary>
    public void BuildResults()
	{
		panelResultsScore.gameObject.SetActive(true);
		// Lose is the default; the refund and non-online give-up branches leave it as is.
		GameEngineSingleton<GameProfile>.Instance.matchResults.matchResultReason = MatchResult.MatchResultReason.Lose;

		if (doRefund)
		{
			panelResultsStats.gameObject.SetActive(false);

			labelResult.text = "DISCONNECT REFUND";
			labelScore.text = string.Empty;
			
			particleSystemWon.gameObject.SetActive(false);
			particleSystemStars.gameObject.SetActive(false);

			priceMoney = panelPriceInfo.price;
            if (shouldAccount)
            {
                // When a re-login is needed, "OFFLINE" is shown instead of a payout; the
                // didAccount check stops a reopened screen from paying twice.
                if (GameEngineSingleton<PlayerAccount>.Instance.IsReLoginRequired())
                {
                    panelPriceInfo.labelPrice.text = "OFFLINE";
                }
                else if (!GameEngineSingleton<GameProfile>.Instance.matchResults.didAccount)
                {
                    panelPriceInfo.PayOut(menuHeader, OnPayoutFinished, 2.0f, 1.0f);
                }
            }

            if (!GameEngineSingleton<GameProfile>.Instance.matchResults.didAccount && GameEngineSingleton<GameProfile>.Instance.selectedNumberOfPlayers == 1)
            {
                GameEngineSingleton<GameProfile>.Instance.SendGameAnalytics("Refund");
            }
        }
		else if (GameEngineSingleton<GameProfile>.Instance.matchResults.didGiveUp && GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition.gameMode != GameMode.Online)
		{
			panelResultsStats.gameObject.SetActive(false);

			labelResult.text = "GAVE UP";
			labelScore.text = string.Empty;
			
			particleSystemWon.gameObject.SetActive(false);
			particleSystemStars.gameObject.SetActive(false);
			
			if (!GameEngineSingleton<GameProfile>.Instance.matchResults.didAccount && GameEngineSingleton<GameProfile>.Instance.selectedNumberOfPlayers == 1)
			{
				GameEngineSingleton<GameProfile>.Instance.SendGameAnalytics("GaveUp");
			}
		}
		else
		{
			panelResultsStats.gameObject.SetActive(true);

			// Online order: our own give-up is a loss, the opponent's give-up is a win, and only
			// then are scores compared.
			if (GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition.gameMode == GameMode.Online)
			{
				if (GameEngineSingleton<GameProfile>.Instance.matchResults.didGiveUp)
				{
					GameEngineSingleton<GameProfile>.Instance.matchResults.matchResultReason = MatchResult.MatchResultReason.Lose;
					labelScore.text = string.Empty;
				}
				else if (GameEngineSingleton<GameProfile>.Instance.matchResults.didGiveUpRemote)
				{
					GameEngineSingleton<GameProfile>.Instance.matchResults.matchResultReason = MatchResult.MatchResultReason.Win;
					labelScore.text = string.Empty;
				}
				else if (GameEngineSingleton<GameProfile>.Instance.matchResults.score[1] > GameEngineSingleton<GameProfile>.Instance.matchResults.score[2])
				{
					GameEngineSingleton<GameProfile>.Instance.matchResults.matchResultReason = MatchResult.MatchResultReason.Win;
				}
				else if (GameEngineSingleton<GameProfile>.Instance.matchResults.score[1] == GameEngineSingleton<GameProfile>.Instance.matchResults.score[2])
				{
					GameEngineSingleton<GameProfile>.Instance.matchResults.matchResultReason = MatchResult.MatchResultReason.Draw;
				}
				else
				{
					GameEngineSingleton<GameProfile>.Instance.matchResults.matchResultReason = MatchResult.MatchResultReason.Lose;
				}
			}
			else
			{
				if (GameEngineSingleton<GameProfile>.Instance.matchResults.score[1] > GameEngineSingleton<GameProfile>.Instance.matchResults.score[2])
				{
					GameEngineSingleton<GameProfile>.Instance.matchResults.matchResultReason = MatchResult.MatchResultReason.Win;
				}
				else if (GameEngineSingleton<GameProfile>.Instance.matchResults.score[1] == GameEngineSingleton<GameProfile>.Instance.matchResults.score[2])
				{
					GameEngineSingleton<GameProfile>.Instance.matchResults.matchResultReason = MatchResult.MatchResultReason.Draw;
				}
				else
				{
					GameEngineSingleton<GameProfile>.Instance.matchResults.matchResultReason = MatchResult.MatchResultReason.Lose;
				}
			}
			
			if (GameEngineSingleton<GameProfile>.Instance.matchResults.matchResultReason == MatchResult.MatchResultReason.Win)
			{
				labelResult.text = "YOU WON THE MATCH";
				if (GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition.gameMode == GameMode.Online && GameEngineSingleton<GameProfile>.Instance.matchResults.didGiveUpRemote)
				{
					labelResult.text += "\nOPPONENT GAVE UP";
				}
				else
				{
					// Shown as left:right, for example "2:1".
					labelScore.text = string.Empty + GameEngineSingleton<GameProfile>.Instance.matchResults.score[1] + ":" + GameEngineSingleton<GameProfile>.Instance.matchResults.score[2];
				}
				particleSystemWon.gameObject.SetActive(true);
				particleSystemStars.gameObject.SetActive(true);
				particleSystemWon.Play();
				particleSystemStars.Play();
				
				// Only wins and refunds set priceMoney; on a draw or loss it stays at the 0 set in
				// OnMenuOpen, so FinishMatch gets no prize.
				priceMoney = panelPriceInfo.price;

                if (shouldAccount)
                {
                    if (GameEngineSingleton<PlayerAccount>.Instance.IsReLoginRequired())
                    {
                        panelPriceInfo.labelPrice.text = "OFFLINE";
                    }
                    else if (!GameEngineSingleton<GameProfile>.Instance.matchResults.didAccount)
                    {
                        panelPriceInfo.PayOut(menuHeader, OnPayoutFinished, 2.0f, 1.0f);
                    }
                }

                if (!GameEngineSingleton<GameProfile>.Instance.matchResults.didAccount && GameEngineSingleton<GameProfile>.Instance.selectedNumberOfPlayers == 1)
                {
                    GameEngineSingleton<GameProfile>.Instance.SendGameAnalytics("Win");
                }
            }
			else if (GameEngineSingleton<GameProfile>.Instance.matchResults.matchResultReason == MatchResult.MatchResultReason.Draw)
			{
				// Draws and losses show a zero price on the panel.
				panelPriceInfo.SetPrice(0);
				
				labelResult.text = "IT'S A DRAW";
				labelScore.text = string.Empty + GameEngineSingleton<GameProfile>.Instance.matchResults.score[1] + ":" + GameEngineSingleton<GameProfile>.Instance.matchResults.score[2];
				
				particleSystemWon.gameObject.SetActive(false);
				particleSystemStars.gameObject.SetActive(false);
				
				if (!GameEngineSingleton<GameProfile>.Instance.matchResults.didAccount && GameEngineSingleton<GameProfile>.Instance.selectedNumberOfPlayers == 1)
				{
					GameEngineSingleton<GameProfile>.Instance.SendGameAnalytics("Draw");
				}
			}
			else if (GameEngineSingleton<GameProfile>.Instance.matchResults.matchResultReason == MatchResult.MatchResultReason.Lose)
			{
				panelPriceInfo.SetPrice(0);

				labelResult.text = "YOU LOST THE MATCH";
				if (GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition.gameMode == GameMode.Online && GameEngineSingleton<GameProfile>.Instance.matchResults.didGiveUp)
				{
					labelResult.text += "\n(YOU GAVE UP)";
				}
				else
				{
					labelScore.text = string.Empty + GameEngineSingleton<GameProfile>.Instance.matchResults.score[1] + ":" + GameEngineSingleton<GameProfile>.Instance.matchResults.score[2];
				}
				
				particleSystemWon.gameObject.SetActive(false);
				particleSystemStars.gameObject.SetActive(false);
				
				if (!GameEngineSingleton<GameProfile>.Instance.matchResults.didAccount && GameEngineSingleton<GameProfile>.Instance.selectedNumberOfPlayers == 1)
				{
					GameEngineSingleton<GameProfile>.Instance.SendGameAnalytics("Lose");
				}
			}

			// With more than one local player, the result text is replaced after classification,
			// so matchResultReason and the analytics are unchanged.
			if (GameEngineSingleton<GameProfile>.Instance.selectedNumberOfPlayers > 1)
			{
				labelResult.text = "NICE GAME!";
			}
		}

		GameEngineSingleton<GameProfile>.Instance.selectedTeam1.SetTeamLogo(imageTeamLogoLeft.GetComponent<GameEngineSpriteResource>());
		GameEngineSingleton<GameProfile>.Instance.selectedTeam2.SetTeamLogo(imageTeamLogoRight.GetComponent<GameEngineSpriteResource>());
		labelTeamNameLeft.text = GameEngineSingleton<GameProfile>.Instance.selectedTeam1.nameTeam;
		labelTeamNameRight.text = GameEngineSingleton<GameProfile>.Instance.selectedTeam2.nameTeam;
		
		resultStatGoals.labelLeft.text = string.Empty + GameEngineSingleton<GameProfile>.Instance.matchResults.score[1];
		resultStatGoals.labelRight.text = string.Empty + GameEngineSingleton<GameProfile>.Instance.matchResults.score[2];

		// Possession is shown as percentages that add up to 100 rather than as raw counts.
		this.SetPosessionStatsInPercent();

		resultStatShots.labelLeft.text = string.Empty + GameEngineSingleton<GameProfile>.Instance.matchResults.shotsOnGoal[1];
		resultStatShots.labelRight.text = string.Empty + GameEngineSingleton<GameProfile>.Instance.matchResults.shotsOnGoal[2];
		
		resultStatPasses.labelLeft.text = string.Empty + GameEngineSingleton<GameProfile>.Instance.matchResults.passes[1];
		resultStatPasses.labelRight.text = string.Empty + GameEngineSingleton<GameProfile>.Instance.matchResults.passes[2];
		
		resultStatPassesCompleted.labelLeft.text = string.Empty + GameEngineSingleton<GameProfile>.Instance.matchResults.passesCompleted[1];
		resultStatPassesCompleted.labelRight.text = string.Empty + GameEngineSingleton<GameProfile>.Instance.matchResults.passesCompleted[2];
		
		resultStatCorners.labelLeft.text = string.Empty + GameEngineSingleton<GameProfile>.Instance.matchResults.corners[1];
		resultStatCorners.labelRight.text = string.Empty + GameEngineSingleton<GameProfile>.Instance.matchResults.corners[2];
		
		resultStatPenalties.labelLeft.text = string.Empty + GameEngineSingleton<GameProfile>.Instance.matchResults.penalties[1];
		resultStatPenalties.labelRight.text = string.Empty + GameEngineSingleton<GameProfile>.Instance.matchResults.penalties[2];
		
		// didAccount is set before SubmitResult, so later openings skip this block; SubmitResult's
		// error callback clears it again to allow a retry.
		if (!GameEngineSingleton<GameProfile>.Instance.matchResults.didAccount)
		{
			// When a division is selected and IsDivisionEnd(false) holds, IsDivisionEnd(true)
			// chooses Win or Lose analytics, and Finished is always sent after it.
			if (GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition != null && GameEngineSingleton<GameProfile>.Instance.IsDivisionEnd(false))
			{
				if (GameEngineSingleton<GameProfile>.Instance.IsDivisionEnd(true))
				{
					GameEngineSingleton<GameProfile>.Instance.SendDivisionAnalytics(GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition, "Win");
				}
				else
				{
					GameEngineSingleton<GameProfile>.Instance.SendDivisionAnalytics(GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition, "Lose");
				}
				GameEngineSingleton<GameProfile>.Instance.SendDivisionAnalytics(GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition, "Finished");
			}

			GameEngineSingleton<GameProfile>.Instance.matchResults.didAccount = true;
			this.SubmitResult();
		}

		// A refund screen shows no top players.
		if (!doRefund)
		{
			this.BuildTopPlayers();
		}
	}

	/// <summary>
	/// Returns the highest-scoring entry of playerResult[range] through playerResult[range + length
	/// - 1]; the strict comparison keeps the earliest on ties, so scores 0, 2, 2 return the second
	/// entry, and a length of 0 returns null.
	/// </summary>
	public PlayerResult FindTopPlayer(int range, int length)
	{
		PlayerResult topPlayer = null;

		for (int i = range; i < range + length; i++)
		{
			if (topPlayer == null)
			{
				topPlayer = GameEngineSingleton<GameProfile>.Instance.matchResults.playerResult[i];
			}
			else if (GameEngineSingleton<GameProfile>.Instance.matchResults.playerResult[i].score > topPlayer.score)
			{
				topPlayer = GameEngineSingleton<GameProfile>.Instance.matchResults.playerResult[i];
			}
		}

		return topPlayer;
	}

	public void BuildTopPlayers()
	{
		// Entries 0 to 10 belong to the left team and 11 to 21 to the right.
		PlayerResult topPlayerLeft = this.FindTopPlayer(0, 11);
		PlayerResult topPlayerRight = this.FindTopPlayer(11, 11);
		
		PanelResultsTopPlayer panelLeft = null;
		PanelResultsTopPlayer panelRight = null;
		
		// A panel is created only for a player who scored at least once.
		if (topPlayerLeft.score > 0)
		{
			panelLeft = UnityEngine.Object.Instantiate(prefabTopPlayer.gameObject).GetComponent<PanelResultsTopPlayer>();
			
			panelLeft.SetPlayer(GameEngineSingleton<GameProfile>.Instance.selectedTeam1, topPlayerLeft.playerDefinition, topPlayerLeft.characterDefinition);
			panelLeft.gameObject.SetActive(true);
			panelLeft.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			panelLeft.buttonUpgrade.gameObject.SetActive(true);
			panelLeft.buttonNew.gameObject.SetActive(false);
			panelLeft.buttonPlayers.onClick.AddListener(OnTeamManagerClicked);
			// Gives "1 GOAL", but "0 GOALS" or "2 GOALS".
			panelLeft.labelTitle.text = string.Empty + topPlayerLeft.score + (topPlayerLeft.score != 1 ? " GOALS" : " GOAL");
		}
		
		if (topPlayerRight.score > 0)
		{
			panelRight = UnityEngine.Object.Instantiate(prefabTopPlayer.gameObject).GetComponent<PanelResultsTopPlayer>();
			
			panelRight.SetPlayer(GameEngineSingleton<GameProfile>.Instance.selectedTeam2, topPlayerRight.playerDefinition, topPlayerRight.characterDefinition);
			panelRight.gameObject.SetActive(true);
			panelRight.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			panelRight.buttonNew.gameObject.SetActive(true);
			panelRight.buttonUpgrade.gameObject.SetActive(false);
			panelRight.buttonPlayers.onClick.AddListener(OnTeamManagerClicked);
			panelRight.labelTitle.text = string.Empty + topPlayerRight.score + (topPlayerRight.score != 1 ? " GOALS" : " GOAL");
		}
		
		// The order of parenting decides page order: when the left team won, its scorer comes
		// first; on a draw or loss the right team's scorer leads.
		if (GameEngineSingleton<GameProfile>.Instance.matchResults.score[1] > GameEngineSingleton<GameProfile>.Instance.matchResults.score[2])
		{
			if (panelLeft != null)
			{
				panelLeft.transform.SetParent(panelContent, false);
			}
			if (panelRight != null)
			{
				panelRight.transform.SetParent(panelContent, false);
			}
		}
		else
		{
			if (panelRight != null)
			{
				panelRight.transform.SetParent(panelContent, false);
			}
			if (panelLeft != null)
			{
				panelLeft.transform.SetParent(panelContent, false);
			}
		}

		// Starts the two-second auto-scroll timer for the new pages.
		this.OnPageChange(0, null);
	}
	
	/// <summary>
	/// Runs when PayOut's animation ends; SubmitResult skips the spinner while the panel is busy,
	/// so it is shown here if the submission is still pending.
	/// </summary>
	public void OnPayoutFinished()
	{
		if (submitResultInProgress)
		{
			ShowSpinner();
		}

		UpdateInteractability();

		// Restores the price label to the final amount, which is 0 unless this was a win or
		// refund.
		panelPriceInfo.SetPrice(priceMoney);
	}

	/// <summary>
	/// Locks navigation until the result is settled: either at once when nothing is to be
	/// submitted, or when FinishMatch calls back.
	/// </summary>
	public void SubmitResult()
	{
		submitResultInProgress = true;

		// During a payout animation the spinner is left to OnPayoutFinished.
		if (!panelPriceInfo.IsBusy())
		{
			ShowSpinner();
		}

        // Not accounting, or needing a re-login, means no server call, so the lock is released
        // immediately.
        if (!shouldAccount || GameEngineSingleton<PlayerAccount>.Instance.IsReLoginRequired())
        {
            HideSpinner();
            submitResultInProgress = false;
            UpdateInteractability();
        }
        else
        {
			GameEngineSingleton<PlayerAccount>.Instance.FinishMatch(
				priceMoney,
                delegate 
				{
					HideSpinner();
					submitResultInProgress = false;
					UpdateInteractability();
				},
                delegate(GameEnginePlayerAccountErrorExecuteCloudScript error)
				{
					HideSpinner();
					submitResultInProgress = false;
					UpdateInteractability();
					GameEngineSingleton<GameProfile>.Instance.matchResults.didAccount = false;
					labelHeaderCenter.text = "GO ONLINE TO EARN PRIZE MONEY";
					labelHeaderCenter.gameObject.SetActive(true);
				});
		}
	}
	
	/// <summary>
	/// Next and Team Manager are enabled only when no submission is pending and the price panel is
	/// idle; each callback that ends one of those re-runs this.
	/// </summary>
	public void UpdateInteractability()
	{
		if (!submitResultInProgress && !panelPriceInfo.IsBusy())
		{
			if (!menuHeaderEnabled)
			{
				menuHeader.FadeInPanel(1f);
				menuHeaderEnabled = true;
			}

			buttonNext.interactable = true;
			buttonTeamManager.interactable = true;
			// Notifications are switched on once the screen is settled and are not switched off
			// again here.
			notificationsEnabled = true;
		}
		else
		{
			buttonNext.interactable = false;
			buttonTeamManager.interactable = false;
		}
	}
	
	public void OnNextClicked()
	{
		this.OnBackClicked();
	}
	
	/// <summary>
	/// Returns to the menu the match came from, in order of precedence: a division goes to the
	/// season, an event to the challenges, online play to team selection, and anything else to
	/// quick game.
	/// </summary>
	public void OnBackClicked()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
		
		if (GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition != null)
		{
			menuManager.ShowMenu(menuSeason);
		}
		else if (GameEngineSingleton<GameProfile>.Instance.selectedEventConfiguration != null)
		{
			menuManager.ShowMenu(menuOnlineChallenges);
		}
		else if (GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition.gameMode == GameMode.Online)
		{
			menuManager.ShowMenu(menuOnlineTeamSelect);
		}
		else
		{
			menuManager.ShowMenu(menuQuickGame);
		}
	}
	
	public void OnHomeClicked()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
		
		menuManager.ShowMenu(menuManager.menuGameMode);
	}
	
	/// <summary>
	/// Splits possession into whole percentages and gives any rounding loss to the larger side; for
	/// example 1 and 2 give 33 and 66, the remaining 1 goes to the right, and the result is 33 %
	/// and 67 %.
	/// </summary>
	private void SetPosessionStatsInPercent()
	{
		int left = GameEngineSingleton<GameProfile>.Instance.matchResults.ballPossession[1];
		int right = GameEngineSingleton<GameProfile>.Instance.matchResults.ballPossession[2];
		// A zero side skips the division, so 0 and 0 shows 0 % on both sides without dividing by
		// zero.
		int percentLeft = left == 0 ? 0 : (int)(100f / (left + right) * left);
		int percentRight = right == 0 ? 0 : (int)(100f / (left + right) * right);
		int remainder = 100 - (percentLeft + percentRight);

		if (remainder > 0 && left + right > 0)
		{
			if (percentLeft > percentRight)
			{
				percentLeft += remainder;
			}
			else
			{
				percentRight += remainder;
			}
		}

		resultStatPossession.labelLeft.text = string.Empty + percentLeft + " %";
		resultStatPossession.labelRight.text = string.Empty + percentRight + " %";
	}

	public void OnTeamManagerClicked()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click(false);

		// The left team is selected before the editor opens, and the tab is chosen after ShowMenu.
		menuManager.menuTeamEditor.Select(GameEngineSingleton<GameProfile>.Instance.selectedTeam1);
		menuManager.ShowMenu(menuManager.menuTeamEditor);
		menuManager.menuTeamEditor.ShowTab(MenuTeamEditor.Tab.ChangePlayers);
	}

	/// <summary>
	/// Called every two seconds through InvokeRepeating; on the last page it wraps back to the
	/// beginning, and it does nothing once the menu is closed.
	/// </summary>
	public void Scroll()
	{
		if (!IsOpen)
		{
			return;
		}

		if (scrollView.selectedPage == scrollView.pages - 1)
		{
			scrollView.ScrollTo(GameEngineScrollView.ScrollTo.Beginning);
		}
		else
		{
			scrollView.ScrollNext();
		}
	}
	
	/// <summary>
	/// Restarts the timer on every page change, manual or automatic, so each page stays for a full
	/// two seconds.
	/// </summary>
	public void OnPageChange(int page, Transform node)
	{
		CancelInvoke("Scroll");
		InvokeRepeating("Scroll", 2f, 2f);
	}

	/// <summary>
	/// Confirm on a top-player page opens the team manager; on any other page it moves input focus
	/// to Next.
	/// </summary>
	public void OnSubmitClicked()
	{
		if (scrollView.selectedTransform != null && scrollView.selectedTransform.GetComponent<PanelResultsTopPlayer>())
		{
			this.OnTeamManagerClicked();
		}
		else
		{
			GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject = buttonNext.gameObject;
		}
	}

	/// <summary>
	/// Stops auto-scrolling and drops the page handler added in OnMenuOpening.
	/// </summary>
	public override void OnMenuClose()
	{
		base.OnMenuClose();

		CancelInvoke("Scroll");

		this.scrollView.onPageChange -= OnPageChange;
	}
}
