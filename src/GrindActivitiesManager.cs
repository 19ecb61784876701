using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps one flight activity per player slot in RW_Main.ActivitiesList. A free grind slot gets a
/// new activity: a scheduled flight at one of the player's airports (a generated one when the
/// schedule has none in time), of a type drawn from the slot distribution for the player's hub
/// count. Changed slots are sent to the server in one AssignActivities call by SendActivities.
/// </summary>
public class GrindActivitiesManager
{
    /// <summary>
    /// How far ahead (seconds) a flight may be when the slot distribution gives no limit.
    /// </summary>
    private const int DEFAULT_ACTIVITY_WINDOW_SECS = 3600;

    private static GrindActivitiesManager m_instance;

    public static GrindActivitiesManager Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new GrindActivitiesManager();
            }
            return m_instance;
        }
    }

    /// <summary>
    /// Raised when the slots changed and their timers need rebuilding.
    /// </summary>
    public event Action SlotsUpdated;

    private readonly List<UserSlotData> m_slotsToSend = new List<UserSlotData>();

    private GrindActivitiesManager()
    {
    }

    /// <summary>
    /// Rebuilds the slot activities of the list from the player's slots. Free grind slots get a new
    /// activity, which is sent to the server.
    /// </summary>
    public void InitActivities()
    {
        ServerPlayFab server = GetServer();
        if (server == null)
        {
            return;
        }

        RW_Main.ActivitiesList.RemoveAll(a => a == null || a.UserSlot != null);

        List<UserSlotData> slots = server.playerData.userSlots;
        for (int i = 0; slots != null && i < slots.Count; i++)
        {
            UserSlotData slot = slots[i];
            if (slot == null)
            {
                continue;
            }

            if (string.IsNullOrEmpty(slot.FlightID) && !slot.isRecharging)
            {
                if (!AssignSlot(slot, true))
                {
                    continue;
                }
                m_slotsToSend.Add(slot);
            }

            if (!string.IsNullOrEmpty(slot.FlightID))
            {
                RW_Main.ActivitiesList.Add(CreateActivity(slot, GetRewardType(server, slot)));
            }
        }

        // Activities of the contracts in progress.
        List<UserContractData> contracts = server.playerData.userContracts;
        for (int i = 0; contracts != null && i < contracts.Count; i++)
        {
            List<UserSlotData> contractSlots = contracts[i].SlotActivities;
            for (int j = 0; contractSlots != null && j < contractSlots.Count; j++)
            {
                if (!string.IsNullOrEmpty(contractSlots[j].FlightID))
                {
                    RW_Main.ActivitiesList.Add(CreateActivity(contractSlots[j], GrindRewardType.FP));
                }
            }
        }

        SendActivities();
    }

    /// <summary>
    /// Rebuilds the list, then replaces expired activities (possibly at another airport) and
    /// activities whose slot has finished recharging (at the same airport).
    /// </summary>
    public void RefreshActivities()
    {
        if (GetServer() == null)
        {
            return;
        }

        InitActivities();

        List<RW_FlightActivity> activities = new List<RW_FlightActivity>(RW_Main.ActivitiesList);
        for (int i = 0; i < activities.Count; i++)
        {
            RW_FlightActivity activity = activities[i];
            if (activity == null || !activity.isGrindActivity)
            {
                continue;
            }

            activity.RefreshState();
            if (activity.State == RW_FlightActivityState.EXPIRED)
            {
                AssignNewActivity(activity, false, true);
            }
            else if (activity.isRefreshable)
            {
                AssignNewActivity(activity, false, false);
            }
        }

        SendActivities();
        SlotsUpdated.InvokeSafe();
    }

    /// <summary>
    /// Gives the activity's slot a new flight and replaces the activity in the list. changeAirport
    /// lets the new flight be at any of the player's airports.
    /// </summary>
    public void AssignNewActivity(RW_FlightActivity activity, bool sendToPlayfab, bool changeAirport)
    {
        ServerPlayFab server = GetServer();
        if (server == null || activity == null || activity.UserSlot == null || activity.isContractActivity)
        {
            return;
        }

        UserSlotData slot = activity.UserSlot;
        if (!AssignSlot(slot, changeAirport))
        {
            return;
        }

        RW_FlightActivity newActivity = CreateActivity(slot, GetRewardType(server, slot));
        int index = RW_Main.ActivitiesList.IndexOf(activity);
        if (index >= 0)
        {
            RW_Main.ActivitiesList[index] = newActivity;
        }
        else
        {
            RW_Main.ActivitiesList.Add(newActivity);
        }

        if (!m_slotsToSend.Contains(slot))
        {
            m_slotsToSend.Add(slot);
        }
        if (sendToPlayfab)
        {
            SendActivities();
        }
    }

    /// <summary>
    /// Sends the slots changed since the last call; the slot timers are rebuilt once the server has
    /// them.
    /// </summary>
    public void SendActivities()
    {
        ServerPlayFab server = GetServer();
        if (server == null || m_slotsToSend.Count == 0 || server.flightActivityAPI == null)
        {
            return;
        }

        List<UserSlotData> slots = new List<UserSlotData>(m_slotsToSend);
        m_slotsToSend.Clear();
        server.flightActivityAPI.AssignActivities(slots, (result) =>
        {
            SlotsUpdated.InvokeSafe();
        });
    }

    public List<RW_FlightActivity> SelectAirplaneAirportsActivities(string airplaneID, string airportIdent)
    {
        return RW_Main.ActivitiesList.FindAll(a => a != null && a.isGrindActivity
                                                   && a.UserSlot.AirplaneID == airplaneID
                                                   && a.UserSlot.AirportID == airportIdent);
    }

    private static ServerPlayFab GetServer()
    {
        ApplicationContext app = ApplicationContext.current;
        if (app == null || !app.isServerPlayfabInitialized || app.serverPlayFab.playerData == null)
        {
            return null;
        }
        return app.serverPlayFab;
    }

    private static RW_FlightActivity CreateActivity(UserSlotData slot, GrindRewardType rewardType)
    {
        RW_Flight flight = MissionHelper.CreateFlight(slot);
        return new RW_FlightActivity(flight, slot, rewardType);
    }

    /// <summary>
    /// Soft currency with the VCSFrequency share of the slot distribution, pilot points otherwise.
    /// Drawn from the slot and its flight time, so the same activity keeps its reward type.
    /// </summary>
    private static GrindRewardType GetRewardType(ServerPlayFab server, UserSlotData slot)
    {
        SlotData slotData = server.datasets.GetSlotDistributionByHubCount(server.playerData.userAirports.Count);
        float softShare = slotData != null ? slotData.VCSFrequency : 1f;
        System.Random random = new System.Random(slot.SlotID * 397 ^ slot.ExpireDate);
        return random.NextDouble() < softShare ? GrindRewardType.SOFT : GrindRewardType.FP;
    }

    /// <summary>
    /// Fills the slot with a new flight. Returns false when the player has no airport or airplane
    /// to fly from.
    /// </summary>
    private static bool AssignSlot(UserSlotData slot, bool changeAirport)
    {
        ServerPlayFab server = GetServer();
        PlayerData playerData = server.playerData;

        List<RW_Airport> airports = playerData.userAirportsPlayable;
        if (airports == null || airports.Count == 0)
        {
            return false;
        }

        string airplaneID = slot.AirplaneID;
        if (string.IsNullOrEmpty(airplaneID))
        {
            List<AirplaneData> airplanes = playerData.GetUnlockedAirplanes();
            if (airplanes == null || airplanes.Count == 0)
            {
                return false;
            }
            airplaneID = airplanes[UnityEngine.Random.Range(0, airplanes.Count)].AirplaneID;
        }

        string airportID = slot.AirportID;
        if (changeAirport || string.IsNullOrEmpty(airportID) || airports.Find(a => a.Ident == airportID) == null)
        {
            airportID = airports[UnityEngine.Random.Range(0, airports.Count)].Ident;
        }

        SlotData slotData = server.datasets.GetSlotDistributionByHubCount(playerData.userAirports.Count);
        RW_FlightActivityType type = slotData != null ? slotData.GetRandomType() : RW_FlightActivityType.TAKEOFF;
        bool isLanding = RW_FlightActivityEnum.IsLanding(type);
        int window = slotData != null && slotData.MaxActivityTimeNow > 0 ? slotData.MaxActivityTimeNow : DEFAULT_ACTIVITY_WINDOW_SECS;

        DateTime now = RW_Main.TimeUtc;
        DateTime latest = now.AddSeconds(window);
        HashSet<string> usedFlights = playerData.usedFlightID;
        usedFlights.Remove(slot.FlightID);

        // A scheduled flight at this airport within the window, not already given to another slot.
        RW_Flight flight = RW_Main.Flights.Find(f =>
        {
            if (f == null || string.IsNullOrEmpty(f.flightID) || usedFlights.Contains(f.flightID))
            {
                return false;
            }
            RW_Airport airport = isLanding ? f.arrivalAirport : f.departureAirport;
            RW_Airport other = isLanding ? f.departureAirport : f.arrivalAirport;
            DateTime date = isLanding ? f.arrivalDate : f.departureDate;
            return airport != null && other != null && airport.Ident == airportID && date > now && date <= latest;
        });

        if (flight == null)
        {
            flight = MissionHelper.CreateFlight(airplaneID, airportID, now.AddSeconds(window / 2), isLanding);
            if (flight == null)
            {
                return false;
            }
        }

        RW_Airport otherAirport = isLanding ? flight.departureAirport : flight.arrivalAirport;
        DateTime activityDate = isLanding ? flight.arrivalDate : flight.departureDate;

        slot.Clear();
        slot.AirplaneID = airplaneID;
        slot.ActivityType = type;
        slot.ChallengeType = RW_ChallengeType.INVALID;
        // A made-up flight can repeat another slot's id (same aircraft, airports and time): the slot's own id is used then.
        slot.FlightID = !string.IsNullOrEmpty(flight.flightID) && !usedFlights.Contains(flight.flightID) ? flight.flightID : StringExt.Format("G{0}_{1}", slot.SlotID, activityDate.ToTimeStamp());
        slot.FlightNumber = flight.flightNumber;
        slot.CarrierID = flight.carrierFsCode;
        slot.AirportID = airportID;
        slot.OtherAirportID = otherAirport != null ? otherAirport.Ident : string.Empty;

        int departureOffset = Mathf.RoundToInt((float)(flight.departureTerminalDateLocal - flight.departureTerminalDate).TotalHours);
        int arrivalOffset = Mathf.RoundToInt((float)(flight.arrivalTerminalDateLocal - flight.arrivalTerminalDate).TotalHours);
        slot.AirportTZOffset = isLanding ? arrivalOffset : departureOffset;
        slot.OtherAirportTZOffset = isLanding ? departureOffset : arrivalOffset;

        slot.LandingRWIndex = flight.landingRunwayIndex;
        slot.TakeOffRWIndex = flight.takeoffRunwayIndex;
        slot.ExpireDate = activityDate.ToTimeStamp();
        slot.RefreshFinishDate = 0;
        slot.Completed = false;
        return true;
    }
}
