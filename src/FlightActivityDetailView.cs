/*
 * Expandable scroller cell for one flight activity. SetData stores the activity, the sprite
 * atlases and the last-row flag, resets the expiry timer, links the collapse animator to the cell
 * height and then calls RefreshCellView. RefreshCellView draws the activity when the cell is
 * active and the server is ready, then fires the static RefreshView hook. Non-contract activities
 * show airline, expiry countdown and reward, while contract activities show a type or challenge
 * title inside borders. Both kinds show route, weather and an action button that does nothing
 * while a required license is locked. Expand and Collapse run the animator forward or backward,
 * and its value sets the layout height.
 */
using System;
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.U2D;
using UnityEngine.UI;

public class FlightActivityDetailView : EnhancedScrollerCellView
{
	[SerializeField]
	private RectTransform m_container;

	[SerializeField]
	private FloatAnimator m_collapseAnimator;

	[SerializeField]
	private GameObject m_activityGrind;

	[SerializeField]
	private Image m_background;

	[SerializeField]
	private Image m_airplaneImage;

	[SerializeField]
	private Image m_activityTypeIcon;

	[SerializeField]
	private DifficultyView m_difficulty;

	[SerializeField]
	private TextLocalized m_flightID;

	[SerializeField]
	private TextLocalized m_targetAirport;

	[SerializeField]
	private Image m_timeBackground;

	[SerializeField]
	private TextLocalized m_expirationText;

	[SerializeField]
	private Text m_time;

	[SerializeField]
	private AirlineIcon m_airlineCompanyIcon;

	[SerializeField]
	private TextLocalized m_airlineCompanyName;

	[SerializeField]
	private Image m_stateBackground;

	[SerializeField]
	private TextLocalized m_stateText;

	[SerializeField]
	private GameObject m_softIcon;

	[SerializeField]
	private GameObject m_fpIcon;

	[SerializeField]
	private Text m_earn;

	[SerializeField]
	private GameObject m_activityContract;

	[SerializeField]
	private GameObject m_activityContractBg;

	[SerializeField]
	private TextLocalized m_activityType;

	[SerializeField]
	private GameObject m_inProgressBorders;

	[SerializeField]
	private GameObject m_bottomInProgressBorder;

	[SerializeField]
	private Image m_backgroundWeather;

	[SerializeField]
	private AirlineIcon m_detailAirlineCompanyIcon;

	[SerializeField]
	private Image m_departureAirportSelector;

	[SerializeField]
	private TextLocalized m_departureAirportCode;

	[SerializeField]
	private TextLocalized m_departureAirportLocation;

	[SerializeField]
	private TextLocalized m_departureAirportTime;

	[SerializeField]
	private Image m_takeoffIcon;

	[SerializeField]
	private Image m_flightIcon;

	[SerializeField]
	private Image m_landingIcon;

	[SerializeField]
	private Image m_arrivalAirportSelector;

	[SerializeField]
	private TextLocalized m_arrivalAirportCode;

	[SerializeField]
	private TextLocalized m_arrivalAirportLocation;

	[SerializeField]
	private TextLocalized m_arrivalAirportTime;

	[SerializeField]
	private TextLocalized m_weatherDescription;

	[SerializeField]
	private Image m_weatherImage;

	[SerializeField]
	private TextLocalized m_windDescription;

	[SerializeField]
	private Image m_windImage;

	[SerializeField]
	private UIIndexedButton m_action;

	[SerializeField]
	private Image m_actionImage;

	[SerializeField]
	private UIBaseButton m_collapse;

	[SerializeField]
	private UIIndexedButton m_testFlight;

	[SerializeField]
	private UIIndexedButton m_winFlight;

	private const string BTN_NAME_FORMAT = "FlightActivityDetailView_{0}";

	private RW_FlightActivity m_flightActivity;

	private SpriteAtlas m_menuAtlas;

	private SpriteAtlas m_weatherAtlas;

	private bool m_isLastData;

	/// <summary>
	/// Created in Awake. It counts down to expiry for non-contract activities and is stopped by
	/// SetData and OnDisable.
	/// </summary>
	private Timer m_timer;

