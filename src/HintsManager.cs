/*
 * Turns game events and player state into queued dialogue hints, and works out whether the player
 * must grind and for which currency. The private constructor subscribes to player, contract and
 * currency events; the handlers only set flags or remember the latest airport or contract. License
 * gains are queued by UpdateLicesesGot. The public Check/Show methods later drain these flags and
 * queues into localized message lists and show them through
 * ApplicationContext.current.ui.ShowDialogues. Most one-time hints are marked in PlayerPrefs under
 * per-license, per-airplane or fixed keys, so they survive restarts. The worldmap sequence runs as
 * chained callbacks, so each dialogue opens only after the previous step ends.
 */
using System.Linq;
using UnityEngine;
using System.Collections.Generic;

public class HintsManager
{
	private const int MAX_ENQUEUED_MSG = 1;
	/// <summary>
	/// Passed as the extra width argument to ShowDialogues, but only by the no-routes dialogues in
	/// ShowAvailableActivitiesHints.
	/// </summary>
	private const int NO_ROUTES_DIALOG_WIDTH = 630; // The custom dialog width for the "no routes available"
	/// <summary>
	/// Checked against the persistent "hint_contract_collect_count" pref, so the cap spans sessions
	/// and is not reset by Reset.
	/// </summary>
	private const int MAX_HINT_COLLECT_CONTRACT_COUNT = 3; // The maximum amount of times a complete contract hint will be shown
	/// <summary>
	/// CheckNextObjectiveHints shows its hint only when the routes still missing for the next
	/// objective equal this value or NEXT_RANK_HINT_2 exactly, e.g. 3 routes away, not 4.
	/// </summary>
	private const int NEXT_RANK_HINT_1 = 3; //Next rank dist in routes to launch hint
	private const int NEXT_RANK_HINT_2 = 8; //Next rank dist in routes to launch hint
	/// <summary>
	/// Worked example: with 1000 soft and 25 missing, the stored threshold is 1000 + ceil(25 * 0.3)
	/// = 1008.
	/// </summary>
	private const float NORMALIZED_GRIND_VCS_HINT = 0.3f; // Fraction of the missing soft currency added to the current amount to get the premium hint threshold
	
	/// <summary>
	/// Marks that the last grind type has not yet been read from PlayerPrefs; no GrindNeeded member
	/// uses -1.
	/// </summary>
	private const GrindNeeded	InvalidGrindNeeded = (GrindNeeded)(-1);
	
	/// <summary>
	/// NeedToGrind treats every value above NONE as needing a grind. The numeric values are stored
	/// in the "hint_last_grind_type" pref, so renumbering changes how saved values are read.
	/// </summary>
	public enum GrindNeeded {
		NONE = 0,
		SOFT = 1,
		FP = 2,
		ALL = 3
	}
	
	private static HintsManager	m_instance;
	/// <summary>
	/// Set by OnAirportUpdated and cleared once ShowUnlockedAirports has shown it, so only the most
	/// recent unlock is announced.
	/// </summary>
	private	RW_Airport			m_newUnlockedAirport; // Last unlocked Airport
	/// <summary>
	/// Cleared only when CheckContractCompleted actually emits its hint.
	/// </summary>
	private UserContractData m_contractToNotify; // Last completed contract
	private	bool				m_notifyRankUp;
	private	bool				m_notifyLevelUp;
	private	bool				m_notifyLicenseInHangar;
	private bool				m_notifyNewPurchasables;

	private System.Action m_rankupMessagesEndedCBK;

	/// <summary>
	/// The worldmap, aircraft-completed and hangar queues are filled by UpdateLicesesGot and
	/// emptied by the methods that report them; one license can sit in several queues at once.
	/// </summary>
	private List<LicenseData>	m_newLicGotNotifyWorldmap = new List<LicenseData>(); // Every license notified but not shown
	private List<LicenseData>	m_newAircraftsZeroLicensesGot = new List<LicenseData>(); // Aircrafts license zero but not shown
	private List<LicenseData>	m_aircraftCompletedLicenses = new List<LicenseData>(); // Licenses got completing an aircraft but not shown
	private List<LicenseData>	m_newLicGotNotifyHangar = new List<LicenseData>(); // Licenses got not shown in the aircraft hangar

	/// <summary>
	/// Mirrors the "hint_last_grind_type" pref. CheckPremiumInsteadGrindHint reads it, so it only
	/// reflects the state as of the last GetGrindNeeded call.
	/// </summary>
	private GrindNeeded			m_lastGrindNeeded = InvalidGrindNeeded;
	/// <summary>
	/// Holds the route cap for which the no-routes hint was last shown.
	/// ShowAvailableActivitiesHints skips that hint until the cap changes. Reset sets it back to 0.
	/// </summary>
	private int					m_lastNotifiedRoutesCap = 0;

	/// <summary>
	/// Created lazily on first access. Event subscriptions start only then, so events raised before
	/// the first access set no flags.
	/// </summary>
	public static HintsManager instance
	{
		get
		{
			if (m_instance == null)
			{
				m_instance = new HintsManager();
			}

			return m_instance;
		}
	}

	private HintsManager()
	{
		PlayerData.LevelUp += OnLevelUp;
		PlayerData.RankUp += OnRankUp;
		PlayerData.AirportsUpdated += OnAirportUpdated;
		UserContractData.ContractCompleted += OnContractCompleted;
		Currencies.SoftCurrenciesUpdated += OnSoftUpdate;
	}

	~HintsManager()
	{
		PlayerData.LevelUp -= OnLevelUp;
		PlayerData.RankUp -= OnRankUp;
		PlayerData.AirportsUpdated -= OnAirportUpdated;
		UserContractData.ContractCompleted -= OnContractCompleted;
		Currencies.SoftCurrenciesUpdated -= OnSoftUpdate;
	}

	private void	OnLevelUp(int prevLevel, int newLevel)
	{
		// Level 1 and equal or lower levels set the flag to false, so a later non-increasing event
		// can clear a pending level-up hint before it is shown.
		m_notifyLevelUp = newLevel > 1 && newLevel > prevLevel;
	}

