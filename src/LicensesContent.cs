/*
 * Drives the hangar screen for one aircraft: it shows the aircraft in the hangar scene, lists that
 * aircraft's licenses as pre-built item views, and offers either a buy page or the license track,
 * depending on whether the aircraft's license zero is completed. Each license view gets a pair of
 * callbacks chosen by its status. Purchases and unlocks go through SpendMoneyContent confirmation,
 * then a licenseAPI server call whose success handler logs analytics. The license about to be
 * reported is pushed onto the shared m_gaLicenses list before each call and taken back in the
 * callback. A single timer and one notification id track the one license whose unlock wait is
 * running. The expected order is ContentDidLoad, then Init, then SetData, before the page appears.
 */
using System;
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.UI;

public class LicensesContent : UIContent
{
	/// <summary>
	/// Position of the shown aircraft in datasets.airplanesData; -1 until SetData runs.
	/// </summary>
	private int m_selectedAirplaneIndex = -1;

	/// <summary>
	/// Licenses of the shown aircraft in display order; entry i is drawn by
	/// m_licenseDetailViews[i].
	/// </summary>
	private List<LicenseData> m_airplaneLicenses = new List<LicenseData>();

	[SerializeField]
	private GameObject m_licensePrefab;

	[SerializeField]
	private HorizontalLayoutGroup m_licenseContainer;

	[SerializeField]
	private ScrollRect m_licenseScroller;

	[SerializeField]
	private UIBaseButton m_techSpechButton;

	[Header("Current license info")]
	[SerializeField]
	private GameObject m_currLicenseInfoContainer;

	[SerializeField]
	private TextLocalized m_currentLicenseText;

	[SerializeField]
	private TextLocalized m_currentFPText;

	[SerializeField]
	private TextLocalized m_currentFPValueText;

	[SerializeField]
	private TextLocalized m_currentRewardRangeText;

	[SerializeField]
	private TextLocalized m_currentRewardRangeValueText;

	[Header("Next license info")]
	[SerializeField]
	private GameObject m_nextLicenseInfoContainer;

	[SerializeField]
	private TextLocalized m_nextLicenseText;

	[SerializeField]
	private TextLocalized m_nextFPText;

	[SerializeField]
	private TextLocalized m_nextFPValueText;

	[SerializeField]
	private TextLocalized m_nextRewardRangeText;

	[SerializeField]
	private TextLocalized m_nextRewardRangeValueText;

	[SerializeField]
	private TextLocalized m_techSpechVRText;

	[SerializeField]
	private TextLocalized m_techSpechVRValue;

	[SerializeField]
	private TextLocalized m_techSpechVRefText;

	[SerializeField]
	private TextLocalized m_techSpechVRefValue;

	[SerializeField]
	private TextLocalized m_techSpechVLOText;

	[SerializeField]
	private TextLocalized m_techSpechVLOValue;

	[SerializeField]
	private TextLocalized m_techSpechVSText;

	[SerializeField]
	private TextLocalized m_techSpechVSValue;

	[SerializeField]
	private UIBaseButton m_leftAirplaneButton;

	[SerializeField]
	private UIBaseButton m_rightAirplaneButton;

	[SerializeField]
	private LicenseDetailItemView m_licenseDetailViewForAnimation;

	[SerializeField]
	private UIMonoAnimatorScheduler m_unlockAnimation;

	[SerializeField]
	private AirplaneBuyItemView m_airplaneBuyItemViews;

	[SerializeField]
	private GameObject m_airplaneFullView;

	[SerializeField]
	private CanvasGroupAnimator m_airplaneFullViewAnimator;

	[SerializeField]
	private TextLocalized m_airplaneFullViewDesc;

	/// <summary>
	/// Set by the caller when returning from an exam, so the page checks hangar hints on appear;
	/// cleared when the page disappears.
	/// </summary>
	public bool comingFromExam { get; set; }

	private TopMenuContent m_topMenuContent;

	private HangarManager m_hangarManager;

	private BackgroundButtonContent m_bbc;

	/// <summary>
	/// Number of license views created up front; any aircraft's license list must fit in it.
	/// </summary>
	private int m_maxLicenseNumber;

	/// <summary>
	/// Views made once in ContentDidLoad and reused for every aircraft; the unused ones are hidden
	/// rather than destroyed.
	/// </summary>
	private LicenseDetailItemView[] m_licenseDetailViews;

	private AirplaneData m_selectedAirplane;

	/// <summary>
	/// License zero of the shown aircraft, whose status decides owned (COMPLETED) versus buy page.
	/// </summary>
	private LicenseData m_aircraftBuyStatus;

    /// <summary>
    /// Views and licenses set by the tap handlers, then read later by the confirm callbacks and the
    /// unlock animation.
    /// </summary>
    private BaseItemView m_selectedLicenseView;
    private LicenseData m_selectedLicense;
	/// <summary>
	/// The license whose unlock timer is running, or null; CompleteInProgressLicense finishes it
	/// before a new unlock or purchase.
	/// </summary>
	private LicenseData m_licenseInProgress;
	/// <summary>
	/// Premium cost read before FinishUnlockLicense in InstantFinishWait and read back when its
	/// success callback reports the sink.
	/// </summary>
	private static int m_gaPremiumData;

	private Timer m_licenseTimer;

	/// <summary>
	/// Maps a license status to the two callbacks handed to its view: value1 is the premium/instant
	/// action and value2 the regular one. LOCKED gets no callbacks.
	/// </summary>
	private Dictionary<LicenseData.LicenseStatus, Tuple<UnityEngine.Events.UnityAction<BaseItemView>, UnityEngine.Events.UnityAction<BaseItemView>>> m_licenseDetailCallback;

	private UIContent m_previousPage;

	/// <summary>
	/// True only when leaving through the back button; it stops the full aircraft view from fading
	/// in on disappear.
	/// </summary>
	private bool m_backButtonPressed;

	/// <summary>
	/// Set by any purchase or unlock step so that, on disappear, the world map's flight list is
	/// switched to this aircraft.
	/// </summary>
	private bool m_forceAircraftInMapOnDisappear;

	/// <summary>
	/// Static list of licenses awaiting analytics: each server call adds its license(s) first, and
	/// each success callback removes one through Dequeue. Cleared when the page loads.
	/// </summary>
	private static List<LicenseData> m_gaLicenses = new List<LicenseData>();