	/// <summary>
	/// Static, so every cell shares one hook; it is invoked with the refreshed cell after each
	/// refresh that passes the active and server checks.
	/// </summary>
	public static Action<FlightActivityDetailView> RefreshView;

	/// <summary>
	/// Set by SetCallbacks; HandleFlyNowClick passes it the action button's data index.
	/// </summary>
	private Action<int> FlyNow;

	[SerializeField]
	private float m_collapsedCellHeight = 156f;

	[SerializeField]
	private float m_expandedCellHeight = 465f;

	/// <summary>
	/// Reported to the scroller by GetCurrentCellHeight. Expand and Collapse set it to the target
	/// height as soon as the animation starts, before it ends.
	/// </summary>
	[SerializeField]
	private float m_currentCellHeight = 465f;

	public RW_FlightActivity flightActivity
	{
		get
		{
			return m_flightActivity;
		}
	}

	public override float collapsedCellHeight
	{
		get
		{
			return m_collapsedCellHeight;
		}
	}

	public override float expandedCellHeight
	{
		get
		{
			return m_expandedCellHeight;
		}
	}

	private void Awake()
	{
		m_timer = new Timer();
		m_expirationText.SetKey("flightlist_expiration");
	}

	public void SetCallbacks(Action<int> onFlyNow, UnityAction onCollapseClick = null)
	{
		// The test and win buttons are hidden and given no click action, but they still receive
		// the current data index.
		m_testFlight.gameObject.SetActive(false);
		m_testFlight.Init(null, dataIndex);
		m_winFlight.gameObject.SetActive(false);
		m_winFlight.Init(null, dataIndex);
		m_collapse.Init(onCollapseClick);
		FlyNow = onFlyNow;
	}

	public void SetData(SpriteAtlas menuAtlas, SpriteAtlas weatherAtlas, RW_FlightActivity flightActivity, bool isLastData)
	{
		m_menuAtlas = menuAtlas;
		m_weatherAtlas = weatherAtlas;
		m_flightActivity = flightActivity;
		m_isLastData = isLastData;
		// Names the action button after the flight, e.g. flightID 42 gives
		// "FlightActivityDetailView_42".
		m_action.name = StringExt.Format("FlightActivityDetailView_{0}", m_flightActivity.Flight.flightID);
		m_activityGrind.SetActive(false);
		// Detaches and stops the timer before redrawing, so a recycled cell does not keep writing
		// the previous activity's countdown into m_time.
		m_timer.OnTimerUpdate -= OnExpireTimerUpdate;
		m_timer.StopTimer(false);
		// Remove-then-add keeps exactly one height handler however often SetData runs.
		m_collapseAnimator.ValueChanged -= UpdateCellHeight;
		m_collapseAnimator.ValueChanged += UpdateCellHeight;
		SetButtonInteractable(true);
		// Grind activities get a background colour chosen by reward currency; every other activity
		// gets the normal colour.
		if (m_flightActivity.isGrindActivity)
		{
			if (m_flightActivity.IsRewardInSoft)
			{
				m_background.color = StaticConf.ConstColor.BackgroundGrindSoft;
			}
			else
			{
				m_background.color = StaticConf.ConstColor.BackgroundGrindPP;
			}
		}
		else
		{
			m_background.color = StaticConf.ConstColor.BackgroundNormal;
		}
		m_collapse.ReinitGraphicsTransition();
		RefreshCellView();
	}

	public override void RefreshCellView()
	{
		if (base.active && ApplicationContext.current.isServerPlayfabInitialized)
		{
			// For NO_ACTIVITY the visuals are left as they were, but RefreshView still fires.
			if (m_flightActivity.State != RW_FlightActivityState.NO_ACTIVITY)
			{
				RefreshActivity();
			}
			RefreshView.InvokeSafe(this);
		}
	}