	private void	OnRankUp(int prevRank, int newRank)
	{
		// Like OnLevelUp, this overwrites the flag rather than accumulating it. A rank-up is only
		// shown when a level-up is pending too, since ShowLevelupRankupHints first requires
		// m_notifyLevelUp.
		m_notifyRankUp = newRank > 1 && newRank > prevRank;
	}

	private void	OnAirportUpdated(RW_Airport newAirport)
	{
		// The end-of-game airport is never stored, so ShowUnlockedAirports shows no hub hint for
		// it.
		if (newAirport.Ident != RW_Main.EndOfGameAirport.Ident)
		{
			m_newUnlockedAirport = newAirport;
		}
	}

	private void OnContractCompleted(UserContractData completed) {
		// Contracts completed before the server is initialized or during the tutorial are ignored,
		// not queued for later.
		if ((ApplicationContext.current.isServerPlayfabInitialized) && !ApplicationContext.current.serverPlayFab.isTutorial) {
			m_contractToNotify = completed;
		}
	}

	private void OnSoftUpdate(int prev, int curr) {
		// Any soft increase arms CheckNewPurchasableLicense. A later decrease clears the flag
		// again if it has not been consumed yet.
		m_notifyNewPurchasables = curr > prev;
	}

	/// <summary>
	/// Clears only the in-memory queues and flags. PlayerPrefs markers and m_lastGrindNeeded are
	/// kept, so hints already shown stay suppressed.
	/// </summary>
	public void		Reset()
	{
		m_newLicGotNotifyWorldmap.Clear();
		m_newAircraftsZeroLicensesGot.Clear();
		m_aircraftCompletedLicenses.Clear();
		m_newLicGotNotifyHangar.Clear();
		m_newUnlockedAirport = null;
		m_contractToNotify = null;
		m_notifyRankUp = false;
		m_notifyLevelUp = false;
		m_notifyLicenseInHangar = false;
		m_notifyNewPurchasables = false;
		m_lastNotifiedRoutesCap = 0;
	}

	// ------------------- GRIND -------------------
	public void CheckFirstTimeInGrind() {
		// The pref key doubles as a persistent once-only flag; it is set before the dialogue
		// opens, so closing the app mid-dialogue will not repeat it.
		if (PlayerPrefs.GetInt("firsttime_grind", -1) != 1) {

			PlayerPrefs.SetInt("firsttime_grind", 1);
			ApplicationContext.current.ui.ShowDialogues( LocalizationKeys.FirstTimeInSection.GetMessagesForGrind(), 0, DialoguesContent.CharacterSide.RIGHT, DialoguesContent.BackgroundType.DARK_SKIP, null ) ;
		}
	}

	// ------------------- WORLDMAP -------------------
	public void CheckWorldmapRefreshHints()
	{
		if ((ApplicationContext.current.isServerPlayfabInitialized) && !ApplicationContext.current.serverPlayFab.isTutorial)
		{
			List<string>	messages = new List<string>();

			// Check if new aircrafts has been completed
			List<string>	aircraftsCompletedMessages	= CheckAircraftCompleted();

			// Check licenses got and not play
			aircraftsCompletedMessages.AddRange(CheckNewLicenseGot());
			messages.AddRange(aircraftsCompletedMessages);
	
			// Check license for exam availables
			messages.AddRange(CheckAvailableExams());
			
			// Check contracts completed that are interesting to announce
			messages.AddRange(CheckContractCompleted());
	
			if (messages.Count > 0) {
				ApplicationContext.current.ui.ShowDialogues( messages.ToArray(), 0, DialoguesContent.CharacterSide.RIGHT, DialoguesContent.BackgroundType.DARK_SKIP, null ) ;
			}
		}
	}

	/// <summary>
	/// Each step takes the next one as its callback, so the dialogues appear in sequence:
	/// level/rank, unlocked airport, purchasable licenses with the next objective, then available
	/// activities. A step with nothing to show calls its callback at once.
	/// </summary>
	public void CheckWorldmapContractsStateChangedHints(bool returningFromActivity, string selectedAircraftID) {
		if ((ApplicationContext.current.isServerPlayfabInitialized) && !ApplicationContext.current.serverPlayFab.isTutorial)
		{
			//Level or rankup def		
			ShowLevelupRankupHints(()=> { 
				//Unlocked airport hint
				ShowUnlockedAirports(()=> { 
					//Other worldmap hints
					ShowOtherWorldmapHints(()=> { 
						//Available actions
						ShowAvailableActivitiesHints(selectedAircraftID, null);
					});
				});
			});
		}
	}

	public void	CheckContracsAvailable(string aircraftID)
	{
		// Skipped while the flight list shows only grinds; otherwise warns when no listed contract
		// uses the given airplane.
		if (!RW_Main.FlightlistOnlyShowGrinds && !RW_Main.Contracts.Exists((c) => c.AirplaneID == aircraftID))
		{
			ApplicationContext.current.ui.ShowDialogues( new string[] { "hint_worldmap_routesok_nocontrforselaircraft" }, 0, DialoguesContent.CharacterSide.RIGHT, DialoguesContent.BackgroundType.DARK_SKIP, null ) ;
		}
	}

	private List<string> CheckNextObjectiveHints() {

		var messages = new List<string>() ;
		if ((ApplicationContext.current.isServerPlayfabInitialized) && !ApplicationContext.current.serverPlayFab.isTutorial)
		{
			
			ServerPlayFab playfab = ApplicationContext.current.serverPlayFab ;
			var objective = playfab.playerData.GetNextObjective();
			// Example: objective value1 of 20 and 12 routes gives dist 8, which matches
			// NEXT_RANK_HINT_2. An empty value2 suppresses the hint whatever the distance.
			int dist = objective.value1 - playfab.playerData.routes;
			if ( !string.IsNullOrEmpty(objective.value2 )) {
				
				if (dist == NEXT_RANK_HINT_1) {
					string msgHint1 = StringExt.Format(Localization.Get("hint_home_next_objective"),dist, objective.value2);
					messages.Add(msgHint1); 
				}				
				else if (dist == NEXT_RANK_HINT_2) {
					string firstmsg = StringExt.Format(Localization.Get("hint_home_next_objective"),dist, objective.value2);
					messages.Add(firstmsg);	
				}
			}
		}
		return messages;
	}

