using UnityEngine;

/// <summary>
/// Flight activity utility control for general activity info for specific Flight data.
/// </summary>
public class FlightActivityUtils
{
    /// <summary>
    /// Gets the state of the activity, also can return PlAYABLE:
    /// if activity has an active contract (signed by user)
    /// even if it is Expired.
    /// </summary>
    /// <param name="activity">Activity.</param>
    public static RW_FlightActivityState GetActivityState(RW_FlightActivity activity)
    {
        // A signed contract keeps an expired activity playable. The other states pass through
        // unchanged.
        var activityState = GetActivityState(activity.Flight, activity.Type);
        if (activityState == RW_FlightActivityState.EXPIRED
            && activity.UserSlot != null
            && !string.IsNullOrEmpty(activity.UserSlot.ContractID))
        {
            activityState = RW_FlightActivityState.PLAYABLE;
        }
        return activityState;
    }

    /// <summary>
    /// Gets the state of the activity for specific Flight data.
    /// </summary>
    /// <param name="flight">Flight.</param>
    /// <param name="type">Activity Type.</param>
    /// <returns>The activity state.</returns>
    public static RW_FlightActivityState GetActivityState(RW_Flight flight, RW_FlightActivityType type)
    {
        RW_FlightActivityState state;
        var activityDate = flight.GetActivityDateFromType(type);
        // The window is [activityDate - playable seconds, activityDate). With 1800 s and an
        // activity at 12:00, it is playable from 11:30 until just before 12:00 and expired at
        // 12:00. With 0 seconds it is never PLAYABLE.
        var playableStartDate = activityDate.AddSeconds(-GetActivityTimePlayableSeconds());
        if (RW_Main.TimeUtc >= playableStartDate && RW_Main.TimeUtc < activityDate)
        {
            state = RW_FlightActivityState.PLAYABLE;
        }
        else if (RW_Main.TimeUtc < playableStartDate)
        {
            state = RW_FlightActivityState.UNUSABLE;
        }
        else
        {
            state = RW_FlightActivityState.EXPIRED;
        }
        return state;
    }

    /// <summary>
    /// Gets the playable offset based on Activity time.
    /// </summary>
    /// <returns>The playable offset.</returns>
    /// <param name="flight">Flight.</param>
    /// <param name="type">Activity Type.</param>
    public static int GetPlayableOffset(RW_Flight flight, RW_FlightActivityType type)
    {
        var activityDate = flight.GetActivityDateFromType(type);
        var playableStartDate = activityDate.AddSeconds(-GetActivityTimePlayableSeconds());
        var playableOffset = 0;
        if (playableStartDate > RW_Main.TimeUtc || activityDate < RW_Main.TimeUtc)
        {
            // Seconds until the window opens, negated and rounded up. 90.5 s ahead gives -91, 100
            // s after it opened (expired) gives 100, and inside the window the result is 0.
            playableOffset = -Mathf.CeilToInt((float)(playableStartDate - RW_Main.TimeUtc).TotalSeconds);
        }
        return playableOffset;
    }

    /// <summary>
    /// Gets the activity time playable minute.
    /// </summary>
    /// <returns>The activity time playable minute.</returns>
    public static int GetActivityTimePlayableMinute()
    {
        // Integer division, so 90 s gives 1.
        return GetActivityTimePlayableSeconds() / 60;
    }

    /// <summary>
    /// Gets the activity time playable seconds.
    /// </summary>
    /// <returns>The activity time playable seconds.</returns>
    public static int GetActivityTimePlayableSeconds()
    {
        int activityTimePlayableSeconds = 0;
        // Stays 0 until the PlayFab server is initialized, which leaves the window empty.
        if (ApplicationContext.current.isServerPlayfabInitialized)
        {
            ServerPlayFab serverPlayFab = ApplicationContext.current.serverPlayFab;
            // The window length depends on how many airports the player has.
            SlotData hubSlotData = serverPlayFab.datasets.GetSlotDistributionByHubCount(serverPlayFab.playerData.userAirports.Count);

            activityTimePlayableSeconds = hubSlotData.MaxActivityTimeNow;
        }

		return activityTimePlayableSeconds;
	}
}
