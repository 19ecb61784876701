/*
 * Shows the player's current challenge leaderboard with its title, rank, countdown and a start or
 * retry button, and launches the challenge flight through the briefing screen. Each appearance may
 * refetch the leaderboard, throttled by a configured interval. Fetch results are stored in the
 * player data and reused to pick reward brackets by leaderboard version parity and challenge rank.
 * The tournament timer's update and end events drive the countdown while the content is visible.
 * m_comingFromBriefing is set before handing over to the briefing and skips the view event and
 * refetch when that briefing hides and this content reappears.
 */
using System.Linq;
using PlayFab.ClientModels;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChallengeLeaderboardContent : UIContent {
    [SerializeField] private UIBaseButton m_backgroundBackButton = null;
    [SerializeField] private UIBaseButton m_closeButton = null;
    [SerializeField] private TextLocalized m_challengeTitleText = null;
    [SerializeField] private Text m_timerText = null;

    [SerializeField] private LeaderboardView m_leaderboardView = null;
    [SerializeField] private RankView m_rankView = null;
    [SerializeField] private TextLocalized m_nextRewardPosition = null;
    [SerializeField] private UIBaseButton m_startRetryButton = null;
    [SerializeField] private TextLocalized m_waitingForResultsText = null;

    private const int TOP_COUNT = 3;
    private const int AROUNDPLAYER_COUNT = 3;

    private float m_lastFetchTs = 0;

    private bool m_comingFromBriefing = false;

    public override void ContentDidLoad() {
        // init leaderboard header
        ChallengeData currentData = appContext.serverPlayFab.playerData.GetCurrentChallengeData();
        // Header columns map by position to the four strings ValorizeColumnsForEntry returns:
        // position, score, reward, display name.
        m_rankView.Init(atlas, currentData.Rank);
        m_leaderboardView.Init(LocalizationKeys.Leaderboards.GetChallengeTitleByRank(currentData.Rank),
                               TOP_COUNT,
                               AROUNDPLAYER_COUNT,
                               ValorizeColumnsForEntry,
                               IsPlayerInLeaderboard,
                               new string[] {
           "leaderboard_position",
           "leaderboard_score",
           "leaderboard_reward",
           "leaderboard_airline"
                               });

        m_backgroundBackButton.Init(HandleBackButtonPressedGA);
        m_closeButton.Init(HandleBackButtonPressedGA);

        m_waitingForResultsText.SetKey("leaderboard_challenge_waitforresults");

        m_startRetryButton.Init(OnStartClick);
    }

    private void OnTimerUpdate(int time) {
        m_timerText.text = AppUtils.FormatPrettyTime(time);
    }

    protected override void ContentWillAppear() {
        if (!m_comingFromBriefing) {
            // The view event is skipped when returning from the briefing, so one visit is counted
            // once.
            RAnalytics.DesignEvents("TOURNAMENT", "View", GAEvents.PlayerLevel, null, null);
        }

        // button state
        if (appContext.serverPlayFab.playerData.userTournamentSubscriptionData.NumberOfTries > 0) {
            m_startRetryButton.SetLabelKey("leaderboard_challenge_retry");
        } else {
            m_startRetryButton.SetLabelKey("leaderboard_challenge_start");
        }

        // handle leaderboard fetch
        if (!m_comingFromBriefing && Time.realtimeSinceStartup - m_lastFetchTs >
            appContext.serverPlayFab.datasets.configData.OpenLeaderboardFetchSecsInterval) {
            m_lastFetchTs = Time.realtimeSinceStartup;
            // Both controls stay hidden until OnLeaderboardFetchCompleted re-enables the start
            // button.
            m_startRetryButton.gameObject.SetActive(false);
            m_waitingForResultsText.gameObject.SetActive(false);
            // we need to refresh leaderboard
            ChallengeData currentData = appContext.serverPlayFab.playerData.GetCurrentChallengeData();
            // The stored type string is upper-cased to match the enum member names.
            RW_ChallengeType challengeType = (RW_ChallengeType)Enum.Parse(typeof(RW_ChallengeType),
                                                                          currentData.ChallengeType.ToUpper());

            m_challengeTitleText.SetText(string.Format("{0} - {1} - {2}",
                                         Localization.Get(LocalizationKeys.Challenge.GetKeyFromChallenge(challengeType)),
                                         appContext.serverPlayFab.datasets.GetAirplane(currentData.AirplaneID).AirplaneName,
                                     RW_Main.GetAirport(currentData.Hub).Name));

            m_leaderboardView.StartLeaderboardFetching(
                appContext.serverPlayFab.playerData.userTournamentSubscriptionData.LeaderboardID,
                OnLeaderboardFetchCompleted);
        }

        m_comingFromBriefing = false;

        UserTournamentSubscriptionData td = appContext.serverPlayFab.playerData.userTournamentSubscriptionData;

        if (td.state == UserTournamentSubscriptionData.State.STARTED) {
            // Removing before adding keeps exactly one subscription when the content appears
            // repeatedly without disappearing.
            td.durationTimer.OnTimerUpdate -= OnTimerUpdate;
            td.durationTimer.OnTimerUpdate += OnTimerUpdate;
            td.durationTimer.OnTimerEndOneShot -= OnTimerEnd;
            td.durationTimer.OnTimerEndOneShot += OnTimerEnd;
            // Sets the text immediately instead of waiting for the first timer tick.
            m_timerText.text = AppUtils.FormatPrettyTime(td.durationTimer.currentTiming);
        } else {
            m_timerText.text = string.Empty;
        }
    }

    private void OnTimerEnd() {
        m_timerText.text = string.Empty;
        m_startRetryButton.gameObject.SetActive(false);
        m_waitingForResultsText.gameObject.SetActive(true);
        // Closes the content 30 seconds after the tournament ends; ContentWillDisappear cancels
        // this if the content is hidden first.
        Invoke("HandleBackButtonPressed", 30.0f);
    }

    protected override void ContentWillDisappear() {
        // Cancels a pending auto-close from OnTimerEnd so it can't fire on a later appearance.
        CancelInvoke(nameof(HandleBackButtonPressed));

        UserTournamentSubscriptionData td = appContext.serverPlayFab.playerData.userTournamentSubscriptionData;
        if (td != null) {
            td.durationTimer.OnTimerUpdate -= OnTimerUpdate;
            td.durationTimer.OnTimerEndOneShot -= OnTimerEnd;
        }
    }

    protected override void ContentWillUnload() {
        m_leaderboardView.Dispose();
    }

    private void OnApplicationPause(bool pauseStatus) {
        // Only the pause transition is handled; resuming does nothing here, and the next
        // appearance decides whether to refetch.
        if (pauseStatus) {
            m_leaderboardView.OnPause();
            uiManager.HideFullScreenActivityIndicator();
            Hide();
        }
    }

    private void OnLeaderboardFetchCompleted(GetLeaderboardResult topPlayer, GetLeaderboardAroundPlayerResult aroundPlayer) {
        // Save the leaderboard in the player data
        appContext.serverPlayFab.playerData.lastPlayerChallengeLeaderboard = aroundPlayer;

        // A player without a score is missing from the around-player results and counts as in no
        // bracket.
        PlayerLeaderboardEntry playerEntry = aroundPlayer.Leaderboard.Find(e => e.PlayFabId == ApplicationContext.current.serverPlayFab.getUserPlayFabId());
        ChallengeData challengeData = appContext.serverPlayFab.playerData.GetCurrentChallengeData();
        // Reward rows alternate between two sets by the parity of the leaderboard version, e.g.
        // version 7 selects Index 1 and version 8 selects Index 0.
        int rewardIndex = appContext.serverPlayFab.playerData.lastPlayerChallengeLeaderboard.Version % 2;
        List<ChallengeRewardData> rewardData = appContext.serverPlayFab.datasets.challengeRewardData.FindAll(r => r.Index == rewardIndex && r.Rank == challengeData.Rank);
        // Index of the bracket whose From..To range holds the player's zero-based position; -1
        // when the player is missing or falls in no bracket.
        int nextRewardPosition = rewardData.FindIndex(r => playerEntry != null && playerEntry.Position >= r.From && playerEntry.Position <= r.To);
        ChallengeRewardData nextReward = null;

        // No bracket means the last filtered row is shown as the target; bracket 0 leaves
        // nextReward null, and any other bracket targets the row before it. Example: rows 0-0,
        // 1-4, 5-9 and position 6 give index 2, so row 1-4 is the target.
        if (nextRewardPosition == -1) {
            nextReward = rewardData.Last();
        } else if (nextRewardPosition > 0) {
            nextReward = rewardData.GetAt(nextRewardPosition - 1);
        }

        if (nextReward != null) {
            // Position is zero-based, so To + 1 is the displayed rank to reach; for To = 4 the
            // text shows 5.
            string frase = string.Format(Localization.Get("leaderboard_challenge_next_reward"), nextReward.To + 1);
            string reward = string.Empty;

            reward = string.Format(" {0} {1}", StaticConf.DialogFormatting.GetCurrencyFromattedFromPlayfabKey(nextReward.Currency), nextReward.Reward);
            frase += reward;

            m_nextRewardPosition.SetText(frase);
        } else {
            m_nextRewardPosition.SetText(string.Empty);
        }

        m_startRetryButton.gameObject.SetActive(true);

        // refresh badge
        WorldMapContent worldMap = uiManager.GetContentByName("WorldMapContent") as WorldMapContent;
        worldMap.RefreshAll();
    }

    private string[] ValorizeColumnsForEntry(PlayerLeaderboardEntry entry) {
        int score = entry.StatValue;
        ChallengeConfigData challengeConfigData = appContext.serverPlayFab.playerData.GetCurrentChallengeConfigData();

        // Scores at or below the configured minimum produce null instead of a row.
        if (score > challengeConfigData.Min) {
            // PlayFab positions start at 0, so 1 is added for display.
            string position = (entry.Position + 1).ToString();
            string scoreStr = challengeConfigData.ConvertLeaderboardScore(score);
            string reward = GetRewardString(entry);
            string userName = GetDisplayName(entry);

            return new string[] { position, scoreStr, reward, userName };
        }

        return null;
    }

    private bool IsPlayerInLeaderboard(int playerResult) {
        UserTournamentSubscriptionData td = appContext.serverPlayFab.playerData.userTournamentSubscriptionData;
        ChallengeConfigData challengeConfigData = appContext.serverPlayFab.playerData.GetCurrentChallengeConfigData();
        // Counts as ranked only with at least one try and a score above the minimum, the same
        // threshold ValorizeColumnsForEntry uses.
        return td.NumberOfTries > 0 && playerResult > challengeConfigData.Min;
    }

    private string GetRewardString(PlayerLeaderboardEntry entry) {
        string reward = string.Empty;
        ChallengeData challengeData = appContext.serverPlayFab.playerData.GetCurrentChallengeData();
        // Uses the same version parity as OnLeaderboardFetchCompleted, read from the leaderboard
        // stored there, so both pick from the same reward set.
        int rewardIndex = appContext.serverPlayFab.playerData.lastPlayerChallengeLeaderboard.Version % 2;
        ChallengeRewardData rewardData = appContext.serverPlayFab.datasets.challengeRewardData.Find(r => r.Index == rewardIndex && r.Rank == challengeData.Rank && entry.Position >= r.From && entry.Position <= r.To);

        // Positions outside every bracket yield an empty reward column.
        if (rewardData != null) {
            reward = string.Format("{0} {1}", rewardData.Reward, StaticConf.DialogFormatting.GetCurrencyFromattedFromPlayfabKey(rewardData.Currency));
        }

        return reward;
    }

    private string GetDisplayName(PlayerLeaderboardEntry entry) {
        string displayName = entry.DisplayName;
        displayName = displayName == null ? string.Empty : displayName;

        // Names of four characters or fewer are kept whole; longer ones lose their last four, e.g.
        // "Pilot1234" becomes "Pilot".
        if (displayName.Length > 4) {
            displayName = displayName.Remove(displayName.Length - 4);
        }

        return displayName;
    }

    private void OnStartClick() {
        // parse challenge info
        ChallengeData currentData = appContext.serverPlayFab.playerData.GetCurrentChallengeData();

        RW_ChallengeType challengeType = RW_ChallengeType.HIT_POINT;
        // A type that doesn't parse aborts the start without opening the briefing.
        try {
            challengeType = (RW_ChallengeType)Enum.Parse(typeof(RW_ChallengeType), currentData.ChallengeType.ToUpper());
        } catch {
            Debug.LogError("Unable to parse challenge type: " + currentData.ChallengeType);
            return;
        }

        ChallengeConfig challengeConfig = ChallengeConfigs.GetChallengeConfig(challengeType);

        // ask to config
        bool isLanding = RW_FlightActivityEnum.IsLanding(challengeConfig.activityType);
        DateTime challengeTime = currentData.GetChallengeTime();

        RW_Flight flight = MissionHelper.CreateFlight(currentData.AirplaneID, currentData.Hub, challengeTime, isLanding);

        flight.carrierFsCode = appContext.serverPlayFab.playerData.userAirlineData.ID;
        flight.landingRunwayIndex = 0;
        flight.takeoffRunwayIndex = 0;

        RW_FlightActivity flightActivity = new RW_FlightActivity(flight, challengeConfig.activityType);
        // The activity expires minuteOffset minutes after the flight's arrival time.
        flightActivity.ExpireDate = flight.arrivalDate.AddMinutes(challengeConfig.minuteOffset);
        flightActivity.ChallengeType = challengeType;
        flightActivity.LevelName = "Challenge";
        flightActivity.LevelClass = challengeType.GetSystemType();

        SessionMenuValue.LastPlayedGameType = SessionMenuValue.PlayedGameType.FLIGHT;
        // go to briefing
        BriefingContent b = uiManager.GetOrLoadContentForCurrentPageFromPrefab<BriefingContent>("BriefingContent", appContext);
        b.InitWith(flightActivity);
        // Set before showing the briefing so that ContentWillAppear, run when SafeShow reshows
        // this content, skips analytics and refetch and then clears the flag.
        m_comingFromBriefing = true;
        // Removing first prevents a duplicate handler if start is pressed again for the same
        // briefing instance.
        b.OnHideStarted -= SafeShow;
        b.OnHideStarted += SafeShow;
        b.ShowImmediately();

        Hide();
    }

    // safeguards against logic calls made to a destroyed object
    // see it as a "clean" action
    private void SafeShow(UIContent briefing) {
        // Unsubscribes itself so the reshow happens once per briefing hide; the null check uses
        // Unity's destroyed-object comparison.
        briefing.OnHideStarted -= SafeShow;
        if (this != null) {
            ShowImmediately();
        }
    }

    public override bool ContentBackNavigation() {
        HandleBackButtonPressedGA();
        // Returning true tells the UI manager the back action was handled here.
        return true;
    }

    private void HandleBackButtonPressedGA() {
        RAnalytics.DesignEvents("TOURNAMENT", "Exit", GAEvents.PlayerLevel, null, null);
        HandleBackButtonPressed();
    }

    private void HandleBackButtonPressed() {
        Hide();
    }
}