	private void	OnRankupDialogueShowCompleted(UIContent dialoguesContent)
	{
		// Unsubscribes itself so the rank-up animation starts once per dialogue, even if the
		// content raises OnShowCompleted again.
		dialoguesContent.OnShowCompleted -= OnRankupDialogueShowCompleted;

		WorldMapContent	worldMapContent = ApplicationContext.current.ui.GetContentByName("WorldMapContent") as WorldMapContent;

		worldMapContent.ShowRankUpAnimation();
	}

	private void	OnRankupDialogueClosed()
	{
		WorldMapContent	worldMapContent = ApplicationContext.current.ui.GetContentByName("WorldMapContent") as WorldMapContent;

		// Passes the callback stored by ShowLevelupRankupHints, so the rest of the worldmap chain
		// continues only after the rank-up animation is hidden.
		worldMapContent.HideRankUpAnimation(m_rankupMessagesEndedCBK);
	}

	private void	ShowUnlockedAirports(System.Action onShowEnded)
	{
		List<string>	messages = new List<string>();

		if (m_newUnlockedAirport != null)
		{
			messages.Add(StringExt.Format(Localization.Get("hint_worldmap_new_hub_got") , m_newUnlockedAirport.Name));

			WorldMapContent	worldMapContent = ApplicationContext.current.ui.GetContentByName("WorldMapContent") as WorldMapContent;

			// The worldmap content receives onShowEnded, so the chain continues when the airport
			// presentation ends, not when the dialogue (shown with no callback) closes.
			worldMapContent.LoadUnlockedAirport(m_newUnlockedAirport, onShowEnded);
			m_newUnlockedAirport = null;

			ApplicationContext.current.ui.ShowDialogues( messages.ToArray(), 0, DialoguesContent.CharacterSide.RIGHT, DialoguesContent.BackgroundType.CLEAR_SKIP, null) ;
		}
		else {
			// InvokeSafe is used because the callback may be null.
			onShowEnded.InvokeSafe();
		}
	}

	private void	ShowOtherWorldmapHints(System.Action onShowEnded)
	{
		if ((ApplicationContext.current.isServerPlayfabInitialized) && !ApplicationContext.current.serverPlayFab.isTutorial)
		{
		
			List<string>	messages = new List<string>();

			// Check if new license has been purchased
			messages.AddRange(CheckNewPurchasableLicense());
			messages.AddRange(CheckNextObjectiveHints());

			if (messages.Count > 0)
				ApplicationContext.current.ui.ShowDialogues( messages.ToArray(), 0, DialoguesContent.CharacterSide.RIGHT, DialoguesContent.BackgroundType.DARK_SKIP, onShowEnded);
			else
				onShowEnded.InvokeSafe();

		}
	}


	public void ShowComingFromActivityHints() {
		
		// The purchasable-license hints come first; the premium hint is appended to the same list
		// so both appear in one dialogue.
		List<string>	messages = CheckNewPurchasableLicense();
		messages.AddRange(CheckPremiumInsteadGrindHint());

		if (messages.Count > 0) {
			ApplicationContext.current.ui.ShowDialogues( messages.ToArray(), 0, DialoguesContent.CharacterSide.RIGHT, DialoguesContent.BackgroundType.DARK_SKIP, null);
		}	
	}

	// ------------------- HANGAR -------------------
	public void	CheckHangarHints()
	{
		List<string>	messages = CheckPendingExamHangar();

		if (messages.Count > 0) {
			ApplicationContext.current.ui.ShowDialogues( messages.ToArray(), 0, DialoguesContent.CharacterSide.RIGHT, DialoguesContent.BackgroundType.DARK_SKIP, null) ;
		}
	}

	public void	CheckAircraftHangarHints()
	{
		List<string>	messages = CheckLicenseGotAircraftHangar();

		if (messages.Count > 0) {
			ApplicationContext.current.ui.ShowDialogues( messages.ToArray(), 0, DialoguesContent.CharacterSide.RIGHT, DialoguesContent.BackgroundType.DARK_SKIP, null) ;
		}
	}
	
	// ------------------- LICENSES -------------------
	// This function must be called only when a license has been obtained
	public void	UpdateLicesesGot(LicenseData newLicense)
	{
		m_notifyLicenseInHangar = true;

		// Each license is queued at most once across sessions. GetMessagesForAircrafts and
		// GetMessagesForLicenses set the "hint_licensegot_" key when they report it. The hangar
		// flag is set even when the server is not initialized.
		if ((ApplicationContext.current.isServerPlayfabInitialized) && PlayerPrefs.GetInt(StringExt.Format("hint_licensegot_{0}", newLicense.LicenseID), -1) != 1)
		{
			List<LicenseData>	aircraftLicenses = ApplicationContext.current.serverPlayFab.datasets.GetLicensesOfAirplane(newLicense.AirplaneID);
			LicenseData			licenseZero = ApplicationContext.current.serverPlayFab.datasets.GetLicenseZeroOfAirplane(newLicense.AirplaneID);
			// Assumes the dataset returns the airplane's licenses in order, so Last() is the final
			// one; an empty list would make Last() throw.
			LicenseData			lastLicense = aircraftLicenses.Last();

			// If it's an aircraft license zero
			if (newLicense.LicenseID == licenseZero.LicenseID)
			{
				m_newAircraftsZeroLicensesGot.Add(newLicense);
			}
			// If it's the last license of an aircraft
			else if (newLicense.LicenseID == lastLicense.LicenseID)
			{
				m_aircraftCompletedLicenses.Add(newLicense);
				m_newLicGotNotifyWorldmap.Add(newLicense);
			}
			// If I must notify it on the worldmap
			else
			{
				m_newLicGotNotifyWorldmap.Add(newLicense);
			}

			// Every license that passes the check is queued for the hangar hint, whichever branch
			// took it.
			m_newLicGotNotifyHangar.Add(newLicense);
		}
	}

