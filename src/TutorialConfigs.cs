/*
 * Static lookup tables for tutorial missions. One maps mission or license tutorial ids to
 * TutorialConfig entries, and the other maps each Tutorial to the ids tied to it. Config lookups
 * fall back to a default entry when an id is absent. The tutorial checks test an exam license, or
 * the player's completed licenses, against those id lists, and IsJunior reads the player's airport
 * count.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialConfigs
{
    /// <summary>
    /// All ten values have a list in m_tutorials, so indexer lookups by a declared value find an
    /// entry.
    /// </summary>
    public enum Tutorial
    {
        GEAR,
        TAKEOFF_COMPLETE,
        AIRBRAKE,
        TAEKOFF_ADVANCED,
        LANDING_ADVANCED,
        RIGHT_PANELS,
        LEFT_PANELS,
        LANDING_COMPLETE,
        WIND_INDICATOR,
        CHANGE_RUNWAY
    }

    #region PrivateData

    /// <summary>
    /// Returned whenever an id has no entry; it matches entry 6's airports, activity type and
    /// level, but with hour 13.1 and offset -1.5.
    /// </summary>
    private static readonly TutorialConfig defaultConfig = new TutorialConfig(RW_FlightActivityType.LANDING, 13.1f, -1.5f, "SBSP", "YBBN", typeof(Level_M006)); //M006

    //actvityType, airportTimeHour, minutesOffset, departureIcao, arrivalIcao, missionType, optionals: landingsPer10Mins, takeoffPer10Mins
    private static readonly Dictionary<int, TutorialConfig> m_tutorialConfigs =
        new Dictionary<int, TutorialConfig>() {
            { 0, new TutorialConfig(RW_FlightActivityType.LANDING, 12f, -1.2f, "SBLO", "SBSP", typeof(Level_M000)) }, //M000
            { 1, new TutorialConfig(RW_FlightActivityType.TAKEOFF, 13f, 0f, "YBBN", "YPPH", typeof(Level_M001), 10, 5) }, //M001
            { 2, new TutorialConfig(RW_FlightActivityType.LANDING, 12.5f, -1.5f, "YSCB", "YBBN", typeof(Level_M002), 0, 10) }, //M002
            { 3, new TutorialConfig(RW_FlightActivityType.TAKEOFF_COMPLETE, 13.1f, 0f, "SBSP", "EGNT", typeof(Level_M003)) }, //M003
            { 4, new TutorialConfig(RW_FlightActivityType.LANDING, 13.0f, -2.4f, "VOCL", "VABB", typeof(Level_M004)) }, //M004
            { 5, new TutorialConfig(RW_FlightActivityType.TAKEOFF, 11.2f, -0f, "LTBA", "LTAZ", typeof(Level_M005)) }, //M005
            { 6, new TutorialConfig(RW_FlightActivityType.LANDING, 0.5f, -1.3f, "LIRF", "YBBN", typeof(Level_M006)) }, //M006
            { 7, new TutorialConfig(RW_FlightActivityType.LANDING, 14.5f, -3f, "LEMD", "VABB", typeof(Level_M007)) }, //M007
            { 8, new TutorialConfig(RW_FlightActivityType.LANDING, 10.2f, -2.35f, "EGCN", "EGLL", typeof(Level_M008)) }, //M008
            { 9, new TutorialConfig(RW_FlightActivityType.TAKEOFF, 11.1f, 0f, "EGLL", "FACT", typeof(Level_M009)) }, //M009
            { 10, new TutorialConfig(RW_FlightActivityType.LANDING, 12.9f, -2.3f, "EGNT", "EGLL", typeof(Level_M010)) }, //M010
            { 11, new TutorialConfig(RW_FlightActivityType.LANDING, 11.4f, -2f, "EGCN", "EGLL", typeof(Level_M011)) }, //M011
            { 12, new TutorialConfig(RW_FlightActivityType.LANDING, 16.0f, -2.5f, "FACT", "LTBA", typeof(Level_M012)) }, //M012
            { 13, new TutorialConfig(RW_FlightActivityType.LANDING, 13.6f, -2.4f, "LIRF", "OMDB", typeof(Level_M013)) }, //M013
            { 14, new TutorialConfig(RW_FlightActivityType.LANDING, 5.3f, -1.65f, "KJFK", "KLAX", typeof(Level_M014)) }, //M014
            { 15, new TutorialConfig(RW_FlightActivityType.LANDING, 15.8f, -50, "EGLL", "LIRF", typeof(Level_M015)) }, //M015

            { 16, new TutorialConfig(RW_FlightActivityType.LANDING, 16.7f, -2f, "VDSR", "VABB", typeof(Level_M016)) }, //M016
            { 17, new TutorialConfig(RW_FlightActivityType.LANDING, 15.5f, -2f, "VTBS", "VABB", typeof(Level_M017)) }, //M017
            { 18, new TutorialConfig(RW_FlightActivityType.LANDING, 15f, -2f, "KLAX", "KATL", typeof(Level_M018)) }, //M018
            { 19, new TutorialConfig(RW_FlightActivityType.LANDING, 12.6f, -2.2f, "EGLL", "LFPG", typeof(Level_M019)) }, //M019
            { 20, new TutorialConfig(RW_FlightActivityType.LANDING, 6.7f, -2f, "KLAX", "KATL", typeof(Level_M020)) }, //M020
            { 21, new TutorialConfig(RW_FlightActivityType.LANDING, 12.5f, -1.8f, "LIRF", "EGLL", typeof(Level_M021)) }, //M021
            { 22, new TutorialConfig(RW_FlightActivityType.LANDING, 10.9f, -2f, "LIRF", "OEJN", typeof(Level_M022)) }, //M022
            { 23, new TutorialConfig(RW_FlightActivityType.LANDING, 14.6f, -2.1f, "SBSP", "WSSS", typeof(Level_M023)) }, //M023
            { 24, new TutorialConfig(RW_FlightActivityType.LANDING, 0.3f, -2.5f, "YSSY", "VABB", typeof(Level_M024)) }, //M024
            
            { 25, new TutorialConfig(RW_FlightActivityType.LANDING, 11f, -1.05f, "RJTT", "LTBA", typeof(Level_M025)) }, //M025
            { 26, new TutorialConfig(RW_FlightActivityType.LANDING, 10.9f, -1.5f, "WSSS", "LFPG", typeof(Level_M026)) }, //M026
            { 27, new TutorialConfig(RW_FlightActivityType.LANDING, 16.5f, -2f, "OMDB", "SBSP", typeof(Level_M027)) }, //M027
            { 28, new TutorialConfig(RW_FlightActivityType.LANDING, 9f, -2.25f, "YSCB", "YBBN", typeof(Level_M028)) }, //M028
            { 29, new TutorialConfig(RW_FlightActivityType.LANDING, 19.5f, -2.2f, "LSZH", "LTBA", typeof(Level_M029)) }, //M029
            { 30, new TutorialConfig(RW_FlightActivityType.TAKEOFF, 7.5f, 0f, "OEJN", "OMDB", typeof(Level_M030)) }, //M030
            { 31, new TutorialConfig(RW_FlightActivityType.LANDING, 14.7f, -1.8f, "SBGL", "SKBO", typeof(Level_M031)) }, //M031
            { 32, new TutorialConfig(RW_FlightActivityType.TAKEOFF, 7.0f, 0f, "EHAM", "LFPG", typeof(Level_M032)) }, //M032
            { 33, new TutorialConfig(RW_FlightActivityType.LANDING, 18.0f, -2f, "VTBS", "YBBN", typeof(Level_M033)) }, //M033
            { 34, new TutorialConfig(RW_FlightActivityType.LANDING, 12.5f, -2.2f, "EDDF", "EGLL", typeof(Level_M034)) }, //M034
            
            { 35, new TutorialConfig(RW_FlightActivityType.LANDING, 16.5f, -2f, "EHAM", "LTBA", typeof(Level_M035)) }, //M035
            { 36, new TutorialConfig(RW_FlightActivityType.TAKEOFF, 10f, 0f, "VIDP", "VABB", typeof(Level_M036)) }, //M036
            { 37, new TutorialConfig(RW_FlightActivityType.LANDING, 17.1f, -2.5f, "VHHH", "WSSS", typeof(Level_M037)) }, //M037
            { 38, new TutorialConfig(RW_FlightActivityType.LANDING, 17.1f, -1.5f, "LIRF", "LTBA", typeof(Level_M038)) }, //M038
            { 39, new TutorialConfig(RW_FlightActivityType.LANDING, 12.1f, -1.9f, "LFPG", "UUDD", typeof(Level_M039)) }, //M039
            { 41, new TutorialConfig(RW_FlightActivityType.FLIGHT_COMPLETE, 12.1f, 0.0f, "LIPX", "LTBA", typeof(Level_M041)) }, //M041
            { 42, new TutorialConfig(RW_FlightActivityType.LANDING, 14.1f, -31.8f, "YMML", "VABB", typeof(Level_M042)) }, //M042
            { 43, new TutorialConfig(RW_FlightActivityType.LANDING, 15.1f, -65f, "YMML", "RJTT", typeof(Level_M043)) }, //M043

            { 44, new TutorialConfig(RW_FlightActivityType.LANDING, 16.5f, -1.4f, "SBGL", "SBBR", typeof(Level_M044)) }, //M044
            { 45, new TutorialConfig(RW_FlightActivityType.LANDING_COMPLETE, 13.8f, -0.6f, "SBGL", "SBSP", typeof(Level_M045)) }, //M045
        };


    /// <summary>
    /// An id may sit under several tutorials; for example, 3 is listed under TAKEOFF_COMPLETE,
    /// AIRBRAKE and RIGHT_PANELS.
    /// </summary>
    private static readonly Dictionary<Tutorial, List<int>> m_tutorials =
        new Dictionary<Tutorial, List<int>>() {
            { Tutorial.GEAR, new List<int>() { 4, 5 } },
            { Tutorial.TAKEOFF_COMPLETE, new List<int>() { 3 } },
            { Tutorial.AIRBRAKE, new List<int>() { 3 } },
            { Tutorial.TAEKOFF_ADVANCED, new List<int>() { 5 } },
            { Tutorial.LANDING_ADVANCED, new List<int>() { 4 } },
            { Tutorial.RIGHT_PANELS, new List<int>() { 3 } },
            { Tutorial.LEFT_PANELS, new List<int>() { 8, 41 } },
            { Tutorial.LANDING_COMPLETE, new List<int>() { 45 } },
            { Tutorial.WIND_INDICATOR, new List<int>() { 28, 29 } },
            { Tutorial.CHANGE_RUNWAY, new List<int>() { 25 } }
        };

    #endregion

    /// <summary>
    /// Looks up the skill's TutorialID and silently returns defaultConfig on a miss.
    /// </summary>
    public static TutorialConfig GetTutorialConfig(SkillData skill)
    {
        TutorialConfig config;
        
        // A missing key and a stored null both fall back to defaultConfig.
        bool hasFoundConfig = m_tutorialConfigs.TryGetValue(skill.TutorialID, out config);
        if (!hasFoundConfig || config == null)
        {
            config = defaultConfig;
        }

        return config;
    }

    /// <summary>
    /// Same lookup by id, but it logs an error before falling back; for example, id 40 logs and
    /// returns defaultConfig.
    /// </summary>
    public static TutorialConfig GetTutorialConfig(int missionID)
    {
        TutorialConfig config;

        bool hasFoundConfig = m_tutorialConfigs.TryGetValue(missionID, out config);
        if (!hasFoundConfig || config == null)
        {
            Debug.LogError("TutorialConfig: license " + missionID + " configuration not exist!");
            config = defaultConfig;
        }

        return config;
    }

    /// <summary>
    /// True only when the activity has an exam license whose tutorial id is listed for the
    /// tutorial; for example, id 3 with AIRBRAKE gives true. A null activity or license gives
    /// false.
    /// </summary>
    public static bool CheckActivityTutorial(RW_FlightActivity activity, Tutorial tutorial)
    {
        bool ret = false;
        
        if (activity != null && activity.ExamLicense != null)
        {
            int id = activity.ExamLicense.GetLicenseTutorialID();
            // A declared Tutorial value always has a list here; a value outside the table would
            // throw.
            List<int> tutorialLicenses = m_tutorials[tutorial];
            
            ret = tutorialLicenses.Contains(id);
        }
        return ret;
    }

    /// <summary>
    /// Scans the player's licenses and stops at the first one that is both listed for the tutorial
    /// and completed. For example, a completed license with id 28 makes WIND_INDICATOR true. The
    /// result is false when the server layer is not initialized or when no license matches.
    /// </summary>
    public static bool CheckTutorial(Tutorial tutorial)
    {
        bool ret = false;
        if (ApplicationContext.current.isServerPlayfabInitialized)
        {
            // The loop runs over a new list filled from patentsData.
            var playerLicenses = new List<UserLicenseData>(ApplicationContext.current.serverPlayFab.playerData.patentsData);
            for (int i = 0; i < playerLicenses.Count && !ret; ++i)
            {
                int licenseId = playerLicenses[i].License.GetLicenseTutorialID();
                if (m_tutorials[tutorial].Contains(licenseId) && playerLicenses[i].IsLicenseCompleted())
                {
                    ret = true;
                }
            }
        }

        return ret;
    }

    /// <summary>
    /// True when the player has fewer than 3 airports, so 2 gives true and 3 gives false; it is
    /// false when the server layer is not initialized.
    /// </summary>
    public static bool IsJunior()
    {
        if (ApplicationContext.current.isServerPlayfabInitialized)
        {
            return ApplicationContext.current.serverPlayFab.playerData.userAirports.Count < 3;
        }
        return false;
    }
}
