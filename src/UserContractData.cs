/*
 * Represents an accepted contract: an airplane, a hub, one or more other airports, rewards, a
 * start time, and the slots (flight activities) that must all be completed. A contract is either
 * created from an RW_Contract, which builds a new slot per activity, or deserialized and then
 * linked by Init to the player's saved slots that carry the same ContractID. Each slot notifies
 * the contract on completion, and once all slots are complete the static ContractCompleted event
 * fires. The other-airport list and the comma-joined AirportOtherID string are converted into each
 * other by AirportOthersString and Init.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class UserContractData
{
    public string ContractID = string.Empty;
    public string TemplateID = string.Empty;
    public string AirplaneID = string.Empty;

    public string AirportHubID = string.Empty;
    public string AirportOtherID = string.Empty;
    public List<string> AirportOthersID = new List<string>();

    public int Duration;
    public int Reward;
    public int RewardVCP;
    public int RewardAD;
    public int Revenue;
    public int Cost;
    public int StartTS;

    private List<UserSlotData> m_slotActivities = new List<UserSlotData>();

    /// <summary>
    /// Cached hash, -1 until first computed. The airplane, hub and other-airport fields must be
    /// final before GetHashCode is first called.
    /// </summary>
    private int HascCode = -1;

    /// <summary>
    /// Static event shared by all contracts. Subscribers receive the contract whose slots have just
    /// all become complete.
    /// </summary>
    public static event Action<UserContractData> ContractCompleted;

    public UserContractData()
    {
    }

    public UserContractData(RW_Contract contract, int startTS)
    {
        TemplateID = contract.TemplateID;
        AirplaneID = contract.AirplaneID;
        AirportHubID = contract.AirportHubID;

        AirportOthersID = new List<string>(contract.AirportOthersID);
        // Sorting makes the ID and hash independent of the order in which the contract lists its
        // other airports. For example, {B, A} and {A, B} give the same ContractID.
        AirportOthersID.Sort();
        // AirportOtherID is still empty here, so AirportOthersString fills it with the
        // comma-joined sorted list.
        ContractID = AirplaneID + AirportHubID + AirportOthersString;
        Duration = contract.Duration;
        Reward = contract.Reward;
        RewardVCP = contract.RewardVCP;
        RewardAD = contract.RewardAD;
        Revenue = contract.RouteReward;
        Cost = contract.Cost;

        StartTS = startTS;

        for (int i = 0; i < contract.Activities.Count; i++)
        {
            FlightActivity_Simple activity = contract.Activities[i];
            UserSlotData userSlot = new UserSlotData();
            userSlot.AirplaneID = contract.AirplaneID;
            userSlot.AirportID = activity.AirportID;
            userSlot.ActivityType = activity.Type;
            userSlot.ChallengeType = activity.ChallengeType;
            // The slot's other end is the hub, unless the activity is at the hub. In that case it
            // is the first airport in the contract's own, unsorted list.
            var iter = activity.AirportID == contract.AirportHubID ? contract.AirportOthersID.First() : contract.AirportHubID;
            userSlot.OtherAirportID = iter;

            var arrivalAp = RW_Main.GetAirport(userSlot.ArrivalAirport);
            var departureAp = RW_Main.GetAirport(userSlot.DepartureAirport);

            // Time-zone offsets are estimated as longitude divided by 15 and rounded. For example,
            // longitude -122 gives -8.
            int arrivalTZ = (int)Mathf.RoundToInt(arrivalAp.Longitude / 15);
            int departureTZ = (int)Mathf.RoundToInt(departureAp.Longitude / 15);

            bool isLanding = RW_FlightActivityEnum.IsLanding(userSlot.ActivityType);

            // For a landing, the slot's own airport is the arrival end, otherwise the departure
            // end, so the two offsets swap.
            userSlot.AirportTZOffset = isLanding ? arrivalTZ : departureTZ;
            userSlot.OtherAirportTZOffset = isLanding ? departureTZ : arrivalTZ;

            userSlot.CarrierID = ApplicationContext.current.serverPlayFab.playerData.userAirlineData.ID;
            // The activity index is appended to the contract's ID, which keeps each FlightID
            // distinct within one contract.
            userSlot.FlightID = contract.ContractID + i;
            userSlot.FlightNumber = string.Format("{0:D5}", Randomizer.Range(0, 99999));
            userSlot.FlightType = UserSlotData.eFlightType.FAKE;

            // A runway index is drawn at random only when the airport has details. Otherwise the
            // slot keeps its existing index.
            if (departureAp.AirportDetail != null)
                userSlot.TakeOffRWIndex = UnityEngine.Random.Range(0, departureAp.AirportDetail.ActiveTakeoffRunwayList.Count);

            if (arrivalAp.AirportDetail != null)
                userSlot.LandingRWIndex = UnityEngine.Random.Range(0, arrivalAp.AirportDetail.ActiveLandingRunwayList.Count);

            userSlot.ExpireDate = EndTS;
            userSlot.ContractID = contract.ContractID;
            // Negating the absolute hash keeps SlotID at or below zero.
            userSlot.SlotID = -Mathf.Abs(userSlot.FlightID.GetHashCode());

			// The subscription is removed when the slot reports completion, or in the finalizer.
			userSlot.ActivityCompleted += HandleActivityCompleted;
            m_slotActivities.Add(userSlot);
        }
    }

    public RW_Airport AirportHub { get { return RW_Main.GetAirport(AirportHubID); } }
    /// <summary>
    /// First() throws if there are no other airports.
    /// </summary>
    public RW_Airport AirportOther { get { return RW_Main.GetAirport(AirportOthersID.First()); } }
    public string AirportOthersString
    {
        get
        {
            // Joins the other-airport IDs with commas into AirportOtherID and keeps the result.
            // For example, [A, B] gives "A,B", which Init later splits back into the list. Once
            // AirportOtherID is non-empty it is not rebuilt, so later list changes are not
            // reflected.
            if (string.IsNullOrEmpty(AirportOtherID))
            {
                for (int i = 0; i < AirportOthersID.Count; i++)
                {
                    AirportOtherID += AirportOthersID[i] + ",";
                }
                if (!string.IsNullOrEmpty(AirportOtherID))
                {
                    AirportOtherID = AirportOtherID.Remove(AirportOtherID.Length - 1);
                }
            }
            return AirportOtherID;
        }
    }

    public int EndTS { get { return StartTS + Duration; } }

    /// <summary>
    /// The contract counts as expired from its exact end second onward, where EndTS is StartTS plus
    /// Duration.
    /// </summary>
    public bool IsExpired
    {
        get
        {
            return (EndTS <= RW_Main.TimeUtc.ToTimeStamp());
        }
    }

    public bool IsADView { get; set; }

    public List<UserSlotData> SlotActivities { get { return m_slotActivities; } }

    ~UserContractData()
    {
		// Detaches the completion handler from every slot when the contract is collected.
		if (m_slotActivities.Count > 0)
		{
            for (int i = 0; i < m_slotActivities.Count; i++)
			{
				m_slotActivities[i].ActivityCompleted -= HandleActivityCompleted;
			}
		}
    }

	private void HandleActivityCompleted(UserSlotData slot)
	{
		// Unsubscribing first means each slot triggers the check once. The event fires whenever a
		// completion finds every slot complete.
		slot.ActivityCompleted -= HandleActivityCompleted;
        if (IsCompleted())
            ActionExtension.InvokeSafe(ContractCompleted, this);
	}

    public bool IsCompleted()
    {
        // A contract with no slots counts as completed, since AND over no slots stays true.
        bool state = true;
        for (int i = 0; i < m_slotActivities.Count; i++)
        {
            state &= m_slotActivities[i].Completed;
        }

        return state;
    }

    public int GetActivitiesLeftCount()
    {
        int actLeft = m_slotActivities.Count;
        for (int i = 0; i < m_slotActivities.Count; i++)
        {
            if (m_slotActivities[i].Completed)
                actLeft--;
        }
        return actLeft;
    }

    public int GetActivitiesCompletedCount()
    {
        int actComplete = 0;
        for (int i = 0; i < m_slotActivities.Count; i++)
        {
            if (m_slotActivities[i].Completed)
                actComplete++;
        }
        return actComplete;
    }

    /// <summary>
    /// Deserializes the contracts, links each one to its saved slots and sorts its other airports.
    /// Afterwards every slot that carries a ContractID is removed from the player's slot list,
    /// leaving the contracts to hold them. Init must run before this removal, or it finds no slots
    /// to link.
    /// </summary>
    public static List<UserContractData> getObjectFromTitleData(string JsonData)
    {
        if (string.IsNullOrEmpty(JsonData))
            return null;

        var contracts = PlayFab.Json.PlayFabSimpleJson.DeserializeObject<List<UserContractData>>(JsonData);

        for (int i = 0; i < contracts.Count; i++)
        {
            var c = contracts[i];
            c.Init();
            c.AirportOthersID.Sort();
        }

        ApplicationContext.current.serverPlayFab.playerData.userSlots.RemoveAll(
            (slot) => !string.IsNullOrEmpty(slot.ContractID));

        return contracts;
    }

    private void Init()
    {
        // Rebuilds the list from the comma-joined string saved in JSON. For example, "A,B" gives
        // [A, B], and an empty string gives one empty entry.
        AirportOthersID = AirportOtherID.Split(',').ToList();

        var slotsCopy = ApplicationContext.current.serverPlayFab.playerData.userSlots;
        for (int i = 0; i < slotsCopy.Count; i++)
        {
            UserSlotData slot = slotsCopy[i];
            // Slots carrying this contract's ID are adopted and subscribed to. A flight and an
            // activity are recreated for each slot that has both an other airport and a flight ID.
            if (!string.IsNullOrEmpty(slot.ContractID) && slot.ContractID == ContractID)
            {
                slot.ActivityCompleted += HandleActivityCompleted;
                m_slotActivities.Add(slot);
                if (!string.IsNullOrEmpty(slot.OtherAirportID) && !string.IsNullOrEmpty(slot.FlightID))
                {
                    RW_Flight flight = MissionHelper.CreateFlight(slot);
                    var fa = new RW_FlightActivity(flight, slot, GrindRewardType.FP);
                }
                else
                    Debug.LogError("Error: contract slot is clear!");
            }
        }
    }

    /// <summary>
    /// Builds one route ID per other airport, in the same airplane, hub and airport form as
    /// UserAirRouteData.AirRouteID. The set drops duplicates.
    /// </summary>
    public HashSet<string> GetRouteIDs()
    {
        var ids = new HashSet<string>();
        string idBase = AirplaneID + AirportHubID;
        for (int i = 0; i < AirportOthersID.Count; i++)
        {
            ids.Add(idBase + AirportOthersID[i]);
        }

        return ids;
    }

    /// <summary>
    /// Hashes the same concatenation that the constructor uses for ContractID.
    /// </summary>
    public override int GetHashCode()
    {
        if (HascCode == -1)
            HascCode = (AirplaneID + AirportHubID + AirportOthersString).GetHashCode();
        return HascCode;
    }

    public override bool Equals(object obj)
    {
        UserContractData other = obj as UserContractData;

        if (other != null)
            return GetHashCode() == other.GetHashCode();

        // A contract also equals an RW_Contract whose hash matches, so the two types can be
        // compared directly.
        RW_Contract c = obj as RW_Contract;
        if(c != null)
            return GetHashCode() == c.GetHashCode();


        return false;
    }

    public override string ToString()
    {
        return "[SlotData: ContractID={0}, AirplaneID={1}, HubID={2}, OtherAirportID={3}, Duration={4}, Reward={5} Revenue={6}".Format(
            ContractID, AirplaneID, AirportHubID, AirportOthersString, Duration, Reward, Revenue);
    }
}