	public override void ContentDidLoad()
	{
		m_techSpechButton.Init(HandleTechSpechButtonPressed);
		m_techSpechVRText.SetKey("hangar_techspec_vr");
		m_techSpechVRefText.SetKey("hangar_techspec_vref");
		m_techSpechVLOText.SetKey("hangar_techspec_vlo");
		m_techSpechVSText.SetKey("hangar_techspec_vs");
		// Puts this page behind its siblings; the background button content is moved to first
		// sibling afterwards, ending up behind it.
		base.gameObject.transform.SetSiblingIndex(0);
		m_licenseDetailCallback = new Dictionary<LicenseData.LicenseStatus, Tuple<UnityEngine.Events.UnityAction<BaseItemView>, UnityEngine.Events.UnityAction<BaseItemView>>>
		{
			{
				LicenseData.LicenseStatus.LOCKED,
				new Tuple<UnityEngine.Events.UnityAction<BaseItemView>, UnityEngine.Events.UnityAction<BaseItemView>>(null, null)
			},
			{
				LicenseData.LicenseStatus.AVAILABLE,
				new Tuple<UnityEngine.Events.UnityAction<BaseItemView>, UnityEngine.Events.UnityAction<BaseItemView>>(HandleInstantUnlock, HandleStartUnlock)
			},
			{
				LicenseData.LicenseStatus.IN_PROGRESS,
				new Tuple<UnityEngine.Events.UnityAction<BaseItemView>, UnityEngine.Events.UnityAction<BaseItemView>>(HandleInstantFinishWait, HandleReduceTime)
			},
			{
				LicenseData.LicenseStatus.EXAM,
				new Tuple<UnityEngine.Events.UnityAction<BaseItemView>, UnityEngine.Events.UnityAction<BaseItemView>>(HandleInstantExam, HandleExam)
			},
			{
				LicenseData.LicenseStatus.COMPLETED,
				new Tuple<UnityEngine.Events.UnityAction<BaseItemView>, UnityEngine.Events.UnityAction<BaseItemView>>(HandleReplay, HandleReplay)
			}
		};
		// Top menu must exist before SetData, which writes the aircraft name into it.
		m_topMenuContent = uiManager.GetOrLoadContentForCurrentPageFromPrefab<TopMenuContent>("TopMenuContent", appContext);
		m_maxLicenseNumber = appContext.serverPlayFab.datasets.GetMaxLicensesNumber();
		// One view per possible license, parented to the layout group so it lays them out
		// horizontally.
		m_licenseDetailViews = new LicenseDetailItemView[m_maxLicenseNumber];
		for (int i = 0; i < m_maxLicenseNumber; i++)
		{
			GameObject gameObject = UnityEngine.Object.Instantiate(m_licensePrefab, m_licenseContainer.transform, false);
			m_licenseDetailViews[i] = gameObject.GetComponent<LicenseDetailItemView>();
		}
		m_leftAirplaneButton.Init(HandleLeftButtonPressed);
		m_rightAirplaneButton.Init(HandleRightButtonPressed);
		// Restores the back target that SetPreviousPage stored in the session, for when this page
		// is reloaded.
		if (!string.IsNullOrEmpty(SessionMenuValue.LicensesContentPreviousPage))
		{
			m_previousPage = uiManager.GetContentByName(SessionMenuValue.LicensesContentPreviousPage);
		}
		m_bbc = uiManager.GetOrLoadContentForCurrentPageFromPrefab<BackgroundButtonContent>("BackgroundButtonContent", appContext);
		m_bbc.transform.SetAsFirstSibling();
		// The overlay view used only for the unlock animation gets its own unused timer and stays
		// hidden until UnlockLicenseAnimation.
		m_licenseDetailViewForAnimation.Init(new Timer());
		m_licenseDetailViewForAnimation.Disable();
		// Pending analytics entries from an earlier instance of the page are dropped.
		m_gaLicenses.Clear();
	}

	/// <summary>
	/// Hints are checked only after an exam and outside the tutorial.
	/// </summary>
	protected override void ContentDidAppear()
	{
		if (comingFromExam && !appContext.serverPlayFab.isTutorial)
		{
			HintsManager.instance.CheckAircraftHangarHints();
		}
	}

	/// <summary>
	/// Leaving other than by back, with the aircraft owned, fades the full aircraft view in (0 to
	/// 1); otherwise it is hidden at once. ContentWillAppear fades it out again.
	/// </summary>
	protected override void ContentWillDisappear()
	{
		comingFromExam = false;
		// m_aircraftBuyStatus is set by SetData, so SetData must have run before the page can
		// disappear.
		if (!m_backButtonPressed && m_aircraftBuyStatus.GetLicenseStatus() == LicenseData.LicenseStatus.COMPLETED)
		{
			m_airplaneFullViewAnimator.Set(0f, 1f);
			m_airplaneFullViewAnimator.StartAnimation();
		}
		else
		{
			m_airplaneFullViewAnimator.canvasGroup.alpha = 0f;
		}
		if (m_forceAircraftInMapOnDisappear)
		{
			SelectCurrAircInMap();
			m_forceAircraftInMapOnDisappear = false;
		}
	}

	/// <summary>
	/// Cancels the shared notification, then, if a license is waiting on its timer (nonzero
	/// TimeStatus), either finishes it now when the remaining time is negative or restarts the
	/// timer and reschedules the notification for the remaining time. Called from Init and on app
	/// resume.
	/// </summary>
	private void CheckLicenseInProgress()
	{
		appContext.notificationsManager.CancelInAppNotificationAndLocalNotification(112211);
		m_licenseInProgress = appContext.serverPlayFab.playerData.GetInProgressLicense();
		if (m_licenseInProgress != null)
		{
			UserLicenseData userLicenseData = appContext.serverPlayFab.playerData.GetUserLicenseData(m_licenseInProgress.LicenseID);
			if (userLicenseData.TimeStatus != 0)
			{
				int remainingTime = appContext.serverPlayFab.playerData.GetRemainingTime(m_licenseInProgress);
				if (remainingTime < 0)
				{
					HandleLicenseFinished();
				}
				else
				{
					m_licenseTimer.StartTimer(remainingTime);
					string text = Localization.instance.GetText("push_license_finished_title");
					string text2 = Localization.instance.GetText("push_license_finished_messagge");
					appContext.notificationsManager.ScheduleInAppAndLocalNotification(remainingTime, text, text2, 112211, HandleLicenseFinished);
				}
			}
		}
	}

	/// <summary>
	/// Unsubscribes from license completion and destroys the hangar scene object this page was
	/// given in Init.
	/// </summary>
	protected override void ContentWillUnload()
	{
		LicenseAPI.LicenseCompleted -= Refresh;
		Resources.UnloadUnusedAssets();
		appContext.notificationsManager.CancelInAppNotification(112211);
		if (m_hangarManager != null && m_hangarManager.gameObject != null)
		{
			UnityEngine.Object.Destroy(m_hangarManager.gameObject);
		}
	}