	private List<string>	CheckNewPurchasableLicense()
	{
		List<string>	messages = new List<string> ();
		
		if ((ApplicationContext.current.isServerPlayfabInitialized) && m_notifyNewPurchasables)
		{
			// The flag is consumed at the start, so a later call finds nothing unless the soft
			// currency rises again.
			m_notifyNewPurchasables = false;

			List<string>	licenseMessages = new List<string>();
			List<string>	aircraftMessages = new List<string>();
			Datasets		datasets = ApplicationContext.current.serverPlayFab.datasets;
			PlayerData		playerData = ApplicationContext.current.serverPlayFab.playerData;
			List<LicenseData>	licensesData = datasets.licenseData;
			int 			userSoft = playerData.userCurrency.SoftCurrency;

			for (int i = 0; i < datasets.airplanesData.Count; ++i)
			{
				// Check airplanes
				var airplaneID = datasets.airplanesData[i].AirplaneID;
				var aircraft = datasets.GetLicenseZeroOfAirplane(airplaneID);
				if ((aircraft.GetLicenseStatus() == LicenseData.LicenseStatus.AVAILABLE) && aircraft.VCS <= userSoft)
				{
					// The PlayerPrefs key is set as soon as the message is built, so each aircraft
					// or license is announced at most once across sessions.
					if (PlayerPrefs.GetInt(StringExt.Format("hint_buylic_{0}", aircraft.LicenseID), -1) != 1)
					{
						PlayerPrefs.SetInt(StringExt.Format("hint_buylic_{0}", aircraft.LicenseID), 1);
					
						var aircraftMessage = 
							StringExt.Format(Localization.Get("hint_worldmap_buy_newaircraft_license") , datasets.GetAirplane(aircraft.AirplaneID).AirplaneName);
						aircraftMessages.Add(aircraftMessage);
					}
				}
				// Check licenses
				for (int j = 1; j < licensesData.Count; ++j)
				{
					LicenseData	license = licensesData[j];

					if ((license.GetLicenseStatus() == LicenseData.LicenseStatus.AVAILABLE) && license.VCS <= userSoft)
					{
						if (PlayerPrefs.GetInt(StringExt.Format("hint_buylic_{0}", license.LicenseID), -1) != 1)
						{
							PlayerPrefs.SetInt(StringExt.Format("hint_buylic_{0}", license.LicenseID), 1);

							var licenseMessage = 	StringExt.Format(Localization.Get("hint_worldmap_buy_license"), license.LicenseName, datasets.GetAirplane(license.AirplaneID).AirplaneName);
							licenseMessages.Add(licenseMessage);
						}
					}
				}
			}

			// More than one entry collapses into a single summary with the count. Example: three
			// new affordable aircraft give one "newaircrafts" message formatted with 3.
			if (aircraftMessages.Count > 1) {		
				var msg = StringExt.Format(Localization.Get("hint_worldmap_buy_newaircrafts_licenses"), aircraftMessages.Count);
				aircraftMessages.Clear();
				aircraftMessages.Add(msg);
			}
			
			if (licenseMessages.Count > 1) {
				var msg = StringExt.Format(Localization.Get("hint_worldmap_buy_licenses"), licenseMessages.Count);
				licenseMessages.Clear();
				licenseMessages.Add(msg);
			}
			
			if (aircraftMessages.Count + licenseMessages.Count > 0) {
				// The lists are reused as the result, so aircraft hints always come before license
				// hints.
				messages = aircraftMessages;
				messages.AddRange(licenseMessages);
				PlayerPrefs.Save();
			}
		}

		return messages;
	}

	private List<string>	CheckNewLicenseGot()
	{
		List<string>	aircraftMessages = GetMessagesForAircrafts(Localization.Get("hint_worldmap_new_firstlicense_got"), Localization.Get("hint_worldmap_new_firstlicenses_got"));
		List<string>	licenseMessages = GetMessagesForLicenses(Localization.Get("hint_worldmap_new_license_got"), Localization.Get("hint_worldmap_new_licenses_got"));
		aircraftMessages.AddRange(licenseMessages);

		return aircraftMessages;
	}

	private List<string> CheckContractCompleted() {
		List<string> messages = new List<string> ();
		if (m_contractToNotify != null) {
			// The count is persistent, so after MAX_HINT_COLLECT_CONTRACT_COUNT hints nothing is
			// shown and the pending contract stays set.
			int notifyCount = PlayerPrefs.GetInt("hint_contract_collect_count", 0);
			if (notifyCount < MAX_HINT_COLLECT_CONTRACT_COUNT) {
				m_contractToNotify = null;
				messages.Add (Localization.Get ("hint_worldmap_contract_completed"));
				PlayerPrefs.SetInt ("hint_contract_collect_count", notifyCount + 1);
			}
		}
		return messages;
	}

	private List<string>	GetMessagesForAircrafts(string messageFormat, string messageFormatForGroup)
	{
		List<string>	messages = new List<string>();
		
		if ((ApplicationContext.current.isServerPlayfabInitialized) && (m_newAircraftsZeroLicensesGot.Count > 0))
		{
			// Several new aircraft become one grouped message. Example: two queued licenses with
			// NewRoute 2 and 3 format the group text with (2, 5).
			if (m_newAircraftsZeroLicensesGot.Count > 1)
			{
				int		newRoutesCount = 0;

				m_newAircraftsZeroLicensesGot.ForEach((license) => newRoutesCount += license.NewRoute);

				string	message = StringExt.Format(messageFormatForGroup, m_newAircraftsZeroLicensesGot.Count, newRoutesCount);
	
				messages.Add(message);
			}
			else
			{
				Datasets	datasets = ApplicationContext.current.serverPlayFab.datasets;

				for (int i = 0; i < m_newAircraftsZeroLicensesGot.Count; ++i)
				{
					LicenseData	aircraftLicense = m_newAircraftsZeroLicensesGot[i];
					string		message = StringExt.Format(messageFormat, datasets.GetAirplane(aircraftLicense.AirplaneID).AirplaneName, aircraftLicense.NewRoute);

					messages.Add(message);
				}
			}

			// Mark as notified in local
			for (int i = 0; i < m_newAircraftsZeroLicensesGot.Count; ++i)
			{
				// Marks each reported license so UpdateLicesesGot will not queue it again in a
				// later session.
				PlayerPrefs.SetInt(StringExt.Format("hint_licensegot_{0}",m_newAircraftsZeroLicensesGot[i].LicenseID), 1);
			}

			m_newAircraftsZeroLicensesGot.Clear();
			PlayerPrefs.Save();
		}

		return messages;
	}

