/*
 * Describes one slot that can hold a flight activity: the airplane, flight, contract, carrier,
 * airports, runways and timestamps it refers to, deserialized as a JSON list. Derived properties
 * orient the two stored airports by whether the activity type is a landing, so AirportID is the
 * arrival for landings and the departure otherwise. Clear resets the activity fields to invalid or
 * empty values while keeping AirplaneID, SlotID and the dates, and SetAsCompleted marks the slot
 * and raises ActivityCompleted. Slots compare equal when their SlotID matches.
 */
using System;
using System.Collections.Generic;
using PlayFab.Json;

[Serializable]
public partial class UserSlotData
{
    #region Public properties
    /// <summary>
    /// A slot counts as a contract slot only while ContractID is non-empty; Clear empties it.
    /// </summary>
    public bool isContractSlot { get { return !String.IsNullOrEmpty(ContractID); } }
    
    /// <summary>
    /// The playable window ends at ExpireDate, e.g. ExpireDate 10000 with 600 playable seconds
    /// gives 9400.
    /// </summary>
    public int StartPlayableDate => ExpireDate - FlightActivityUtils.GetActivityTimePlayableSeconds();
    
    public bool isRecharging { get {
            int currNowTimeSeconds = DateTimeExtension.ToTimeStamp(RW_Main.TimeUtc);
            // A RefreshFinishDate of 0 means no refresh is set; otherwise the slot is recharging
            // until the current UTC timestamp reaches it.
            return RefreshFinishDate > currNowTimeSeconds && RefreshFinishDate != 0;
        }
    }
    // This depends on the Activity, since we can RTB a departing flight that are arriving at our initial oirigin.
    public string DepartureAirport => (!RW_FlightActivityEnum.IsLanding(ActivityType) ? AirportID : OtherAirportID);
    /// <summary>
    /// Mirrors DepartureAirport: a landing arrives at AirportID, any other activity at
    /// OtherAirportID.
    /// </summary>
    public string ArrivalAirport => (!RW_FlightActivityEnum.IsLanding(ActivityType) ? OtherAirportID : AirportID);

    /// <summary>
    /// The offsets follow the same landing rule, so each offset stays paired with its airport.
    /// </summary>
    public int DepartureAirportTZOffset => (!RW_FlightActivityEnum.IsLanding(ActivityType) ? AirportTZOffset : OtherAirportTZOffset);
    public int ArrivalAirportTZOffset => (!RW_FlightActivityEnum.IsLanding(ActivityType) ? OtherAirportTZOffset : AirportTZOffset);
    #endregion
        
    #region Fields
    public bool Completed;
        
    public string AirplaneID = string.Empty;
    /// <summary>
    /// INVALID_ID cast to the enum marks an empty slot; Clear restores the same value.
    /// </summary>
    public RW_FlightActivityType ActivityType = (RW_FlightActivityType)INVALID_ID;
    public RW_ChallengeType ChallengeType;
    public string FlightID = string.Empty;
    public string FlightNumber = string.Empty;
    public eFlightType FlightType = (eFlightType)INVALID_ID;
    public string ContractID = string.Empty;
    public string CarrierID = string.Empty;
    public string AirportID = string.Empty;
    public string OtherAirportID = string.Empty;
    public int AirportTZOffset;
    public int OtherAirportTZOffset;
    public int LandingRWIndex;
    public int TakeOffRWIndex;
    public int ExpireDate;
    public int Duration;
    public int RefreshFinishDate;
    public int SlotID;
    public RW_FlightActivity Activity;

    public enum eFlightType
    {
        REAL = 0,
        SHIFTED,
        FAKE
    }

    public const int INVALID_ID = -1;
    #endregion
    
    #region Constructor

    public UserSlotData() { }
        
    #endregion
        
    #region Public and protected methods

    public static List<UserSlotData> getObjectFromTitleData(string JsonData)
    {
        // Unlike the contract loader, null or empty input gives null, not an empty list.
        if (String.IsNullOrEmpty(JsonData))
            return null;
			
        var userslots = PlayFabSimpleJson.DeserializeObject<List<UserSlotData>>(JsonData);
        return userslots;
    }


    public void Clear() {
        ActivityType = (RW_FlightActivityType)INVALID_ID;
        ChallengeType = RW_ChallengeType.INVALID;
        FlightID = String.Empty;
        FlightNumber = String.Empty;
        FlightType = (eFlightType)INVALID_ID;
        ContractID = String.Empty;
        Completed = false;
        CarrierID = String.Empty;
        AirportID = String.Empty;
        OtherAirportID = String.Empty;
        AirportTZOffset = 0;
        OtherAirportTZOffset = 0;
        LandingRWIndex = 0;
        TakeOffRWIndex = 0;
        Activity = null;
    }

    /// <summary>
    /// Because the hash is SlotID, Equals treats two slots with the same SlotID as equal whatever
    /// activity they hold.
    /// </summary>
    public override int GetHashCode() { return SlotID; }
    public override bool Equals(object obj) {
        UserSlotData castObject = obj as UserSlotData;
        return castObject != null && this.GetHashCode() == castObject.GetHashCode();
    }

    public override String ToString() {
        return StringExt.Format("[SlotData: AirportID={0}, AirplaneID={1}, ActivityType={2}, FlightID={3}, ExpireDate={4}, ContractID={5}", AirportID, AirplaneID,
            ActivityType, FlightID, ExpireDate, ContractID);
    }

    public event System.Action<UserSlotData> ActivityCompleted;

    public void SetAsCompleted() {
        // Completed is set before handlers run, so each handler already sees the slot as
        // completed.
        Completed = true;
        ActivityCompleted.InvokeSafe(this);
    }

    #endregion
}