	/// <summary>
	/// Must run after ContentDidLoad, since it initialises the views created there. Every license
	/// view and the buy view share the one timer passed in.
	/// </summary>
	public void Init(HangarManager hangar, Timer licenseTimer)
	{
		m_licenseTimer = licenseTimer;
		CheckLicenseInProgress();
		m_hangarManager = hangar;
		for (int i = 0; i < m_licenseDetailViews.Length; i++)
		{
			m_licenseDetailViews[i].Init(m_licenseTimer);
		}
		m_airplaneBuyItemViews.Init(m_licenseTimer);
	}

	public void SetPreviousPage(UIContent pageForBack)
	{
		m_previousPage = pageForBack;
		// Only the content name is kept in the session, so ContentDidLoad can look the page up
		// again.
		SessionMenuValue.LicensesContentPreviousPage = ((m_previousPage != null) ? m_previousPage.contentName : null);
	}

	/// <summary>
	/// The index overload and the ID overload both resolve the aircraft and then rebuild the whole
	/// page through InternalSetData.
	/// </summary>
	public void SetData(int airplaneIndex)
	{
		m_selectedAirplaneIndex = airplaneIndex;
		m_selectedAirplane = appContext.serverPlayFab.datasets.GetAirplaneAtIndex(m_selectedAirplaneIndex);
		InternalSetData();
	}

	public void SetData(string airplaneID)
	{
		m_selectedAirplaneIndex = appContext.serverPlayFab.datasets.GetAirplaneIndex(airplaneID);
		m_selectedAirplane = appContext.serverPlayFab.datasets.GetAirplaneAtIndex(m_selectedAirplaneIndex);
		InternalSetData();
	}

	/// <summary>
	/// Redraws the license views, then checks hangar hints outside the tutorial. If the top menu is
	/// still animating, the check waits for AllAnimationsCompleted; removing before adding keeps
	/// repeated calls from subscribing twice.
	/// </summary>
	public void Refresh()
	{
		RefreshLicenseData();
		if (appContext.serverPlayFab.isTutorial)
		{
			return;
		}
		if (!m_topMenuContent.isAnimationInProgress)
		{
			CheckHints();
			return;
		}
		m_topMenuContent.AllAnimationsCompleted -= CheckHints;
		m_topMenuContent.AllAnimationsCompleted += CheckHints;
	}

	/// <summary>
	/// Unsubscribes itself so the deferred hint check runs once per wait.
	/// </summary>
	private void CheckHints()
	{
		m_topMenuContent.AllAnimationsCompleted -= CheckHints;
		HintsManager.instance.CheckAircraftHangarHints();
	}

	/// <summary>
	/// Fills every part of the page for m_selectedAirplane: hangar model, license list, arrow
	/// buttons, tech specs, description, license views and scroll position. If the aircraft is
	/// owned, it also selects it on the world map.
	/// </summary>
	private void InternalSetData()
	{
		m_topMenuContent.SetPageInfoText(m_selectedAirplane.AirplaneName, true);
		m_hangarManager.Init(appContext.serverPlayFab.datasets.airplanesData, false);
		m_hangarManager.ShowAircraft(m_selectedAirplaneIndex);
		m_airplaneLicenses = appContext.serverPlayFab.datasets.GetLicensesOfAirplane(m_selectedAirplane.AirplaneID);
		m_aircraftBuyStatus = appContext.serverPlayFab.datasets.GetLicenseZeroOfAirplane(m_selectedAirplane.AirplaneID);

		// The left arrow is hidden on the first aircraft. The right arrow is shown whenever a next
		// aircraft exists, but it can be pressed only if that aircraft is not locked.
		m_leftAirplaneButton.gameObject.SetActive(m_selectedAirplaneIndex != 0);
		m_leftAirplaneButton.SetInteractable(m_selectedAirplaneIndex > 0);
		int index = m_selectedAirplaneIndex + 1;
		bool active = index < appContext.serverPlayFab.datasets.airplanesData.Count && !appContext.serverPlayFab.playerData.IsAirplaneLocked(index);
		m_rightAirplaneButton.gameObject.SetActive(m_selectedAirplaneIndex + 1 < appContext.serverPlayFab.datasets.airplanesData.Count);
		m_rightAirplaneButton.SetInteractable(active);
		RW_Aircraft aircraftData = m_selectedAirplane.AircraftData;
		// Speeds are stored in metres per second and shown in knots; for example 77.17 m/s /
		// 0.514444 gives about 150 kn. N0 rounds to whole knots.
		m_techSpechVRValue.SetText($"{aircraftData.takeoffSpeed / 0.514444f:N0} kn");
		m_techSpechVRefValue.SetText($"{aircraftData.landingSpeed / 0.514444f:N0} kn");
		m_techSpechVLOValue.SetText($"{aircraftData.VLO / 0.514444f:N0} kn");
		m_techSpechVSValue.SetText($"{aircraftData.VSClean / 0.514444f:N0} kn");
		string key = m_selectedAirplane.AirplaneID + "_SUBDESCRIPTION";
		m_airplaneFullViewDesc.SetKey(key);
		RefreshLicenseData();
		CenterOnLastLicense();
		// The world map is switched to this aircraft only when it is owned and the flight list is
		// not in grinds-only mode.
		bool flag = m_aircraftBuyStatus.GetLicenseStatus() == LicenseData.LicenseStatus.COMPLETED;
		if (flag && !RW_Main.FlightlistOnlyShowGrinds)
		{
			SelectCurrAircInMap();
		}
		SetBuyAircraftPage(!flag);
	}

	/// <summary>
	/// Points the world map's flight list filters at the shown aircraft and refreshes the map if it
	/// is loaded.
	/// </summary>
	private void SelectCurrAircInMap()
	{
		RW_Main.FlightlistOnlyShowGrinds = false;
		RW_Main.FlightlistAllAirplanes = false;
		RW_Main.FlightlistAirplane = m_selectedAirplane;
		WorldMapContent worldMapContent = uiManager.GetContentByName("WorldMapContent") as WorldMapContent;
		if (worldMapContent != null)
		{
			worldMapContent.RefreshAll();
		}
	}

