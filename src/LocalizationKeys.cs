/*
 * Holds the string keys the game hands to its localization lookup, grouped into nested classes by
 * screen, popup or feature, most of them plain constants. A few helpers build keys from IDs, ranks
 * or patterns, or map game enums such as activity states, challenge types and social login types
 * to keys through static dictionaries. Others go one step further and return finished text by
 * calling Localization.Get and formatting the result. Some helpers call each other, as
 * GetKeyFromState does with the type-title lookups and GetChallengeTitleByRank does with Ranking.
 * The only field written at run time is the last tip number in Tips.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Has no instance members, so it only serves to group: every key and helper is reached through the
/// type name, as in LocalizationKeys.Tips.GetTipKey(3). The string values, not the constant names,
/// are what reach the lookup, so spelling and case in a value must be kept as they are.
/// </summary>
public class LocalizationKeys  {


	public const string FadingKey = "fading";
    public const string PageKey = "page";

	public const string AirportDiagram = "airport_diagram";

    /// <summary>
    /// The FlightPoints value starts with fp_ rather than matching its constant name; search for
    /// the constant, not for the text, when tracing where it is used.
    /// </summary>
    public const string PremiumCurrency = "premium_currency";
    public const string FlightPoints = "fp_currency";

	public const string Loading = "loading";
	/// <summary>
	/// Unlike its neighbours this value uses mixed case; keep it exactly as written, capitals
	/// included, since the value is what gets looked up.
	/// </summary>
	public const string DownloadingData = "DownloadingData";
	public const string RouteRewardTime = "route_reward_time";
	public const string DaysShort = "days_short";
    public const string HoursShort = "hours_short";
    public const string MinutesShort = "minutes_short";
    public const string SecondsShort = "seconds_short";
	public const string PositionInListFormat = "position_in_list_format";

    /// <summary>
    /// Builds loading-tip keys of the form loading_tip_ followed by a three-digit tip number,
    /// either at random or from a given index.
    /// </summary>
    public class Tips {
        /// <summary>
        /// Number of the tip last returned by GetRandomTipKey, shared by every caller because it is
        /// static. It starts at -1, a value no draw can produce, so the first call always accepts
        /// its first draw.
        /// </summary>
        private static int NoRepatIndex = -1;
        private const string LoadingTipPrefix = "loading_tip_";
        /// <summary>
        /// Tips are numbered 1 to this count. Both methods depend on it, and GetRandomTipKey needs
        /// it to be at least 2, because with a single tip no number differs from the last one and
        /// its loop would not end.
        /// </summary>
        public const int LoadingTipsCount = 10;

        /// <summary>
        /// Returns a random tip key that differs from the one returned by the previous call.
        /// Example: if the last tip was 4, draws repeat until something other than 4 comes up, say
        /// 7, which is stored and returned as loading_tip_007. A tip can still come back after one
        /// other, as in 4, 7, 4.
        /// </summary>
        public static string GetRandomTipKey()
        {
            int tip = NoRepatIndex;
            // The loop runs at least once because tip starts equal to NoRepatIndex, and it repeats
            // only while the draw matches the previous tip.
            while (NoRepatIndex == tip)
            {
                // The int overload of Range excludes its upper bound, so it yields 0 to 9, and the
                // +1 moves that to 1 to 10, the same numbering GetTipKey clamps to.
                tip = UnityEngine.Random.Range(0, LoadingTipsCount) + 1;
            }
            // Stored before returning so that the next call rejects this number.
            NoRepatIndex = tip;
            // The "000" format pads to three digits, so 7 becomes 007 and 10 becomes 010; the next
            // call compares the stored number, not this string.
            return LoadingTipPrefix + NoRepatIndex.ToString("000");
		}

        /// <summary>
        /// Returns the key for a given tip number and leaves the random state alone. Out-of-range
        /// input is clamped rather than rejected: 0 or -5 gives loading_tip_001 and 42 gives
        /// loading_tip_010.
        /// </summary>
        public static string GetTipKey(int index)
        {
            index = Mathf.Clamp(index, 1, LoadingTipsCount);
            return LoadingTipPrefix + index.ToString("000");
        }
	}

	/// <summary>
	/// Home screen keys; the exit popup keys are kept here as well, though their values start with
	/// popup_exit_ rather than home_.
	/// </summary>
	public class Home {
		public const string Welcome = "home_welcome";
		public const string FlightTitle = "home_flight_title";
		public const string FlightInfo = "home_flight_info";
		public const string LicensesTitle = "home_licenses_title";
		public const string LicensesInfo = "home_licenses_info";
		public const string QuickFlightTitle = "home_quick_flight_title";
		public const string QuickFlightInfo = "home_quick_flight_info";

        public const string BreakingNews = "home_breaking_news";
		public const string PopupExitTitle = "popup_exit_title";
        public const string PopupExitDesc = "popup_exit_desc";
		public const string PopupExitOk = "popup_exit_ok";
		public const string PopupExitCancel = "popup_exit_cancel";
	}

	/// <summary>
	/// Keys for the flight list, plus three lookup tables and helpers that pick a label from an
	/// activity's state and type.
	/// </summary>
	public class FlightList {
		public const string FlightsTitle = "flightlist_flightstitle";
		/// <summary>
		/// The same value appears as a literal in typeShortDesc for both TAKEOFF and
		/// TAKEOFF_COMPLETE, so this one label covers both types.
		/// </summary>
		public const string TakeOffNow = "flightlist_takeoff_now"; 
		public const string LandingNow = "flightlist_landing_now";
		public const string FlyNow = "flightlist_fly_now";
		public const string Expired = "flightlist_expired";
		public const string Locked = "flightlist_locked";
		public const string ObtainLicense = "flightlist_obtain_license";
		public const string LicenseRequired = "flightlist_license_required";
		public const string ObtainAirplane = "flightlist_obtain_airplane";
		public const string Unusable = "flightlist_unusable";
		//STATE
		public const string TakeOff = "flightlist_take_off";
		/// <summary>
		/// The values of these state-section keys reappear as literals in typeDesc, not as
		/// references to these constants, so a change to one of these values must be repeated
		/// there.
		/// </summary>
		public const string TakeOffComplete = "flightlist_take_off_complete";
		/// <summary>
		/// The value ends in flight_custom even though the constant is named FlightComplete;
		/// typeDesc uses that same value for FLIGHT_COMPLETE.
		/// </summary>
		public const string FlightComplete = "flightlist_flight_custom";
		public const string Landing = "flightlist_landing";
		public const string LandingComplete = "flightlist_landing_complete";
        //OTHER
        public const string Challenge = "flightlist_flight_challenge";
        
        public const string Expiration = "flightlist_expiration";
        public const string Duration = "flightlist_duration";
        public const string Emergency = "flightlist_emergency";
        public const string Recharging = "flightlist_recharging";
		public const string AirportsUnavailable = "flightlist_airports_unavailable";
		public const string GetAirportInfo = "flightlist_airport_unlockinfo";
		public const string Unlock = "flightlist_unlock";
		public const string WaitFlight = "flightlist_wait_flight"; 
        public const string Collect = "flightlist_collect";
        /// <summary>
        /// A separate key from Collect; the caller chooses which of the two labels to show.
        /// </summary>
        public const string CollectWithBonus = "flightlist_collect_adbonus";
		public const string RemoveContract = "flightlist_remove_contract";
		public const string CancelContract = "flightlist_cancel_contract";
		public const string ContractNow = "flightlist_contract_now";
		public const string View3D = "flightlist_view3d";
		public const string ContractRoute = "flightlist_contract_route";
		public const string ContractActivities = "flightlist_contract_activities";
		public const string ActivateContract = "flightlist_activate_contract";
        public const string ContractInProgressTitle = "flightlist_contract_in_progress_title";
        public const string ContractCompletedTitle = "flightlist_contract_completed_title";
        public const string ContractExpiredTitle = "flightlist_contract_expired_title";
		public const string ContractActivitiesProgress = "flightlist_contract_activities_progress";
		public const string RoutesOpened = "flightlist_route_opened";
		public const string RoutesAvailable = "flightlist_route_available";
		public const string RoutesRevenueAirportInfo = "flightlist_rrevenue_airportinfo";
		
		//GRIND
        public const string GrindTitle = "flightlist_grind_title";
        /// <summary>
        /// Grind section keys; NewAircraft and NewAircrafts are singular and plural forms kept as
        /// separate keys, so the caller has to pick one.
        /// </summary>
        public const string GrindWaiting = "flightlist_grind_wait";
        public const string NewLevel = "flightlist_new_level";
        public const string NewAircraft = "flightlist_new_aircraft";
        public const string NewAircrafts = "flightlist_new_aircrafts";
        public const string NewAirport = "flightlist_new_airport";
        public const string NewRank = "flightlist_new_rank";
		
        /// <summary>
        /// Confirmation popup for removing a contract; these values use the flightlistpopup_ prefix
        /// and are separate from the RemoveContract button label above.
        /// </summary>
        public const string RemoveContractTitle = "flightlistpopup_removecontract_title";
        public const string RemoveContractMessage = "flightlistpopup_removecontract_message";
        public const string RemoveContractConfirm = "flightlistpopup_removecontract_confirm";
        public const string RemoveContractCancel = "flightlistpopup_removecontract_cancel";

        /// <summary>
        /// Two different reasons a contract can show as locked, each with its own key.
        /// </summary>
        public const string ContractLockedByOtherContract = "flightlist_contract_lockedbyothercontract";
        public const string ContractLockedByNoRoutes = "flightlist_contract_lockedbynoroutes";

		/// <summary>
		/// Maps an activity state to its label. The values repeat the FlyNow, Expired, Locked,
		/// Unusable, ObtainLicense and Recharging constants as literals, so editing a constant's
		/// value does not update this table. A state with no entry makes the indexer in
		/// GetKeyFromState throw KeyNotFoundException.
		/// </summary>
		static readonly Dictionary<RW_FlightActivityState, string> stateText = new Dictionary<RW_FlightActivityState, string>()
		{
			{ RW_FlightActivityState.PLAYABLE, "flightlist_fly_now" },
			{ RW_FlightActivityState.EXPIRED, "flightlist_expired" },
			{ RW_FlightActivityState.LOCKED, "flightlist_locked" },
			{ RW_FlightActivityState.UNUSABLE, "flightlist_unusable" },
            { RW_FlightActivityState.OBTAIN_LICENSE, "flightlist_obtain_license" },
            { RW_FlightActivityState.RECHARGING, "flightlist_recharging" }
		};

		/// <summary>
		/// Long label for each activity type. UNKNOWN shares the unusable key with the UNUSABLE
		/// state, so an unrecognised type reads the same as an unusable activity.
		/// </summary>
		static readonly Dictionary<RW_FlightActivityType, string> typeDesc = new Dictionary<RW_FlightActivityType, string>()
		{
			{ RW_FlightActivityType.TAKEOFF, "flightlist_take_off" },
			{ RW_FlightActivityType.TAKEOFF_COMPLETE, "flightlist_take_off_complete" },
			{ RW_FlightActivityType.FLIGHT_COMPLETE, "flightlist_flight_custom" },
			{ RW_FlightActivityType.LANDING, "flightlist_landing" },
			{ RW_FlightActivityType.LANDING_COMPLETE, "flightlist_landing_complete" },
			{ RW_FlightActivityType.UNKNOWN, "flightlist_unusable" }
		};

		/// <summary>
		/// Short label for each activity type; pairs share one key, TAKEOFF and TAKEOFF_COMPLETE
		/// both give flightlist_takeoff_now and LANDING and LANDING_COMPLETE both give
		/// flightlist_landing_now, while FLIGHT_COMPLETE gives flightlist_fly_now.
		/// </summary>
		static readonly Dictionary<RW_FlightActivityType, string> typeShortDesc = new Dictionary<RW_FlightActivityType, string>()
		{
			{ RW_FlightActivityType.TAKEOFF, "flightlist_takeoff_now" },
			{ RW_FlightActivityType.TAKEOFF_COMPLETE, "flightlist_takeoff_now" },
			{ RW_FlightActivityType.FLIGHT_COMPLETE, "flightlist_fly_now" },
			{ RW_FlightActivityType.LANDING, "flightlist_landing_now" },
			{ RW_FlightActivityType.LANDING_COMPLETE, "flightlist_landing_now" },
			{ RW_FlightActivityType.UNKNOWN, "flightlist_unusable" }
		};

		/// <summary>
		/// Chooses a label key: for PLAYABLE the activity type decides, long or short by
		/// shortVersion; for any other state only the state matters, and type and shortVersion are
		/// ignored. Examples: PLAYABLE with LANDING and shortVersion true gives
		/// flightlist_landing_now, the same with false gives flightlist_landing, and EXPIRED with
		/// any type gives flightlist_expired.
		/// </summary>
		public static string GetKeyFromState(RW_FlightActivityState state, RW_FlightActivityType type, bool shortVersion = false)
		{
			// Placeholder only; each branch below overwrites it, so this empty value is never what
			// the method returns.
			string key = string.Empty;
			// When playable show what to do for flying
			if(state == RW_FlightActivityState.PLAYABLE)
			{
                if (shortVersion)
                {
                    key = GetFlightActivityTypeShortTitle(type);
                }
                else
                {
                    key = GetFlightActivityTypeTitle(type);
                }
			}
			else // Else show state, not what to do
			{
				// Uses the dictionary indexer, not TryGetValue, so a state missing from stateText
				// throws KeyNotFoundException instead of falling back to a default.
				key = stateText[state];
			}

			return key;
		}

		/// <summary>
		/// Direct indexer lookup in typeDesc; a type without an entry throws KeyNotFoundException.
		/// </summary>
		public static string GetFlightActivityTypeTitle(RW_FlightActivityType type)
		{
			return typeDesc[type];
		}

        /// <summary>
        /// Same as the long version but reads typeShortDesc, whose values are coarser and shared
        /// between related types.
        /// </summary>
        public static string GetFlightActivityTypeShortTitle(RW_FlightActivityType type)
        {
            return typeShortDesc[type];
        }
    }

	/// <summary>
	/// World map challenge button keys; the values start with worlmap_ exactly as written, and
	/// lookups need that spelling.
	/// </summary>
	public class Worldmap
	{
        public const string ChallengeButtonViewTitle = "worlmap_challengebutton_title";
        public const string ChallengeButtonViewStart = "worlmap_challengebutton_start";
        public const string ChallengeButtonViewRetry = "worlmap_challengebutton_retry";
        public const string ChallengeButtonViewCompleted = "worlmap_challengebutton_completed";
        public const string ChallengeButtonViewExpired = "worlmap_challengebutton_expired";
        public const string ChallengeButtonViewWaiting = "worlmap_challengebutton_waiting";
	}

    public class AirportInfo
    {
        /// <summary>
        /// The Wind value uses a meteo_ prefix instead of airportinfo_ like the other two keys
        /// here.
        /// </summary>
        public const string Wind = "meteo_wind";
        public const string LocalTime = "airportinfo_localtime";
        public const string Altitude = "airportinfo_altitude";
    }

	/// <summary>
	/// Hangar and license screen keys, with two helpers that derive title and description keys from
	/// an ID.
	/// </summary>
	public class LicenseKeys {
        public const string CurrentLicense = "hangar_curr_license";
        public const string NextLicense = "hangar_next_license";
        public const string CurrentRewardRange = "hangar_curr_rrange";
        public const string NextLicenseReward = "hangar_next_reward";
        public const string NewRoutesReward = "hangar_routesreward";
        public const string TitleAirplane = "hangar_title_airplane";
        public const string TitleAirlineSettings = "hangar_title_airline_settings";
        public const string License = "hangar_license";
        public const string Licenses = "hangar_licenses";
        public const string CertificateNumber = "hangar_cerificate_number";
        public const string RankRequired = "hangar_rank_required";
        public const string LevelRequired = "hangar_level_required";
        public const string LicenseRequired = "hangar_license_required";
        public const string LicenseLocked = "hangar_license_locked";
        public const string Exam = "hangar_exam";
        public const string ExamAvailable = "hangar_exam_available";
        public const string Available = "hangar_available";
        public const string AvailableIn = "hangar_available_in";
        public const string RequireLicense = "hangar_require_license";
        public const string LicenseActivation = "hangar_license_activation";
        public const string LicenseExamAbilitation = "hangar_license_exam_abilitation";
        public const string TimeReduction = "hangar_time_reduction";
        public const string Instant = "hangar_instant";
        public const string Skip = "hangar_skip";
        public const string CompletedDate = "hangar_completed_date";
        public const string Practice = "hangar_practice";
        public const string TechSpecTitle = "hangar_techspec_title";
        public const string TechSpecDesc = "hangar_techspec_desc";
        /// <summary>
        /// Each tech spec speed has three keys, a short label, a title and a description, named
        /// with the Vr, VRef, Vlo and VS stems.
        /// </summary>
        public const string TechSpecVr = "hangar_techspec_vr";
        public const string TechSpecVrTitle = "hangar_techspec_vr_title";
        public const string TechSpecVrDesc = "hangar_techspec_vr_desc";
        public const string TechSpecVRef = "hangar_techspec_vref";
        public const string TechSpecVRefTitle = "hangar_techspec_vref_title";
        public const string TechSpecVRefDesc = "hangar_techspec_vref_desc";
        public const string TechSpecVlo = "hangar_techspec_vlo";
        public const string TechSpecVloTitle = "hangar_techspec_vlo_title";
        public const string TechSpecVloDesc = "hangar_techspec_vlo_desc";
        public const string TechSpecVS = "hangar_techspec_vs";
        public const string TechSpecVSTitle = "hangar_techspec_vs_title";
        public const string TechSpecVSDesc = "hangar_techspec_vs_desc";
        public const string Airport = "hangar_airport";
        public const string LicensesCompleted = "hangar_licenses_completed";
        public const string AirplaneAvailable = "hangar_airplane_available";
        public const string ObtainNow = "hangar_obtain_now";
        	
        /// <summary>
        /// Derives a title key by passing ID to the Format extension on the "{0}_title" pattern;
        /// Achievements.GetTitleKeyByID uses the same pattern, so one ID gives the same key from
        /// either helper.
        /// </summary>
        public static string GetTitleKey(string ID)
        {
            return "{0}_title".Format(ID);
        }

		/// <summary>
		/// Description counterpart of GetTitleKey, built from the "{0}_desc" pattern; the ID is
		/// passed as given, with no check or case change.
		/// </summary>
		public static string GetDescriptionKey(string ID)
		{
            return "{0}_desc".Format(ID);
		}
	}

	/// <summary>
	/// Keys for the spend-money popup. Each of the three cases, no resources, license in progress,
	/// and both together, has its own Before and After key.
	/// </summary>
	public class SpendMoney
	{
		public const string SpendMoneyTitle = "spend_money_title";
		public const string SpendMoneyNoResourcesBefore = "spend_money_desc_noresources_before";
		public const string SpendMoneyNoResourcesAfter = "spend_money_desc_noresources_after";
		public const string SpendMoneyLicenseInProgressBefore = "spend_money_desc_license_in_progress_before";
		public const string SpendMoneyLicenseInProgressAfter = "spend_money_desc_license_in_progress_after";
		public const string SpendMoneyLicenseInProgressNoResourcesBefore = "spend_money_desc_license_in_progress_noresources_before";
		public const string SpendMoneyLicenseInProgressNoResourcesAfter = "spend_money_desc_license_in_progress_noresources_after";
	}

	public class Settings
	{
        public const string SettingsTitle = "settings_title";

        public const string StateON = "settings_state_on";
        public const string StateOFF = "settings_state_off";


        public const string AudioTitle = "settings_audio_title";
        public const string MasterAudio = "settings_master";
        public const string MasterAudioDesc = "settings_master_desc";
        public const string Music = "settings_music";
        public const string MusicDesc = "settings_music_desc";
        public const string Radio = "settings_radio";
        public const string RadioDesc = "settings_radio_desc";
        public const string Subtitle = "settings_subtitle";
        public const string SubtitleDesc = "settings_subtitle_desc";

        public const string SystemTitle = "settings_system_title";
        public const string FlightMode = "settings_flight_mode";
        public const string FlightModeDesc = "settings_flight_mode_desc";
        public const string Quality = "settings_quality";
        public const string QualityDesc = "settings_quality_desc";
        public const string FullResolution = "settings_quality_fullres";
        public const string AssistedPath = "settings_assisted_path";
        public const string AssistedPathDesc = "settings_assisted_path_desc";
        public const string Level = "settings_level";

        public const string AccountTitle = "settings_account_title";
        public const string Terms = "settings_terms";
        public const string TermsDesc = "settings_terms_desc";
        public const string PlayerName = "settings_playername";
        public const string PlayerNameDesc = "settings_playername_desc";
        public const string PlayerNameCheck = "settings_playername_check";
        public const string Login = "settings_login";
        public const string LoginDesc = "settings_login_desc";
        public const string Help = "settings_help";
        public const string HelpDesc = "settings_help_desc";
        public const string Support = "settings_support";
        public const string SupportDesc = "settings_support_desc";

        public const string MaxChars = "settings_max_chars";

        public const string RebootRequiredTitle = "settings_popup_rebootreq_title";
        public const string RebootRequiredMessage = "settings_popup_rebootreq_message";
        /// <summary>
        /// Despite its short name this is the reboot popup's confirm button, as its value shows; it
        /// is a different key from ActivitiesFiltering.Confirm.
        /// </summary>
        public const string Confirm = "settings_popup_rebootreq_confirm";
	}

	/// <summary>
	/// Keys for the activity filter panel, grouped by tab, footer buttons and popups as the section
	/// comments mark.
	/// </summary>
	public class ActivitiesFiltering
	{

        // GENERIC
        public const string ActivitiesTitle = "filter_activities_title";
        public const string FilterTitle = "filter_filter_title";
        public const string SortingTitle = "filter_sorting_title";
        public const string Disabled = "filter_disabled";

        // TABS
        public const string Activities = "filter_activities";
        public const string Filters = "filter_filters";
        public const string Sorting = "filter_sorting";

        // FOOTER BUTTONS 
        public const string Back = "filter_back";
        public const string Reset = "filter_reset";
        /// <summary>
        /// Footer confirm label; the nested class keeps it apart from Settings.Confirm, which has
        /// the same name and a different value.
        /// </summary>
        public const string Confirm = "filter_confirm";

        public const string SelectAll = "filter_selectall";
        public const string DeselectAll = "filter_deselectall";



        // ACTIVITIES TAB
        public const string Landing = "filter_landing";
        public const string CompleteLanding = "filter_completelanding";
        public const string CustomLanding = "filter_customlanding";

        public const string TakeOff = "filter_takeoff";
        public const string CompleteTakeOff = "filter_completetakeoff";
        public const string CustomTakeOff = "filter_customtakeoff";

        public const string CustomFlight = "filter_customflight";

        // FILTERS TAB

        public const string AvailableFlights = "filter_availableflights";
        public const string AvailableFlightsDesc = "filter_availableflights_desc";

        public const string BookableFlights = "filter_bookableflights";
        public const string BookableFlightsDesc = "filter_bookableflights_desc";

        public const string BookedFlights = "filter_bookedflights";
        public const string BookedFlightsDesc = "filter_bookedflights_desc";

        public const string LandingDesc = "filter_landing_desc";
        public const string CompleteLandingDesc = "filter_completelanding_desc";
        public const string CustomLandingDesc = "filter_customlanding_desc";

        public const string TakeOffDesc = "filter_takeoff_desc";
        public const string CompleteTakeOffDesc = "filter_completetakeoff_desc";
        public const string CustomTakeOffDesc = "filter_customtakeoff_desc";

        public const string CustomFlightDesc = "filter_customflight_desc";

        public const string ActivityDurationRange = "filter_activity_duration_range";
        public const string ActivityDuration = "filter_activity_duration";
        public const string AirplanesSelectionCount = "filter_airplane_selection_count";

        // Sorting tab
        public const string Reward = "filter_reward";
        public const string RewardDescTitle = "filter_rewarddesctitle";
        public const string RewardDescription = "filter_rewarddescription";
        public const string Date = "filter_date";
        public const string DateDescTitle = "filter_datedesctitle";
        public const string DateDescription = "filter_datedescription";

        // Popup
        public const string NoResultsTitle = "filter_popup_noresultstitle";
        public const string NoResultsMessage = "filter_popup_noresultsmessage";

        public const string ButtonOk = "filter_popup_okbutton";

        /// <summary>
        /// Each of these "at least one" rules has its own title and message pair, three pairs in
        /// all, for activities, airplanes and filters.
        /// </summary>
        public const string SelectAnActivityAtLeastTitle = "filter_popup_selectactivitytitle";
        public const string SelectAnActivityAtLeastMessage = "filter_popup_selectactivitymessage";

        public const string SelectAnAirplaneAtLeastTitle = "filter_popup_selectairplanetitle";
        public const string SelectAnAirplaneAtLeastMessage = "filter_popup_selectairplanemessage";

        public const string SelectAFilterAtLeastTitle = "filter_popup_selectfiltertitle";
        public const string SelectAFilterAtLeastMessage = "filter_popup_selectfilteremessage";

    }

	/// <summary>
	/// Briefing screen keys and two helpers: one picks a flight description key for an activity,
	/// the other returns finished localized text for an activity type.
	/// </summary>
	public class Briefing
	{
		// NAV BUTTONS
		public const string StartEasyReward = "briefing_start_easyrew";
		public const string StartSimReward = "briefing_start_simrew";

		// OTHER
		public const string PauseTitle = "briefing_pause_title";
		public const string BriefingTitle = "briefing_briefing_title";
		public const string Exit = "briefing_exit";
		public const string Resume = "briefing_resume";
		public const string Calibrate = "briefing_calibrate";

		public const string ActivityLongDescLanding = "briefing_activity_long_desc_landing";
		public const string ActivityLongDescTakeoff = "briefing_activity_long_desc_takeoff";

		public const string NormalFlight = "briefing_normal_flight";
		/// <summary>
		/// These four values start with breifing_ rather than briefing_; keep them as written so
		/// lookups still match.
		/// </summary>
		public const string PrivateFlight = "breifing_private_flight";
		public const string BusinessFlight = "breifing_business_flight";
		public const string CharterFlight = "breifing_charter_flight";
		public const string MedicalFlight = "breifing_medical_flight";

		public const string StartChallenge = "briefing_start_challenge";
		public const string RetryChallenge = "briefing_retry_challenge";
		public const string ExamLicense = "briefing_exam_license";

		// FOOTER 
        public const string Improve = "briefing_improve";
        public const string Footer = "briefing_footer";
        public const string TimerExpired = "briefing_timerexp";

        /// <summary>
        /// Candidate descriptions for non-standard flights. GetFlightDescKey indexes this array
        /// with a seeded random draw, so reordering, adding or removing entries changes which
        /// description a given activity shows.
        /// </summary>
        private static readonly string[] FakeFlightDesc = new string[]
        {
            PrivateFlight, BusinessFlight, CharterFlight, MedicalFlight
        };

		// BASIC GAME RELATED
        private const string BriefingKey = "briefing_{0}";
		/// <summary>
		/// Fixed briefing section keys, separate from the per-type keys that
		/// GetLocalizedMessageForActivityType builds from the BriefingKey pattern.
		/// </summary>
		public const string Faults = "briefing_faults";
        public const string Communications = "briefing_communications";
        public const string Weather = "briefing_weather";
		public const string Controls = "briefing_controls";


		/// <summary>
		/// Returns NormalFlight when the activity has no user slot, a STANDARD flight type, or a
		/// contract slot. Otherwise it picks one of the four FakeFlightDesc keys with System.Random
		/// seeded by the activity's hash code, so repeated calls with the same hash code return the
		/// same key. The null check comes first in the condition and || stops there, so the later
		/// UserSlot reads never run on null.
		/// </summary>
		public static string GetFlightDescKey(RW_FlightActivity activity)
		{
            // KEY SELECTION
            if (activity.UserSlot == null || activity.UserSlot.FlightType == RW_CustomFlightType.STANDARD || activity.UserSlot.isContractSlot)
            {
				return NormalFlight;
			}
            else
			{
                // Next(4) returns 0 to 3, always a valid index. A new Random is made on each call,
                // so nothing carries over between calls and the seed alone decides the result.
                int flightDescIndex = new System.Random(activity.GetHashCode()).Next(FakeFlightDesc.Length);

				return FakeFlightDesc[flightDescIndex];
			}

		}

        /// <summary>
        /// Returns localized text, not a key: the activity type is passed to the Format extension
        /// on BriefingKey and the resulting key goes straight to Localization.Get.
        /// </summary>
        public static string GetLocalizedMessageForActivityType(RW_FlightActivityType type)
        {
            return Localization.Get(BriefingKey.Format(type));
		}
	}

	public class MissionEnd
	{
        public const string Debriefing = "mission_end_debriefing";
        public const string OKTitle = "mission_end_ok_title";
        public const string KOTitle = "mission_end_ko_title";
		public const string Reward = "mission_end_reward";
		public const string Rank   = "mission_end_rank";

		// NAV BUTTONS
		public const string Replay = "mission_end_replay";
		public const string Continue = "mission_end_continue";
		public const string Restart = "mission_end_restart";

		public const string RetryChallenge = "mission_end_retrychallenge";


        public const string ExamLicenseUnlocked = "mission_end_exam_license_unlocked";
        public const string ExamResultWin       = "mission_end_exam_result_win";
        public const string ExamResultFail      = "mission_end_exam_result_fail";

        // STATS
        public const string OriginalReward = "mission_end_reward_base";
        /// <summary>
        /// Reward breakdown labels: the base reward and the two multiplier lines each have their
        /// own key.
        /// </summary>
        public const string DifficultyMultiplier = "mission_end_reward_difficultymult";
        public const string CarrierMultiplier = "mission_end_reward_carriermult";

        /// <summary>
        /// One label per scored part of the flight in the reward breakdown.
        /// </summary>
        public const string StatsFlightPath = "mission_end_reward_flightpath";
        public const string StatsComfort = "mission_end_reward_comfort";
        public const string StatsLanding = "mission_end_reward_landing";
        public const string StatsTaxiwayPath = "mission_end_reward_taxipath";
        public const string StatsGate = "mission_end_reward_gate";
        public const string StatsEngines = "mission_end_reward_engines";

        public const string FlightRating = "mission_end_airlinerating";
        public const string ChallengeTitle = "mission_end_challengetitle";
        public const string ChallengeScore = "mission_end_challengescore";
        public const string ChallengeScoreImproved = "mission_end_challengescoreimpr";
        public const string ChallengeScoreNotImproved = "mission_end_challengescorenotimpr";
        public const string ChallengeScoreFirst = "mission_end_challengescorefirst";

        // PRIVATE FLIGHT
        public const string Bonus = "mission_end_bonus";


        /// <summary>
        /// Nine rating keys, ordered so that index 0 goes with a score of 0 and index 8 with a
        /// score of 1. GetRatingFromNormalizedScore scales by the array length, so adding or
        /// removing an entry moves every threshold.
        /// </summary>
        private static readonly string[] Ratings = new string[]
        {
            "mission_end_rating0",
            "mission_end_rating1",
            "mission_end_rating2",
            "mission_end_rating3",
            "mission_end_rating4",
            "mission_end_rating5",
            "mission_end_rating6",
            "mission_end_rating7",
            "mission_end_rating8"
        };

        public const string SkippedRating = "mission_end_skipped";


        /// <summary>
        /// Returns localized rating text for a score expected in 0 to 1. The score is clamped,
        /// scaled by 8 (one less than the number of ratings) and floored, so each rating covers an
        /// eighth of the range and the top one is reached only at exactly 1. Examples: 0.5 gives
        /// 4.0 and rating4; 0.99 gives 7.92 and rating7; 1.0 gives rating8; -2 is clamped to 0 and
        /// gives rating0.
        /// </summary>
        public static string GetRatingFromNormalizedScore(float normScore)
        {
            normScore = Mathf.Clamp01(normScore);

            // The outer clamp keeps the index inside the array, on top of Clamp01, which already
            // bounds the product to 0 to 8.
            int index = Mathf.Clamp(Mathf.FloorToInt(normScore * (Ratings.Length - 1)), 0, Ratings.Length - 1);

			return Localization.Get(Ratings[index]);
        }
	}

	public class Profile
	{
        public const string Title = "profile_title";
        public const string LVL = "profile_lvl";
        public const string Level = "profile_level";
        public const string ToNextLevel = "profile_to_next_level";
        public const string ToNextRank = "profile_to_next_rank";
        public const string Airports = "profile_airports";

        /// <summary>
        /// Private, so callers get finished toast text from the methods below rather than these
        /// keys.
        /// </summary>
        const string LevelupToastNotification = "toast_levelup";
        const string RankupToastNotification = "toast_rankup";

        public const string RouteUnlocked = "profile_route_unlocked";
        public const string MoneyEarned = "profile_money_earned";
        public const string PPEarned = "profile_pp_earned";
		public const string MoneyHour = "profile_money_hour";
		public const string Landings  = "profile_landings";
		public const string Takeoffs  = "profile_takeoffs";
		public const string FlightsComplete  = "profile_flights_complete";
		public const string Challenges  = "profile_challenges";
		public const string ActivitiesSuccess  = "profile_activities_success";
		public const string ActivitiesPerfect  = "profile_activities_perfect";
		public const string FlightHours  = "profile_flight_hours";
		public const string UserAirline  = "profile_user_airline";

        /// <summary>
        /// Looks up the level-up toast text and passes the level to its Format extension; the
        /// result is text ready to show, not a key.
        /// </summary>
        public static string GetLevelupToastMessageString(int level)
        {
            return Localization.Get(LevelupToastNotification).Format(level);
        }

        /// <summary>
        /// Same as the level-up toast, with the rank number as the only argument.
        /// </summary>
        public static string GetRankupToastMessageString(int rank)
        {
            return Localization.Get(RankupToastNotification).Format(rank);
        }

    }

	public class Leaderboards
	{
        public const string RoutesLeaderboardTitle = "leaderboard_title";

        public const string Position = "leaderboard_position";
		public const string Routes = "leaderboard_routes";
		public const string FlightHours = "leaderboard_flight_hours";
		public const string Airline = "leaderboard_airline";
		public const string Score = "leaderboard_score";
		public const string Reward = "leaderboard_reward";

		public const string StartChallenge = "leaderboard_challenge_start";
		public const string RetryChallenge = "leaderboard_challenge_retry";
		public const string WaitForResults = "leaderboard_challenge_waitforresults";
		public const string NextObjectiveReward = "leaderboard_challenge_next_reward";

        /// <summary>
        /// Key of a text pattern that gets a rank title filled in; in this class it is read only by
        /// GetChallengeTitleByRank.
        /// </summary>
        const string ChallengeTitleFormat = "leaderboard_challenge_title";

        /// <summary>
        /// Makes two lookups: first the pattern text, then the localized rank title whose key
        /// Ranking.GetRankTitleKey builds from rank, and that title is passed into the pattern.
        /// Returns display text, not a key.
        /// </summary>
        public static string GetChallengeTitleByRank(int rank)
        {
            string title = Localization.Get(ChallengeTitleFormat);

            title = title.Format(Localization.Get(Ranking.GetRankTitleKey(rank)));

            return title;
        }
	}

	/// <summary>
	/// Keys for the popup shown when a challenge ends, and a helper that builds the reward line.
	/// </summary>
	public class ChallengeEnded
	{
		public const string EndedInPosition = "challenge_end_popup_endedpos";
		public const string RewardToCollect = "challenge_end_popup_reward";
		public const string CollectButton = "challenge_end_popup_collectbutton";
		public const string CloseButton = "challenge_end_popup_closebutton";

        /// <summary>
        /// Builds a rich-text reward line from three amounts in a fixed order: vcs, fps, vcp. Each
        /// amount above zero adds its number, a space and a colored glyph; zero or negative amounts
        /// add nothing, and when all three are like that the result is an empty string. Parts are
        /// joined with no separator, so vcs 100 and vcp 5 give the 100 part followed directly by
        /// the 5 part, with the fps part left out.
        /// </summary>
        public static string GetRewardToCollectTMString(int vcs, int fps , int vcp)
		{
			// Starts empty so that skipped amounts leave nothing behind.
			string reward = string.Empty;

			if(vcs > 0)
			{
                // String concatenation turns the int into its decimal text; the color tag wraps
                // only the glyph, not the number.
                reward += vcs + " <color=#33ccff>Ʋ</color>";
			}

			if(fps > 0)
			{
				reward += fps + " <color=#ff7f00>Ʊ</color>";
			}

            if(vcp > 0)
            {
                reward += vcp + " <color=#3fbb32>Ƴ</color>";
			}

			return reward;
		}

		
	}

    public class AircraftSelection
    {
        public const string AircraftLicenseUncompleted = "aircrafts_license_uncompleted";
        public const string AircraftLicenseProgress = "aircrafts_license_progress";
        /// <summary>
        /// A suffix, not a full key, so it only works joined onto another string; unlike the other
        /// values it is upper case.
        /// </summary>
        public const string AircraftSubDescriptionSuffix = "_SUBDESCRIPTION";
    }

	public class Purchase
	{		
		public const string PurchaseSuccess = "purchase_product_completed";
		public const string PurchaseFailed = "purchase_product_failed";
		public const string PurchaseInProgress = "purchase_product_progress";
	}
		
	/// <summary>
	/// Push notification keys, each as a title and message pair.
	/// </summary>
	public class Notifications
	{
		public const string ReminderDayTitle = "push_reminderdaytitle";
		public const string ReminderDayMessage = "push_reminderdaymessage";
        public const string LicenseFinishedTitle = "push_license_finished_title";
		public const string LicenseFinishedMessagge = "push_license_finished_messagge";
        public const string SlotRechargedTitle = "push_slot_recharged_title";
        public const string SlotRechargedMessage = "push_slot_recharged_message";
        public const string DailyRewardFullTitle = "push_dailyrewardfull_title";
        public const string DailyRewardFullMessage = "push_dailyrewardfull_message";
		public const string ChallengeReminderTitle = "push_challenge_expiration_reminder_title";
		public const string ChallengeCollectTitle = "push_challenge_collect_reminder_title";
		public const string ChallengeReminderMessage = "push_challenge_expiration_reminder_message";
        public const string ChallengeCollectMessage = "push_challenge_collect_reminder_message";
	}

	/// <summary>
	/// Keys for the popup shown when PlayFab initialisation fails, including the login choice text;
	/// MessageLoginChoiceiOS is the only one here tied to a platform.
	/// </summary>
	public class PopupPlayfabInitFailedKeys
    {
        public const string Title = "popup_playfab_init_failed_title";
        public const string Message = "popup_playfab_init_failed_message";
        public const string ButtonOk = "popup_playfab_init_failed_button_ok";
        public const string ButtonCancel = "popup_playfab_init_failed_button_cancel";
        public const string ButtonLink = "popup_playfab_init_failed_button_link";
        public const string ButtonContinue = "popup_playfab_init_failed_button_continue";
        public const string TitleLoginChoice = "popup_playfab_login_choice_title";
        public const string MessageLoginChoiceiOS = "popup_playfab_login_ios_choice_message";
    }

    public class PopupInitFailure
    {
        public const string Title = "popup_init_failed_title";
		public const string PlayfabConnectionError = "popup_init_failed_playfabconnection";
		public const string LoginError = "popup_init_failed_playfablogin";
		public const string ABundleInitError = "popup_init_failed_assetbundle";
        public const string StoreInitError = "popup_init_failed_store";
		public const string LocalizationInitError = "popup_init_failed_localization";
		public const string RWMainInitFailed = "popup_init_failed_flights";
		public const string NotificationsInitError = "popup_init_failed_notifications";
        public const string Retry = "popup_init_failed_retry";
        /// <summary>
        /// These three values are plain English phrases rather than lowercase keys like the rest of
        /// this class.
        /// </summary>
        public const string ConnectionErrorTitle = "Error";
        public const string ConnectionErrorMessage = "Network Connection Error";
        public const string ConnectionErrorRetry = "Retry";
    }

    public class PopupAPIFailure
    {
        public const string Title = "popup_apierror_title";
		public const string GenericErrorMessage = "popup_apierror_genericmessage";
		public const string Button = "popup_apierror_button";
        public const string QuitButton = "popup_apierror_quit_button";
        /// <summary>
        /// Its value has no popup_ prefix, unlike the other keys in this class.
        /// </summary>
        public const string ConnectionErrorMessage = "connection_errormessage";
    }

	public class PopupAPISessionExpired
	{
        public const string Title = "popup_session_expired_title";
        public const string SessionExpiredMessage = "popup_session_expired_message";
		public const string Button = "popup_session_expired_button";
	}

	public class PopupAPIDataResync
	{
        public const string Title = "popup_data_resync_title";
        public const string DataResyncMessage = "popup_data_resync_message";
		public const string Button = "popup_data_resync_button";
	}

    public class PopupAPIChallengeVersion
    {
        public const string Title = "popup_challenge_version_title";
        public const string ChallengeVersionMessage = "popup_challenge_version_message";
        public const string Button = "popup_challenge_version_button";
    }

	public class PopupSocialLogin
	{
        public const string Title = "popup_playfab_login_social_title";
        public const string Message = "popup_playfab_login_social_message";
        public const string Facebook = "popup_playfab_login_social_fb";
        public const string GameCenter = "popup_playfab_login_social_gc";
        public const string GooglePlay = "popup_playfab_login_social_gp";
		public const string ButtonContinue = "popup_playfab_login_social_button_continue";

		public const string LinkSocialSuccess = "popup_playfab_login_social_link_success";
		public const string LinkSocialFail = "popup_playfab_login_social_link_fail";

        /// <summary>
        /// Maps a social login type to the label key for that provider, with NONE mapped to an
        /// empty string rather than a key. The field is public, and readonly fixes only the
        /// reference, so any caller can still change the entries.
        /// </summary>
        public static readonly Dictionary<AbsPlayFabLogin.SocialLoginType, string> mapper = new Dictionary<AbsPlayFabLogin.SocialLoginType, string>()
		{
			{AbsPlayFabLogin.SocialLoginType.FACEBOOK , Facebook },
            {AbsPlayFabLogin.SocialLoginType.GAMECENTER , GameCenter },
			{AbsPlayFabLogin.SocialLoginType.GOOGLEPLAYGAMES , GooglePlay },
            {AbsPlayFabLogin.SocialLoginType.NONE , string.Empty }
		};

		/// <summary>
		/// Indexer lookup, so a login type missing from mapper throws KeyNotFoundException; for
		/// NONE the result is an empty string, which leaves callers no key to look up.
		/// </summary>
		public static string GetKeyFromSocialLogin(AbsPlayFabLogin.SocialLoginType socialType)
		{
            return mapper[socialType];
        }

	}

    public class PopupUpdate
    {
        public const string Title = "popup_update_title";
        public const string MessageAvailable = "popup_update_available_message";
        public const string MessageMandatory = "popup_update_mandatory_message";
        public const string ButtonOk = "popup_update_button_ok";
        public const string ButtonCancel = "popup_update_button_cancel";
    }

	/// <summary>
	/// Tutorial dialogue keys, with a table that expands a dialogue id into the keys shown for it.
	/// </summary>
	public class Tutorial
	{
		public const string TutDialogOtherAirlineToggle = "tut_dialog_otherairlinetoggle";
		public const string ChallengeButtonTutorial = "tut_dialog_challengebutton";

        /// <summary>
        /// Each tutorial id maps to an array of keys. Every entry here holds one key, the id with
        /// tut_dialog_ in front, though the array form allows more than one.
        /// </summary>
        static readonly Dictionary<string, string[]> DialogueKeys = new Dictionary<string, string[]>()
        {
            {"welcome",new string[]{"tut_dialog_welcome"}},
            {"debrief_succ",new string[]{"tut_dialog_debrief_succ"}},
            {"debrief_fail",new string[]{"tut_dialog_debrief_fail"}},
            {"home_licenses",new string[]{"tut_dialog_home_licenses"}},
            {"licenses_aircrafts",new string[]{"tut_dialog_licenses_aircrafts"}},

            {"play_A1L1",new string[]{"tut_dialog_play_A1L1"}},
            {"A1L1debrief_succ",new string[]{"tut_dialog_A1L1debrief_succ"}},
            {"debrief_license_fail",new string[]{"tut_dialog_debrief_license_fail"}},

            {"licenses_expl",new string[]{"tut_dialog_licenses_expl"}},
            {"gotoworldmap",new string[]{"tut_dialog_gotoworldmap"}},
            {"worldmap_expl",new string[]{"tut_dialog_worldmap_expl"}},
            {"activitydetails",new string[]{"tut_dialog_activitydetails"}},

            {"buy_A1L2",new string[]{"tut_dialog_buy_A1L2"}},
            {"play_A1L2",new string[]{"tut_dialog_play_A1L2"}},
            {"activityobtainlicense",new string[]{"tut_dialog_activityobtainlicense"}},
            {"A1L2debrief_succ",new string[]{"tut_dialog_A1L2debrief_succ"}},

            {"gotoworldmap2",new string[]{"tut_dialog_gotoworldmap2"}},
            {"worldmap_expl2",new string[]{"tut_dialog_worldmap_expl2"}},
            {"worldmap_expl3",new string[]{"tut_dialog_worldmap_expl3"}},
            {"activitydetails2",new string[]{"tut_dialog_activitydetails2"}},
            {"easy_or_sim",new string[]{"tut_dialog_easy_or_sim"}},

            {"debrief_activity_succ",new string[]{"tut_dialog_debrief_activity_succ"}},
            {"debrief_activity_fail",new string[]{"tut_dialog_debrief_activity_fail"}},

            {"select_expl",new string[]{"tut_dialog_select_expl"}},
            {"canbuyat42",new string[]{"tut_dialog_canbuyat42"}},
            {"at42bought",new string[]{"tut_dialog_at42bought"}},
            {"airports_expl",new string[]{"tut_dialog_airports_expl"}},
            {"req_lic_click",new string[]{"tut_dialog_req_lic_click"}},

            {"A2_L1_expl",new string[]{"tut_dialog_A2_L1_expl"}},
            {"skip_waiting1",new string[]{"tut_dialog_skip_waiting1"}},
            {"skip_waiting2",new string[]{"tut_dialog_skip_waiting2"}},
            {"A2L1debrief_succ",new string[]{"tut_dialog_A2L1debrief_succ"}},

            {"activating_user",new string[]{"tut_dialog_activating_user"}},
            {"airports_buy_expl",new string[]{"tut_dialog_airports_buy_expl"}},
            {"earn_hint",new string[]{"tut_dialog_earn_hint"}},
            {"airroutesbarprogress",new string[]{"tut_dialog_airroutesbarprogress"}},
            {"routesavailable",new string[]{"tut_dialog_routesavailable"}}

        };

        /// <summary>
        /// Returns the stored array for a known id, so callers all get that same array instance and
        /// any change to it affects later calls. An unknown id is not treated as an error: it comes
        /// back inside a new one-element array, so a raw key passed in also works. A null id makes
        /// ContainsKey throw ArgumentNullException.
        /// </summary>
        public static string[] GetDialoguesForKey(string dialogueKey)
        {

            if(DialogueKeys.ContainsKey(dialogueKey))
            {
                return DialogueKeys[dialogueKey];
            }

            return new string[]{ dialogueKey };
            
        }
	}

	public class TakeoffAndLandingCheck
	{
		public const string Alert = "msg_landingcheck_alert";
		public const string TakeoffGameover = "msg_takeoffcheck_gameover";
		public const string LandingGameover = "msg_landingcheck_gameover";
	}

	public class Takeoff
	{
        public const string TurnonMotors = "msg_turnon_motors";
        public const string TurnonMotorsAlert1 = "msg_turnon_motors_alert1";
        public const string TurnonMotorsAlert2 = "msg_turnon_motors_alert2";
	}

	public class Parking
	{
        public const string PlaceAircraft = "msg_parking_place_aircraft";
        public const string ReduceSpeed = "msg_parking_reduce_speed";
        public const string TimeoutAlert = "msg_parking_timeout_alert";
        public const string PositionExceeded = "msg_parking_position_exceeded";
        public const string AlignAircraft = "msg_parking_align_aircraft";
        public const string StopAircraft = "msg_parking_stop_aircraft";
        public const string PositionReached = "msg_parking_position_reached";
        public const string TimeoutParkingNotCompleted = "msg_parking_timout_parking_not_completed";
        public const string TimeoutParkingPartiallyCompleted = "msg_parking_timout_parking_partially_completed";
        public const string TurnoffMotors = "msg_parking_turnoff_motors";
        public const string TurnoffMotorsAlert1 = "msg_parking_turnoff_motors_alert1";
        public const string TurnoffMotorsAlert2 = "msg_parking_turnoff_motors_alert2";
	}

	/// <summary>
	/// Achievement keys plus helpers that derive title and description keys from an ID and build
	/// the unlock toast text.
	/// </summary>
	public class Achievements
	{
        /// <summary>
        /// The same patterns as LicenseKeys.GetTitleKey and GetDescriptionKey, so equal achievement
        /// and license IDs produce the same keys.
        /// </summary>
        const string TITLE_FORMAT = "{0}_title";
        const string DESC_FORMAT = "{0}_desc";
        const string UnlockToastNotification = "toast_achievement_unlocked";

        public const string PopupTitle = "achiev_popup_title";
        public const string PopupCollect = "achiev_popup_collect";
        public const string Progress = "achiev_progress";
        public const string Completed = "achiev_completed";

        public static string GetTitleKeyByID(string id)
        {
            return TITLE_FORMAT.Format(id); ;
        }

        public static string GetDescKeyByID(string id)
        {
            return DESC_FORMAT.Format(id);
        }

        /// <summary>
        /// Returns finished text: the unlock toast text gets the already-localized achievement
        /// title and the level as its two Format arguments, in that order.
        /// </summary>
        public static string GetUnlockToastMessageString(string achievementTitle, int level)
        {
            return Localization.Get(UnlockToastNotification).Format(achievementTitle, level);
        }
    }

	/// <summary>
	/// Weather news keys and a helper that turns a map alert into localized news text.
	/// </summary>
	public class News
	{
        public const string FOG_NEWS_KEY = "news_fog";
        public const string RAIN_NEWS_KEY = "news_rain";
		public const string SNOW_NEWS_KEY = "news_snow";
		public const string STORM_NEWS_KEY = "news_storm";
		public const string WIND_NEWS_KEY = "news_wind";

		/// <summary>
		/// Returns localized weather news for the alert's airport, picking the key by alert type.
		/// Fog, rain, snow and storm pass only the airport name; wind passes the rounded wind value
		/// first and the name second, so the wind text's placeholders follow that order. Any other
		/// alert type matches no case and the method returns null.
		/// </summary>
		public static string GetLocalizedNews(RW_MapAlert mapAlert)
        {
			// Left as null, not an empty string, for any alert type the switch does not handle.
			string news = null;

			switch(mapAlert.MapAlertType)
			{
                case RW_MapAlertType.Fog:
                    news = Localization.Get(FOG_NEWS_KEY).Format(mapAlert.Airport.Name);
                    break;
                case RW_MapAlertType.Rain:
                    news = Localization.Get(RAIN_NEWS_KEY).Format(mapAlert.Airport.Name);
					break;
                case RW_MapAlertType.Snow:
                    news = Localization.Get(SNOW_NEWS_KEY).Format(mapAlert.Airport.Name);
					break;
                case RW_MapAlertType.Storm:
                    news = Localization.Get(STORM_NEWS_KEY).Format(mapAlert.Airport.Name);
					break;
                case RW_MapAlertType.Wind:
                    // Mathf.RoundToInt rounds halves to the nearest even number, so a wind of 12.5
                    // shows as 12 and 13.5 as 14. This branch also reads Airport.CurrentWeather,
                    // so both have to be set.
                    news = Localization.Get(WIND_NEWS_KEY).Format(Mathf.RoundToInt(mapAlert.Airport.CurrentWeather.Wind), mapAlert.Airport.Name);
					break;
			} 

			return news;
        }
	}

	/// <summary>
	/// Hint keys for the world map, hangar and home screens; singular and plural forms and
	/// first-time variants are separate keys, and the caller chooses which one applies.
	/// </summary>
	public class Hints
	{
        public const string BuyLicense              = "hint_worldmap_buy_license";
        public const string BuyLicenses             = "hint_worldmap_buy_licenses";
        public const string BuyNewAircraft          = "hint_worldmap_buy_newaircraft_license";
        public const string BuyNewAircrafts         = "hint_worldmap_buy_newaircrafts_licenses";
        public const string NewLicenseGot           = "hint_worldmap_new_license_got";
        public const string NewLicensesGot          = "hint_worldmap_new_licenses_got";
        public const string NewHubGot               = "hint_worldmap_new_hub_got";
        public const string NewAircraftGot          = "hint_worldmap_new_firstlicense_got";
        public const string NewAircraftsGot         = "hint_worldmap_new_firstlicenses_got";
        public const string LicenseReady            = "hint_worldmap_license_ready";
        public const string AircraftCompleted       = "hint_worldmap_aircraft_completed1";
        public const string AircraftsCompleted      = "hint_worldmap_aircrafts_completed1";
        public const string NoRoutesEnoughtSoftFirstTime      = "hint_worldmap_noroutes_vcsok_firsttime";
        public const string NoRoutesNotEnoughtSoftFirstTime   = "hint_worldmap_noroutes_novcs_firsttime";
        public const string NoRoutesAvailable       = "hint_worldmap_noroutes";
        public const string RoutesAvailableButNoFPsFirstTime       = "hint_worldmap_routesok_nofps_firsttime";
        public const string RoutesAvailableButNoContractsForSelAircraft = "hint_worldmap_routesok_nocontrforselaircraft";
        public const string NoRoutesNewContractAttempt = "hint_worldmap_noroutes_newcontractattempt";
        public const string ContractCompleted       = "hint_worldmap_contract_completed";

        public const string RankUp      = "hint_hangar_rankup";
        public const string LevelUp     = "hint_hangar_levelup";
        public const string UnlockedLicenses = "hint_hangar_unlockedlicenses";
        public const string UnlockedAircrafts = "hint_hangar_unlockedaircrafts";
        public const string LicenseGot         = "hint_hangar_licensegot";
        public const string AircraftGot        = "hint_hangar_aircraftgot";
        public const string PendingExHangar    = "hint_hangar_pendingex";
        public const string PendingExAircrHangar    = "hint_aircrhangar_pendingex";
        public const string NextObjective = "hint_home_next_objective";
        public const string PremiumInsteadGrind = "hint_premium_instead_grind";

	}

	public class AirlineSettings
	{
        public const string SelectPart = "airline_settings_select_part";
	}

	/// <summary>
	/// Skip-taxi confirmation popup; PopupSkipFlightComplete below uses the same four-key layout.
	/// </summary>
	public class PopupSkipTaxi
	{
		public const string Title = "popup_skip_taxi_title";
		public const string Message = "popup_skip_taxi_message";
		public const string Ok = "popup_skip_taxi_ok";
		public const string Cancel = "popup_skip_taxi_cancel";
	}

    public class PopupSkipFlightComplete
	{
        public const string Title = "popup_skip_fc_title";
        public const string Message = "popup_skip_fc_message";
        public const string Ok = "popup_skip_fc_ok";
        public const string Cancel = "popup_skip_fc_cancel";
	}

    public class Alert
    {
        public const string TaxiSpeed = "gen_taxispeed_alert";
    }

	/// <summary>
	/// Challenge keys, a table mapping challenge types to keys, and helpers that derive label and
	/// description keys from a type.
	/// </summary>
	public class Challenge
	{
        public const string HitPoint = "challenge_hitpoint";
		public const string ShortLanding = "challenge_shortlanding";
		public const string FastLanding = "challenge_fastlanding";
		public const string SoftLanding = "challenge_softlanding";
		public const string FastTakeoff = "challenge_fasttakeoff";
		public const string HighPoint = "challenge_highpoint";
		public const string HighSpeed = "challenge_highspeed";
		public const string Planing = "challenge_planing";
		public const string StopHere = "challenge_stophere";

        /// <summary>
        /// The values repeat the HitPoint to StopHere constants as literals, and INVALID maps to an
        /// empty string. A type not listed is handled in GetKeyFromChallenge, which logs and falls
        /// back rather than throwing.
        /// </summary>
        private static readonly Dictionary<RW_ChallengeType, string> challengeText = new Dictionary<RW_ChallengeType, string>()
		{
            { RW_ChallengeType.INVALID, string.Empty },
			{ RW_ChallengeType.HIT_POINT, "challenge_hitpoint" },
            { RW_ChallengeType.SHORT_LANDING, "challenge_shortlanding" },
			{ RW_ChallengeType.FAST_LAND, "challenge_fastlanding" },
			{ RW_ChallengeType.SOFT_LAND, "challenge_softlanding" },
			{ RW_ChallengeType.FAST_TAKEOFF, "challenge_fasttakeoff" },
            { RW_ChallengeType.HIGH_POINT, "challenge_highpoint" },
			{ RW_ChallengeType.HIGH_SPEED, "challenge_highspeed" },
			{ RW_ChallengeType.PLANING, "challenge_planing" },
			{ RW_ChallengeType.STOP_HERE, "challenge_stophere"  }
		};

        /// <summary>
        /// Suffix that GetDescKeyFromChallenge joins onto a challenge key.
        /// </summary>
        const string Desc = "_desc";

		public const string EndTime = "challenge_failfor_time";

		public const string FailForStall = "challenge_failfor_stall";

        public const string Best = "challenge_best";
        public const string Distance = "challenge_distance";
        public const string Time = "challenge_time";
        public const string Softness = "challenge_softness";

        public const string ChallengeFailedRunwayExited = "mission_end_challenge_failed_runway_exited";

        public const string ResultInMeters = "challenge_result_in_meters";
        public const string InvalidResultInMeters = "challenge_invalid_result_in_meters";

        public const string ResultInMetersPerSecond = "challenge_result_in_meters_per_second";
        public const string InvalidResultInMetersPerSecond = "challenge_invalid_result_in_meters_per_second";

        public const string ResultInTimeUnit = "challenge_result_in_time_unit";
        public const string InvalidResultInTimeUnit = "challenge_invalid_result_in_time_unit";

        public const string CountdownInTimeUnit = "challenge_countdown_in_time_unit";

		/// <summary>
		/// Returns the mapped key or, for an unmapped type, logs an error and returns the enum's
		/// name, so the caller always gets a non-null string. Examples: HIGH_SPEED gives
		/// challenge_highspeed, INVALID gives an empty string.
		/// </summary>
		public static string GetKeyFromChallenge(RW_ChallengeType challenge)
		{
			if(challengeText.ContainsKey(challenge))
			{
				return challengeText[challenge];
			}

			// Logged on every call with an unmapped type, so a missing entry shows up in the log
			// each time it is used.
			Debug.LogError("challengeType " + challenge.ToString() + " not mapped");

            return challenge.ToString();

		}

        /// <summary>
        /// Appends _desc to whatever GetKeyFromChallenge returns: HIT_POINT gives
        /// challenge_hitpoint_desc, INVALID gives just _desc, and an unmapped type gives its enum
        /// name plus _desc after logging.
        /// </summary>
        public static string GetDescKeyFromChallenge(RW_ChallengeType challenge)
		{
			return GetKeyFromChallenge(challenge) + Desc;
		}
	}

	/// <summary>
	/// Builds rank title and description keys from a rank number.
	/// </summary>
	public class Ranking
	{
		const string RANK_TITLE_FORMAT = "rank_{0}_title";
		const string RANK_DESC_FORMAT = "rank_{0}_desc";

		/// <summary>
		/// Passes rank to the Format extension on the rank_{0}_title pattern;
		/// Leaderboards.GetChallengeTitleByRank uses this key to look up the rank title.
		/// </summary>
		public static string GetRankTitleKey(int rank)
		{
            return RANK_TITLE_FORMAT.Format(rank);
		}

		public static string GetRankDescKey(int rank)
		{
            return RANK_DESC_FORMAT.Format(rank);
		}
	}

	/// <summary>
	/// Localized text for the first visit to a section, currently only the grind section.
	/// </summary>
	public class FirstTimeInSection
	{
		const string GrindKey = "firsttime_in_grind";

		/// <summary>
		/// Returns a new one-element array of localized text on each call, so callers can change it
		/// freely; unlike Tutorial.GetDialoguesForKey, which returns keys in the same array shape,
		/// this returns text that is already looked up.
		/// </summary>
		public static string[] GetMessagesForGrind()
		{

			return new string[]{Localization.Get(GrindKey)};
		}
	}
}
