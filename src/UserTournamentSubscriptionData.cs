/*
 * Tracks the player's subscription to a timed challenge tied to a versioned leaderboard and moves
 * it through a State machine. RefreshState is the core: from the challenge info and current
 * timestamps it starts the duration or results-wait timer, schedules reminders, and picks a state
 * by comparing the stored Version with the leaderboard's. A change made through the state property
 * raises the static ChallengeStateUpdated event, whereas SetCollected writes the field directly
 * and raises nothing. The loaders derive started from Version being non-negative, and Dispose
 * stops both timers.
 */
using System;
using PlayFab.Json;

[Serializable]
public class UserTournamentSubscriptionData
{
    #region Constants

    /// <summary>
    /// Results are awaited until the leaderboard reset plus these 60 seconds, both for the wait
    /// timer and the collect reminder.
    /// </summary>
    public const int WAIT_RESULTS_ADDITIONAL_SECS = 60;

    const int MINUTES_IN_HOUR_FACTOR = 60;
    /// <summary>
    /// ChallengeID is the period index plus Rank times 100, e.g. rank 2 with index 1 gives 201.
    /// </summary>
    const int RANK_TO_CHLID_MUL = 100;

    const int NOTIFICATION_CHALLENGE_END_AVISE_TIME_SECS = 3600;
    /// <summary>
    /// Fixed IDs identify the two reminder notifications.
    /// </summary>
    const int NOTIFICATION_CHALLENGE_END_ID = 11111111;
    const int NOTIFICATION_CHALLENGE_RESULTS_COLLECT_ID = 11111112;
    
    #endregion
    
    #region Enums

    public enum State
    {
        STARTABLE = 0,
        STARTED = 1,
        WAITING_RESULTS = 2,
        COLLECTABLE = 3,
        WAITING_LEADERBOARD = 4,
        EXPIRED = 5
    }

    #endregion
    
    #region Fields

    public string LeaderboardID = String.Empty;
    public int ChallengeID;
    /// <summary>
    /// -1 means no leaderboard version has been taken; the loaders derive started from it, and
    /// RefreshState treats a negative Version like a match.
    /// </summary>
    public int Version = -1;
    public int NumberOfTries;

    Timer m_durationTimer = new Timer(Timer.TimingPolicy.ALL);
    Timer m_waitResultsTimer = new Timer();

    ChallengeInfoData m_info;
    State m_state;

    #endregion
    
    #region Constructor

    public UserTournamentSubscriptionData() { }

    public UserTournamentSubscriptionData(String leaderboardKey){
        LeaderboardID = leaderboardKey;
    }

    public UserTournamentSubscriptionData(int tournamenID, string leaderboardKey, int leaderboardVersion, int resetDate,
        int numberTries)
    {
        ChallengeID = tournamenID;
        LeaderboardID = leaderboardKey;
        Version = leaderboardVersion;
        NumberOfTries = numberTries;
    }

    #endregion
    
    #region Properties

    public Timer durationTimer => m_durationTimer;

    public Timer waitResultsTimer => m_waitResultsTimer;

    public bool started { get; set; }

    /// <summary>
    /// Valid only with a leaderboard key and a positive ChallengeID.
    /// </summary>
    public bool isValid => !String.IsNullOrEmpty(LeaderboardID) && ChallengeID > 0;

    public State state { get
        {
            return m_state;
        } private set {
            // Only a real change raises the event, so assigning the same state twice notifies
            // once.
            if (m_state != value) {
                m_state = value;
                ChallengeStateUpdated.InvokeSafe();
            }
        }
    }

    public static event Action ChallengeStateUpdated;

    public ChallengeInfoData info { get { return m_info; } }

    #endregion

    #region Actions

    /// <summary>
    /// The first FreeStart tries cost 0; later ones cost Cost plus Increment per try past the first
    /// paid one, e.g. FreeStart 2, Cost 10, Increment 5 and NumberOfTries 3 give nextTry 4 and a
    /// price of 10 + 5 = 15; info must already be set by RefreshState.
    /// </summary>
    public int GetCurrentTryCost()
    {
        var price = 0;
        var nextTry = NumberOfTries + 1;
        if (nextTry > info.FreeStart)
        {
            price = info.Cost + UnityEngine.Mathf.FloorToInt((nextTry - info.FreeStart - 1) * info.Increment);
        }

        return price;
    }

    public void SetAsWaitingLeaderboard() {
        state = State.WAITING_LEADERBOARD;
    }

    /// <summary>
    /// Clears the run so the next refresh takes the current leaderboard again; ChallengeID is kept
    /// and no state event is raised.
    /// </summary>
    public void SetCollected() {
        started = false;
        NumberOfTries = 0;
        LeaderboardID = String.Empty;
        Version = -1;
        m_state = State.WAITING_LEADERBOARD;
    }

