/*
 * Holds analytics event names and action labels, grouped in one nested class per screen or flow,
 * plus static helpers that turn game state into label strings for GameAnalytics. The helpers read
 * player data from the PlayFab server context only after checking isServerPlayfabInitialized, and
 * otherwise return fixed fallbacks such as "1", NONE or Other. Two methods push player level and
 * hub count into custom dimensions 01 and 02, clearing them to null above 20. The other helpers
 * build labels from a flight activity, its contract, the current tournament or the visible UI
 * contents.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using GameAnalyticsSDK;
public class GAEvents
{
    /// <summary>
    /// Fallback label returned by the helpers when no value applies, and the non-grind result of
    /// GetGrindType.
    /// </summary>
    private const string NONE = "NONE";
    /// <summary>
    /// Grind labels picked by GetGrindType: FP for grind activities not rewarded in soft currency,
    /// Soft for those that are.
    /// </summary>
    private const string FP = "FP";
    private const string SOFT = "Soft";

    private static Dictionary<string, int> baz;

    /// <summary>
    /// Each nested class pairs an EVENT_NAME with the action labels logged under it; this one
    /// covers the update popup.
    /// </summary>
    public class PopupUpdate
    {
        public const string EVENT_NAME = "POPUPDATE";

        public const string VIEW = "View";
        public const string OK = "Ok";
        public const string LATER = "Later";
    }

    /// <summary>
    /// Rate popup actions; OK maps to the label Confirm, and NO_LATER is a separate choice from
    /// LATER.
    /// </summary>
    public class PopupRate
    {
        public const string EVENT_NAME = "POPUPRATE";

        public const string VIEW = "View";
        public const string OK = "Confirm";
        public const string NO = "No";
        public const string LATER = "Later";
        public const string NO_LATER = "NoLater";
    }

    /// <summary>
    /// Main menu actions, including login outcomes and the labels for notification ids resolved by
    /// GetGADescFromID.
    /// </summary>
    public class MainMenu
    {
        public const string EVENT_NAME = "MAINMENU";

        public const string VIEW = "View";
        public const string MAP = "Map";
        public const string HANGAR = "Hangar";
        public const string EVENTS = "Events";
        public const string OPTIONS = "Options";
        public const string LEADERBOARD = "Leaderboard";
        public const string ACHIEVEMENTS = "Achievements";
        public const string PROFILE = "Profile";
        public const string WEATHER_ALERT_TO_MAP = "WeatherAlertToMap";
        public const string WEATHER_ALERT_CHANGE = "WeatherAlertChange";

        public const string LOGIN = "Login";
        public const string NEW = "New";
        public const string EXISTING = "Existing";

        
        /// <summary>
        /// Private labels used only by GetGADescFromID.
        /// </summary>
        private const string SlotEndRecharge = "EndRecharge";
        private const string DailyRewardFull = "DailyRewardFull";
        private const string ReminderDay = "ReminderDay";
        private const string LicenseCompleted = "LicenseCompleted";
        private const string Remote = "Remote";
        /// <summary>
        /// Resolves a notification id to a label: three fixed ids map directly, reminder ids map to
        /// ReminderDay plus their day count, and anything else is treated as Remote.
        /// </summary>
        public static string GetGADescFromID(int notificationID)
        {
            switch (notificationID)
            {
                case 123123:
                    return SlotEndRecharge;
                case 987:
                    return DailyRewardFull;
                case 112211:
                    return LicenseCompleted;
                default:
                    // Scans the reminder slots in order and returns on the first id match; with no
                    // reminder days configured it falls straight through to Remote.
                    for (int i = 0; i < StaticConf.Notifications.reminderDays.Length; i++)
                    {
                        if (notificationID == StaticConf.Notifications.GetReminderNotificationID(i))
                        {
                            // The label uses the day count, not the slot index; for example, a
                            // match at slot 1 whose reminderDays value is 3 yields ReminderDay3.
                            int days = StaticConf.Notifications.reminderDays[i];
                            return string.Concat(ReminderDay, days.ToString());
                        }
                    }

                    return Remote;
            }
        
        }
        
    }

    /// <summary>
    /// World map actions, including hub, contract, route and plane picks.
    /// </summary>
    public class Map
    {
        public const string EVENT_NAME = "MAP";

        public const string EXIT = "Exit";
        public const string PLANE = "Plane";
        public const string OTHER_FLIGHTS = "OtherFlights";
        public const string OPEN_PLANE_MENU = "OpenPlaneMenu";
        public const string HANGAR = "Hangar";
        public const string SMALL = "Small";
        public const string CONTRACT_LOCKED = "Contract_Locked";
        public const string LARGE = "Large";
        public const string PLANE_CHOOSE = "PlaneChoose";
        public const string OTHER_FLIGHTS_CHOOSE = "OtherFlightsChoose";
        public const string HANGAR_LICENSE = "HangarLicense";
        public const string HANGAR_TIMER = "HangarTimer";
        public const string HANGAR_EXAM = "HangarExam";
        public const string HANGAR_NEW_PLANE = "HangarNewPlane";
        public const string ROUTE_COLLECT = "RouteCollect";
        /// <summary>
        /// Collect fill buckets returned by GetEventFromCollectable.
        /// </summary>
        public const string FULL25 = "25Full";
        public const string FULL50 = "50Full";
        public const string FULL75 = "75Full";
        public const string FULL100 = "100Full";
        public const string HUB_CHOOSE = "HubChoose";
        public const string HUB_CHOOSE_CLOSED = "HubChooseClosed";
        public const string HUB_3D_VIEW = "Hub3DView";
        public const string MICRO_PLANE_CHOOSE = "MicroPlaneChoose";

        /// <summary>
        /// Maps a license status to the hangar action label; AVAILABLE and every status not listed
        /// both give HangarLicense.
        /// </summary>
        public static string GetEventFromStatus(LicenseData.LicenseStatus status)
        {
            switch (status)
            {
                case LicenseData.LicenseStatus.AVAILABLE:
                    return HANGAR_LICENSE;
                case LicenseData.LicenseStatus.EXAM:
                    return HANGAR_EXAM;
                case LicenseData.LicenseStatus.IN_PROGRESS:
                    return HANGAR_TIMER;
                default:
                    return HANGAR_LICENSE;
            }
        }

        /// <summary>
        /// Buckets a fill ratio using inclusive upper bounds: 0.25 gives 25Full, 0.3 gives 50Full,
        /// 0.75 gives 75Full and 0.76 gives 100Full. Values below zero fall in the first bucket,
        /// while values above one and NaN, for which every comparison is false, fall in the last.
        /// </summary>
        public static string GetEventFromCollectable(float collectableNormalized)
        {
            if (collectableNormalized <= 0.25f)
                return FULL25;
            if (collectableNormalized <= 0.5f)
                return FULL50;
            if (collectableNormalized <= 0.75f)
                return FULL75;
            return FULL100;

        }
    }

    /// <summary>
    /// Activity flow actions for three families sharing the same steps: contract flights, other
    /// flights, and the T-prefixed variants of other flights.
    /// </summary>
    public class MapActivities
    {
        public const string EVENT_NAME = "MAPACTIVITIES";

        public const string CONTRACT_CHOOSE = "ContractChoose";
        public const string CONTRACT_CONFIRM = "ContractConfirm";
        public const string CONTRACT_SKIP = "ContractSkip";
        public const string CONTRACT_WIN = "ContractWin";
        public const string CONTRACT_FAIL = "ContractFail";
        public const string CONTRACT_EXIT = "ContractExit";
        public const string CONTRACT_WIN_ADS = "ContractWinAds";
        public const string CONTRACT_WIN_ADS_COMPLETED = "ContractWinAdsComplete";

        public const string CONTRACT_FLIGHT_CHOOSE = "ContractFlightChoose";
        public const string CONTRACT_FLIGHT_CONFIRM = "ContractFlightConfirm";
        public const string CONTRACT_FLIGHT_EASYENTER = "ContractFlightEasyEnter";
        public const string CONTRACT_FLIGHT_SIMENTER = "ContractFlightSimEnter";
        public const string CONTRACT_FLIGHT_WIN = "ContractFlightWin";
        public const string CONTRACT_FLIGHT_FAIL = "ContractFlightFail";
        public const string CONTRACT_FLIGHT_EXIT = "ContractFlightExit";

        public const string OTHER_FLIGHT_CHOOSE = "OtherFlightChoose";
        public const string OTHER_FLIGHT_CONFIRM = "OtherFlightConfirm";
        public const string OTHER_FLIGHT_EASYENTER = "OtherFlightEasyEnter";
        public const string OTHER_FLIGHT_SIMENTER = "OtherFlightSimEnter";
        public const string OTHER_FLIGHT_WIN = "OtherFlightWin";
        public const string OTHER_FLIGHT_FAIL = "OtherFlightFail";
        public const string OTHER_FLIGHT_WIN_ADS = "OtherFlightWinAds";
        public const string OTHER_FLIGHT_WIN_ADS_COMPLETE = "OtherFlightWinAdsComplete";
        public const string OTHER_FLIGHT_SKIP_T = "OtherFlightSkipT";
        public const string OTHER_FLIGHT_SKIP_T_ADS = "OtherFlightSkipTAds";
        public const string OTHER_FLIGHT_SKIP_T_ADS_COMP = "OtherFlightSkipTAdsComp";

        public const string TYPE_OTHER_FLIGHT_CHOOSE = "TOtherFlightChoose";
        public const string TYPE_OTHER_FLIGHT_CONFIRM = "TOtherFlightConfirm";
        public const string TYPE_OTHER_FLIGHT_EASYENTER = "TOtherFlightEasyEnter";
        public const string TYPE_OTHER_FLIGHT_SIMENTER = "TOtherFlightSimEnter";
        public const string TYPE_OTHER_FLIGHT_WIN = "TOtherFlightWin";
        public const string TYPE_OTHER_FLIGHT_FAIL = "TOtherFlightFail";
        public const string TYPE_OTHER_FLIGHT_WIN_ADS = "TOtherFlightWinAds";
        public const string TYPE_OTHER_FLIGHT_WIN_ADS_COMPLETE = "TOtherFlightWinAdsComplete";
        public const string TYPE_OTHER_FLIGHT_SKIP_T = "TOtherFlightSkipT";
        public const string TYPE_OTHER_FLIGHT_SKIP_T_ADS = "TOtherFlightSkipTAds";
        public const string TYPE_OTHER_FLIGHT_SKIP_T_ADS_COMP = "TOtherFlightSkipTAdsComp";

        /// <summary>
        /// Labels for the activity detail step, kept apart from the per-family win and fail labels.
        /// </summary>
        public const string ACTIVITY_DETAIL_START = "ActivityDetailStart";
        public const string ACTIVITY_DETAIL_WIN = "ActivityDetailWin";
        public const string ACTIVITY_DETAIL_FAIL = "ActivityDetailFail";
    }

    /// <summary>
    /// Hangar list actions; plane detail actions live in HangarDetail.
    /// </summary>
    public class Hangar
    {
        public const string EVENT_NAME = "HANGAR";

        public const string VIEW = "View";
        public const string EXIT = "Exit";
        public const string PLANE_CHOOSE = "PlaneChoose";
    }

    public class HangarDetail
    {
        public const string EVENT_NAME = "HANGARDETAIL";

        public const string PLANE_VIEW_FULL = "PlaneViewFull";
        public const string PLANE_VIEW_FULL_EXIT = "PlaneViewFullExit";
        public const string PLANE_SPEED_INFO = "PlaneSpeedInfo";
        public const string PLANE_SPEED_INFO_EXIT = "PlaneSpeedInfoExit";
        public const string PLANE_SWITCH = "PlaneSwitch";

        /// <summary>
        /// License flow labels from purchase through skip, exam and practice.
        /// </summary>
        public const string LICENSE_BUY = "LicenseBuy";
        public const string SOFT = "Soft";
        public const string HARD = "Hard";
        public const string ADS = "Ads";
        public const string LICENSE_SKIP_TIME = "LicenseSkipTime";
        public const string LICENSE_SKIP_EXAM = "LicenseSkipExam";
        public const string LICENSE_EXAM_CHOOSE = "LicenseExamChoose";
        public const string LICENSE_EXAM = "LicenseExam";
        public const string LICENSE_EXAM_WIN = "LicenseExamWin";
        public const string LICENSE_EXAM_FAIL = "LicenseExamFail";
        public const string LICENSE_PRACTICE_CHOOSE = "LicensePracticeChoose";
        public const string LICENSE_PRACTICE = "LicensePractice";
        public const string LICENSE_STEP = "LicenseStep";
    }

    /// <summary>
    /// Shop actions, each paired with a From variant, as in MoneyConversion.
    /// </summary>
    public class MoneyShop
    {
        public const string EVENT_NAME = "MONEYSHOP";

        public const string VIEW = "View";
        public const string VIEW_FROM = "ViewFrom";
        public const string CHOOSE = "Choose";
        public const string CHOOSE_FROM = "ChooseFrom";
        public const string BUY = "Buy";
        public const string BUY_FROM = "BuyFrom";
        public const string STORE_ERROR = "StoreError";
    }

    public class MoneyConversion
    {
        public const string EVENT_NAME = "MONEYCONVERSION";

        public const string VIEW = "View";
        public const string VIEW_FROM = "ViewFrom";
        public const string CONFIRM = "Confirm";
        public const string CONFIRM_FROM = "ConfirmFrom";
        public const string CANCEL = "Cancel";
        public const string CANCEL_FROM = "CancelFrom";
    }

    /// <summary>
    /// Achievement screen actions.
    /// </summary>
    public class Achievements
    {
        public const string EVENT_NAME = "ACHIEVEMENT";

        public const string VIEW = "View";
        public const string VIEW_FROM = "ViewFrom";
        public const string EXIT = "Exit";
        public const string GAIN = "Gain";
        public const string REDEEM = "Redeem";
    }

    /// <summary>
    /// Options menu labels for audio, system and account settings.
    /// </summary>
    public class Options
    {
        public const string EVENT_NAME = "OPTION";

        public const string AUDIO = "Audio";
        public const string GENERIC = "Generic";
        public const string MUSIC = "Music";
        public const string RADIO = "Radio";
        public const string SYSTEM = "System";
        public const string ACCOUNT = "Account";
        public const string QUALITY = "Quality";
        public const string RESOLUTION = "Resolution";
        public const string LOGIN_APP = "LoginApp";
        public const string LOGIN_FB = "LoginFB";
        public const string SUPPORT = "Support";
    }

    public class Profile
    {
        public const string EVENT_NAME = "PROFILE";

        public const string VIEW = "View";
        public const string EXIT = "Exit";
        public const string CUSTOMIZE_FROM = "CustomizeFrom";
        public const string CHANGE = "Change";
        public const string CHANGE_NAME = "ChangeName";
    }

    /// <summary>
    /// In-flight actions such as pause, calibration, replay and skip.
    /// </summary>
    public class Flight
    {
        public const string EVENT_NAME = "FLIGHT";

        public const string PAUSE = "Pause";
        public const string VIEW = "View";
        public const string QUIT = "Quit";
        public const string CALIBRATE = "Calibrate";
        public const string REPLAY = "Replay";
        public const string SKIP = "Skip";
        public const string SKIPVIEW = "SkipView";
    }

    /// <summary>
    /// Tournament actions; FAIL and WIN carry a T prefix in their values, and PRIZE_OUT_OF_RANGE
    /// and NEVER_COMPLETED are short marker values rather than action names.
    /// </summary>
    public class Tournament
    {
        public const string EVENT_NAME = "TOURNAMENT";

        public const string VIEW = "View";
        public const string EXIT = "Exit";
        public const string CHOOSE = "Choose";
        public const string CONFIRM = "Confirm";
        public const string ACT_CONFIRM = "ActConfirm";
        public const string CONFIRM_RETRY = "ConfirmRetry";
        public const string FAIL = "TFail";
        public const string ACT_FAIL = "ActFail";
        public const string WIN = "TWin";
        public const string ACT_WIN = "ActWin";
        public const string REDEEM = "Redeem";

        public const string PRIZE_OUT_OF_RANGE = "-";
        public const string NEVER_COMPLETED = "NS";
    }

    /// <summary>
    /// Tutorial milestone labels plus the Easy or Simulation mode label.
    /// </summary>
    public class Tutorial
    {
        public const string EVENT_NAME = "TUTORIAL";

        public const string START_TUTORIAL = "StartTutorial";
        public const string START_A1L1_EXAM = "StartA1L1Exam";
        public const string COMPLETED_A1L1_EXAM = "CompletedA1L1Exam";
        public const string BUY_A1L2_LICENSE = "BuyA1L1License";
        public const string START_A1L2_EXAM = "StartA1L1Exam";
        public const string COMPLETED_A1L2_EXAM = "CompletedA1L1Exam";
        public const string ACTIVATE_FIRST_CONTRACT = "ActivateFirstContract";
        public const string START_FIRST_CONTRACT = "StartFirstContract";
        public const string END_FIRST_CONTRACT = "EndFirstContract";
        public const string BUY_A2L0_AIRCRAFT = "BuyA2L0Aircraft";
        public const string EASY = "Easy";
        public const string SIMULATION = "Simulation";

        /// <summary>
        /// Returns Easy when the current RW_Main activity is easy, otherwise Simulation.
        /// </summary>
        public static string GetEasyOrSimulation()
        {
            return RW_Main.Activity.IsEasy ? EASY : SIMULATION;
        }
    }

    /// <summary>
    /// Key names for business event payload fields.
    /// </summary>
    public class BusinessEventsKey
    {
        public const string Payload = "Payload";
        public const string Json = "json";
        public const string Signature = "signature";
    }

    /// <summary>
    /// View names returned by GetCurrentMainView; Other is its fallback.
    /// </summary>
    public class UIViewName
    {
        public const string HOME = "Home";
        public const string PROFILE = "Profile";
        public const string HANGAR = "Hangar";
        public const string MAP = "Map";
        public const string BRIEFNG = "Briefing";
        public const string DEBRIEFING = "Debriefing";
        public const string OTHER = "Other";
    }

    /// <summary>
    /// Sets custom dimension 01 to the player level as text when the level is 20 or lower, and to
    /// null above that; for example, level 7 gives "7" and level 21 gives null. Neither parameter
    /// is read. Nothing happens before the PlayFab server context is initialized, so an earlier
    /// dimension value stays.
    /// </summary>
    public static void SetCustomDimensionCurrentLevel(int uslessParamForEvent1, int uslessParamForEvent2)
    {
        if (ApplicationContext.current.isServerPlayfabInitialized)
        {
            if (ApplicationContext.current.serverPlayFab.playerData.level <= 20)
            {
                // PlayerLevel re-reads the same level here, since the initialized check above has
                // already passed.
                GameAnalytics.SetCustomDimension01(PlayerLevel);
            }
            else
            {
                GameAnalytics.SetCustomDimension01(null);
            }
        }
    }

    /// <summary>
    /// Same rule as the level dimension, but for dimension 02 and the count of user airports: 3
    /// hubs gives "3" and 21 gives null; the airport parameter is not read.
    /// </summary>
    public static void SetCustomDimensionCurrentHubCount(RW_Airport uslessParamForEvent)
    {
        if (ApplicationContext.current.isServerPlayfabInitialized)
        {
            if (ApplicationContext.current.serverPlayFab.playerData.userAirports.Count <= 20)
            {
                GameAnalytics.SetCustomDimension02(HubCount);
            }
            else
            {
                GameAnalytics.SetCustomDimension02(null);
            }
        }
    }

    /// <summary>
    /// Player level as text, or "1" when the PlayFab server context is not initialized.
    /// </summary>
    public static string PlayerLevel
    {
        get
        {
            if (ApplicationContext.current.isServerPlayfabInitialized)
                return ApplicationContext.current.serverPlayFab.playerData.level.ToString();

            return "1";
        }
    }

    /// <summary>
    /// Number of user airports as text, or "1" before the server context is initialized.
    /// </summary>
    public static string HubCount
    {
        get
        {
            if (ApplicationContext.current.isServerPlayfabInitialized)
                return ApplicationContext.current.serverPlayFab.playerData.userAirports.Count.ToString();

            return "1";
        }
    }

    /// <summary>
    /// Challenges are identified by their challenge type and all other activities by their activity
    /// type, both as enum text.
    /// </summary>
    public static string GetActivityID(RW_FlightActivity activity)
    {
        if (activity.isChallenge)
            return activity.ChallengeType.ToString();
        else
            return activity.Type.ToString();
    }

    /// <summary>
    /// Without braces, the else belongs to the inner if: non-grind activities give NONE, and grind
    /// ones give Soft or FP by reward currency.
    /// </summary>
    public static string GetGrindType(RW_FlightActivity activity)
    {
        string grind = NONE;
        if (activity.isGrindActivity)
            if (activity.IsRewardInSoft)
                grind = SOFT;
            else
                grind = FP;
        return grind;
    }

    public static string GetTemplateID(RW_FlightActivity activity)
    {
        string templateID = NONE;
        if (activity.UserSlot != null)
        {
            // Looks up the contract whose id matches the slot's contract id; no slot or no match
            // leaves NONE.
            RW_Contract contract = RW_Main.Contracts.Find(c => c.ContractID == activity.UserSlot.ContractID);
            if (contract != null)
            {
                templateID = contract.TemplateID;
            }
        }
        return templateID;
    }

    /// <summary>
    /// Tournament id of the current challenge data, or NONE when the server context or the
    /// challenge data is missing.
    /// </summary>
    public static string GetCurrentTournamentActivityID()
    {
        string activityID = NONE;
        if (ApplicationContext.current.isServerPlayfabInitialized)
        {
            ChallengeData challengeData = ApplicationContext.current.serverPlayFab.playerData.GetCurrentChallengeData();
            if(null != challengeData)
            {
                activityID = challengeData.TournamentID.ToString();
            }
        }
        return activityID;
    }

    /// <summary>
    /// Same lookup as the tournament id, but returns the challenge data's Rank.
    /// </summary>
    public static string GetCurrentTournamentRankID()
    {
        string rankID = NONE;
        if (ApplicationContext.current.isServerPlayfabInitialized)
        {
            ChallengeData challengeData = ApplicationContext.current.serverPlayFab.playerData.GetCurrentChallengeData();
            if (null != challengeData)
            {
                rankID = challengeData.Rank.ToString();
            }
        }
        return rankID;
    }

    /// <summary>
    /// Briefing when Master.IsInMenu is true, Debriefing otherwise; the strings match
    /// UIViewName.BRIEFNG and DEBRIEFING.
    /// </summary>
    public static string GetTournamentFromPageID()
    {
        if (Master.IsInMenu())
            return "Briefing";

        return "Debriefing";
    }
    #region custom dimension

    /// <summary>
    /// Walks the visible contents from the end of the list backwards and returns the view of the
    /// first recognized content name; for example, [HomeContent, WorldMapContent] gives Map.
    /// Unknown names are skipped, and a null UI or no match gives Other.
    /// </summary>
    public static string GetCurrentMainView()
    {
        if (ApplicationContext.current.ui != null)
        {
            List<UIContent> menus = ApplicationContext.current.ui.GetListOfVisibleContents();
            for (int i = menus.Count - 1; i >= 0; i--)
            {
                switch (menus[i].contentName)
                {
                    case "HomeContent":
                    case "BottomMenuContent":
                        // Bottom menu content also counts as Home.
                        return UIViewName.HOME;
                    case "WorldMapContent":
                    case "FlightsContent":
                    case "AircraftSelectionContent":
                        return UIViewName.MAP;
                    case "LicensesContent":
                    case "AirplanesContent":
                        return UIViewName.HANGAR;
                }
            }
        }
        return UIViewName.OTHER;
    }

    #endregion
}