	/// <summary>
	/// Fills the current and next license panels from the last completed license. With none
	/// completed, the current panel is hidden and shows "-" and zero values, and the next panel is
	/// hidden too.
	/// </summary>
	private void RefreshLicenseUpgradeInfo()
	{
		int lastLicenseCompletedIndex = appContext.serverPlayFab.playerData.GetLastLicenseCompletedIndex(m_selectedAirplane.AirplaneID);
		LicenseData lastLicenseCompleted = appContext.serverPlayFab.playerData.GetLastLicenseCompleted(m_selectedAirplane.AirplaneID);
		string text = "-";
		int num = 0;
		int num2 = 0;
		int num3 = 0;
		if (lastLicenseCompleted != null)
		{
			m_currLicenseInfoContainer.SetActive(value: true);
			text = $"<b>{lastLicenseCompleted.LicenseName}</b>";
			num = lastLicenseCompleted.MinReward;
			num2 = lastLicenseCompleted.MaxReward;
			num3 = lastLicenseCompleted.PPReward;
		}
		else
		{
			m_currLicenseInfoContainer.SetActive(value: false);
		}
		m_currentLicenseText.SetText(StringExt.Format(Localization.Get("hangar_curr_license"), text));
		m_currentFPText.SetKey("fp_currency");
		m_currentFPValueText.SetText($"<b>{num3}</b>");
		m_currentRewardRangeText.SetKey("hangar_curr_rrange");
		m_currentRewardRangeValueText.SetText($"<b>{AppUtils.FormatPrettyCurrencies(num)}-{AppUtils.FormatPrettyCurrencies(num2)}</b>");
		// The next license is the one after the last completed index, and only if the aircraft has
		// that many licenses.
		int num4 = lastLicenseCompletedIndex + 1;
		string text2 = "-";
		string text3 = "-";
		string text4 = string.Empty;
		if (lastLicenseCompleted != null && num4 < m_airplaneLicenses.Count)
		{
			m_nextLicenseInfoContainer.SetActive(value: true);
			LicenseData licenseData = m_airplaneLicenses[num4];
			text2 = $"<b>{licenseData.LicenseName}</b>";
			// Reward gain is the relative change of MediumReward, rounded to whole percent; for
			// example 200 to 250 gives (250-200)/200*100 = +25%. PPReward uses the same formula,
			// formatted with N0.
			int num5 = Mathf.RoundToInt((float)(licenseData.MediumReward - lastLicenseCompleted.MediumReward) / (float)lastLicenseCompleted.MediumReward * 100f);
			text3 = $"<b>+{num5:N0}%</b>";
			text4 = $"<b>+{(float)(licenseData.PPReward - lastLicenseCompleted.PPReward) / (float)lastLicenseCompleted.PPReward * 100f:N0}%</b>";
		}
		else
		{
			m_nextLicenseInfoContainer.SetActive(value: false);
		}
		m_nextLicenseText.SetText(StringExt.Format(Localization.Get("hangar_next_license"), text2));
		m_nextFPText.SetKey("fp_currency");
		m_nextFPValueText.SetText(text4);
		m_nextRewardRangeText.SetKey("hangar_next_reward");
		m_nextRewardRangeValueText.SetText(text3);
	}

	/// <summary>
	/// Scrolls the license strip to the license after the last completed one, clamped to existing
	/// views; with 5 views, an index of 7 becomes 4. The canvas update comes first so the layout
	/// group has placed the views before their positions are read.
	/// </summary>
	private void CenterOnLastLicense()
	{
		Canvas.ForceUpdateCanvases();
		int num = appContext.serverPlayFab.playerData.GetLastLicenseCompletedIndex(m_selectedAirplane.AirplaneID) + 1;
		num = Mathf.Clamp(num, 0, m_licenseDetailViews.Length - 1);
		Transform transform = m_licenseDetailViews[num].transform;
		Vector3 position = m_licenseScroller.transform.InverseTransformPoint(m_licenseScroller.content.position);
		float x = position.x;
		Vector3 position2 = m_licenseScroller.transform.InverseTransformPoint(transform.position);
		float x2 = position2.x;
		// Content and target positions are both taken in the scroller's local space; their x
		// difference becomes the content's anchored x.
		m_licenseScroller.content.anchoredPosition = new Vector2(x - x2, m_licenseScroller.content.anchoredPosition.y);
	}

	/// <summary>
	/// On resume, the timer and notification are resynced with server time, because the wait may
	/// have ended while the app was paused.
	/// </summary>
	private void OnApplicationPause(bool pause)
	{
		if (!pause && appContext.isServerPlayfabInitialized && !appContext.serverPlayFab.isTutorial)
		{
			CheckLicenseInProgress();
		}
	}

	/// <summary>
	/// Removing before adding keeps one Refresh subscription across repeated appearances. The
	/// buy/track choice and the full view rely on SetData having already run.
	/// </summary>
	protected override void ContentWillAppear()
	{
		LicenseAPI.LicenseCompleted -= Refresh;
		LicenseAPI.LicenseCompleted += Refresh;
		Master.ReleaseInGameResources();
		m_topMenuContent.SetBackButton(OnBackButtonPressed);
		SetBuyAircraftPage(m_aircraftBuyStatus.GetLicenseStatus() != LicenseData.LicenseStatus.COMPLETED);
		m_hangarManager.Show();
		m_topMenuContent.Show();
		m_backButtonPressed = false;
		m_airplaneFullView.SetActive(value: true);
		// A fully visible full view, left by ContentWillDisappear, is faded back out.
		if (m_airplaneFullViewAnimator.canvasGroup.alpha == 1f)
		{
			m_airplaneFullViewAnimator.Set(1f, 0f);
			m_airplaneFullViewAnimator.StartAnimation();
		}
	}

	/// <summary>
	/// The buy page hides the license strip, the tech-spec button and the next-license panel. The
	/// track page does the opposite and lets the background button toggle this page's visibility.
	/// </summary>
	private void SetBuyAircraftPage(bool enableBuyPage)
	{
		if (enableBuyPage)
		{
			m_licenseScroller.gameObject.SetActive(value: false);
			m_techSpechButton.gameObject.SetActive(value: false);
			m_nextLicenseInfoContainer.SetActive(value: false);
			m_airplaneBuyItemViews.gameObject.SetActive(value: true);
			m_bbc.Init(null, this);
		}
		else
		{
			m_licenseScroller.gameObject.SetActive(value: true);
			m_techSpechButton.gameObject.SetActive(value: true);
			m_airplaneBuyItemViews.gameObject.SetActive(value: false);
			m_bbc.Init(HandleLicensesContentShowHide, this);
		}
	}

	/// <summary>
	/// Returns to the previous page, defaulting to AirplanesContent. The hangar scene stays up only
	/// when going back to that page, though the current aircraft model is hidden in either case.
	/// </summary>
	private void OnBackButtonPressed()
	{
		LicenseAPI.LicenseCompleted -= Refresh;
		if (m_previousPage == null)
		{
			m_previousPage = (uiManager.GetContentByName("AirplanesContent") as AirplanesContent);
		}
		if (!(m_previousPage is AirplanesContent))
		{
			m_hangarManager.Hide();
		}
		m_backButtonPressed = true;
		Hide();
		m_hangarManager.HideCurrentAircraft();
		m_bbc.Hide();
		m_airplaneFullView.SetActive(value: false);
		if (m_previousPage != null)
		{
			m_previousPage.Show();
		}
	}