	private List<string>	GetMessagesForLicenses(string messageFormat, string messageFormatForGroup)
	{
		List<string>	messages = new List<string>();
		
		if ((ApplicationContext.current.isServerPlayfabInitialized) && (m_newLicGotNotifyWorldmap.Count > 0))
		{
			// Same grouping as GetMessagesForAircrafts, but on the worldmap queue; a single
			// license is described by its own name and route count.
			if (m_newLicGotNotifyWorldmap.Count > 1)
			{
				int		newRoutesCount = 0;

				m_newLicGotNotifyWorldmap.ForEach((license) => newRoutesCount += license.NewRoute);

				string	message = StringExt.Format(messageFormatForGroup, m_newLicGotNotifyWorldmap.Count, newRoutesCount);
	
				messages.Add(message);
			}
			else
			{
				for (int i = 0; i < m_newLicGotNotifyWorldmap.Count; ++i)
				{
					LicenseData	license = m_newLicGotNotifyWorldmap[i];
					string		message = StringExt.Format(messageFormat, license.LicenseName, license.NewRoute);

					messages.Add(message);
				}
			}

			// Mark as notified in local
			for (int i = 0; i < m_newLicGotNotifyWorldmap.Count; ++i)
			{
				PlayerPrefs.SetInt(StringExt.Format("hint_licensegot_{0}",m_newLicGotNotifyWorldmap[i].LicenseID), 1);
			}

			m_newLicGotNotifyWorldmap.Clear();
			PlayerPrefs.Save();
		}

		return messages;
	}

	private List<string>	CheckAvailableExams()
	{
		List<string>	messages = new List<string>();

		if (ApplicationContext.current.isServerPlayfabInitialized)
		{
			Datasets					datasets = ApplicationContext.current.serverPlayFab.datasets;
			PlayerData					playerData = ApplicationContext.current.serverPlayFab.playerData;
			List<UserLicenseData>		licenses = playerData.patentsData;

			for (int i = 0; i < licenses.Count; ++i)
			{
				UserLicenseData	userLicense = licenses[i];
				LicenseData		license = userLicense.License;

				// The "hint_examavailable_" key makes each exam announcement once only. A license
				// whose exam is already announced stays silent even if it leaves and re-enters
				// EXAM status.
				if ((license.GetLicenseStatus() == LicenseData.LicenseStatus.EXAM) && PlayerPrefs.GetInt(StringExt.Format("hint_examavailable_{0}", userLicense.LicenseID), -1) != 1)
				{
					PlayerPrefs.SetInt(StringExt.Format("hint_examavailable_{0}", userLicense.LicenseID), 1);

					string	message = StringExt.Format(Localization.Get("hint_worldmap_license_ready"), license.LicenseName, datasets.GetAirplane(userLicense.AirplaneID).AirplaneName);

					messages.Add(message);
				}
			}

			if (messages.Count > 0)
			{
				PlayerPrefs.Save();
			}
		}

		return messages;
	}

	List<string>	CheckAircraftCompleted()
	{
		List<string>	messages = new List<string>();

		if (ApplicationContext.current.isServerPlayfabInitialized)
		{
			for (int i = 0; i < m_aircraftCompletedLicenses.Count; ++i)
			{
				LicenseData	license = m_aircraftCompletedLicenses[i];
	
				// Keyed by airplane, so completing the same airplane again is not announced twice.
				if (PlayerPrefs.GetInt(StringExt.Format("hint_airccompleted_{0}", license.AirplaneID), -1) != 1)
				{
					PlayerPrefs.SetInt(StringExt.Format("hint_airccompleted_{0}", license.AirplaneID), 1);

					string	message = StringExt.Format(Localization.Get("hint_worldmap_aircraft_completed1"),
						ApplicationContext.current.serverPlayFab.datasets.GetAirplane(license.AirplaneID).AirplaneName);
				
					messages.Add(message);
				}	
			}

			if (messages.Count > 0)
			{
				// Several completed aircraft become one message carrying the count.
				if (messages.Count > 1)
				{
					int	msgCount = messages.Count;

					messages.Clear();
					messages.Add(StringExt.Format(Localization.Get("hint_worldmap_aircrafts_completed1"), msgCount));
				}
				
				// The queue is cleared only when at least one new message was produced.
				m_aircraftCompletedLicenses.Clear();
				PlayerPrefs.Save();
			}
		}

		return messages;
	}
	