	private void RefreshActivity()
	{
		m_activityGrind.SetActive(false);
		m_activityContract.SetActive(false);
		m_activityContractBg.SetActive(false);
		m_airplaneImage.enabled = true;
		// Called on every refresh, before the difficulty bar is set.
		m_flightActivity.GenerateWarningsFromDifficulty();
		m_airplaneImage.sprite = m_menuAtlas.GetSprite(StaticConf.IconName.GetImageName(m_flightActivity.Flight.AircraftID));
		m_activityTypeIcon.sprite = m_menuAtlas.GetSprite(StaticConf.IconName.GetFlightActivityTypeIcon(m_flightActivity.Type));
		m_targetAirport.text = StringExt.Format("<b>{0}</b> {1}", m_flightActivity.ActivtyAirport.IataCode, m_flightActivity.ActivtyAirport.City);
		string flightDesc = Localization.instance.GetText(LocalizationKeys.Briefing.GetFlightDescKey(m_flightActivity));
		m_flightID.text = StringExt.Format("{0} <b>{1}</b>", flightDesc, m_flightActivity.Flight.CarrierAndNumber);
		m_difficulty.SetDifficulty(m_flightActivity.NormalizedDifficulty);
		// A license lock applies only in the OBTAIN_LICENSE state while the license is not
		// unlocked. It replaces the state colour here and later changes the action button's
		// binding and label.
		bool isLicenseLocked = m_flightActivity.State == RW_FlightActivityState.OBTAIN_LICENSE && !m_flightActivity.LicenseData.IsLicenseUnlocked();
		Color stateColor = StaticConf.ConstColor.GetColorFromState(m_flightActivity.State);
		if (isLicenseLocked)
		{
			stateColor = StaticConf.ConstColor.FlightActivityLocked;
		}
		if (!m_flightActivity.isContractActivity)
		{
			m_activityGrind.SetActive(true);
			m_inProgressBorders.SetActive(false);
			// Seconds to expiry, rounded up: 10.2 s left gives 11. The label is written at once,
			// but the timer starts only for a positive value, so an expired activity shows the
			// formatted zero or negative count.
			int expireSeconds = Mathf.CeilToInt((float)(m_flightActivity.ExpireDate - RW_Main.TimeUtc).TotalSeconds);
			OnExpireTimerUpdate(expireSeconds);
			if (expireSeconds > 0)
			{
				m_timer.OnTimerUpdate -= OnExpireTimerUpdate;
				m_timer.OnTimerUpdate += OnExpireTimerUpdate;
				m_timer.StartTimer(expireSeconds);
			}
			m_stateText.SetKey(LocalizationKeys.FlightList.GetKeyFromState(m_flightActivity.State, m_flightActivity.Type));
			m_timeBackground.color = stateColor;
			m_stateBackground.color = stateColor;
			m_airlineCompanyIcon.SetData(m_flightActivity.Flight.airlineData);
			m_airlineCompanyName.SetText(m_flightActivity.Flight.airlineData.Name);
			if (m_flightActivity.IsRewardInSoft)
			{
				// The soft figure adds the current flight-time soft reward to the simulation's
				// maximum soft reward, while the premium figure uses only the simulation's maximum
				// PP reward.
				m_earn.text = StringExt.Format("+{0:N0}", AppUtils.FormatPrettyCurrencies(m_flightActivity.SimulationSoftMaxReward + m_flightActivity.CurrFlightTimeSoftReward));
				m_softIcon.SetActive(true);
				m_fpIcon.SetActive(false);
			}
			else
			{
				m_earn.text = StringExt.Format("+{0:N0}", AppUtils.FormatPrettyCurrencies(m_flightActivity.SimulationPPMaxReward));
				m_fpIcon.SetActive(true);
				m_softIcon.SetActive(false);
			}
			m_collapse.ReinitGraphicsTransition();
			m_airlineCompanyIcon.SetData(m_flightActivity.Flight.airlineData);
		}
		else
		{
			m_activityContract.SetActive(true);
			m_activityContractBg.SetActive(true);
			m_inProgressBorders.SetActive(true);
			// The bottom border appears only on the row flagged as the last one.
			m_bottomInProgressBorder.SetActive(m_isLastData);
			if (!m_flightActivity.isChallenge)
			{
				m_activityType.SetKey(LocalizationKeys.FlightList.GetFlightActivityTypeTitle(m_flightActivity.Type));
			}
			else
			{
				m_activityType.SetKey(LocalizationKeys.Challenge.GetKeyFromChallenge(m_flightActivity.ChallengeType));
			}
		}
		// The detail airline icon is hidden for contract activities, but it still receives the
		// airline data.
		m_detailAirlineCompanyIcon.gameObject.SetActive(!m_flightActivity.isContractActivity);
		m_detailAirlineCompanyIcon.SetData(m_flightActivity.Flight.airlineData);
		// Relies on the enum order around FLIGHT_COMPLETE: earlier types highlight only the
		// departure, later types only the arrival, and FLIGHT_COMPLETE highlights both.
		Color departureColor = ((m_flightActivity.Type <= RW_FlightActivityType.FLIGHT_COMPLETE) ? StaticConf.ConstColor.AirportSelected : StaticConf.ConstColor.AirportUnselected);
		Color arrivalColor = ((m_flightActivity.Type >= RW_FlightActivityType.FLIGHT_COMPLETE) ? StaticConf.ConstColor.AirportSelected : StaticConf.ConstColor.AirportUnselected);
		m_departureAirportCode.textComponent.color = departureColor;
		m_departureAirportSelector.color = departureColor;
		m_departureAirportLocation.textComponent.color = departureColor;
		m_arrivalAirportCode.textComponent.color = arrivalColor;
		m_arrivalAirportSelector.color = arrivalColor;
		m_arrivalAirportLocation.textComponent.color = arrivalColor;
		// All three route icons are hidden first, then the branches below turn on the right ones.
		// Earlier types show their own icon at takeoff, FLIGHT_COMPLETE shows the flight icon plus
		// the fixed takeoff and landing sprites, and later types show their own icon at landing.
		m_takeoffIcon.gameObject.SetActive(false);
		m_flightIcon.gameObject.SetActive(false);
		m_landingIcon.gameObject.SetActive(false);
		bool isFlightComplete = m_flightActivity.Type == RW_FlightActivityType.FLIGHT_COMPLETE;
		if (isFlightComplete)
		{
			m_flightIcon.gameObject.SetActive(isFlightComplete);
		}
		if (m_flightActivity.Type < RW_FlightActivityType.FLIGHT_COMPLETE)
		{
			m_takeoffIcon.gameObject.SetActive(true);
			m_takeoffIcon.sprite = m_menuAtlas.GetSprite(StaticConf.IconName.GetFlightActivityTypeIcon(m_flightActivity.Type));
		}
		else if (m_flightActivity.Type == RW_FlightActivityType.FLIGHT_COMPLETE)
		{
			m_takeoffIcon.gameObject.SetActive(true);
			m_takeoffIcon.sprite = m_menuAtlas.GetSprite("icon_Custom-Takeoff");
			m_landingIcon.gameObject.SetActive(true);
			m_landingIcon.sprite = m_menuAtlas.GetSprite("icon_Custom-Landing");
		}
		else
		{
			m_landingIcon.gameObject.SetActive(true);
			m_landingIcon.sprite = m_menuAtlas.GetSprite(StaticConf.IconName.GetFlightActivityTypeIcon(m_flightActivity.Type));
		}
		m_departureAirportCode.text = m_flightActivity.Flight.departureAirportFsCode;
		m_departureAirportLocation.text = m_flightActivity.Flight.departureAirport.City;
		m_departureAirportTime.text = m_flightActivity.Flight.departureTerminalDateLocal.ToTimeZoneString();
		m_arrivalAirportCode.text = m_flightActivity.Flight.arrivalAirportFsCode;
		m_arrivalAirportLocation.text = m_flightActivity.Flight.arrivalAirport.City;
		// The arrival time is formatted with the departure local time as a reference.
		m_arrivalAirportTime.text = m_flightActivity.Flight.arrivalTerminalDateLocal.ToTimeZoneString(m_flightActivity.Flight.departureTerminalDateLocal);
		RW_Weather weather = m_flightActivity.ActivtyAirport.CurrentWeather;
		// In the tutorial a fresh RW_Weather is used with only the Date copied, so every other
		// shown value comes from its defaults instead of the airport's real weather.
		if (ApplicationContext.current.serverPlayFab.isTutorial)
		{
			weather = new RW_Weather();
			weather.Date = m_flightActivity.ActivtyAirport.CurrentWeather.Date;
		}
		m_weatherImage.sprite = m_weatherAtlas.GetSprite(weather.getMeteoIcon());
		string weatherText = StringExt.Format("{0}\n{1:N0}°C", weather.GetWeatherDescription(), weather.Temperature);
		m_weatherDescription.SetText(weatherText);
		m_windImage.sprite = m_weatherAtlas.GetSprite(weather.GetWindIcon());
		// The wind icon is rotated about the z axis by WindDirection degrees.
		m_windImage.transform.localRotation = Quaternion.Euler(Vector3.forward * weather.WindDirection);
		int windSpeed = Mathf.RoundToInt(weather.Wind);
		string windText = StringExt.Format(Localization.instance.GetText("meteo_wind"), windSpeed);
		// The direction line is added only when the rounded speed is above zero, e.g. wind 0.4
		// rounds to 0 and shows no direction.
		if (windSpeed > 0)
		{
			windText += StringExt.Format("\n{0:N0}°", weather.WindDirection);
		}
		m_windDescription.SetText(windText);
		// The background sprite is picked from the weather together with the activity's expire
		// date.
		m_backgroundWeather.sprite = m_weatherAtlas.GetSprite(weather.GetWeatherBGTexture(m_flightActivity.ExpireDate));
		m_actionImage.color = stateColor;
		// Bound to HandleFlyNowClick first, then rebound to null when a license is locked, so
		// clicks do nothing in that case.
		m_action.Init(HandleFlyNowClick, dataIndex);
		if (isLicenseLocked)
		{
			m_action.Init(null, dataIndex);
		}
		string actionLabel = Localization.instance.GetText(LocalizationKeys.FlightList.GetKeyFromState(m_flightActivity.State, m_flightActivity.Type, true));
		m_action.SetLabelString(actionLabel);
		if (isLicenseLocked)
		{
			string licenseLabel = Localization.instance.GetText("flightlist_license_required");
			// The state label is replaced by the license message, formatted with the required
			// license's name and airplane ID.
			LicenseData licenseData = ApplicationContext.current.serverPlayFab.datasets.GetLicenseData(m_flightActivity.LicenseData.Required);
			licenseLabel = StringExt.Format(licenseLabel, licenseData.LicenseName, licenseData.AirplaneID);
			m_action.SetLabelString(licenseLabel);
		}
	}

