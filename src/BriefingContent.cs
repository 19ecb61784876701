using System;
using PlayFab;
using UnityEngine;

#pragma warning disable 0649
/// <summary>
/// The briefing every flight starts from: what the activity is, where and with which airplane, and
/// the two ways to fly it, simulation (full reward) or easy (reduced reward). Flying makes the
/// activity the current one, tells the server it starts (a licence exam needs no start call) and
/// loads the flight scene. In flight the same page is the pause menu: resume, or leave the flight.
/// </summary>
public class BriefingContent : UIContent
{
	/// <summary>
	/// Share of the simulation reward that an easy flight can earn.
	/// </summary>
	private const float EASY_REWARD_FACTOR = 0.5f;

	private const string FLIGHT_SCENE = "level1";

	[SerializeField] private TextLocalized m_titleText;
	[SerializeField] private TextLocalized m_flightText;
	[SerializeField] private TextLocalized m_activityText;
	[SerializeField] private TextLocalized m_airportText;

	[Header("Briefing")]
	[SerializeField] private GameObject m_briefingGroup;
	[SerializeField] private UIBaseButton m_simulationButton;
	[SerializeField] private UIBaseButton m_easyButton;
	[SerializeField] private UIBaseButton m_closeButton;

	[Header("Pause")]
	[SerializeField] private GameObject m_pauseGroup;
	[SerializeField] private UIBaseButton m_resumeButton;
	[SerializeField] private UIBaseButton m_exitButton;

	private RW_FlightActivity m_activity;

	private bool m_isPause;

	private Action m_onResume;

	private bool m_flightRequested;

	public override void ContentDidLoad()
	{
		m_simulationButton.Init(OnSimulationClick);
		m_easyButton.Init(OnEasyClick);
		m_closeButton.Init(OnCloseClick);
		m_resumeButton.Init(OnResumeClick);
		m_exitButton.Init(OnExitClick);
	}