	// ------------------- GRIND -------------------
	public GrindNeeded GetGrindNeeded() {
		var result = GrindNeeded.NONE;
		
		int currSoft = 0;
		int vcsHint = 0;
		// When the server is not ready or the tutorial is running, result stays NONE, but the pref
		// bookkeeping below still runs with that value.
		if ((ApplicationContext.current.isServerPlayfabInitialized) && !ApplicationContext.current.serverPlayFab.isTutorial) {

			var playerData = ApplicationContext.current.serverPlayFab.playerData;

			// 0- Check if we have done the game
			if ( playerData.IsEndOfGame) {
				result = GrindNeeded.ALL;
			}
			else {
				// 1- Can't start a contract
				var activeContracts = playerData.userContracts.FindAll(c => !c.IsExpired);
				if (activeContracts.Count == 0) {

					// 1.1- Check if there are routes available
					var inProgressLicense = playerData.GetInProgressLicense();
					var maxAirRoutes = playerData.userAirRoutes.Count == playerData.userMaxAirRouteNumber;

					if (!maxAirRoutes) {
						int userFP = ApplicationContext.current.serverPlayFab.playerData.userCurrency.PilotPointCurrency;
						// Ends as the largest Cost among the contracts counted, not a sum.
						// Example: costs 5, 12 and 8 give 12, so FP is needed if the player has
						// fewer than 12 pilot points.
						var fpCostSum = 0;
						var activeContractsCount = 0;
						if (inProgressLicense == null) {// If there isn't any in progress license within contracts all of them will be available
							activeContractsCount = RW_Main.Contracts.Count;
							for( int i = 0; i < RW_Main.Contracts.Count; ++i) {
								if (RW_Main.Contracts[i].Cost > fpCostSum ) {
									fpCostSum = RW_Main.Contracts[i].Cost;
								}
							}
						}
						else  {// If there is an inprogress license then only routes for other aircrafts are available

							for( int i = 0; i < RW_Main.Contracts.Count; ++i) {
								RW_Contract contract = RW_Main.Contracts[i];
								if (contract.AirplaneID != inProgressLicense.AirplaneID) {
									++activeContractsCount;
									if (contract.Cost > fpCostSum ) {
										fpCostSum = contract.Cost;
									}
								}
							}
						}

						// FP wins when some counted contract costs more than the pilot points
						// held. SOFT is chosen when no contract qualifies. Otherwise result stays
						// NONE for now.
						if ((activeContractsCount > 0) && (fpCostSum > userFP) ) {
							result = GrindNeeded.FP;
						}
						else if (activeContractsCount == 0) {
							result = GrindNeeded.SOFT;
						}
					}

					// 1.2- If there aren't routes available check what can be bought
					if ((result != GrindNeeded.FP) && maxAirRoutes) {

						// 1.3- Check if we don't own some available aircraft/license to buy. Otherwise we need to grind
						if (inProgressLicense == null) {

							var gradThreshold = ApplicationContext.current.serverPlayFab.datasets.configData.LevelGrindThreshold;
							int currLevel = playerData.level;
							// Below the level threshold, SOFT is needed when even the cheapest
							// next aircraft or license costs more than the player holds; vcsHint
							// records the gap to that cheapest item.
							if (currLevel < gradThreshold) {

								var nextAvailable = playerData.GetNextAvailableAircrafts();
								nextAvailable.AddRange(playerData.GetNextAvailableLicenses());
								int minvcs = int.MaxValue;
								for (int i = 0; i < nextAvailable.Count; ++i) {
									if (nextAvailable[i].VCS < minvcs) {
										minvcs = nextAvailable[i].VCS;
									}
								}
								
								currSoft = playerData.userCurrency.SoftCurrency;
								if(nextAvailable.Count > 0 && minvcs > currSoft) {
									vcsHint = minvcs - currSoft;
									result = GrindNeeded.SOFT;
								}
							}
							else {
								// 1.5- Check if the remaining licenses and aircrafts are too cheap
								var nextAvailable = playerData.GetNextAvailableAircrafts();
								nextAvailable.AddRange(playerData.GetNextAvailableLicenses());
								int maxvcs = 0;
								for (int i = 0; i < nextAvailable.Count; ++i) {
									if (nextAvailable[i].VCS > maxvcs) {
										maxvcs = nextAvailable[i].VCS;
									}
								}
								
								currSoft = playerData.userCurrency.SoftCurrency;
								// At or above the threshold, nothing left to buy means FP.
								// Otherwise the most expensive remaining item sets the soft gap.
								if(nextAvailable.Count == 0) {
									result = GrindNeeded.FP;
								}
								else if(nextAvailable.Count > 0 && maxvcs > currSoft) {
									vcsHint = maxvcs - currSoft;
									result = GrindNeeded.SOFT;
								}
							}
						}
						// 2- Can start a contract but has an in progress license
						else if (inProgressLicense != null && inProgressLicense.GetLicenseStatus () == LicenseData.LicenseStatus.IN_PROGRESS) {
							result = GrindNeeded.SOFT;
						}
					}
				}
			}
		}		
		
		// Load the last grind type from the prefs the first time
		if (m_lastGrindNeeded == InvalidGrindNeeded) {
			// Read once per instance; later calls compare against the cached value.
			m_lastGrindNeeded = (HintsManager.GrindNeeded)PlayerPrefs.GetInt("hint_last_grind_type" , (int)GrindNeeded.NONE);
		}

		// If the grind type has changed store it in the prefs
		if ( m_lastGrindNeeded != result ) {
			// The premium threshold is written only when switching into SOFT with a positive gap
			// and no stored threshold (-1). CheckPremiumInsteadGrindHint deletes it after use,
			// which allows a new one.
			if (result == GrindNeeded.SOFT && vcsHint > 0) {
				// Set the vcs threshold from the current values
				int thr = PlayerPrefs.GetInt("hint_vcs_threshold" , -1) ;
				if (thr == -1) {
					int hintVcs = (int) currSoft + Mathf.CeilToInt(((float)vcsHint) * NORMALIZED_GRIND_VCS_HINT);
					PlayerPrefs.SetInt("hint_vcs_threshold" , hintVcs);
				}
			}
			m_lastGrindNeeded = result;
			PlayerPrefs.SetInt("hint_last_grind_type" , (int)m_lastGrindNeeded);
		}
		
		return result;
	}

	public bool NeedToGrind() {
		GrindNeeded g = GetGrindNeeded();
		// Compares the enum to the constant 0, so NONE gives false and SOFT, FP and ALL give true.
		return g > 0 ;
	}