	/// <summary>
	/// Rebuilds the buy view and every license view from current status. Each visible view gets the
	/// callback pair for its license's status; views past the license count are hidden. The right
	/// arrow and the upgrade panels are refreshed too.
	/// </summary>
	private void RefreshLicenseData()
	{
		LicenseData.LicenseStatus licenseStatus = m_aircraftBuyStatus.GetLicenseStatus();
		m_airplaneBuyItemViews.SetData(atlas, m_aircraftBuyStatus, HandleBuyAircraftVCP, HandleBuyAircraftVCS);
		bool flag = licenseStatus == LicenseData.LicenseStatus.COMPLETED;
		SetBuyAircraftPage(!flag);
		int i;
		if (m_airplaneLicenses != null)
		{
			for (i = 0; i < m_airplaneLicenses.Count; i++)
			{
				m_licenseDetailViews[i].gameObject.SetActive(value: true);
				licenseStatus = m_airplaneLicenses[i].GetLicenseStatus();
				m_licenseDetailViews[i].SetData(atlas, m_airplaneLicenses[i], m_licenseDetailCallback[licenseStatus].value1, m_licenseDetailCallback[licenseStatus].value2);
			}
		}
		else
		{
			i = 0;
		}
		// i continues from the license count (or 0 with no list), so only the unused trailing
		// views are turned off.
		for (; i < m_maxLicenseNumber; i++)
		{
			m_licenseDetailViews[i].gameObject.SetActive(value: false);
		}
		int index = m_selectedAirplaneIndex + 1;
		bool active = index < appContext.serverPlayFab.datasets.airplanesData.Count && !appContext.serverPlayFab.playerData.IsAirplaneLocked(index);
		m_rightAirplaneButton.gameObject.SetActive(m_selectedAirplaneIndex + 1 < appContext.serverPlayFab.datasets.airplanesData.Count);
		m_rightAirplaneButton.SetInteractable(active);
		RefreshLicenseUpgradeInfo();
	}

	private void HandleTechSpechButtonPressed()
	{
		Hide();
		AirplaneInfoContent orLoadContentForCurrentPageFromPrefab = uiManager.GetOrLoadContentForCurrentPageFromPrefab<AirplaneInfoContent>("AirplaneInfoContent", appContext);
		orLoadContentForCurrentPageFromPrefab.Init(m_selectedAirplane);
		orLoadContentForCurrentPageFromPrefab.ShowImmediately();
	}

	/// <summary>
	/// Mathf.Max stops the index from going below 0 even if the button is pressed on the first
	/// aircraft.
	/// </summary>
	private void HandleLeftButtonPressed()
	{
		RAnalytics.DesignEvents("HANGARDETAIL", "PlaneSwitch", m_selectedAirplane.AirplaneID, GAEvents.PlayerLevel);
		int index = Mathf.Max(0, m_selectedAirplaneIndex - 1);
		SetData(index);
	}

	/// <summary>
	/// Clamped to the last aircraft index.
	/// </summary>
	private void HandleRightButtonPressed()
	{
		RAnalytics.DesignEvents("HANGARDETAIL", "PlaneSwitch", m_selectedAirplane.AirplaneID, GAEvents.PlayerLevel);
		int index = Mathf.Min(appContext.serverPlayFab.datasets.airplanesData.Count - 1, m_selectedAirplaneIndex + 1);
		SetData(index);
	}

	/// <summary>
	/// Bound to the background button: a hidden page is shown again and a visible one is hidden to
	/// expose the full aircraft view. Other transition states are ignored.
	/// </summary>
	private void HandleLicensesContentShowHide()
	{
		if (transitionState == TransitionState.HIDDEN)
		{
			RAnalytics.DesignEvents("HANGARDETAIL", "PlaneViewFullExit", m_selectedAirplane.AirplaneID, GAEvents.PlayerLevel);
			Show();
		}
		else if (transitionState == TransitionState.VISIBLE)
		{
			RAnalytics.DesignEvents("HANGARDETAIL", "PlaneViewFull", m_selectedAirplane.AirplaneID, GAEvents.PlayerLevel);
			Hide();
		}
	}

	/// <summary>
	/// Soft-currency aircraft purchase. The confirmation is asked for the premium needed to cover
	/// missing soft currency plus the cost of finishing any license in progress, and only
	/// confirmation runs BuyAircraftVCS.
	/// </summary>
	private void HandleBuyAircraftVCS(BaseItemView buyAirplaneView)
	{
		m_selectedLicense = buyAirplaneView.license;
		PurchasingUtils.StatusInfo statusInfo = PurchasingUtils.CheckSoftCurrencyForLicense(buyAirplaneView.license.VCS);
		int vCPCostToCompleteInProgressLicense = statusInfo.VCPCostToCompleteInProgressLicense;
		SpendMoneyContent orLoadContentForCurrentPageFromPrefab = uiManager.GetOrLoadContentForCurrentPageFromPrefab<SpendMoneyContent>("SpendMoneyContent", appContext);
		orLoadContentForCurrentPageFromPrefab.CheckStatus(statusInfo.premiumForBuySoftCurrencyNeeded + vCPCostToCompleteInProgressLicense, statusInfo, null, delegate
		{
			BuyAircraftVCS(statusInfo);
		});
	}

	private void HandleBuyAircraftVCP(BaseItemView buyAirplaneView)
	{
		m_selectedLicense = buyAirplaneView.license;
		PurchasingUtils.StatusInfo statusInfo = new PurchasingUtils.StatusInfo();
		statusInfo.status = PurchasingUtils.Status.OK;
		// Premium price is VCPUnlock when positive, otherwise the VCS price converted to premium;
		// OnBuyAircraftSuccessVCP reports the same amount.
		int vCPUnlock = ((buyAirplaneView.license.VCPUnlock <= 0) ? PurchasingUtils.ConvertVcsToVcp(buyAirplaneView.license.VCS) : buyAirplaneView.license.VCPUnlock);
		SpendMoneyContent orLoadContentForCurrentPageFromPrefab = uiManager.GetOrLoadContentForCurrentPageFromPrefab<SpendMoneyContent>("SpendMoneyContent", appContext);
		orLoadContentForCurrentPageFromPrefab.CheckStatus(vCPUnlock, statusInfo, null, delegate
		{
			BuyAircraftVCP(statusInfo);
		});
	}

	/// <summary>
	/// The running license is finished first, so its analytics entries are queued ahead of this
	/// purchase's entry.
	/// </summary>
	private void BuyAircraftVCS(PurchasingUtils.StatusInfo statusInfo)
	{
		CompleteInProgressLicense();
		m_gaLicenses.Add(m_selectedLicense);
		appContext.serverPlayFab.licenseAPI.BuyAircraft(m_selectedLicense.LicenseID, delegate(ExecuteCloudScriptResult result)
		{
			statusInfo.LaunchGAEvent();
			OnBuyAircraftSuccessVCS(result);
		}, usePremiumCurrency: false);
		m_forceAircraftInMapOnDisappear = true;
		Refresh();
	}

