/*
 * Describes a skill, loaded from the JSON list under the "Skills" title-data key, and decides
 * which flight activities it applies to. The string fields Class and ActivityType are parsed into
 * enums on first read and cached, with -1 marking "not parsed yet". Hashing and equality both use
 * the lower-cased skill ID.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using PlayFab.Json;

[Serializable]
public class SkillData
{
    public enum SkillClass{
        None,
        Control,
        Failure,
        Communications,
        Weather
    }
    private enum SkillActivityType{
        TO, LD, ALL
    }

    /// <summary>
    /// -1 is outside both private-use enums, which start at zero, so it can serve as the not-parsed
    /// marker and as TutorialID's default.
    /// </summary>
    private const int NotInitialized = -1;

    public int          Level;
    public string       Class = SkillClass.Control.ToString();

    private string      _SkillID = string.Empty;

    public string       SkillID{
        get {
            // Reads are lower-cased so "Abc" and "abc" hash and compare equal. The stored value
            // keeps its original case.
            return _SkillID.ToLower();
        }
        set {
            _SkillID = value;
        }
    }

    public string       ActivityType = string.Empty;
    public int          TutorialID = NotInitialized;

    private SkillClass          classEnum = (SkillClass)NotInitialized;
    private SkillActivityType   actvityTypeEnum = (SkillActivityType)NotInitialized;

    public SkillClass ClassEnum
    {
        get {
            // Parsed once and cached, so changing Class after the first read does not change
            // ClassEnum. Enum.Parse throws if Class names no member.
            if (classEnum == (SkillClass)NotInitialized )
                classEnum = (SkillClass)Enum.Parse(typeof(SkillClass), Class);

            return classEnum;
        }
    }

    private SkillActivityType ActvityTypeEnum
    {
        get {
            // ActivityType defaults to empty, which Enum.Parse rejects, so each skill needs TO, LD
            // or ALL here before CheckType runs.
            if (actvityTypeEnum == (SkillActivityType)NotInitialized)
                actvityTypeEnum = (SkillActivityType)Enum.Parse(typeof(SkillActivityType), ActivityType);

            return actvityTypeEnum;
        }
    }

    /// <summary>
    /// TO matches both takeoff kinds. LD matches both landing kinds plus a full flight. ALL matches
    /// every activity.
    /// </summary>
    public bool CheckType(RW_FlightActivityType type)
    {
        bool state = false;
        switch (ActvityTypeEnum)
        {
            case SkillActivityType.ALL:
                state = true;
                break;
            case SkillActivityType.TO:
                state = type == RW_FlightActivityType.TAKEOFF || type == RW_FlightActivityType.TAKEOFF_COMPLETE;
                break;
            case SkillActivityType.LD:
                state = type == RW_FlightActivityType.LANDING || type == RW_FlightActivityType.LANDING_COMPLETE || type == RW_FlightActivityType.FLIGHT_COMPLETE;
                break;
        }
        return state;
    }

    public static List<SkillData> getObjectFromTitleData(Dictionary<string, string> JsonData)
    {
        string sData = string.Empty;
        if (JsonData.TryGetValue("Skills", out sData))
        {
            return PlayFab.Json.PlayFabSimpleJson.DeserializeObject<List<SkillData>>(sData);
        }
        return null;
    }

    public override string ToString()
    {
        return "[SkillData: ID={0}, Class={1}, Level={2}]".Format(
            SkillID, Class, Level);
    }

    public override int GetHashCode()
    {
        return SkillID.GetHashCode();
    }

    public override bool Equals(object obj)
    {
        SkillData other = obj as SkillData;

        // Equality rests on the hash of the lower-cased ID, so skills with the same ID but a
        // different Level or Class are equal.
        if (other != null)
            return GetHashCode() == other.GetHashCode();
        else
            return false;
    }
}
