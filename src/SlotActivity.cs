using System;
using System.Collections.Generic;
using PlayFab.Json;

/// <summary>
/// What the server keeps of one slot's activity: sent as JSON in the SlotActivities parameter of
/// the slot CloudScript calls.
/// </summary>
[Serializable]
public class SlotActivity
{
    public int SlotID;
    public string AirplaneID;
    public int ActivityType;
    public int ChallengeType;
    public string FlightID;
    public string FlightNumber;
    public int FlightType;
    public string ContractID;
    public string CarrierID;
    public string AirportID;
    public string OtherAirportID;
    public int AirportTZOffset;
    public int OtherAirportTZOffset;
    public int LandingRWIndex;
    public int TakeOffRWIndex;
    public int ExpireDate;
    public int Duration;
    public int RefreshFinishDate;
    public bool Completed;

    public SlotActivity()
    {
    }

    public SlotActivity(UserSlotData slot)
    {
        SlotID = slot.SlotID;
        AirplaneID = slot.AirplaneID;
        ActivityType = (int)slot.ActivityType;
        ChallengeType = (int)slot.ChallengeType;
        FlightID = slot.FlightID;
        FlightNumber = slot.FlightNumber;
        FlightType = (int)slot.FlightType;
        ContractID = slot.ContractID;
        CarrierID = slot.CarrierID;
        AirportID = slot.AirportID;
        OtherAirportID = slot.OtherAirportID;
        AirportTZOffset = slot.AirportTZOffset;
        OtherAirportTZOffset = slot.OtherAirportTZOffset;
        LandingRWIndex = slot.LandingRWIndex;
        TakeOffRWIndex = slot.TakeOffRWIndex;
        ExpireDate = slot.ExpireDate;
        Duration = slot.Duration;
        RefreshFinishDate = slot.RefreshFinishDate;
        Completed = slot.Completed;
    }

    public static string Serialize(List<SlotActivity> slotActivities)
    {
        return PlayFabSimpleJson.SerializeObject(slotActivities);
    }
}