	private void BuyAircraftVCP(PurchasingUtils.StatusInfo statusInfo)
	{
		m_gaLicenses.Add(m_selectedLicense);
		appContext.serverPlayFab.licenseAPI.BuyAircraft(m_selectedLicense.LicenseID, delegate(ExecuteCloudScriptResult result)
		{
			statusInfo.LaunchGAEvent();
			OnBuyAircraftSuccessVCP(result);
		}, usePremiumCurrency: true);
		m_forceAircraftInMapOnDisappear = true;
		Refresh();
	}

	/// <summary>
	/// Starts a timed unlock paid in soft currency, with the same confirmation cost rule as the
	/// soft aircraft purchase.
	/// </summary>
	private void HandleStartUnlock(BaseItemView licenseView)
	{
		m_selectedLicense = licenseView.license;
		m_selectedLicenseView = licenseView;
		PurchasingUtils.StatusInfo statusInfo = PurchasingUtils.CheckSoftCurrencyForLicense(licenseView.license.VCS);
		int vCPCostToCompleteInProgressLicense = statusInfo.VCPCostToCompleteInProgressLicense;
		SpendMoneyContent orLoadContentForCurrentPageFromPrefab = uiManager.GetOrLoadContentForCurrentPageFromPrefab<SpendMoneyContent>("SpendMoneyContent", appContext);
		orLoadContentForCurrentPageFromPrefab.CheckStatus(statusInfo.premiumForBuySoftCurrencyNeeded + vCPCostToCompleteInProgressLicense, statusInfo, null, delegate
		{
			StartUnlock(statusInfo);
		});
	}

	/// <summary>
	/// After finishing any running license, starts the server unlock and then mirrors it locally:
	/// the timer runs for the license's Time, this license becomes the in-progress one, and the
	/// finish notification is scheduled for the same duration.
	/// </summary>
	private void StartUnlock(PurchasingUtils.StatusInfo statusInfo)
	{
		CompleteInProgressLicense();
		m_gaLicenses.Add(m_selectedLicense);
		appContext.serverPlayFab.licenseAPI.StartUnlockLicense(m_selectedLicense.LicenseID, delegate(ExecuteCloudScriptResult result)
		{
			statusInfo.LaunchGAEvent();
			OnStartUnlockLicenseSuccess(result);
		});
		m_forceAircraftInMapOnDisappear = true;
		int time = m_selectedLicense.Time;
		m_licenseTimer.StartTimer(time);
		m_licenseInProgress = m_selectedLicense;
		string text = Localization.instance.GetText("push_license_finished_title");
		string text2 = Localization.instance.GetText("push_license_finished_messagge");
		appContext.notificationsManager.ScheduleInAppAndLocalNotification(time, text, text2, 112211, HandleLicenseFinished);
		Refresh();
	}

	/// <summary>
	/// Finishes the in-progress license before a new purchase. A license still waiting on time gets
	/// both the wait and the exam skipped in one call. The callback reports twice, unlock then
	/// exam, which is why the license is queued twice. A license whose exam is completed is just
	/// enabled. Either way, the in-progress reference is cleared.
	/// </summary>
	private void CompleteInProgressLicense()
	{
		if (m_licenseInProgress != null)
		{
			UserLicenseData userLicenseData = appContext.serverPlayFab.playerData.GetUserLicenseData(m_licenseInProgress.LicenseID);
			if (userLicenseData.TimeStatus != 0)
			{
				m_gaLicenses.Add(m_licenseInProgress);
				m_gaLicenses.Add(m_licenseInProgress);
				appContext.serverPlayFab.licenseAPI.FinishUnlockLicense(m_licenseInProgress.LicenseID, true, true, delegate(ExecuteCloudScriptResult result)
				{
					OnInstantUnlockSuccess(result);
					OnInstantExamSuccess(result);
				});
			}
			else if (userLicenseData.ExamStatus == UserLicenseData.LicenseExamStatus.Completed)
			{
				m_gaLicenses.Add(m_licenseInProgress);
				appContext.serverPlayFab.licenseAPI.EnableLicense(m_licenseInProgress.LicenseID, true, OnInstantExamSuccess);
			}
			m_licenseInProgress = null;
			m_forceAircraftInMapOnDisappear = true;
		}
	}

	/// <summary>
	/// Premium instant unlock of an available license; the confirmation asks for its VCPUnlock.
	/// </summary>
	private void HandleInstantUnlock(BaseItemView licenseView)
	{
		m_selectedLicense = licenseView.license;
        m_selectedLicenseView = licenseView;
		SpendMoneyContent orLoadContentForCurrentPageFromPrefab = uiManager.GetOrLoadContentForCurrentPageFromPrefab<SpendMoneyContent>("SpendMoneyContent", appContext);
		orLoadContentForCurrentPageFromPrefab.CheckStatus(licenseView.license.VCPUnlock, null, InstantUnlock);
	}

	private void InstantUnlock()
	{
		// Ownership is read before the unlock call, and the fly-in animation plays only for an
		// owned aircraft.
		bool flag = m_aircraftBuyStatus.GetLicenseStatus() == LicenseData.LicenseStatus.COMPLETED;
		m_gaLicenses.Add(m_selectedLicense);
		appContext.serverPlayFab.licenseAPI.FinishUnlockLicense(m_selectedLicense.LicenseID, true, true, OnInstantUnlockSuccess);
		m_forceAircraftInMapOnDisappear = true;
		m_licenseDetailViewForAnimation.SetData(atlas, m_selectedLicense, null, null);
		SetBuyAircraftPage(enableBuyPage: false);
		if (flag)
		{
			UnlockLicenseAnimation();
		}
	}

	/// <summary>
	/// Called by the timer notification or by CheckLicenseInProgress; it uses the current
	/// m_licenseInProgress and finishes the wait without paying.
	/// </summary>
	private void HandleLicenseFinished()
	{
		appContext.serverPlayFab.licenseAPI.FinishUnlockLicense(m_licenseInProgress.LicenseID, false, false, null);
		m_forceAircraftInMapOnDisappear = true;
	}

