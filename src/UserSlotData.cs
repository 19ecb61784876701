/*
 * Holds several data types: the player's airline name and three livery colours, per-airplane
 * flight records, slot configuration per hub count, and extra weather fields for slots. In
 * SlotData, Init turns the configured count for each activity type into probability shares.
 * GetTypeDistributionList uses these shares to fill a batch of slots, and GetRandomType uses them
 * to pick a single type. Both pickers replace complete activity types with simple ones until the
 * matching tutorial is passed. Init must run before either picker, which getObjectFromTitleData
 * does for each loaded entry.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using PlayFab.Json;

[Serializable]
public class UserAirlineData
{
    /// <summary>
    /// Default colours are stored as hex strings. The Color properties convert to and from Unity
    /// colours on each access.
    /// </summary>
    private const string WHITE = "FFFFFF";
    private const string GREY = "737B7B";
    private const string GREEN = "3B7D86";
    public string Name = string.Empty;
    public string C1 = WHITE;
    public string C2 = GREY;
    public string C3 = GREEN;

    public UserAirlineData()
    {
    }

    public UserAirlineData(UserAirlineData other)
    {
        Name = other.Name;
        C1 = other.C1;
        C2 = other.C2;
        C3 = other.C3;
    }

    public string DisplayName { get { return Localization.Get("profile_user_airline").Format(Name); } }
    /// <summary>
    /// ID derives from Name, so it changes when getObjectFromTitleData replaces the name.
    /// </summary>
    public string ID { get { return "X" + Name.Truncate(3); } }
    public Color Color1 { get { return C1.ToColor(); } set { C1 = value.ToHex(); } }
    public Color Color2 { get { return C2.ToColor(); } set { C2 = value.ToHex(); } }
    public Color Color3 { get { return C3.ToColor(); } set { C3 = value.ToHex(); } }

    /// <summary>
    /// Only the colours come from JSON. Name is always replaced by the player's display name, or
    /// left empty if there is none. JSON that parses to null still yields an object with default
    /// colours.
    /// </summary>
    public static UserAirlineData getObjectFromTitleData(string JsonData)
    {
        if (string.IsNullOrEmpty(JsonData))
            return null;

        UserAirlineData data = PlayFabSimpleJson.DeserializeObject<UserAirlineData>(JsonData);

        if (data == null)
            data = new UserAirlineData();

        data.Name = string.Empty;
        if (ApplicationContext.current.serverPlayFab.playerData != null && !string.IsNullOrEmpty(ApplicationContext.current.serverPlayFab.playerData.prettyDisplayName))
            data.Name = ApplicationContext.current.serverPlayFab.playerData.prettyDisplayName;

        return data;
    }

    /// <summary>
    /// Ignores Name, unlike Equals, which also requires equal names.
    /// </summary>
    public bool CompareColors(UserAirlineData other)
    {
        return C1 == other.C1 && C2 == other.C2 && C3 == other.C3;
    }

    public override bool Equals(object obj)
    {
        UserAirlineData other = obj as UserAirlineData;

        if (other != null)
            return (Name == other.Name && C1 == other.C1 && C2 == other.C2 && C3 == other.C3);
        else
            return false;
    }

    public override int GetHashCode()
    {
        // The separators keep different splits apart. For example, Name "AB" with C1 "C" hashes
        // "AB|C|..." and Name "A" with C1 "BC" hashes "A|BC|...".
        return (Name + "|" + C1 + "|" + C2 + "|" + C3).GetHashCode();
    }

    public override string ToString()
    {
        return "[UserAirlineData: Name={0}, Color1={1}, Color2={2}, Color3={3}]".Format(Name, C1, C2, C3);
    }
}

[Serializable]
public class UserAirplaneData
{

    public string AirplaneID;
    public int FlightTime;
    public int Landings;
    public int Takeoffs;
    public int Crashes;

    public float LandingRating;
    public float FlightRating;
    public float TakeOffRating;
    public float CrashRating;

    public int MissedBooking;

    public UserAirplaneData()
    {
    }

    public static List<UserAirplaneData> getObjectFromTitleData(string JsonData)
    {
        return PlayFabSimpleJson.DeserializeObject<List<UserAirplaneData>>(JsonData);
    }

    public override string ToString()
    {
        return "[UserAirplaneData: ID={0}, FlightTime={1}, Landings={2}, Takeoffs={3}]".Format(
            AirplaneID, FlightTime, Landings, Takeoffs);
    }
}

[Serializable]
public class SlotData
{
    public int HubCount;

    public float PPRewMult;
    public float VCSRewMult;
    public float VCSFrequency;

    public int MaxActivityTimeNow;
    public int RechTimeMin;
    public int RechTimeMax;

    public int Action_TO;
    public int Action_TOC;
    public int Action_LD;
    public int Action_LDC;
    public int Action_FC;
    public int ActionSimpleTMax;
    public int ActionCompleteTMax;

    /// <summary>
    /// Share of each configured activity type, sorted by the given comparer, used to apportion a
    /// batch of slots.
    /// </summary>
    private List<ComparableTuple<RW_FlightActivityType, float>> TypeDistribution = new List<ComparableTuple<RW_FlightActivityType, float>>();
    /// <summary>
    /// Running totals of the shares in TO, TOC, LD, LDC, FC order, used as a cumulative table for
    /// one random draw.
    /// </summary>
    private List<ComparableTuple<RW_FlightActivityType, float>> TypeIncrementalDistribution = new List<ComparableTuple<RW_FlightActivityType, float>>();

    public SlotData()
    {
    }

    /// <summary>
    /// Each loaded entry is initialised before being returned. A missing "Slots" key gives null.
    /// </summary>
    public static List<SlotData> getObjectFromTitleData(Dictionary<string, string> JsonData)
    {
        string sData = string.Empty;
        List<SlotData> slots = null;
        if (JsonData.TryGetValue("Slots", out sData))
        {
            slots = PlayFab.Json.PlayFabSimpleJson.DeserializeObject<List<SlotData>>(sData);
            for (int i = 0; i < slots.Count; i++)
            {
                slots[i].Init();
            }
        }
        return slots;
    }

    public void Init()
    {
        // The sum is a float so the divisions give fractions. For example, Action_TO 2, Action_LD
        // 2 and Action_FC 1 give a total of 5 and shares of 0.4, 0.4 and 0.2. Types with a count
        // of zero get no entry.
        float tot = Action_TO + Action_TOC + Action_LD + Action_LDC + Action_FC;
        TypeDistribution.Clear();
        if (Action_TO > 0)
            TypeDistribution.Add(new ComparableTuple<RW_FlightActivityType, float>(RW_FlightActivityType.TAKEOFF, Action_TO / tot));
        if (Action_TOC > 0)
            TypeDistribution.Add(new ComparableTuple<RW_FlightActivityType, float>(RW_FlightActivityType.TAKEOFF_COMPLETE, Action_TOC / tot));
        if (Action_LD > 0)
            TypeDistribution.Add(new ComparableTuple<RW_FlightActivityType, float>(RW_FlightActivityType.LANDING, Action_LD / tot));
        if (Action_LDC > 0)
            TypeDistribution.Add(new ComparableTuple<RW_FlightActivityType, float>(RW_FlightActivityType.LANDING_COMPLETE, Action_LDC / tot));
        if (Action_FC > 0)
            TypeDistribution.Add(new ComparableTuple<RW_FlightActivityType, float>(RW_FlightActivityType.FLIGHT_COMPLETE, Action_FC / tot));
        TypeDistribution.Sort(new ComparableTuple<RW_FlightActivityType, float>.Comparer_Value2_PKey(SortOrder.DEFAULT, SortOrder.DESC));

        TypeIncrementalDistribution.Clear();
        // With the 2/2/1 example, the cumulative table becomes TAKEOFF 0.4, LANDING 0.8 and
        // FLIGHT_COMPLETE about 1.0.
        float inc = 0;
        if (Action_TO > 0)
        {
            inc += Action_TO / tot;
            TypeIncrementalDistribution.Add(new ComparableTuple<RW_FlightActivityType, float>(RW_FlightActivityType.TAKEOFF, inc));
        }
        if (Action_TOC > 0)
        {
            inc += Action_TOC / tot;
            TypeIncrementalDistribution.Add(new ComparableTuple<RW_FlightActivityType, float>(RW_FlightActivityType.TAKEOFF_COMPLETE, inc));
        }
        if (Action_LD > 0)
        {
            inc += Action_LD / tot;
            TypeIncrementalDistribution.Add(new ComparableTuple<RW_FlightActivityType, float>(RW_FlightActivityType.LANDING, inc));
        }
        if (Action_LDC > 0)
        {
            inc += Action_LDC / tot;
            TypeIncrementalDistribution.Add(new ComparableTuple<RW_FlightActivityType, float>(RW_FlightActivityType.LANDING_COMPLETE, inc));
        }
        if (Action_FC > 0)
        {
            inc += Action_FC / tot;
            TypeIncrementalDistribution.Add(new ComparableTuple<RW_FlightActivityType, float>(RW_FlightActivityType.FLIGHT_COMPLETE, inc));
        }
        TypeIncrementalDistribution.Sort(new ComparableTuple<RW_FlightActivityType, float>.Comparer_Value2_PKey(SortOrder.DEFAULT, SortOrder.ASC));
    }

    /// <summary>
    /// Simple takeoff and landing use ActionSimpleTMax. Every other type, including
    /// FLIGHT_COMPLETE, uses ActionCompleteTMax.
    /// </summary>
    public int GetActionTMax(RW_FlightActivityType type)
    {
        if (type == RW_FlightActivityType.TAKEOFF || type == RW_FlightActivityType.LANDING)
            return ActionSimpleTMax;
        else
            return ActionCompleteTMax;
    }

    private RW_FlightActivityType ClampType(RW_FlightActivityType type)
    {
        // LANDING_COMPLETE falls back to LANDING until its tutorial is passed. TAKEOFF_COMPLETE
        // and FLIGHT_COMPLETE both fall back to TAKEOFF until the takeoff-complete tutorial is
        // passed.
        if (type == RW_FlightActivityType.LANDING_COMPLETE && !TutorialConfigs.CheckTutorial(TutorialConfigs.Tutorial.LANDING_COMPLETE))
        {
            type = RW_FlightActivityType.LANDING;
        }
        else if (type == RW_FlightActivityType.TAKEOFF_COMPLETE || type == RW_FlightActivityType.FLIGHT_COMPLETE)
        {
            if (!TutorialConfigs.CheckTutorial(TutorialConfigs.Tutorial.TAKEOFF_COMPLETE))
                type = RW_FlightActivityType.TAKEOFF;
        }
        return type;
    }

    /// <summary>
    /// Apportions totCount slots by share. Each type first gets the floor of share times totCount.
    /// A second pass then walks the shares in TypeDistribution order, adding the ceiling of share
    /// times the shortfall, until totCount is reached. For example, shares 0.4, 0.4, 0.2 with
    /// totCount 7 give floors 2, 2, 1, totalling 5. The second pass then adds ceil(0.8) = 1 to each
    /// of the first two entries, reaching 7.
    /// </summary>
    public List<RW_FlightActivityType> GetTypeDistributionList(int totCount)
    {
        var list = new List<RW_FlightActivityType>(totCount);
        var residuals = new List<ComparableTuple<RW_FlightActivityType, float>>();
        int tot = 0;

        // The loop stops once totCount is reached, so later types may get nothing.
        for (int i = 0; i < TypeDistribution.Count && tot < totCount; i++)
        {
            var type = ClampType(TypeDistribution[i].value1);
            float value = TypeDistribution[i].value2 * totCount;
            residuals.Add(new ComparableTuple<RW_FlightActivityType, float>(type, value % 1));
            int extractedCount = Mathf.FloorToInt(value);
            // Clamped so the list never grows beyond totCount.
            extractedCount = Mathf.Min(extractedCount, totCount - tot);
            var subList = new RW_FlightActivityType[extractedCount].ToList();
            subList.InitWithAllDefault(type);
            list.AddRange(subList);
            tot += extractedCount;
        }

        if (tot < totCount)
        {
            int leftOvers = totCount - tot;
            residuals.Sort(new ComparableTuple<RW_FlightActivityType, float>.Comparer_Value2_PKey(SortOrder.DEFAULT, SortOrder.DESC));
            for (int i = 0; i < residuals.Count && tot < totCount; i++)
            {
                var type = ClampType(TypeDistribution[i].value1);
                int extractedCount = Mathf.CeilToInt(TypeDistribution[i].value2 * leftOvers);
                // The same clamp stops the ceilings from overshooting the shortfall.
                extractedCount = Mathf.Min(extractedCount, totCount - tot);
                var subList = new RW_FlightActivityType[extractedCount].ToList();
                subList.InitWithAllDefault(type);
                list.AddRange(subList);
                tot += extractedCount;
            }
        }
        list.Shuffle();
        return list;
    }

    /// <summary>
    /// Draws one type from the cumulative table. With totals 0.4, 0.8, 1.0, a roll of 0.55 picks
    /// LANDING. If the table is empty, or the roll exceeds the last total through rounding, TAKEOFF
    /// is returned.
    /// </summary>
    public RW_FlightActivityType GetRandomType()
    {
        var type = RW_FlightActivityType.TAKEOFF;
        var rng = UnityEngine.Random.value;

        foreach (var distr in TypeIncrementalDistribution)
        {
            if (rng <= distr.value2)
            {
                type = distr.value1;
                break;
            }
        }

        // Applies the same tutorial fallback as ClampType.
        if (type == RW_FlightActivityType.LANDING_COMPLETE && !TutorialConfigs.CheckTutorial(TutorialConfigs.Tutorial.LANDING_COMPLETE))
        {
            type = RW_FlightActivityType.LANDING;
        }
        else if (type == RW_FlightActivityType.TAKEOFF_COMPLETE || type == RW_FlightActivityType.FLIGHT_COMPLETE)
        {
            if (!TutorialConfigs.CheckTutorial(TutorialConfigs.Tutorial.TAKEOFF_COMPLETE))
                type = RW_FlightActivityType.TAKEOFF;
        }
        return type;
    }

    public override string ToString()
    {
        // HubCount is printed under the label Level.
        return "[SlotData: Level={0}, MaxActivityTimeNow={1}]".Format(
            HubCount, MaxActivityTimeNow);
    }
}


public partial class UserSlotData
{

    /// <summary>
    /// Weather codes and METAR text for both ends of the slot.
    /// </summary>
    public string DepartureWeatherCode = string.Empty;
    public string ArrivalWeatherCode = string.Empty;

    public string DepartureMetar = string.Empty;
    public string ArrivalMetar = string.Empty;

    /// <summary>
    /// These timestamps start at int.MinValue, below any real timestamp.
    /// </summary>
    public int SimulaLocalWeatherTS = int.MinValue;
    public int SimulaArrivalWeatherTS = int.MinValue;

    public bool isExpired = false;

    public string TestRWContractID { get; set; }
}
