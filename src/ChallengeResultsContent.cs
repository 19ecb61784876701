/*
 * Displays the end-of-challenge results popup and reports its outcome to analytics.
 * ShowIfClassified fills the rank, title and challenge description, hides the result widgets,
 * shows a spinner and requests the player's entry in the last challenge leaderboard. If the score
 * passes the configured minimum, OnMyResultRetrieved shows the position and any reward, and
 * reports the collection to the server. Its callback updates stats and achievements and sends
 * analytics, using challengeDataGA captured beforehand. Otherwise zero amounts are reported and
 * the popup is never shown. The three reward fields are shared by the result handler, the
 * analytics code and the collect button.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using PlayFab.ClientModels;
using PlayFab;

public class ChallengeResultsContent : UIContent
{
	#region Serialized variables
	[SerializeField]
	private RankView m_rankView;
	
    [SerializeField]
    private TextLocalized m_titleText;

    [SerializeField]
    private TextLocalized m_challengeTitleText;

	[SerializeField]
    private TextLocalized m_positionText;

    [SerializeField]
    private TextLocalized m_rewardText;

    [SerializeField]
    private UIBaseButton m_closeButton;

    [SerializeField]
    private UIBaseButton m_collectButton;
	#endregion

	#region Private variables

    /// <summary>
    /// Reward amounts written by CalcCurrRewardForSubscribedChallenge; read later by OnCollectClick
    /// and by the analytics in ChallengeCompletedGA.
    /// </summary>
    private int m_vcsToCollect;
    private int m_fpsToCollect;
    private int m_vcpToCollect;

    /// <summary>
    /// Holds the challenge data for the analytics callbacks; both GA methods clear it after
    /// reporting.
    /// </summary>
    private ChallengeData challengeDataGA = null;
	#endregion

	/// <summary>
	/// Button callbacks and labels are wired once, when the content loads.
	/// </summary>
	public override void ContentDidLoad()
	{
		m_closeButton.Init(OnCloseClick);
		m_collectButton.Init(OnCollectClick);
		m_collectButton.SetLabelKey("challenge_end_popup_collectbutton");
		m_closeButton.SetLabelKey("challenge_end_popup_closebutton");
	}

	public void ShowIfClassified()
	{
		ChallengeData currentChallenge = appContext.serverPlayFab.playerData.GetCurrentChallengeData();

		m_rankView.Init(atlas, currentChallenge.Rank);

        m_titleText.SetText(LocalizationKeys.Leaderboards.GetChallengeTitleByRank(currentChallenge.Rank));

        // The stored type is upper-cased before parsing; Enum.Parse throws if no RW_ChallengeType
        // member has that name.
        var challengeType = (RW_ChallengeType)Enum.Parse(typeof(RW_ChallengeType), currentChallenge.ChallengeType.ToUpper());

        var airplaneName = appContext.serverPlayFab.datasets.GetAirplane(currentChallenge.AirplaneID).AirplaneName;
        var airportName = RW_Main.GetAirport(currentChallenge.Hub).Name;
        m_challengeTitleText.SetText(StringExt.Format("{0} - {1} - {2}",
                                                        Localization.Get(LocalizationKeys.Challenge.GetKeyFromChallenge(challengeType)),
                                                        airplaneName,
                                                        airportName));
		// Position, reward and both buttons stay hidden until the leaderboard reply arrives.
		m_positionText.text = string.Empty;
		m_rewardText.gameObject.SetActive(false);
		m_collectButton.gameObject.SetActive(false);
		m_closeButton.gameObject.SetActive(false);
		uiManager.ShowFullScreenActivityIndicatorImmediately();
		var tournamentSubscriptionData = appContext.serverPlayFab.playerData.userTournamentSubscriptionData;
        appContext.serverPlayFab.playerData.GetMyEntryInLastChallengeLeaderboard(tournamentSubscriptionData.info,
            OnMyResultRetrieved, OnMyResultFailure);
	}

    void OnMyResultRetrieved(PlayerLeaderboardEntry myResult)
	{
		uiManager.HideFullScreenActivityIndicator();
        ChallengeConfigData config = appContext.serverPlayFab.playerData.GetCurrentChallengeConfigData();
		// The comparison is strict, so a stat exactly equal to config.Min is treated as not
		// classified.
		if (myResult.StatValue > config.Min)
		{
			// Position is zero-based; an entry at Position 0 is shown as 1.
			int position = myResult.Position + 1;
			m_positionText.SetText(StringExt.Format(Localization.Get("challenge_end_popup_endedpos"), position));

            appContext.serverPlayFab.playerData.CalcCurrRewardForSubscribedChallenge(myResult, out m_vcsToCollect, out m_fpsToCollect, out m_vcpToCollect);

            // The collect button appears only if at least one currency amount is positive;
            // otherwise only the close button is offered.
            if (m_vcsToCollect + m_fpsToCollect + m_vcpToCollect > 0)
            {
                m_collectButton.gameObject.SetActive(true);
                m_closeButton.gameObject.SetActive(false);
                m_rewardText.gameObject.SetActive(true);

                m_rewardText.SetText(StringExt.Format(StaticConf.DialogFormatting.GetCurrencyFormattedTranslatedText("challenge_end_popup_reward"), LocalizationKeys.ChallengeEnded.GetRewardToCollectTMString(m_vcsToCollect, m_fpsToCollect, m_vcpToCollect)));

            }
            else
            {
                m_rewardText.gameObject.SetActive(false);
                m_collectButton.gameObject.SetActive(false);
                m_closeButton.gameObject.SetActive(true);
            }

            challengeDataGA = appContext.serverPlayFab.playerData.GetCurrentChallengeData();
            // The collection is reported as soon as the result arrives, before any button press.
            // The amounts are added to the local currency only in OnCollectClick.
            appContext.serverPlayFab.flightActivityAPI.CollectChallenge(m_vcsToCollect, m_fpsToCollect, m_vcpToCollect, false, () =>
            {
                OnCollectedSuccess(myResult);
            });

            // The popup is shown only on this branch; the other branch and the failure handler
            // leave it hidden.
            Show(QueuePushMode.DEFAULT);
		}
        else
        {
            // Reports a zero collection. ChallengeNeverCompletedGA sends its event only if
            // challengeDataGA is already set, since this branch does not set it.
            appContext.serverPlayFab.flightActivityAPI.CollectChallenge(0, 0, 0, false, ChallengeNeverCompletedGA);
        }

	}

    private void OnCollectedSuccess(PlayerLeaderboardEntry playerResult)
    {
        appContext.serverPlayFab.playerData.genericStatistic.UpdateChallengeStat();
        AchievementsFunctions.CheckAchievements();

        ChallengeCompletedGA(playerResult);
    }

    private void ChallengeCompletedGA(PlayerLeaderboardEntry playerResult)
    {
        if (challengeDataGA != null)
        {
            // Picks one of two reward tables by leaderboard version: versions 1, 2 and 3 give
            // indexes 0, 1 and 0.
            int rewardIndex = (appContext.serverPlayFab.playerData.lastPlayerChallengeLeaderboard.Version - 1) % 2;
            string leaderboardTypeString = challengeDataGA.Rank.ToString();
            // Matches the tier by index and rank, and by the zero-based Position falling within
            // From..To inclusive.
            ChallengeRewardData foundRewardData = appContext.serverPlayFab.datasets.challengeRewardData.Find(r => r.Index == rewardIndex
                                                                                                               && r.Rank == challengeDataGA.Rank
                                                                                                               && playerResult.Position >= r.From
                                                                                                               && playerResult.Position <= r.To);

            if (foundRewardData != null)
            {
                // A tier with From 1 and To 10 gives "1-10".
                string rewardString = foundRewardData.From.ToString() + "-" + foundRewardData.To.ToString();
                RAnalytics.DesignEvents("TOURNAMENT", "Redeem", leaderboardTypeString, rewardString, GAEvents.PlayerLevel);

                // Each currency gets its own source event, and only when its amount is positive.
                if (m_vcsToCollect > 0)
                {
                    RAnalytics.SourceResource(RAnalytics.Currencies.Soft, m_vcsToCollect, RAnalytics.ItemTypes.Tournament, leaderboardTypeString);
                }

                if (m_fpsToCollect > 0)
                {
                    RAnalytics.SourceResource(RAnalytics.Currencies.FP, m_fpsToCollect, RAnalytics.ItemTypes.Tournament, leaderboardTypeString);
                }

                if (m_vcpToCollect > 0)
                {
                    RAnalytics.SourceResource(RAnalytics.Currencies.Hard, m_vcpToCollect, RAnalytics.ItemTypes.Tournament, leaderboardTypeString);
                }
            }
            else
            {
                RAnalytics.DesignEvents("TOURNAMENT", "Redeem", leaderboardTypeString, "-", GAEvents.PlayerLevel);
            }
        }

        // Cleared on every path so a later callback cannot report the same challenge again.
        challengeDataGA = null;
    }

    private void ChallengeNeverCompletedGA()
    {
        if (challengeDataGA != null)
        {
            string leaderboardTypeString = challengeDataGA.Rank.ToString();
            RAnalytics.DesignEvents("TOURNAMENT", "Redeem", leaderboardTypeString, "NS", GAEvents.PlayerLevel);
        }
        challengeDataGA = null;
    }

	void OnMyResultFailure(PlayFabError error)
	{
		uiManager.HideFullScreenActivityIndicator();

		// Only this error code is logged; any other error is dropped without a message, and the
		// popup stays hidden.
		if (error.Error == PlayFabErrorCode.LeaderboardVersionNotAvailable)
		{
			Debug.LogError(error.ErrorMessage);
		}
	}

	void OnCollectClick()
	{
        // Credits the amounts computed in OnMyResultRetrieved to the local currency, then closes
        // the popup.
        appContext.serverPlayFab.playerData.userCurrency.AddSoftCurrency(m_vcsToCollect);
        appContext.serverPlayFab.playerData.userCurrency.AddPilotPointCurrency(m_fpsToCollect);
        appContext.serverPlayFab.playerData.userCurrency.AddPremiumCurrency(m_vcpToCollect);

		HideAndUnload();
	}

	void OnCloseClick()
	{
		HideAndUnload();
	}
}