	/// <summary>
	/// Shows a rewarded ad and reduces the wait only if it completes. The handlers are declared
	/// null first so each lambda can remove both. Whichever event fires first removes all three
	/// subscriptions and restores music and the activity indicator. The this == null test uses
	/// Unity's destroyed-object check to skip work after the page is gone.
	/// </summary>
	private void HandleReduceTime(BaseItemView licenseView)
	{
		uiManager.ShowFullScreenActivityIndicator();
		bool musicEnabled = BackgroundMusicManager.MusicEnabled;
		BackgroundMusicManager.MusicEnabled = false;
		Action<AdType> onAdRewardedCompleted = null;
		Action<AdType> onAdRewardedNotCompleted = null;
		onAdRewardedCompleted = delegate
		{
			AdController.Instance.OnAdRewardedCompleted -= onAdRewardedCompleted;
			AdController.Instance.OnAdFailed -= onAdRewardedNotCompleted;
			AdController.Instance.OnAdRewardedNotCompleted -= onAdRewardedNotCompleted;
			if (!(this == null))
			{
				ReduceTime(licenseView.license);
				BackgroundMusicManager.MusicEnabled = musicEnabled;
				uiManager.HideFullScreenActivityIndicator();
			}
		};
		onAdRewardedNotCompleted = delegate
		{
			AdController.Instance.OnAdRewardedCompleted -= onAdRewardedCompleted;
			AdController.Instance.OnAdFailed -= onAdRewardedNotCompleted;
			AdController.Instance.OnAdRewardedNotCompleted -= onAdRewardedNotCompleted;
			if (!(this == null))
			{
				BackgroundMusicManager.MusicEnabled = musicEnabled;
				uiManager.HideFullScreenActivityIndicator();
			}
		};
		AdController.Instance.OnAdRewardedCompleted += onAdRewardedCompleted;
		AdController.Instance.OnAdFailed += onAdRewardedNotCompleted;
		AdController.Instance.OnAdRewardedNotCompleted += onAdRewardedNotCompleted;
		AdController.Instance.ShowAd((AdType)AdType.Types.REWARDED, "TimeAd");
	}

	/// <summary>
	/// Requests the time reduction, then, if the timer runs, reloads remaining time from player
	/// data. It reschedules the notification if time is left, or cancels it and marks the map
	/// update if none is left.
	/// </summary>
	private void ReduceTime(LicenseData license)
	{
		m_selectedLicense = license;
		m_gaLicenses.Add(license);
		appContext.serverPlayFab.licenseAPI.ReduceUnlockLicenseTime(license.LicenseID, OnReduceTimeSuccess);
		if (m_licenseTimer.isRunning)
		{
			int remainingTime = appContext.serverPlayFab.playerData.GetRemainingTime(license);
			m_licenseTimer.UpdateTime(remainingTime);
			if (remainingTime > 0)
			{
				string text = Localization.instance.GetText("push_license_finished_title");
				string text2 = Localization.instance.GetText("push_license_finished_messagge");
				appContext.notificationsManager.ScheduleInAppAndLocalNotification(remainingTime, text, text2, 112211, HandleLicenseFinished);
			}
			else
			{
				m_forceAircraftInMapOnDisappear = true;
				appContext.notificationsManager.CancelInAppNotificationAndLocalNotification(112211);
			}
		}
		Refresh();
	}

	/// <summary>
	/// The instant-finish cost comes from player data for this license, and confirmation runs
	/// InstantFinishWait.
	/// </summary>
	private void HandleInstantFinishWait(BaseItemView licenseView)
	{
		m_selectedLicense = licenseView.license;
		int finishLicenseInstantCost = appContext.serverPlayFab.playerData.GetFinishLicenseInstantCost(licenseView.license);
		SpendMoneyContent orLoadContentForCurrentPageFromPrefab = uiManager.GetOrLoadContentForCurrentPageFromPrefab<SpendMoneyContent>("SpendMoneyContent", appContext);
		orLoadContentForCurrentPageFromPrefab.CheckStatus(finishLicenseInstantCost, null, InstantFinishWait);
	}

	/// <summary>
	/// The notification is cancelled because the wait is skipped now rather than at timer end.
	/// </summary>
	private void InstantFinishWait()
	{
		appContext.notificationsManager.CancelInAppNotificationAndLocalNotification(112211);
		m_gaLicenses.Add(m_selectedLicense);
		m_gaPremiumData = appContext.serverPlayFab.playerData.GetFinishLicenseInstantCost(m_selectedLicense);
		appContext.serverPlayFab.licenseAPI.FinishUnlockLicense(m_selectedLicense.LicenseID, true, false, OnInstantFinishWaitSuccess);
		m_forceAircraftInMapOnDisappear = true;
		Refresh();
	}

	/// <summary>
	/// HandleExam and HandleReplay both record the aircraft and mark the game type as EXAM before
	/// opening the briefing for the license; only the analytics event differs.
	/// </summary>
	private void HandleExam(BaseItemView licenseView)
	{
		RAnalytics.DesignEvents("HANGARDETAIL", "LicenseExamChoose", licenseView.license.LicenseID, GAEvents.PlayerLevel);
		BriefingContent orLoadContentForCurrentPageFromPrefab = uiManager.GetOrLoadContentForCurrentPageFromPrefab<BriefingContent>("BriefingContent", appContext);
		SessionMenuValue.AirplaneExamPlayed = m_selectedAirplane.AirplaneID;
		SessionMenuValue.LastPlayedGameType = SessionMenuValue.PlayedGameType.EXAM;
		orLoadContentForCurrentPageFromPrefab.InitWith(licenseView.license);
		orLoadContentForCurrentPageFromPrefab.Show();
	}

	private void HandleReplay(BaseItemView licenseView)
	{
		RAnalytics.DesignEvents("HANGARDETAIL", "LicensePracticeChoose", licenseView.license.LicenseID, GAEvents.PlayerLevel);
		BriefingContent orLoadContentForCurrentPageFromPrefab = uiManager.GetOrLoadContentForCurrentPageFromPrefab<BriefingContent>("BriefingContent", appContext);
		SessionMenuValue.AirplaneExamPlayed = m_selectedAirplane.AirplaneID;
		SessionMenuValue.LastPlayedGameType = SessionMenuValue.PlayedGameType.EXAM;
		orLoadContentForCurrentPageFromPrefab.InitWith(licenseView.license);
		orLoadContentForCurrentPageFromPrefab.Show();
	}

	/// <summary>
	/// Premium exam skip; the confirmation asks for the license's VCPSkipExam.
	/// </summary>
	private void HandleInstantExam(BaseItemView licenseView)
	{
		m_selectedLicense = licenseView.license;
		m_selectedLicenseView = licenseView;
		int vCPSkipExam = licenseView.license.VCPSkipExam;
		SpendMoneyContent orLoadContentForCurrentPageFromPrefab = uiManager.GetOrLoadContentForCurrentPageFromPrefab<SpendMoneyContent>("SpendMoneyContent", appContext);
		orLoadContentForCurrentPageFromPrefab.CheckStatus(vCPSkipExam, null, InstantExam);
	}