	private List<string> CheckPremiumInsteadGrindHint() {
		List<string>	messages = new List<string>();
		if (ApplicationContext.current.isServerPlayfabInitialized && !ApplicationContext.current.serverPlayFab.isTutorial) {

			var playerData = ApplicationContext.current.serverPlayFab.playerData;
			// The default of int.MaxValue means no hint can fire until GetGrindNeeded has stored a
			// threshold.
			int valueThr = PlayerPrefs.GetInt("hint_vcs_threshold" , int.MaxValue);
			// Fires only when the last computed grind type is SOFT and the player has reached the
			// threshold. The key is then deleted, so the hint shows once per threshold.
			if (m_lastGrindNeeded == GrindNeeded.SOFT && playerData.userCurrency.SoftCurrency >= valueThr ) {
				string message = Localization.Get("hint_premium_instead_grind");
				messages.Add(message);
				PlayerPrefs.DeleteKey("hint_vcs_threshold");
			}
		}
		return messages;
	}
	// ------------------- MISC -------------------
	
	private void ShowAvailableActivitiesHints(string aircraftID, System.Action onStepEnded)
	{
		
		List<string>			messages = new List<string>();

		if (ApplicationContext.current.isServerPlayfabInitialized)
		{
			PlayerData				playerData = ApplicationContext.current.serverPlayFab.playerData;

			// 0. If we have active contracts or a license in progress no message is needed
			bool 					hasMaxRoutes = playerData.userAirRoutes.Count == playerData.userMaxAirRouteNumber;
			LicenseData				inProgressLicense = playerData.GetInProgressLicense();

			var userContracts = playerData.userContracts.FindAll(c => !c.IsExpired);
			// No hints when a contract is active or a license is in progress; onStepEnded is then
			// called at the end because messages stays empty.
			if (userContracts.Count == 0 && inProgressLicense == null) {
				// 1. If there aren't routes available
				if ( hasMaxRoutes && (m_lastNotifiedRoutesCap != playerData.userMaxAirRouteNumber)) {
					m_lastNotifiedRoutesCap = playerData.userMaxAirRouteNumber;

					WorldMapContent	wmpContent = ApplicationContext.current.ui.GetContentByName("WorldMapContent") as WorldMapContent;

					// 1.1 Check if there is a license or aircraft to buy the soft for show the first time a dialog
					List<LicenseData>		nextAvailable = playerData.GetNextAvailableAircrafts();
					nextAvailable.AddRange(playerData.GetNextAvailableLicenses());
				
					int userSoft = playerData.userCurrency.SoftCurrency;
					bool shouldSoftForAircraft = nextAvailable.FindAll(l => l.VCS <= userSoft).Count > 0;
					// First-time hint for a player at the route cap who can afford some next
					// aircraft or license. The animation starts when the dialogue transition
					// completes and stops when the dialogue ends.
					if (shouldSoftForAircraft && PlayerPrefs.GetInt("hint_noroutes_enoughtsoft", -1) != 1) {
						PlayerPrefs.SetInt("hint_noroutes_enoughtsoft", 1);
						messages.Add(Localization.Get("hint_worldmap_noroutes_vcsok_firsttime"));
						var dialoguesContent = ApplicationContext.current.ui.ShowDialogues( messages.ToArray(), 0, DialoguesContent.CharacterSide.RIGHT, DialoguesContent.BackgroundType.DARK_SKIP, () => {
							wmpContent.StopNoRoutesAvailableAnimation() ;
							onStepEnded.InvokeSafe();
						}, 
						NO_ROUTES_DIALOG_WIDTH) ;

						dialoguesContent.OnTransitionCompletedOneShot += wmpContent.StartNoRoutesAvailableAnimation;
					}
					// 1.2 Otherwise no soft for aircraft/license are available as well, invite to grind
					else if (!shouldSoftForAircraft && PlayerPrefs.GetInt("hint_noroutes_notenoughtsoft", -1) != 1) {
						PlayerPrefs.SetInt("hint_noroutes_notenoughtsoft", 1);
						messages.Add(Localization.Get("hint_worldmap_noroutes_novcs_firsttime"));
						var dialoguesContent = ApplicationContext.current.ui.ShowDialogues(messages.ToArray(), 0, DialoguesContent.CharacterSide.RIGHT, DialoguesContent.BackgroundType.DARK_SKIP, 
						() => { 
							wmpContent.StopNoRoutesAvailableAnimation(); 
							wmpContent.ActivateAndShowGrinds(onStepEnded);
						}, NO_ROUTES_DIALOG_WIDTH) ;

						dialoguesContent.OnTransitionCompletedOneShot += wmpContent.StartNoRoutesAvailableAnimation;

					}
					// 1.3 If it's not the first time, only notify no routes
					else if (!playerData.IsEndOfGame) {
						messages.Add(Localization.Get("hint_worldmap_noroutes"));
						ApplicationContext.current.ui.ShowDialogues(messages.ToArray(), 0, DialoguesContent.CharacterSide.RIGHT, DialoguesContent.BackgroundType.DARK_SKIP, onStepEnded, NO_ROUTES_DIALOG_WIDTH) ;
					}
				}
				// 2. Routes available. Only show message if there aren't contracts with the selected aircraft.
				else 
				{
					int userFPs = ApplicationContext.current.serverPlayFab.playerData.userCurrency.PilotPointCurrency;
					var enoughFPforSome = RW_Main.Contracts.Exists((c) => c.Cost <= userFPs);

					if (enoughFPforSome) {
						// Warns only if the selected airplane has neither a user contract nor a
						// listed contract. When the player has enough FP for some contract and
						// this does not apply, messages stays empty and onStepEnded runs below.
						if ((!string.IsNullOrEmpty(aircraftID)) && (!playerData.userContracts.Exists(c => c.AirplaneID == aircraftID))
						    && (!RW_Main.Contracts.Exists(c=>c.AirplaneID == aircraftID))) {
							
							messages.Add(Localization.Get("hint_worldmap_routesok_nocontrforselaircraft"));
							ApplicationContext.current.ui.ShowDialogues(messages.ToArray(), 0, DialoguesContent.CharacterSide.RIGHT, DialoguesContent.BackgroundType.DARK_SKIP, onStepEnded) ;
						}
					}
					else {
						// Shown only the first time; later, with routes but too few FP, the step
						// ends without a dialogue.
						if (PlayerPrefs.GetInt("hint_routesavail_nofp", -1) != 1) {
							
							PlayerPrefs.SetInt("hint_routesavail_nofp", 1);
							messages.Add(Localization.Get("hint_worldmap_routesok_nofps_firsttime"));

							WorldMapContent	wmpContent = ApplicationContext.current.ui.GetContentByName("WorldMapContent") as WorldMapContent;
							ApplicationContext.current.ui.ShowDialogues(messages.ToArray(), 0, DialoguesContent.CharacterSide.RIGHT, DialoguesContent.BackgroundType.DARK_SKIP, ()=> wmpContent.ActivateAndShowGrinds(onStepEnded));
						}
					}
				}
			}
		}
		// Every branch that shows a dialogue adds to messages and hands onStepEnded to that
		// dialogue, so the callback is not run twice.
		if (messages.Count == 0) {
			onStepEnded.InvokeSafe();
		}
	}
	