	private void HandleFlyNowClick(int dataIdx)
	{
		FlyNow.InvokeSafe(dataIdx);
	}

	private void UpdateCellHeight(float normalizedValue)
	{
		// Maps the animator value onto the cell height, e.g. 0.5 with the default 156 and 465
		// gives a minimum height of 310.5.
		layoutElement.minHeight = Mathf.Lerp(collapsedCellHeight, expandedCellHeight, normalizedValue);
	}

	public void SetButtonInteractable(bool interactable)
	{
		m_action.SetInteractable(interactable);
	}

	public override void Expand(Action onExpandCompleted = null)
	{
		m_collapseAnimator.StartAnimation();
		m_currentCellHeight = expandedCellHeight;
		// The completion callback is added as a one-shot, so it fires once at the end of this
		// animation.
		m_collapseAnimator.AnimationEndedOneShotEvent += onExpandCompleted;
	}

	public override void Collapse(Action onCollapseCompleted = null)
	{
		m_collapseAnimator.StartAnimation(true);
		m_currentCellHeight = collapsedCellHeight;
		m_collapseAnimator.AnimationEndedOneShotEvent += onCollapseCompleted;
	}

	/// <summary>
	/// The argument is ignored; the stored target height is returned.
	/// </summary>
	public override float GetCurrentCellHeight(int usless)
	{
		return m_currentCellHeight;
	}

	private void OnExpireTimerUpdate(int seconds)
	{
		m_time.text = AppUtils.FormatPrettyTimeCeil(seconds);
	}

	/// <summary>
	/// Stops the countdown when the cell is disabled. The update handler stays subscribed until the
	/// next SetData removes it.
	/// </summary>
	private void OnDisable()
	{
		if (m_timer != null)
		{
			m_timer.StopTimer(false);
		}
	}
}