	/// <summary>
	/// Enables the license at once. As in InstantUnlock, the animation plays only when the aircraft
	/// is owned; here its overlay data is set inside that branch.
	/// </summary>
	private void InstantExam()
	{
		bool flag = m_aircraftBuyStatus.GetLicenseStatus() == LicenseData.LicenseStatus.COMPLETED;
		m_gaLicenses.Add(m_selectedLicense);
		appContext.serverPlayFab.licenseAPI.EnableLicense(m_selectedLicense.LicenseID, true, OnInstantExamSuccess);
		m_forceAircraftInMapOnDisappear = true;
		SetBuyAircraftPage(enableBuyPage: false);
		if (flag)
		{
			m_licenseDetailViewForAnimation.SetData(atlas, m_selectedLicense, null, null);
			UnlockLicenseAnimation();
		}
	}

	/// <summary>
	/// Each success handler below runs only when the cloud script returned no error. It takes one
	/// license from m_gaLicenses and logs the design event and currency sink for it, logging an
	/// error if the entry is null.
	/// </summary>
	private void OnInstantExamSuccess(ExecuteCloudScriptResult result)
	{
		if (result.Error == null)
		{
			LicenseData licenseData = m_gaLicenses.Dequeue();
			if (licenseData != null)
			{
				RAnalytics.DesignEvents("HANGARDETAIL", "LicenseSkipExam", licenseData.LicenseID, GAEvents.PlayerLevel);
				RAnalytics.SinkResource(RAnalytics.Currencies.Hard, licenseData.VCPSkipExam, RAnalytics.ItemTypes.LicenseSkipE, licenseData.LicenseID);
			}
			else
			{
				Debug.LogError("Analytics Error: no license selected for ga events");
			}
		}
	}

	private void OnInstantFinishWaitSuccess(ExecuteCloudScriptResult result)
	{
		if (result.Error == null)
		{
			LicenseData licenseData = m_gaLicenses.Dequeue();
			if (licenseData != null)
			{
				RAnalytics.DesignEvents("HANGARDETAIL", "LicenseSkipTime", "Hard", licenseData.LicenseID, GAEvents.PlayerLevel);
				// The sink amount is the cost stored by InstantFinishWait, not a field of the
				// license.
				RAnalytics.SinkResource(RAnalytics.Currencies.Hard, m_gaPremiumData, RAnalytics.ItemTypes.LicenseSkipT, licenseData.LicenseID);
			}
			else
			{
				Debug.LogError("Analytics Error: no license selected for ga events");
			}
		}
	}

	private void OnReduceTimeSuccess(ExecuteCloudScriptResult result)
	{
		if (result.Error == null)
		{
			LicenseData licenseData = m_gaLicenses.Dequeue();
			if (licenseData != null)
			{
				// Ad-based reductions log only a design event and no currency sink.
				RAnalytics.DesignEvents("HANGARDETAIL", "LicenseSkipTime", "Ads", licenseData.LicenseID, GAEvents.PlayerLevel);
			}
			else
			{
				Debug.LogError("Analytics Error: no license selected for ga events");
			}
		}
	}

	private void OnInstantUnlockSuccess(ExecuteCloudScriptResult result)
	{
		if (result.Error == null)
		{
			LicenseData licenseData = m_gaLicenses.Dequeue();
			if (licenseData != null)
			{
				RAnalytics.DesignEvents("HANGARDETAIL", "LicenseBuy", "Hard", licenseData.LicenseID, GAEvents.PlayerLevel);
				RAnalytics.SinkResource(RAnalytics.Currencies.Hard, licenseData.VCPUnlock, RAnalytics.ItemTypes.License, licenseData.LicenseID);
			}
			else
			{
				Debug.LogError("Analytics Error: no license selected for ga events");
			}
		}
	}

	private void OnStartUnlockLicenseSuccess(ExecuteCloudScriptResult result)
	{
		if (result.Error == null)
		{
			LicenseData licenseData = m_gaLicenses.Dequeue();
			if (licenseData != null)
			{
				RAnalytics.DesignEvents("HANGARDETAIL", "LicenseBuy", "Soft", licenseData.LicenseID, GAEvents.PlayerLevel);
				RAnalytics.SinkResource(RAnalytics.Currencies.Soft, licenseData.VCS, RAnalytics.ItemTypes.License, licenseData.LicenseID);
			}
			else
			{
				Debug.LogError("Analytics Error: no license selected for ga events");
			}
		}
	}

	private void OnBuyAircraftSuccessVCS(ExecuteCloudScriptResult result)
	{
		if (result.Error == null)
		{
			LicenseData licenseData = m_gaLicenses.Dequeue();
			if (licenseData != null)
			{
				RAnalytics.DesignEvents("HANGARDETAIL", "LicenseBuy", "Soft", licenseData.LicenseID, GAEvents.PlayerLevel);
				RAnalytics.SinkResource(RAnalytics.Currencies.Soft, licenseData.VCS, RAnalytics.ItemTypes.License, licenseData.LicenseID);
			}
			else
			{
				Debug.LogError("Analytics Error: no license selected for ga events");
			}
		}
	}

	private void OnBuyAircraftSuccessVCP(ExecuteCloudScriptResult result)
	{
		if (result.Error == null)
		{
			LicenseData licenseData = m_gaLicenses.Dequeue();
			if (licenseData != null)
			{
				RAnalytics.DesignEvents("HANGARDETAIL", "LicenseBuy", "Hard", licenseData.LicenseID, GAEvents.PlayerLevel);
				int num = ((licenseData.VCPUnlock > 0) ? licenseData.VCPUnlock : PurchasingUtils.ConvertVcsToVcp(licenseData.VCS));
				RAnalytics.SinkResource(RAnalytics.Currencies.Hard, num, RAnalytics.ItemTypes.License, licenseData.LicenseID);
			}
			else
			{
				Debug.LogError("Analytics Error: no license selected for ga events");
			}
		}
	}

	/// <summary>
	/// Places the overlay copy over the tapped license view, starts the scheduled animations and
	/// refreshes the page once they end. m_selectedLicenseView must have been set by the instant
	/// unlock or instant exam handler.
	/// </summary>
	private void UnlockLicenseAnimation()
	{
		m_licenseDetailViewForAnimation.transform.position = m_selectedLicenseView.transform.position;
		m_licenseDetailViewForAnimation.Enable();
		m_unlockAnimation.StartAnimations();
		m_unlockAnimation.OnAnimatorSchedulerEndedOneShotEvent += OnUnlockLicenseAnimationCompleted;
	}

	/// <summary>
	/// Hides the overlay and redraws the views so the tapped license shows its new status.
	/// </summary>
	private void OnUnlockLicenseAnimationCompleted()
	{
		m_licenseDetailViewForAnimation.Disable();
		Refresh();
	}
}