    /// <summary>
    /// When Version differs from lbVersion, the subscription is COLLECTABLE only if it is exactly
    /// one version behind, the reset time has not passed and at least one try was made; otherwise
    /// it becomes EXPIRED.
    /// </summary>
    public void RefreshState(ChallengeInfoData challengeInfo, int pivotDate, int currTS, int lbVersion, int lbResetTS, int challengeEndTS) {
        m_info = challengeInfo;
        // A matching version, or none yet, means the subscription belongs to the current
        // leaderboard period.
        if (Version == lbVersion || Version < 0)
        {
            if (currTS < challengeEndTS)
            {
                // The timer runs for the remaining time, e.g. end 5000 and now 3200 give 1800.
                m_durationTimer.StartTimer(challengeEndTS - currTS);
                UpdateNotifications(currTS, lbResetTS, challengeEndTS);

                if (started)
                    state = State.STARTED;
                else
                {
                    // Not started yet: take the current key and version and reset tries so a later
                    // start joins this period.
                    LeaderboardID = challengeInfo.LeaderboardKey;
                    Version = lbVersion;
                    NumberOfTries = 0;

                    //Check challenge id
                    var rankStart = (currTS - pivotDate) / MINUTES_IN_HOUR_FACTOR;
                    // E.g. currTS minus pivotDate of 7200 gives rankStart 120; DurationMM 60 gives
                    // index 2, NumberT 3 keeps it 2, and Rank 1 makes ChallengeID 102.
                    ChallengeID = (rankStart / challengeInfo.DurationMM) % challengeInfo.NumberT +
                                  challengeInfo.Rank * RANK_TO_CHLID_MUL;
                    state = State.STARTABLE;
                }
            }
            else
            {
                state = State.WAITING_RESULTS;
                // The wait runs past the reset, e.g. reset 9000 and now 8500 give 560.
                m_waitResultsTimer.StartTimer(lbResetTS - currTS + WAIT_RESULTS_ADDITIONAL_SECS);
            }
        }
        else
        {
            //Retry collect
            if (Version == lbVersion - 1 && currTS < lbResetTS && NumberOfTries > 0)
                state = State.COLLECTABLE;
            else
                state = State.EXPIRED;
        }
    }
    
    public static UserTournamentSubscriptionData getObjectFromTitleData(string JsonData)
    {
        if (String.IsNullOrEmpty(JsonData))
            return null;

        var userData = PlayFabSimpleJson.DeserializeObject<UserTournamentSubscriptionData>(JsonData);
        // Started depends only on whether a stored Version exists, since SetCollected and new
        // objects use -1.
        userData.started = userData.Version > -1;
        return userData;
    }

    public void UpdateObject(String JsonData) {
        // Empty input leaves the object unchanged; otherwise the stored fields are copied and the
        // state is forced to WAITING_LEADERBOARD.
        if (!String.IsNullOrEmpty(JsonData)) {
            var userData = PlayFabSimpleJson.DeserializeObject<UserTournamentSubscriptionData>(JsonData);
            started = userData.Version > -1;
            ChallengeID = userData.ChallengeID;
            LeaderboardID = userData.LeaderboardID;
            Version = userData.Version;
            NumberOfTries = userData.NumberOfTries;
            state = State.WAITING_LEADERBOARD;
        }
    }

    public override String ToString() {
        return StringExt.Format("[UserTournamentSubscriptionData: TournamentID={0}, LeaderboardKey={1}, Version={2}, NumberTies={3}]", ChallengeID, LeaderboardID, Version, NumberOfTries);
    }

    public void Dispose() {
        m_durationTimer.StopTimer(false);
        m_waitResultsTimer.StopTimer(false);
    }

    void UpdateNotifications(int currTS, int lbResetTS, int challengeEndTS) {
        // The end reminder is due one hour before the challenge ends, e.g. end 10000 and now 2000
        // give a delay of 4400; the collect reminder uses the same delay as the results-wait
        // timer.
        ApplicationContext.current.notificationsManager.ScheduleLocalNotification(
            challengeEndTS - currTS - NOTIFICATION_CHALLENGE_END_AVISE_TIME_SECS, 
            Localization.Get("push_challenge_expiration_reminder_title"),
            Localization.Get("push_challenge_expiration_reminder_message"),
            NOTIFICATION_CHALLENGE_END_ID
        );
                
        ApplicationContext.current.notificationsManager.ScheduleLocalNotification(
            lbResetTS - currTS + UserTournamentSubscriptionData.WAIT_RESULTS_ADDITIONAL_SECS,
            Localization.Get("push_challenge_collect_reminder_title"),
            Localization.Get("push_challenge_collect_reminder_message"),
            NOTIFICATION_CHALLENGE_RESULTS_COLLECT_ID
        );
    }
    #endregion
}
