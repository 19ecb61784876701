/*
 * Extension helpers that classify activity types and states, plus a random pick among the standard
 * takeoff and landing types.
 */
using UnityEngine;

public static class RW_FlightActivityEnum
{
    /// <summary>
    /// The pool used by GetRandomStdType, which leaves out FLIGHT_COMPLETE.
    /// </summary>
    static readonly RW_FlightActivityType[] standardActvitiesType = {
        RW_FlightActivityType.TAKEOFF,
        RW_FlightActivityType.TAKEOFF_COMPLETE,
        RW_FlightActivityType.LANDING,
        RW_FlightActivityType.LANDING_COMPLETE
    };

    public static RW_FlightActivityType GetRandomStdType()
    {
        return standardActvitiesType[Randomizer.Range(0, standardActvitiesType.Length)];
    }

    public static bool IsLanding(this RW_FlightActivityType type)
    {
        return type == RW_FlightActivityType.LANDING || type == RW_FlightActivityType.LANDING_COMPLETE;
    }

    /// <summary>
    /// Unlike IsLanding, this also counts the whole flight, which ends in a landing.
    /// </summary>
    public static bool HasLanding(this RW_FlightActivityType type)
    {
        return type == RW_FlightActivityType.FLIGHT_COMPLETE || type==RW_FlightActivityType.LANDING || type==RW_FlightActivityType.LANDING_COMPLETE;
    }

    /// <summary>
    /// Relies on declaration order: every type up to TAKEOFF_COMPLETE counts as a takeoff.
    /// </summary>
    public static bool IsTakeoff(this RW_FlightActivityType type)
    {
        return type<=RW_FlightActivityType.TAKEOFF_COMPLETE;
    }

    public static bool IsSimple(this RW_FlightActivityType type)
    {
        return type==RW_FlightActivityType.LANDING || type==RW_FlightActivityType.TAKEOFF;
    }

    public static bool IsComplete(this RW_FlightActivityType type)
    {
        return type==RW_FlightActivityType.LANDING_COMPLETE || type==RW_FlightActivityType.TAKEOFF_COMPLETE || type == RW_FlightActivityType.FLIGHT_COMPLETE;
    }

    /// <summary>
    /// Every state outside the PLAYABLE..LOCKED range in declaration order counts as refreshable.
    /// </summary>
    public static bool IsRefreshable(this RW_FlightActivityState state)
    {
        return !(state >= RW_FlightActivityState.PLAYABLE && state <= RW_FlightActivityState.LOCKED);
    }
};