	/// <summary>
	/// Briefing of a flight activity (a map activity, a contract or a challenge).
	/// </summary>
	public void InitWith(RW_FlightActivity activity)
	{
		m_activity = activity;
		m_isPause = false;
		m_onResume = null;
		m_flightRequested = false;

		m_briefingGroup.SetActive(true);
		m_pauseGroup.SetActive(false);
		m_titleText.SetKey(LocalizationKeys.Briefing.BriefingTitle);
		FillActivityTexts();

		if (m_activity.isChallenge)
		{
			// A challenge is always flown as simulation; its only action starts (or retries) it.
			bool retry = appContext.serverPlayFab.playerData.userTournamentSubscriptionData.NumberOfTries > 0;
			m_simulationButton.SetLabelKey(retry ? LocalizationKeys.Briefing.RetryChallenge : LocalizationKeys.Briefing.StartChallenge);
			m_easyButton.gameObject.SetActive(false);
		}
		else if (m_activity.isExam)
		{
			m_simulationButton.SetLabelKey(LocalizationKeys.Briefing.ExamLicense);
			m_easyButton.gameObject.SetActive(false);
		}
		else
		{
			m_simulationButton.SetLabelString(GetStartLabel(LocalizationKeys.Briefing.StartSimReward, 1f));
			m_easyButton.SetLabelString(GetStartLabel(LocalizationKeys.Briefing.StartEasyReward, EASY_REWARD_FACTOR));
			m_easyButton.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Briefing of a licence exam (or its practice): the exam flight of the licence.
	/// </summary>
	public void InitWith(LicenseData license)
	{
		InitWith(MissionHelper.CreateLicenseActivity(license));
	}

	/// <summary>
	/// The in-flight pause menu for the current activity; onResume runs when the player resumes.
	/// </summary>
	public void InitForPause(Action onResume)
	{
		m_activity = RW_Main.Activity;
		m_isPause = true;
		m_onResume = onResume;

		m_briefingGroup.SetActive(false);
		m_pauseGroup.SetActive(true);
		m_titleText.SetKey(LocalizationKeys.Briefing.PauseTitle);
		m_resumeButton.SetLabelKey(LocalizationKeys.Briefing.Resume);
		m_exitButton.SetLabelKey(LocalizationKeys.Briefing.Exit);
		if (m_activity != null)
		{
			FillActivityTexts();
		}
	}

	public override bool ContentBackNavigation()
	{
		if (m_isPause)
		{
			OnResumeClick();
		}
		else
		{
			OnCloseClick();
		}
		return true;
	}

	private void FillActivityTexts()
	{
		string flightDesc = Localization.instance.GetText(LocalizationKeys.Briefing.GetFlightDescKey(m_activity));
		m_flightText.SetText(StringExt.Format("{0} {1}", flightDesc, m_activity.Flight.CarrierAndNumber));
		m_activityText.SetText(LocalizationKeys.Briefing.GetLocalizedMessageForActivityType(m_activity.Type));
		RW_Airport airport = m_activity.ActivtyAirport;
		m_airportText.SetText(StringExt.Format("{0} {1}", airport.IataCode, airport.City));
	}

	/// <summary>
	/// The start label with the reward the flight can earn in that mode.
	/// </summary>
	private string GetStartLabel(string key, float rewardFactor)
	{
		int reward = m_activity.IsRewardInSoft
			? Mathf.RoundToInt((m_activity.SimulationSoftMaxReward + m_activity.CurrFlightTimeSoftReward) * rewardFactor)
			: Mathf.RoundToInt(m_activity.SimulationPPMaxReward * rewardFactor);
		return StringExt.Format(Localization.instance.GetText(key), AppUtils.FormatPrettyCurrencies(reward));
	}

	private void OnSimulationClick()
	{
		Fly(true);
	}

	private void OnEasyClick()
	{
		Fly(false);
	}

	private void OnCloseClick()
	{
		Hide();
	}

	/// <summary>
	/// Sets the mode and the rewards the flight can earn, makes the activity current, tells the
	/// server, and loads the flight scene once the server has accepted.
	/// </summary>
	private void Fly(bool simulation)
	{
		// One start per briefing, however often the button is pressed.
		if (m_flightRequested || m_activity == null)
		{
			return;
		}
		m_flightRequested = true;

		Master.SimulationMode = simulation;
		float rewardFactor = simulation ? 1f : EASY_REWARD_FACTOR;
		m_activity.CurrSoftMaxReward = Mathf.RoundToInt(m_activity.SimulationSoftMaxReward * rewardFactor);
		m_activity.CurrPPMaxReward = Mathf.RoundToInt(m_activity.SimulationPPMaxReward * rewardFactor);

		RW_Main.Activity = m_activity;

		if (m_activity.isExam)
		{
			LoadFlightScene();
		}
		else if (m_activity.isChallenge)
		{
			uiManager.ShowFullScreenActivityIndicator();
			appContext.serverPlayFab.flightActivityAPI.StartChallengeActivity(LoadFlightScene);
		}
		else
		{
			uiManager.ShowFullScreenActivityIndicator();
			appContext.serverPlayFab.flightActivityAPI.StartFlightActivity(m_activity, simulation, LoadFlightScene, OnStartFailed);
		}
	}

	private void LoadFlightScene()
	{
		uiManager.HideFullScreenActivityIndicator();
		// The menu's pages (this briefing, the licences, the top bar) go before the flight shows.
		uiManager.HideAndUnloadAllContents();
		Master.PlaySceneLevel(FLIGHT_SCENE, false);
	}

	private void OnStartFailed(PlayFabError error)
	{
		m_flightRequested = false;
		RW_Main.Activity = null;
		uiManager.HideFullScreenActivityIndicator();
		uiManager.ShowPopupContentKey(
			UIPopupContent.Layout.ERROR,
			"popup_init_failed_title",
			"popup_init_failed_playfablogin",
			"popup_init_failed_retry",
			null,
			null,
			null,
			true,
			true
		);
	}

	private void OnResumeClick()
	{
		Hide();
		Action onResume = m_onResume;
		m_onResume = null;
		onResume.InvokeSafe();
	}

	/// <summary>
	/// Leaves the flight: the game resumes and the flight ends as failed, which leads to the
	/// debriefing.
	/// </summary>
	private void OnExitClick()
	{
		OnResumeClick();
		if (Level.ActiveLevel != null)
		{
			Level.ActiveLevel.GameOver(Localization.Get(LocalizationKeys.Briefing.Exit));
		}
	}
}
#pragma warning restore 0649