	private void ShowLevelupRankupHints(System.Action onShowEnded)
	{
		List<string>	messages = new List<string>();
		
		if ((ApplicationContext.current.isServerPlayfabInitialized) && m_notifyLevelUp)
		{
			m_notifyLevelUp = false;
		
			Datasets		datasets = ApplicationContext.current.serverPlayFab.datasets;
			PlayerData		playerData = ApplicationContext.current.serverPlayFab.playerData;
			// Collects one line per aircraft, and per license unless a rank-up is pending, whose
			// unlock Level equals the player's current level.
			string			unlocked = string.Empty;

			for (int i = 0; i < datasets.licenseZeroData.Count; ++i)
			{
				LicenseData	aircraftData = datasets.licenseZeroData[i];

				if (aircraftData.Level == playerData.level)
					unlocked += "\n" + StringExt.Format(Localization.Get("hint_hangar_unlockedaircrafts"),
					                          datasets.GetAirplane(aircraftData.AirplaneID).AirplaneName);
			}
			if (!m_notifyRankUp) {
				for (int i = 0; i < datasets.licenseData.Count; ++i)
				{
					LicenseData	licenseData = datasets.licenseData[i];
					
					if (licenseData.Level == playerData.level)
							unlocked += "\n" + StringExt.Format(Localization.Get("hint_hangar_unlockedlicenses"),
					                          licenseData.LicenseName,
					                          datasets.GetAirplane(licenseData.AirplaneID).AirplaneName);
				}
			}
			if (m_notifyRankUp)
			{
				m_notifyRankUp = false;
			
				
				messages.Add(StringExt.Format(Localization.Get("hint_hangar_rankup"), Localization.Get(LocalizationKeys.Ranking.GetRankTitleKey(playerData.rank)), unlocked));
				var dialoguesContent = ApplicationContext.current.ui.ShowDialogues( messages.ToArray(), 0, DialoguesContent.CharacterSide.RIGHT, DialoguesContent.BackgroundType.DARK_SKIP, null ) ;
				// This dialogue has no close callback; the stored action is run by
				// OnRankupDialogueClosed after the rank-up animation hides.
				m_rankupMessagesEndedCBK = onShowEnded;
				// Removing before adding keeps a single handler even if the same dialogue content
				// is reused.
				dialoguesContent.OnShowCompleted -= OnRankupDialogueShowCompleted;
				dialoguesContent.OnShowCompleted += OnRankupDialogueShowCompleted;
				dialoguesContent.OnHideCompletedOneShot -= OnRankupDialogueClosed;
				dialoguesContent.OnHideCompletedOneShot += OnRankupDialogueClosed;
			}
			else
			{
				messages.Add(StringExt.Format(Localization.Get("hint_hangar_levelup"), unlocked));
				ApplicationContext.current.ui.ShowDialogues( messages.ToArray(), 0, DialoguesContent.CharacterSide.RIGHT, DialoguesContent.BackgroundType.DARK_SKIP, onShowEnded)  ;
			}
		}
		else {
			onShowEnded.InvokeSafe();
		}
	}
	
	private List<string>	CheckLicenseGotAircraftHangar()
	{
		List<string>	messages = new List<string>();
		
		if ((ApplicationContext.current.isServerPlayfabInitialized) && m_notifyLicenseInHangar && (m_newLicGotNotifyHangar.Count > 0))
		{
			m_notifyLicenseInHangar = false;

			// Only the most recently queued license is described; the whole queue is then cleared,
			// so earlier entries are dropped.
			LicenseData	lastLicense = m_newLicGotNotifyHangar.Last();

			if (lastLicense.IsZero)
			{
				messages.Add(Localization.Get("hint_hangar_aircraftgot"));
			}
			else
			{
				messages.Add(StringExt.Format(Localization.Get("hint_hangar_licensegot"), lastLicense.LicenseName, ApplicationContext.current.serverPlayFab.datasets.GetAirplane(lastLicense.AirplaneID).AirplaneName));
			}

			m_newLicGotNotifyHangar.Clear();
		}

		return messages;
	}
	
	private List<string>	CheckPendingExamHangar()
	{
		List<string>	messages = new List<string>();

		if (ApplicationContext.current.isServerPlayfabInitialized)
		{
			List<UserLicenseData>	licenses = ApplicationContext.current.serverPlayFab.playerData.patentsData;
			Datasets				datasets = ApplicationContext.current.serverPlayFab.datasets;

			for (int i = 0; i < licenses.Count; ++i)
			{
				LicenseData	license = licenses[i].License;

				// Stops at the first license in EXAM status, so at most one pending-exam message
				// is returned.
				if (license.GetLicenseStatus() == LicenseData.LicenseStatus.EXAM)
				{
					messages.Add(StringExt.Format(Localization.Get("hint_hangar_pendingex"), license.LicenseName, datasets.GetAirplane(license.AirplaneID).AirplaneName));
					break;
				}
			}
		}

		return messages;
	}
}
