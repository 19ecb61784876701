/*
 * Runs the debriefing screen shown when a flight activity ends, choosing one of three layouts
 * (exam, challenge or regular activity) from RW_Main.Activity when the content loads.
 * InitAsCompleted and InitAsFailed set m_missionSuccess, and the debrief methods read it on the
 * first ContentWillAppear, so one of them has to run before the screen appears; if neither runs,
 * the flag stays false and the failure path is taken. For regular activities, CalculateReward
 * splits the maximum reward into weighted steps and FillIntRewardsList turns them into whole
 * numbers. The reward scheduler then plays one step per entry while crediting local currency. The
 * level replay plays behind the UI, and the footer buttons lead to a replay, a restart, an ad
 * bonus, or the main menu once slots are updated.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PlayFab.ClientModels;
using CJM;

/// <summary>
/// Activity end UI 
/// </summary>
public class MissionEndContent : UIContent
{
	/////////////
	// FIELDS ///

	private LevelStats m_levelStats = new LevelStats();

	// event
	public event Action ActivitySuccessAnimationEnded;

	// fields in common
	[SerializeField] TextLocalized m_titleText;
	/// <summary>
	/// Only one of the success and failure panels is active at a time; ShowActivityDebrief hides
	/// both for challenges and picks one from m_missionSuccess for regular activities.
	/// </summary>
	[SerializeField] GameObject m_successDetailsView;
	[SerializeField] GameObject m_failureDetailsView;
	[SerializeField] UIBaseButton m_exitButton;
	[SerializeField] UIBaseButton m_replayButton;
	[SerializeField] UIBaseButton m_continueButton;
	[SerializeField] UIBaseButton m_videoRewardButton;

	// fields for exams
	[Header("Exam fields")]
	[SerializeField] GameObject m_examView;
	[SerializeField] TextLocalized m_examTitleText;
	[SerializeField] LicenseDetailItemViewSimple m_licenseDetailView;
	[SerializeField] LicenseDetailItemViewSimple m_licenseDetailViewForAnimation;
	[SerializeField] UIMonoAnimatorScheduler m_unlockAnimation;
	[SerializeField] AirplaneLicensesItemView m_airplaneView;
	[SerializeField] WarningsView m_warningsView;
	[SerializeField] TextLocalized m_examResultTitle;
	[SerializeField] GameObject m_examResultFail;
	[SerializeField] TextLocalized m_examResultFailDesc;

	// fields for activitys
	[Header("Activity fields")]
	[SerializeField] GameObject m_activityView;
	[SerializeField] Image m_airplaneImage;
	[SerializeField] Image m_activityTypeIcon;
	[SerializeField] TextLocalized m_airplaneName;
	[SerializeField] TextLocalized m_flightID;
	[SerializeField] TextLocalized m_targetAirport;
	[SerializeField] TextLocalized m_time;
	[SerializeField] DifficultyView m_difficulty;
	[SerializeField] TextLocalized m_rewardLabelText;
	[SerializeField] AirlineIcon m_airlineCompanyIcon;
	[SerializeField] TextLocalized m_airlineCompanyName;
	[SerializeField] TextLocalized m_activityLongDesc;

	// fields for challenges
	[Header("Challenge fields")]
	[SerializeField] GameObject m_challengeView;
	[SerializeField] Image m_chTimeBackground;
	[SerializeField] TextLocalized m_chExpirationText;
	[SerializeField] TextLocalized m_chExpirationTime;
	[SerializeField] Image m_chAirplaneImage;
	[SerializeField] TextLocalized m_chAirplaneName;
	[SerializeField] TextLocalized m_challengeTitle;
	[SerializeField] TextLocalized m_chAirport;
	[SerializeField] TextLocalized m_chTime;	
	[SerializeField] TextLocalized m_chScoreResultsText;
	[SerializeField] AirlineIcon m_chAirlineIcon;
	[SerializeField] TextLocalized m_chAirlineName;
	[SerializeField] TextLocalized m_chResultText;
	[SerializeField] UIBaseButton m_chRetryButton;
	[SerializeField] GameObject m_chRetryCostObj;
	[SerializeField] TextLocalized m_chRetryCostText;
	[SerializeField] ActivityWeatherView m_weatherViewForChallenge;
	/// <summary>
	/// Tournament countdown whose update and end events this content subscribes to in
	/// InitForChallenge; ContentWillUnload detaches both handlers so the timer does not keep
	/// calling into a destroyed screen.
	/// </summary>
	Timer m_challengeTimerRef;

	// common fields for reward animation
	[Header("fields for reward animation")]
	[SerializeField] UIMonoAnimatorScheduler m_rewardAnimation;
	[SerializeField] Gradient m_fpGradient;
	[SerializeField] Gradient m_softGradient;
	[SerializeField] GradientAnimator m_rewardFillGradient;
	[SerializeField] ImageFillAmountAnimator m_rewardFill;
	[SerializeField] IntTextAnimator m_rewardScoreAnimator;
	[SerializeField] ScaleAnimator m_rewardScorePulse;
	[SerializeField] TextLocalized m_rewardScoreText;
	/// <summary>
	/// Images whose RGB is retinted to the soft-currency or flight-point colour by CalculateReward;
	/// SetRGB is applied to each image's current colour.
	/// </summary>
	[SerializeField] List<Image> m_imgsToColorizeForReward;
	[SerializeField] GameObject m_rewardFpIcon;
	[SerializeField] GameObject m_rewardSoftIcon;
	[SerializeField] CanvasGroupAnimator m_rewardTextFade;
	[SerializeField] ScaleAnimator m_rewardTextScale;
	/// <summary>
	/// One label per reward step; SetRewardTexts fills as many as there are reward strings and
	/// blanks the rest, and OnRewardAnimationStep retargets the fade and scale animators to the
	/// label at the step index.
	/// </summary>
	[SerializeField] TextLocalized[] m_rewardCauseTexts;
	/// <summary>
	/// Holds "+N" per reward step, filled from m_rewardScoresInt in step order.
	/// </summary>
	[SerializeField] TextLocalized[] m_rewardBonusTexts;	
	[SerializeField] UIBaseButton m_skipButton;

	// specific for reward animation
	int m_totalRewardSteps;
	int m_totalRankSteps;
	/// <summary>
	/// Running total shown by the score counter; each step animates from this value and only
	/// updates it when the counter animation ends.
	/// </summary>
	int m_currReward = 0;
	/// <summary>
	/// Maximum reward for the activity in the chosen currency, set by CalculateReward and used as
	/// the denominator for the fill percentages.
	/// </summary>
	int m_currMaxReward = 0;
	/// <summary>
	/// Rewards actually earned, sent to the server in EndFlightActivity and reused by AddReward as
	/// the base for the ad bonus; at most one of the two is non-zero.
	/// </summary>
	int m_achievedFPReward = 0;
	int m_achievedSoftReward = 0;
	/// <summary>
	/// Per-step reward values kept in matching order: floats from CalculateReward, their integer
	/// versions from FillIntRewardsList, the labels, and the cumulative fill fractions.
	/// </summary>
	List<float> m_rewardScoresFloat;
	List<string> m_rewardStrings;
	List<int> m_rewardScoresInt;
	/// <summary>
	/// Cumulative fraction of m_currMaxReward reached after each step, e.g. steps of 125, 250 and
	/// 400 out of 1000 give 0.125, 0.375 and 0.775.
	/// </summary>
	List<float> m_rewardPercs;

	// specific for bonus	
	[Header("fields for bonus")]
	[SerializeField] TextLocalized m_bonusLabelText;
	[SerializeField] TextLocalized m_bonusScoreLabelText;

	// specific for failure animation
	[Header("fields for failure animation")]
	[SerializeField] TextLocalized m_failureMessageText;
	[SerializeField] UIBaseButton m_skipFailureButton;

	// context flyni
	RW_FlightActivity m_flightActivity;
	LicenseData m_licenseData;
	/// <summary>
	/// Defaults to false, so the debriefs treat the activity as failed unless InitAsCompleted was
	/// called.
	/// </summary>
	bool m_missionSuccess;
	/// <summary>
	/// Guards against replaying the debrief (server calls, analytics, animations) when the content
	/// appears a second time, for example after returning from the replay screen.
	/// </summary>
	bool m_animAlreadyStarted;  

	TopMenuContent m_topMenuContent;

	[SerializeField] CanvasGroupAnimator m_footerAnimator;
	[SerializeField] Transform m_footerTransf;

	/// <summary>
	/// Deferred job that starts the reward or license unlock animation after kStartAnimationDelay;
	/// ContentWillUnload kills it so it cannot fire on an unloaded screen.
	/// </summary>
	CoroutineJob m_scheduledAnimation;

	/// <summary>
	/// Seconds to wait before reward or unlock animations start, leaving time for the screen's own
	/// appearance animations.
	/// </summary>
	private const float kStartAnimationDelay = 1.2f;

	private bool IsCheatAndTest
	{
		get { return false; }
	}

	/////////////////
	// UICONTENT ////

	// override
	public override void ContentDidLoad()
	{
		// header
		m_topMenuContent = uiManager.LoadContentForCurrentPageFromPrefab<TopMenuContent>("TopMenuContent", appContext, true);
		// The top menu is parented here first so that it lives and unloads with this content;
		// ContentWillAppear moves it to a higher layer and ContentDidDisappear brings it back.
		m_topMenuContent.transform.SetParent(transform, false);
		m_topMenuContent.SetPageInfoKey("mission_end_debriefing", StaticConf.ConstColor.DefaultTextColor);
		m_topMenuContent.SetButtonsInteractable(false);
		m_topMenuContent.SetBackButton(null);
		m_topMenuContent.SetData(appContext.serverPlayFab.playerData);

		// init buttons
		m_replayButton.Init(OnReplayClick);
		m_continueButton.Init(OnContinueClick);
		m_videoRewardButton.Init(OnVideoRewardClick);
		// The exit button shares the continue handler; ShowExamDebrief rebinds the continue button
		// to a restart on failed exams and reveals the exit button as the way out.
		m_exitButton.Init(OnContinueClick);
		m_skipButton.Init(SkipAnimation);

		// init text
		m_rewardLabelText.SetKey("mission_end_reward");
		m_replayButton.SetLabelKey("mission_end_replay");
		m_continueButton.SetLabelKey("mission_end_continue");
		// The label is built by formatting the localized text with the configured ad bonus
		// percentage instead of being a plain key.
		m_videoRewardButton.SetLabelKey(string.Format(Localization.Get("mission_end_bonus"), appContext.serverPlayFab.datasets.configData.AdsRewardBonusGrind));
		m_exitButton.SetLabelKey("briefing_exit");
		m_chExpirationText.SetKey("flightlist_expiration");

		// disable stuff for reuse
		m_exitButton.gameObject.SetActive(false);
		// Hidden by default because only the challenge layout (retry) and failed exams (exit) turn
		// these buttons back on.
		m_chRetryButton.gameObject.SetActive(false);


		//License anim set up
		m_licenseDetailViewForAnimation.Disable();

		// init by activity type
		m_flightActivity = RW_Main.Activity;
		// Exams also cache their license, since the exam debrief and title read m_licenseData.
		if (m_flightActivity.isExam)
		{
			m_licenseData = m_flightActivity.ExamLicense;
			InitForExam();
		}
		else if (m_flightActivity.isChallenge)
		{
			InitForChallenge();
		}
		else
		{
			InitForActivity();
		}
	}

	// override
	protected override void ContentWillAppear()
	{
		// The Unity null check catches a destroyed content or a missing top menu; it only logs the
		// state and carries on, so the next lines can still fail.
		if (this == null || m_topMenuContent == null)
		{
			Debug.LogErrorFormat("MissionEndContent.ContentWillAppear error infos: {0},{1},{2},{3}", contentIsUnloading, this == null, this != null && m_topMenuContent == null, this != null && m_topMenuContent != null && m_topMenuContent.contentIsUnloading);
		}

		// move debriefing under animation
		var debriefingTransform = uiManager.GetTransformForLayer(scaled: true, orderInLayer: orderInLayer + 1);
		// Uses orderInLayer + 1 so the top menu and footer render above this content and its
		// animations.
		m_topMenuContent.transform.SetParent(debriefingTransform, false);
		m_topMenuContent.Show(QueuePushMode.DEFAULT);

		// also move footer
		m_footerTransf.SetParent(debriefingTransform, false);
		// The footer stays hidden during the tutorial; OnAllAnimationsEnded applies the same rule
		// when it shows the footer again.
		if (appContext.serverPlayFab.isTutorial)
		{
			m_footerTransf.gameObject.SetActive(false);
		}

		// play animation in background
		Master.Replay = true;
		// Puts the level into replay mode from time zero so the finished flight plays behind the
		// debriefing; the touch camera is turned off so screen touches do not move it.
		Level.ActiveLevel.InitReplay(0f);
		Level.ActiveLevel.touchCamera.enabled = false;
		Level_Replay lr = Level.ActiveLevel as Level_Replay;
		// Only a Level_Replay with an active replay camera can be positioned; otherwise the
		// background is left as it is.
		if (lr != null && lr.ActiveReplayCamera != null)
		{
			lr.SeekToCurrentFrame();
			lr.ActiveReplayCamera.AnimationStep();
            // For replays longer than two seconds, OnReplayEnded is attached, removing it first so
            // repeated appearances do not subscribe twice, and time scale is reset to normal;
            // shorter replays are restarted in ContentDidAppear instead.
            if (lr.replayDuration > 2.0f)
            {
                lr.OnReplayEnded -= OnReplayEnded;
                lr.OnReplayEnded += OnReplayEnded;
                Time.timeScale = 1;
            }
		}

		// The debrief runs once per content instance; later appearances only bring the footer back
		// with its animation.
		if (!m_animAlreadyStarted)
		{
			if (m_flightActivity.isExam)
			{
				ShowExamDebrief();
			}
			else if (m_flightActivity.isChallenge)
			{
				ShowChallengeDebrief();
			}
			else
			{
				ShowActivityDebrief();
			}

			m_animAlreadyStarted = true;
		}
		else
		{
			m_footerTransf.gameObject.SetActive(true);
			m_footerAnimator.StartAnimation();
		}

		// Enabling the behaviour turns on Update, which keeps notifying the aircraft of the replay
		// pause state while the screen is visible.
		enabled = true;
	}

	void OnReplayEnded()
	{
		// Toggles play or pause on the replay when it ends, which freezes it instead of letting it
		// continue.
		Level_Replay lr = Level.ActiveLevel as Level_Replay;

		if (lr != null)
		{
			lr.PlayPauseReplay();
		}
	}

    /// <summary>
    /// True until the first ContentDidAppear, so a short replay is restarted only on the first
    /// appearance.
    /// </summary>
    bool m_firstDidAppear = true;

	// override
	protected override void ContentDidAppear()
	{
		base.ContentDidAppear();

		Level_Replay lr = Level.ActiveLevel as Level_Replay;
		// Replays of two seconds or less are restarted here, after the screen has appeared,
		// because they get no end-of-replay handler in ContentWillAppear.
		if (m_firstDidAppear && lr != null && lr.ActiveReplayCamera != null && lr.replayDuration <= 2.0f)
		{
			lr.InitReplay(0.0f);
			lr.SeekToCurrentFrame();
			lr.ActiveReplayCamera.AnimationStep();
		}
		m_firstDidAppear = false;
	}

	void Update()
	{
		// Runs every frame while enabled (between ContentWillAppear and ContentWillDisappear) and
		// passes true to the aircraft's replay pause handler.
		Level.ActiveLevel.ActiveAircraft.ReplayPauseChanged(true);
	}

	// override
	protected override void ContentWillDisappear()
	{
		// Blocks footer input before the reverse footer animation plays, so buttons cannot be
		// pressed while the screen hides; disabling the behaviour stops Update.
		m_footerAnimator.canvasGroup.blocksRaycasts = false;
		m_footerAnimator.StartAnimation(true);
		enabled = false;
	}

	// override
	protected override void ContentDidDisappear()
	{
		// restore footer to parent
		m_footerTransf.SetParent(transform, false);

		// restore info panel to this content, in order to delete it on unload
		if (m_topMenuContent != null)
		{
			m_topMenuContent.transform.SetParent(transform, false);
		}
	}

	// override
	protected override void ContentWillUnload()
	{
		// remove delegates of m_challengeTimerRef
		if (m_challengeTimerRef != null)
		{
			// Both handlers were added in InitForChallenge only when the timer was running;
			// removing them when they were never added is harmless for C# events.
			m_challengeTimerRef.OnTimerUpdate -= OnChallengeTimeUpdate;
			m_challengeTimerRef.OnTimerEndOneShot -= OnChallengeTimeElapsed;
		}

		// disable animators
		m_rewardAnimation.UnregisterEndCallbacks();
		// Each scheduler first drops its end callbacks and then stops, so stopping cannot trigger
		// OnAllRewardAnimationsEnded or the license unlock completion during unload.
		m_rewardAnimation.StopAllAnimations(true);

		m_unlockAnimation.UnregisterEndCallbacks();
		m_unlockAnimation.StopAllAnimations(true);

		if (m_scheduledAnimation != null)
		{
			// Kills a pending deferred animation start that has not fired yet.
			m_scheduledAnimation.Kill();
		}

		// Stops the one-second CheckAdAvailable polling loop started by Invoke.
		CancelInvoke();

		// move back info panel to another page
		if (m_topMenuContent != null)
		{
			// The top menu is handed to the default canvas instead of being destroyed with this
			// content.
			uiManager.MoveContentToDefaultCanvas(m_topMenuContent, m_topMenuContent.transform);
		}
	}
	
	// init for challenge
	private void InitForChallenge()
	{
		// switch view
		m_examView.SetActive(false);
		// Exactly one of the three layout roots is active; InitForActivity and InitForExam set the
		// same three flags for their own layout.
		m_activityView.SetActive(false);
		m_challengeView.SetActive(true);

		// UI countdown
		m_challengeTimerRef = appContext.serverPlayFab.playerData.userTournamentSubscriptionData.durationTimer;
		// A missing timer counts as not running, which disables retry and shows the expired state.
		bool isRunning = m_challengeTimerRef != null && m_challengeTimerRef.isRunning;
		m_chRetryButton.SetInteractable(isRunning);
		if (IsCheatAndTest)
		{
			m_chRetryButton.SetInteractable(true);
		}
		else
		{
			if (isRunning)
			{
				m_chTimeBackground.color = StaticConf.ConstColor.FlightActivityFlightNow;
				m_chExpirationTime.text = AppUtils.FormatPrettyTimeCeil(m_challengeTimerRef.currentTiming);
				// Removing before adding keeps a single subscription per handler even if this runs
				// more than once.
				m_challengeTimerRef.OnTimerUpdate -= OnChallengeTimeUpdate;
				m_challengeTimerRef.OnTimerUpdate += OnChallengeTimeUpdate;
				m_challengeTimerRef.OnTimerEndOneShot -= OnChallengeTimeElapsed;
				m_challengeTimerRef.OnTimerEndOneShot += OnChallengeTimeElapsed;
			}
			else
			{
				// Expired challenges show the expired label and colour right away and never
				// subscribe to the timer.
				m_chExpirationTime.SetKey("flightlist_expired");
				m_chTimeBackground.color = StaticConf.ConstColor.FlightActivityExpired;
			}
		}

		// set view
		m_chAirplaneImage.sprite = atlas.GetSprite(StaticConf.IconName.GetImageName(m_flightActivity.Flight.AircraftID));
		m_chAirlineIcon.SetData(m_flightActivity.Flight.airlineData);
		m_chAirlineName.text = m_flightActivity.Flight.airlineData.Name;
		AirplaneData airplaneDataForChallenge = ApplicationContext.current.serverPlayFab.datasets.GetAirplane(m_flightActivity.Flight.AircraftID);
		// Falls back to the aircraft's own title when the datasets have no entry for the aircraft
		// ID; InitForActivity uses the same fallback.
		string airplaneName = airplaneDataForChallenge != null ? airplaneDataForChallenge.AirplaneName : m_flightActivity.Flight.Aircraft.title;
		m_chAirplaneName.text = airplaneName;
		m_challengeTitle.SetKey("mission_end_challengetitle");
		// The airport is shown as a bold IATA code followed by the city, using rich text tags.
		m_chAirport.text = string.Format("<b>{0}</b> {1}", m_flightActivity.ActivtyAirport.IataCode, m_flightActivity.ActivtyAirport.City);
		m_chTime.text = string.Format("{0:HH:mm}", m_flightActivity.ActivityDateLocal);

		// retry button
		m_chRetryButton.gameObject.SetActive(true);
		m_chRetryButton.Init(OnChallengeRetryClick);
		m_chRetryButton.SetLabelKey("mission_end_retrychallenge");
		if (!IsCheatAndTest)
		{
			// The cost indicator is shown only for a positive try cost, so free retries show no
			// price.
			int retryCost = appContext.serverPlayFab.playerData.userTournamentSubscriptionData.GetCurrentTryCost();
			if (retryCost > 0)
			{
				m_chRetryCostObj.SetActive(true);
				m_chRetryCostText.SetText(AppUtils.FormatPrettyCurrencies(retryCost));
			}
			else
			{
				m_chRetryCostObj.SetActive(false);
			}

			//Weather
			var challengeData = appContext.serverPlayFab.playerData.GetCurrentChallengeData();
			var challengeWeather = challengeData.GetChallengeWeather();
			m_weatherViewForChallenge.InitWith(challengeWeather, m_flightActivity.ExpireDate);
		}
		else
		{
			m_chRetryCostObj.SetActive(true);
			m_chRetryCostText.SetText(AppUtils.FormatPrettyCurrencies(0));
		}
	}

	// challenge timer update
	private void OnChallengeTimeUpdate(int secs)
	{
		// Called with the remaining seconds on each timer tick; the text is rounded up in the same
		// way as in InitForChallenge.
		m_chExpirationTime.text = AppUtils.FormatPrettyTimeCeil(secs);
	}

	// challenge timer end
	private void OnChallengeTimeElapsed()
	{
		if (!IsCheatAndTest)
		{
			// Mirrors the expired branch of InitForChallenge and also locks the retry button,
			// since the challenge can no longer be retried.
			m_chExpirationTime.SetKey("flightlist_expired");
			m_chTimeBackground.color = StaticConf.ConstColor.FlightActivityExpired;
			m_chRetryButton.SetInteractable(false);
		}
	}

	// init for activity
	private void InitForActivity()
	{
		// switch view
		m_activityView.SetActive(true);
		m_examView.SetActive(false);
		m_challengeView.SetActive(false);

		// activity type icon
		m_activityTypeIcon.sprite = atlas.GetSprite(StaticConf.IconName.GetFlightActivityTypeIcon(m_flightActivity.Type));

		// aircraft
		m_airplaneImage.sprite = atlas.GetSprite(StaticConf.IconName.GetImageName(m_flightActivity.Flight.AircraftID));
		// Reads the display name from the airplane datasets, falling back to the aircraft title
		// when the lookup returns null.
		AirplaneData airplaneData = ApplicationContext.current.serverPlayFab.datasets.GetAirplane(m_flightActivity.Flight.AircraftID);
		string airplaneName = airplaneData != null ? airplaneData.AirplaneName : m_flightActivity.Flight.Aircraft.title;
		m_airplaneName.text = airplaneName;

		// flight id
		string flightString = Localization.instance.GetText(LocalizationKeys.Briefing.GetFlightDescKey(m_flightActivity));
		// Combines a localized flight description, chosen from the activity by
		// LocalizationKeys.Briefing, with the bold carrier and flight number.
		m_flightID.text = string.Format("{0} <b>{1}</b>", flightString, m_flightActivity.Flight.CarrierAndNumber);

		// target airport
		m_time.text = string.Format("{0:HH:mm}", m_flightActivity.ActivityDateLocal);
		m_targetAirport.text = string.Format("<b>{0}</b> {1}", m_flightActivity.ActivtyAirport.IataCode, m_flightActivity.ActivtyAirport.City);

		// difficulty
		m_difficulty.SetDifficulty(m_flightActivity.NormalizedDifficulty);

		// airlines
		m_airlineCompanyIcon.SetData(m_flightActivity.Flight.airlineData);
		m_airlineCompanyName.text = m_flightActivity.Flight.airlineData.Name;

		// long desc
		string longText = string.Empty;
		// Relies on the enum order: types whose value is not above TAKEOFF_COMPLETE use the
		// takeoff template (six arguments: SID and its transition), all others use the landing
		// template (seven arguments: STAR, transition and approach). Missing procedures become
		// "Vector" or an empty string.
		if (m_flightActivity.Type <= RW_FlightActivityType.TAKEOFF_COMPLETE)
		{
			longText = Localization.instance.GetText("briefing_activity_long_desc_takeoff");
			longText = string.Format(
				longText,
				m_flightActivity.Flight.CarrierAndNumber, // flight number
				string.Format("{0} {1}", m_flightActivity.Flight.departureAirport.IataCode, m_flightActivity.Flight.departureAirport.City), // source airport
				string.Format("{0} {1}", m_flightActivity.Flight.arrivalAirport.IataCode, m_flightActivity.Flight.arrivalAirport.City), // target airport
				(m_flightActivity.Flight.Sid != null ? "SID " + m_flightActivity.Flight.Sid.Name : "Vector"), // sid
				(m_flightActivity.Flight.SidTransition != null ? "/Transition " + m_flightActivity.Flight.SidTransition.Name : string.Empty), // transition
				(m_flightActivity.Flight.AssignedTakeoffRunway) // assigned runway
				);
		}
		else
		{
			longText = Localization.instance.GetText("briefing_activity_long_desc_landing");
			longText = string.Format(
				longText,
				m_flightActivity.Flight.CarrierAndNumber, // flight number
				string.Format("{0} {1}", m_flightActivity.Flight.departureAirport.IataCode, m_flightActivity.Flight.departureAirport.City), // source airport
				string.Format("{0} {1}", m_flightActivity.Flight.arrivalAirport.IataCode, m_flightActivity.Flight.arrivalAirport.City), // target airport
				(m_flightActivity.Flight.Star != null ? "STAR " + m_flightActivity.Flight.Star.Name : "Vector"), // Star
				(m_flightActivity.Flight.ApproachTransition != null ? "/Transition " + m_flightActivity.Flight.ApproachTransition.Name : string.Empty), // transition
				(m_flightActivity.Flight.Approach != null ? "/Approach " + m_flightActivity.Flight.Approach.Name : string.Empty), // Approach
				(m_flightActivity.Flight.AssignedLandingRunway) // assigned runway
				);
		}
		// SetText is used because the string is already localized and formatted, not a key.
		m_activityLongDesc.SetText(longText);
	}

	// init for exam
	void InitForExam()
	{
		// switch view
		m_examView.SetActive(true);
		// Exam details are filled later by ShowExamDebrief, once the result is known.
		m_activityView.SetActive(false);
		m_challengeView.SetActive(false);
	}

	/// <summary>
	/// Chooses the license view, colours and result text from two facts: this attempt's success and
	/// whether the license exam was already completed (status above NotCompleted). It also informs
	/// the server and analytics.
	/// </summary>
	void ShowExamDebrief()
	{
		UserLicenseData userLicenseData = appContext.serverPlayFab.playerData.GetUserLicenseData(m_flightActivity.ExamLicense.LicenseID);
		// A missing license record counts as not yet passed.
		bool alreadyPassed = userLicenseData != null && userLicenseData.ExamStatus > UserLicenseData.LicenseExamStatus.NotCompleted;

		// license unlocked
		Color passTextColor = default(Color);
		// The license is shown as unlocked when the exam was passed now or earlier; only a
		// first-time pass shows the locked view and then plays the unlock animation over it after
		// kStartAnimationDelay.
		if (m_missionSuccess || alreadyPassed)
		{
			passTextColor = StaticConf.ConstColor.LicensesDefault;

			if (alreadyPassed)
			{
				m_licenseDetailView.SetData(atlas, m_licenseData, true);
			}
			else
			{				
				// Shows the locked state first and prepares a second, unlocked copy that
				// UnlockLicenseAnimation reveals.
				m_licenseDetailView.SetData(atlas, m_licenseData, false);

				//Prepare unlock animation
				m_licenseDetailViewForAnimation.SetData(atlas, m_licenseData, true);
				
				//Wait for mission end screen animations
				m_scheduledAnimation = CommonJobs.DeferredExecutionJob.Start(kStartAnimationDelay, UnlockLicenseAnimation);
			}
		}
		else
		{
			passTextColor = StaticConf.ConstColor.LicensesExamAvailable;
			m_licenseDetailView.SetData(atlas, m_licenseData, false); // license still locked
		}

		// texts
		Color textColor = default(Color);
		string resultString = string.Empty;
		if (m_missionSuccess)
		{
			textColor = StaticConf.ConstColor.ResultWin;

			if (alreadyPassed)
			{
				resultString = string.Format(Localization.instance.GetText("mission_end_exam_result_win"));
			}
			else // win but license locked
			{
				resultString = string.Format(Localization.instance.GetText("mission_end_exam_license_unlocked"), m_licenseData.LicenseName);
			}
		}
		else
		{
			textColor = StaticConf.ConstColor.ResultFail;
			resultString = string.Format(Localization.instance.GetText("mission_end_exam_result_fail"));
			// On a failed exam, continue becomes a restart that reloads the scene, and the exit
			// button takes over the continue handler.
			m_continueButton.Init(OnRestartClick);
			m_continueButton.SetLabelKey("mission_end_restart");
			m_exitButton.gameObject.SetActive(true);
		}
		// The failure detail block, whose text InitAsFailed sets from the end message, only
		// appears when the exam was not passed.
		m_examResultFail.SetActive(!m_missionSuccess);

		

		// debriefing color
		m_topMenuContent.SetPageInfoColor(passTextColor);
		// apply color to headers
		m_examTitleText.SetText(string.Format(Localization.instance.GetText("briefing_exam_license"), m_licenseData.LicenseName));
		m_examTitleText.textComponent.color = passTextColor;

		// spawn airplane view
		m_airplaneView.Init(null, atlas, null, null, m_flightActivity.Flight.AircraftID);

		// spawn warnings view
		m_warningsView.SetWarnings(m_flightActivity);

		// player feedback about the exam
		m_examResultTitle.SetText(resultString);
		m_examResultTitle.textComponent.color = textColor;

		m_videoRewardButton.gameObject.SetActive(false);
		
		// inform server
		if (m_missionSuccess)
		{
			// The license is enabled on success when it was not passed before or its status is at
			// most Payed; the short-circuit on !alreadyPassed also covers a null license record.
			if (!alreadyPassed || userLicenseData.ExamStatus <= UserLicenseData.LicenseExamStatus.Payed)
			{
				appContext.serverPlayFab.licenseAPI.EnableLicense(
					m_flightActivity.ExamLicense.LicenseID,
					false,
					(ExecuteCloudScriptResult result) =>
				{
					Debug.Log("Exam completed");                  
				}
				);
			}
		}

		// Win or fail analytics are sent only for attempts on licenses not yet passed.
		if (!alreadyPassed)
		{
			if (m_missionSuccess)
			{
				RAnalytics.DesignEvents("HANGARDETAIL", "LicenseExamWin", m_flightActivity.ExamLicense.LicenseID, GAEvents.PlayerLevel);
			}
			else
			{
				RAnalytics.DesignEvents("HANGARDETAIL", "LicenseExamFail", m_flightActivity.ExamLicense.LicenseID, GAEvents.PlayerLevel);
			}
		}
	}

	/// <summary>
	/// Subscribes to the scheduler's one-shot end event right after starting it, so the completion
	/// swaps in the unlocked license view.
	/// </summary>
	void UnlockLicenseAnimation()
	{
		appContext.audioManager.PlayFXOneShot(appContext.audioManager.audioReferences.swoosh);
		m_licenseDetailViewForAnimation.Enable();
		m_unlockAnimation.StartAnimations();
		m_unlockAnimation.OnAnimatorSchedulerEndedOneShotEvent += OnUnlockLicenseAnimationCompleted;
	}

	/// <summary>
	/// Hides the static license view once the animated copy has finished, then rebuilds the
	/// airplane view.
	/// </summary>
	void OnUnlockLicenseAnimationCompleted()
	{
		m_licenseDetailView.Disable();
		m_airplaneView.Init(null, atlas, null, null, m_flightActivity.Flight.AircraftID);
	}

	// chack if the player win or not.
	// if yes update UI, else don't update anything and lunch the client request
	private void ShowChallengeDebrief()
	{
		// Neither panel is shown for challenges; their result text is written by InitAsCompleted
		// or InitAsFailed.
		m_successDetailsView.SetActive(false);
		m_failureDetailsView.SetActive(false);

		if (!IsCheatAndTest)
		{
			PlayerData playerData = ApplicationContext.current.serverPlayFab.playerData;
			// A failed run submits the configured minimum score; a successful one replaces it with
			// the leaderboard score computed from the level's challenge result.
			int finalScore = playerData.GetCurrentChallengeConfigData().Min;
			if (m_missionSuccess)
			{
				RAnalytics.DesignEvents("TOURNAMENT", "TWin", GAEvents.GetCurrentTournamentRankID(), GAEvents.PlayerLevel);
				RAnalytics.DesignEvents("TOURNAMENT", "ActWin", GAEvents.GetCurrentTournamentRankID(), GAEvents.GetCurrentTournamentActivityID(), GAEvents.PlayerLevel);
				finalScore = playerData.CalculateCurrentLeaderboardScore((Level.ActiveLevel as Level_ChallengeBase).GetChallengeResult);
			}
			else
			{
				RAnalytics.DesignEvents("TOURNAMENT", "TFail", GAEvents.GetCurrentTournamentRankID(), GAEvents.PlayerLevel);
				RAnalytics.DesignEvents("TOURNAMENT", "ActFail", GAEvents.GetCurrentTournamentRankID(), GAEvents.GetCurrentTournamentActivityID(), GAEvents.PlayerLevel);
			}

			Debug.LogFormat("SCORE = {0}", finalScore);

			// The final score is sent whether the run succeeded or failed, with no completion
			// callback.
			appContext.serverPlayFab.flightActivityAPI.EndChallengeActivity(finalScore, null);

			GetLeaderboardAroundPlayerResult challengeLeaderboard = appContext.serverPlayFab.playerData.lastPlayerChallengeLeaderboard;
			// Updates the cached leaderboard locally: the player's own entry is raised to the new
			// score when that score is higher, so views reading the cache show it without a
			// refetch.
			if (challengeLeaderboard != null && challengeLeaderboard.Leaderboard != null)
			{
				PlayerLeaderboardEntry playerEntry = challengeLeaderboard.Leaderboard.Find(p => p.PlayFabId == ApplicationContext.current.serverPlayFab.getUserPlayFabId());
				if(playerEntry != null && playerEntry.StatValue < finalScore)
				{
					playerEntry.StatValue = finalScore;
				}
			}
		}
	}

	// [ANIMATION CONTROLLING]

	// play rewards and all related animations if you complete the flight else play failure animations
	private void ShowActivityDebrief()
	{
        // The footer starts hidden and comes back through OnAllAnimationsEnded, after the rewards
        // finish or right away on failure.
        var quality = QualityController.Instance;
        quality.Quality.QualityLevelVerified();

		// hide (and deactivate) mission end footer
		m_footerTransf.gameObject.SetActive(false);

		// enable success or failure panel
		m_successDetailsView.SetActive(m_missionSuccess);
		m_failureDetailsView.SetActive(!m_missionSuccess);

		// reset labels in all case
		for (var i = 0; i < m_rewardCauseTexts.Length; ++i)
		{
			m_rewardCauseTexts[i].SetText(string.Empty);
		}
		for (var i = 0; i < m_rewardBonusTexts.Length; ++i)
		{
			m_rewardBonusTexts[i].SetText(string.Empty);
		}
		m_bonusLabelText.SetText(string.Empty);
		m_bonusScoreLabelText.SetText(string.Empty);
		// Shows the running total (initially zero) before any reward step plays.
		m_rewardScoreText.SetText(m_currReward.ToString());

		// configure animators, schedule for animation start
		if (m_missionSuccess)
		{
			// CalculateReward must run before SetupRewardAnimation, which sizes the steps from
			// m_rewardScoresInt, and before EndFlightActivity below, which sends the achieved
			// rewards it sets.
			CalculateReward();
			SetupRewardAnimation();
			m_scheduledAnimation = CommonJobs.DeferredExecutionJob.Start(kStartAnimationDelay, StartRewardAnimation);
		}
		else
		{
			CalculateMalus();
			SetupFailureAnimation();
			m_scheduledAnimation = CommonJobs.DeferredExecutionJob.Start(kStartAnimationDelay, StartFailureAnimation);
		}

		// send info about ended fp
		int rewardReduction = 0;
		// Only FLIGHT_COMPLETE activities pass the level's skip-related reward reduction to the
		// server; every other type sends zero.
		if(RW_Main.Activity.Type == RW_FlightActivityType.FLIGHT_COMPLETE)
		{
			rewardReduction = Level.ActiveLevel.SkipFlightCompleteContRewReduction;
		}

        m_levelStats.Init(Level.ActiveLevel, m_flightActivity, !m_missionSuccess);
		// The server is told about the result right away, independent of the animation, using the
		// rewards computed above (zero after CalculateMalus).
		appContext.serverPlayFab.flightActivityAPI.EndFlightActivity(m_flightActivity, m_achievedFPReward, m_achievedSoftReward, !m_missionSuccess, rewardReduction, m_levelStats, null);
	}

	// main animation starter
	private void StartRewardAnimation()
	{
		// Started by the deferred job after kStartAnimationDelay; the steps and callbacks were
		// configured beforehand in SetupRewardAnimation.
		m_rewardAnimation.StartAnimations();
	}

	// failure animation starter
	private void StartFailureAnimation()
	{
	}

	// apply calculations to take the reward values for animation/achieved
	private void CalculateReward()
	{
		// determine if the reward will be in fp or in soft and the achieved reward will be the max possible reward (which initialized by first screen)
		if (m_flightActivity.IsRewardInSoft)
		{
			// Soft rewards add the flight-time soft reward to the maximum; the FLIGHT_COMPLETE
			// branch later removes that part again and pays it out through the flight-path score
			// instead.
			m_currMaxReward = m_flightActivity.CurrSoftMaxReward + m_flightActivity.CurrFlightTimeSoftReward;

			m_rewardSoftIcon.SetActive(true);
			m_rewardFpIcon.SetActive(false);
			m_imgsToColorizeForReward.ForEach(i => i.color = i.color.SetRGB(StaticConf.ConstColor.SoftCurrencyColor));
		}
		else
		{
			// Flight-point rewards use the activity's point maximum on its own.
			m_currMaxReward = m_flightActivity.CurrPPMaxReward;

			m_rewardFpIcon.SetActive(true);
			m_rewardSoftIcon.SetActive(false);
			m_imgsToColorizeForReward.ForEach(i => i.color = i.color.SetRGB(StaticConf.ConstColor.FlightPointsColor));
		}

		// calculating reward
		var level = Level.ActiveLevel;
		var datasets = appContext.serverPlayFab.datasets;
		// The weights used to split the reward between performance categories depend on the
		// player's level.
		ActivityMultiplierData rewardCutMultiplier = datasets.GetActivityMultiplierByLevel(appContext.serverPlayFab.playerData.level);

		// calculate texts
		// TEXT1
		string flightpathRating = level.SkippedFlightComplete ? Localization.Get("mission_end_skipped") : LocalizationKeys.MissionEnd.GetRatingFromNormalizedScore(level.StatsFlightPath);
		string modeCause1 = string.Format(Localization.Get("mission_end_reward_flightpath"), flightpathRating);
		// TEXT 2
		string modeCause2 = string.Format(Localization.Get("mission_end_reward_comfort"), LocalizationKeys.MissionEnd.GetRatingFromNormalizedScore(level.StatsComfort));
		// TEXT 3
		string modeCause3 = string.Format(Localization.Get("mission_end_reward_landing"), LocalizationKeys.MissionEnd.GetRatingFromNormalizedScore(level.StatsLanding));
		// TEXT 4
		string modeCause5 = level.SkippedTaxi ? Localization.Get("mission_end_skipped") : LocalizationKeys.MissionEnd.GetRatingFromNormalizedScore(level.StatsTaxiwayPath);
		string modeCause4 = string.Format(Localization.Get("mission_end_reward_taxipath"), modeCause5);
		// TEXT 5
		string modeCause6 = string.Format(Localization.Get("mission_end_reward_gate"), LocalizationKeys.MissionEnd.GetRatingFromNormalizedScore(level.StatsGate));
		// TEXT 6
		string modeCause7 = string.Format(Localization.Get("mission_end_reward_engines"), LocalizationKeys.MissionEnd.GetRatingFromNormalizedScore(level.StatsEngines));

		// clear lists
		m_rewardStrings = new List<string>();
		m_rewardScoresInt = new List<int>();
		m_rewardScoresFloat = new List<float>();

		float finalFloatReward = 0;
		int finalIntReward = 0;

		// structure of the airports is not "fixed" anymore BECAUSE OF BACK AND FORTH FLIGHTS
		bool isDestinationManaged = RW_Main.Flight.arrivalAirport.IsManaged && !level.DamageEmergency;

		// divide the reward in steps based on mode
		switch (m_flightActivity.Type)
		{
			// FLIGHT_COMPLETE pays the flight-time part scaled by the flight-path score and splits
			// the rest by comfort, landing and taxi weights, plus gate and engine weights when the
			// destination is managed (managed airport with no damage emergency). Each share is
			// weight/sum × stat × remaining reward.
			case RW_FlightActivityType.FLIGHT_COMPLETE:
				float ratioSum = rewardCutMultiplier.GForce + rewardCutMultiplier.Landing + rewardCutMultiplier.TaxiPath;
				int remainingReward = m_currMaxReward - m_flightActivity.CurrFlightTimeSoftReward;
				if (isDestinationManaged)
				{
					ratioSum += rewardCutMultiplier.Gate + rewardCutMultiplier.Engine;
				}

				float comfortRatio = rewardCutMultiplier.GForce / ratioSum;
				float landingRatio = rewardCutMultiplier.Landing / ratioSum;
				float taxiRatio = rewardCutMultiplier.TaxiPath / ratioSum;

				//ACTUALLY IT'S NOT MALUS, IT'S A BONUS
				float fpFlightReward = m_flightActivity.CurrFlightTimeSoftReward * level.StatsFlightPath;
				// Example: remaining reward 600, weights GForce 1, Landing 1, TaxiPath 1 with an
				// unmanaged destination give ratios of 1/3 each; a comfort score of 0.9 yields 600
				// × 0.9 / 3 = 180.
				float comfortReward = remainingReward * level.StatsComfort * comfortRatio;
				float landingReward = remainingReward * level.StatsLanding * landingRatio;
				float taxiReward = remainingReward * level.StatsTaxiwayPath * taxiRatio;

				finalFloatReward = fpFlightReward + comfortReward + landingReward + taxiReward;
				m_rewardScoresFloat.Add(fpFlightReward);
				m_rewardScoresFloat.Add(comfortReward);
				m_rewardScoresFloat.Add(landingReward);
				m_rewardScoresFloat.Add(taxiReward);
				m_rewardStrings.Add(modeCause1);
				m_rewardStrings.Add(modeCause2);
				m_rewardStrings.Add(modeCause3);
				m_rewardStrings.Add(modeCause4);

				float gateRatio = 0f;
				float engineRatio = 0f;
				float gateReward = 0f;
				float engineReward = 0f;
				// Gate and engine steps are appended after the four base steps, so labels and
				// scores stay in the same order.
				if (isDestinationManaged)
				{
					gateRatio = rewardCutMultiplier.Gate / ratioSum;
					engineRatio = rewardCutMultiplier.Engine / ratioSum;
					gateReward = remainingReward * level.StatsGate * gateRatio;
					engineReward = remainingReward * level.StatsEngines * engineRatio;

					finalFloatReward += gateReward + engineReward;
					m_rewardScoresFloat.Add(gateReward);
					m_rewardScoresFloat.Add(engineReward);
					m_rewardStrings.Add(modeCause6);
					m_rewardStrings.Add(modeCause7);
				}
				break;

			// Example: weights FlightPath 1, GForce 1, Landing 2 (sum 4), max 1000, stats 0.5, 1.0
			// and 0.8 give 125, 250 and 400, a total of 775, and fill steps at 0.125, 0.375 and
			// 0.775.
			case RW_FlightActivityType.LANDING:
				ratioSum = rewardCutMultiplier.FlightPath + rewardCutMultiplier.GForce + rewardCutMultiplier.Landing;
				float flightpathRatio = rewardCutMultiplier.FlightPath / ratioSum;
				comfortRatio = rewardCutMultiplier.GForce / ratioSum;
				landingRatio = rewardCutMultiplier.Landing / ratioSum;

				fpFlightReward = m_currMaxReward * level.StatsFlightPath * flightpathRatio;
				comfortReward = m_currMaxReward * level.StatsComfort * comfortRatio;
				landingReward = m_currMaxReward * level.StatsLanding * landingRatio;

				finalFloatReward = fpFlightReward + comfortReward + landingReward;
				m_rewardScoresFloat.Add(fpFlightReward);
				m_rewardScoresFloat.Add(comfortReward);
				m_rewardScoresFloat.Add(landingReward);
				m_rewardStrings.Add(modeCause1);
				m_rewardStrings.Add(modeCause2);
				m_rewardStrings.Add(modeCause3);
				break;

			case RW_FlightActivityType.LANDING_COMPLETE:
				ratioSum = rewardCutMultiplier.FlightPath + rewardCutMultiplier.GForce + rewardCutMultiplier.Landing;
				// With a managed destination the taxi, gate and engine weights join the sum, which
				// shrinks the three base shares; their steps are appended in gate, engine, taxi
				// order.
				if (isDestinationManaged)
				{
					ratioSum += rewardCutMultiplier.TaxiPath + rewardCutMultiplier.Gate + rewardCutMultiplier.Engine;
				}

				flightpathRatio = rewardCutMultiplier.FlightPath / ratioSum;
				comfortRatio = rewardCutMultiplier.GForce / ratioSum;
				landingRatio = rewardCutMultiplier.Landing / ratioSum;

				fpFlightReward = m_currMaxReward * level.StatsFlightPath * flightpathRatio;
				comfortReward = m_currMaxReward * level.StatsComfort * comfortRatio;
				landingReward = m_currMaxReward * level.StatsLanding * landingRatio;

				finalFloatReward = fpFlightReward + comfortReward + landingReward;
				m_rewardScoresFloat.Add(fpFlightReward);
				m_rewardScoresFloat.Add(comfortReward);
				m_rewardScoresFloat.Add(landingReward);
				m_rewardStrings.Add(modeCause1);
				m_rewardStrings.Add(modeCause2);
				m_rewardStrings.Add(modeCause3);

				gateRatio = 0f;
				engineRatio = 0f;
				gateReward = 0f;
				engineReward = 0f;
				if (isDestinationManaged)
				{
					gateRatio = rewardCutMultiplier.Gate / ratioSum;
					engineRatio = rewardCutMultiplier.Engine / ratioSum;
					taxiRatio = rewardCutMultiplier.TaxiPath / ratioSum;
					gateReward = m_currMaxReward * level.StatsGate * gateRatio;
					engineReward = m_currMaxReward * level.StatsEngines * engineRatio;
					taxiReward = m_currMaxReward * level.StatsTaxiwayPath * taxiRatio;

					finalFloatReward += gateReward + engineReward + taxiReward;
					m_rewardScoresFloat.Add(gateReward);
					m_rewardScoresFloat.Add(engineReward);
					m_rewardScoresFloat.Add(taxiReward);
					m_rewardStrings.Add(modeCause6);
					m_rewardStrings.Add(modeCause7);
					m_rewardStrings.Add(modeCause4);
				}
				break;

			// Takeoff activities split the reward only between flight path and comfort.
			case RW_FlightActivityType.TAKEOFF:
				ratioSum = rewardCutMultiplier.FlightPath + rewardCutMultiplier.GForce;
				flightpathRatio = rewardCutMultiplier.FlightPath / ratioSum;
				comfortRatio = rewardCutMultiplier.GForce / ratioSum;

				fpFlightReward = m_currMaxReward * level.StatsFlightPath * flightpathRatio;
				comfortReward = m_currMaxReward * level.StatsComfort * comfortRatio;

				finalFloatReward = fpFlightReward + comfortReward;
				m_rewardScoresFloat.Add(fpFlightReward);
				m_rewardScoresFloat.Add(comfortReward);
				m_rewardStrings.Add(modeCause1);
				m_rewardStrings.Add(modeCause2);

				break;

			// TAKEOFF_COMPLETE adds the taxi step to the takeoff pair.
			case RW_FlightActivityType.TAKEOFF_COMPLETE:
				ratioSum = rewardCutMultiplier.FlightPath + rewardCutMultiplier.GForce + rewardCutMultiplier.TaxiPath;
				flightpathRatio = rewardCutMultiplier.FlightPath / ratioSum;
				comfortRatio = rewardCutMultiplier.GForce / ratioSum;
				taxiRatio = rewardCutMultiplier.TaxiPath / ratioSum;

				fpFlightReward = m_currMaxReward * level.StatsFlightPath * flightpathRatio;
				comfortReward = m_currMaxReward * level.StatsComfort * comfortRatio;
				taxiReward = m_currMaxReward * level.StatsTaxiwayPath * taxiRatio;

				finalFloatReward = fpFlightReward + comfortReward + taxiReward;
				m_rewardScoresFloat.Add(fpFlightReward);
				m_rewardScoresFloat.Add(comfortReward);
				m_rewardScoresFloat.Add(taxiReward);
				m_rewardStrings.Add(modeCause1);
				m_rewardStrings.Add(modeCause2);
				m_rewardStrings.Add(modeCause4);

				break;
			default:
				break;
		}

		// Clamped to at least 1 so that a zero maximum does not divide by zero when building the
		// percentages.
		float max = Mathf.Max(1f, (float)m_currMaxReward);

		// The total is rounded once here; FillIntRewardsList then distributes it across the steps
		// so the per-step integers add up to this value.
		finalIntReward = Mathf.RoundToInt(finalFloatReward);

		// set achieved reward based on float reward value
		m_achievedFPReward = 0;
		m_achievedSoftReward = 0;
		// Only the currency the activity pays in receives the reward; the other stays zero.
		if (m_flightActivity.IsRewardInSoft)
		{
			m_achievedSoftReward = finalIntReward;
		}
		else
		{
			m_achievedFPReward = finalIntReward;
		}

		// security check
		if (finalIntReward > m_currMaxReward)
		{
			Debug.LogErrorFormat("Achieved reward is greater than the max: {0} > {1}", finalIntReward, m_currMaxReward);
		}

		//final recalculation removing the decimal part of each reward and assigning the spare points to the sections with the lowest decimal part and compose the reward list
		FillIntRewardsList(finalIntReward, finalFloatReward);

		// determine steps percentage
		m_rewardPercs = new List<float>(m_rewardScoresInt.Count);
		float perc = 0f;
		for (int i = 0; i < m_rewardScoresInt.Count; ++i)
		{
			// Each entry accumulates the previous ones, so the last entry is the share of the
			// maximum actually reached.
			perc += m_rewardScoresInt[i] / max;
			m_rewardPercs.Add(perc);
		}
		
		RConsole.Log(string.Format("\n==REWARDS:\nCurrMaxReward={0}\nAchievedFpReward={1}\nAchievedSoftReward={2}\n", m_currMaxReward, m_achievedFPReward, m_achievedSoftReward),
			DebugTags.DEBUG_PLAYFAB);
	}

	/// <summary>
	/// Floors every step, then hands out the points lost to flooring one at a time. Example: 10.4,
	/// 20.7 and 5.2 (total 36.3, rounded to 36) floor to 10, 20 and 5, which sum to 35; the single
	/// spare point goes to the step with the smallest fraction above 0.1, which is 5.2, giving 10,
	/// 20 and 6.
	/// </summary>
	void FillIntRewardsList(int totRewardInt, float totRewardFloat)
	{
		List<float> decimalPart = new List<float>(m_rewardScoresFloat.Count);

		//take the integer part for each reward and add to the list, then compose the decimal part list
		int composedIntRewardFromFloat = 0;
		for (int i = 0; i < m_rewardScoresFloat.Count; i++)
		{
			// m_rewardScoresInt is filled by appending, so it must be freshly created before this
			// call, as CalculateReward does.
			int integerPart = Mathf.FloorToInt(m_rewardScoresFloat[i]);
			m_rewardScoresInt.Add(integerPart);
			composedIntRewardFromFloat += integerPart;

			decimalPart.Add(m_rewardScoresFloat[i] - integerPart);
		}

		// remaining points = total int reward (with malus) - the int part composed
		int remainingPoints = totRewardInt - composedIntRewardFromFloat;

		// Loops once per spare point; a rounded total never exceeds the floored sum by more than
		// the number of steps.
		while (remainingPoints > 0)
		{
			//find lower decimal (not 0)
			float minorDecimalPart = float.MaxValue;
			int idx = 0;
			for (int i = 0; i < decimalPart.Count; i++)
			{
				// Fractions of 0.1 or less are skipped, and so are steps that already received a
				// point, because their fraction is set to zero below.
				if (decimalPart[i] < minorDecimalPart && decimalPart[i] > 0.1f)
				{
					minorDecimalPart = decimalPart[i];
					idx = i;
				}
			}

			// assign remaining points to lower decimal (add an int point to the lower part)
			m_rewardScoresInt[idx]++;

			//exclude interested values
			remainingPoints--;
			// Zeroing the fraction keeps a step from getting a second spare point.
			decimalPart[idx] = 0f;
		}
	}

	// setup main reward animation, configure number of steps and texts
	private void SetupRewardAnimation()
	{
		// The fill starts empty and the score counter formats its values as currency.
		m_rewardFill.image.fillAmount = 0f;
		m_rewardScoreAnimator.SetFormattingFunc(AppUtils.FormatPrettyCurrencies);

		// done this way to share anim source settings
		m_rewardFillGradient.Set(m_flightActivity.IsRewardInSoft ? m_softGradient : m_fpGradient, m_rewardFillGradient.currentDurationInSecs);

		// One shared group holds the fill, gradient, counter, text fade and text scale animators;
		// it is placed once per reward step, and OnRewardAnimationStep retargets the text
		// animators before each step plays.
		var group = new UIMonoAnimatorScheduler.UIMonoAnimatorGroup(m_rewardFill, m_rewardFillGradient, m_rewardScoreAnimator, m_rewardTextFade, m_rewardTextScale);

		m_totalRewardSteps = m_rewardScoresInt.Count;

		var groups = new UIMonoAnimatorScheduler.UIMonoAnimatorGroup[m_totalRewardSteps];
		for (int i = 0; i < m_totalRewardSteps; i++)
		{
			groups[i] = group;
		}
		m_rewardAnimation.SetAnimatorsGroups(groups);

		// The per-step callback drives fill targets, labels and currency; the one-shot end event
		// shows the footer and raises ActivitySuccessAnimationEnded.
		m_rewardAnimation.SetOnAnimatorsGroupStartCallback(OnRewardAnimationStep);
		m_rewardAnimation.OnAnimatorSchedulerEndedOneShotEvent += OnFlightPerformanceRewardAnimationEnded;
		SetRewardTexts();
	}

	/// <summary>
	/// Labels start transparent so that each step's fade animator can reveal them one by one.
	/// </summary>
	private void SetRewardTexts ()
	{
		int i = 0;

		// assign visible ones
		for (; i < m_rewardCauseTexts.Length && i < m_rewardStrings.Count; ++i)
		{
			m_rewardCauseTexts[i].SetText(m_rewardStrings[i]);
			m_rewardCauseTexts[i].GetComponent<CanvasGroup>().alpha = 0f;
		}

		// empty out others
		for (; i < m_rewardCauseTexts.Length; ++i)
		{
			m_rewardCauseTexts[i].SetText(string.Empty);
			m_rewardCauseTexts[i].GetComponent<CanvasGroup>().alpha = 0f;
		}

		// same for bonus texts
		int j = 0;

		// assign visible ones
		for (; j < m_rewardBonusTexts.Length && j < m_rewardScoresInt.Count; ++j)
		{
			// Bonus values come from the integer list, so they match exactly what
			// OnRewardAnimationStep adds to the counter and currency.
			m_rewardBonusTexts[j].SetText(string.Format("+{0}", m_rewardScoresInt[j]));
		}

		// empty out others
		for (; j < m_rewardBonusTexts.Length; ++j)
		{
			m_rewardBonusTexts[j].SetText(string.Empty);
		}
	}

	/// <summary>
	/// Called by the scheduler at the start of each step with the step index, which lines up with
	/// the labels, integer scores and percentages built in CalculateReward.
	/// </summary>
	private void OnRewardAnimationStep(UIMonoAnimatorScheduler.UIMonoAnimatorGroup playingGroup, int index)
	{
		m_rewardTextFade.canvasGroup = m_rewardCauseTexts[index].GetComponent<CanvasGroup>();
		m_rewardTextScale.targetRectTransform = m_rewardCauseTexts[index].GetComponent<RectTransform>();

		// Animates the fill from wherever it currently is up to this step's cumulative percentage,
		// keeping the configured duration.
		m_rewardFill.Set(m_rewardFill.image.fillAmount, m_rewardPercs[index], m_rewardFill.currentDurationInSecs);

		int bonus = m_rewardScoresInt[index];
		// Steps worth zero neither pulse the score nor change currency; positive ones credit the
		// local wallet as they play.
		if (bonus > 0)
		{
			m_rewardScorePulse.StartAnimation();
			if (m_flightActivity.IsRewardInSoft)
			{
				appContext.serverPlayFab.playerData.userCurrency.AddSoftCurrency(bonus);
			}
			else
			{
				appContext.serverPlayFab.playerData.userCurrency.AddPilotPointCurrency(bonus);
			}
		}

		// The counter animates from the last committed total, and the total is committed only when
		// the counter's one-shot end event fires.
		int newScore = m_currReward + bonus;
		m_rewardScoreAnimator.Set(m_currReward, newScore);

		m_rewardScoreAnimator.AnimationEndedOneShotEvent += () =>
		{
			m_currReward = newScore;
		};
	}

	/// <summary>
	/// Reached through the scheduler's one-shot end event once the last reward step finishes.
	/// </summary>
	private void OnFlightPerformanceRewardAnimationEnded()
	{
		OnAllRewardAnimationsEnded();
	}

	private void OnAllRewardAnimationsEnded()
	{
		OnAllAnimationsEnded();

		// Raises ActivitySuccessAnimationEnded after the footer is shown; InvokeSafe is used in
		// case there are no subscribers.
		ActionExtension.InvokeSafe(ActivitySuccessAnimationEnded);
	}

	// skip reward/failure animation
	private void SkipAnimation()
	{
		// Only the reward scheduler is skipped, and only while it runs; other animations are left
		// alone.
		if (m_rewardAnimation.isRunning)
		{
			m_rewardAnimation.SkipAllAnimations();
		}
	}

	// calculate the reward penalities for mission failure
	private void CalculateMalus()
	{
		// nothing to do at the moment
		m_achievedFPReward = 0;
		m_achievedSoftReward = 0;
	}

	// setup failure animation, configure number of steps and texts
	private void SetupFailureAnimation()
	{
		// There is no failure animation here, so the footer is shown at once.
		OnAllAnimationsEnded();
	}

	// IMPORTANT: USE LAST IF YOU CAN! Call this to end the activity and display exit buttons (used in failure case, for (1) hard time limit expired, (2) plane destroyed, (3) plane in takeover mode)
	public void InitAsFailed(string endMessage)
	{
		// Can run before ContentDidLoad, so it reads the activity itself; the end message key is
		// written to the activity, exam and, for challenges, the challenge result texts.
		m_flightActivity = RW_Main.Activity;
		m_missionSuccess = false;
		m_titleText.SetKey("mission_end_ko_title");
		m_titleText.textComponent.color = StaticConf.ConstColor.FailureRed;

		// videoreward button
		m_videoRewardButton.gameObject.SetActive(false);

		m_failureMessageText.SetKey(endMessage);

		m_examResultFailDesc.SetKey(endMessage);

		// Challenge failures also restyle the result and score lines in red and show the end
		// message as the score text.
		if (m_flightActivity.isChallenge)
		{
			m_chResultText.textComponent.color = StaticConf.ConstColor.FailureRed;
			m_chScoreResultsText.textComponent.color = StaticConf.ConstColor.FailureDarkRed;
			m_chResultText.SetKey("mission_end_ko_title");
			m_chScoreResultsText.SetKey(endMessage);
		}
	}

	// USE INSTEAD THE WRAPPER! Call this to end the activity and display debriefing screen
	public void InitAsCompleted()
	{
		// Marks success for the later debrief and sets the title; for challenges it also builds
		// the score comparison text.
		m_flightActivity = RW_Main.Activity;
		m_missionSuccess = true;
		m_titleText.SetKey("mission_end_ok_title");
		m_titleText.textComponent.color = StaticConf.ConstColor.SuccessGreen;

		// videoreward button
		if (m_flightActivity.isGrindActivity)
		{
			// The ad bonus button is shown at first and then handed to CheckAdAvailable, which
			// hides it and polls until an ad can be shown.
			m_videoRewardButton.gameObject.SetActive(true);
			CheckAdAvailable();
		}
		else
		{
			m_videoRewardButton.gameObject.SetActive(false);
		}

		if (m_flightActivity.isChallenge)
		{
			if (!IsCheatAndTest)
			{
				m_chResultText.SetKey("mission_end_ok_title");
				m_chResultText.textComponent.color = StaticConf.ConstColor.SuccessGreen;

				Level_ChallengeBase challengeLevel = Level.ActiveLevel as Level_ChallengeBase;
				// The tournament factor's sign decides which direction counts as better: a
				// positive factor rewards higher results, a negative one rewards lower results.
				float currMultByTournamentConfig = appContext.serverPlayFab.playerData.GetCurrentChallengeConfigData().Factor;
				string currBestChallengeResult = challengeLevel.GetChallengeResultFormatted;
				string currBestChallengeResultPB = challengeLevel.GetChallengeBestResultFormatted;

				m_chScoreResultsText.text = string.Format(Localization.Get("mission_end_challengescore"), currBestChallengeResultPB, currBestChallengeResult);

				// A best result of -1 means there is no previous result, so the first-result
				// message is shown instead of a comparison.
				if (challengeLevel.GetChallengeBestResult != -1)
				{
					// calculate the string to show to the users
					float delta = challengeLevel.GetChallengeResult - challengeLevel.GetChallengeBestResult;
					// The sign is chosen from the raw difference; a zero difference shows "-".
					string v = (delta > 0 ? "+" : "-") + challengeLevel.GetChallengeResultDiffFormatted;

					// Example: factor -1, result 50 and best 60 give delta -10 and a product of
					// 10, so the run counts as improved and is shown in green.
					bool isBetter = delta * currMultByTournamentConfig > 0;

					// in case the user improved the score
					if (isBetter)
					{
						//green
						string imprString = string.Format(" <color=#00b600>{0}\n", v);
						m_chScoreResultsText.text += string.Format(Localization.Get("mission_end_challengescoreimpr"), imprString);
						m_chScoreResultsText.text += "</color>";
					}
					else
					{
						//red
						string notImprString = string.Format(" <color=#c90000>{0}\n", v);
						m_chScoreResultsText.text += string.Format(Localization.Get("mission_end_challengescorenotimpr"), notImprString);
						m_chScoreResultsText.text += "</color>";
					}
				}
				else
				{
					// First results are always shown in green with no difference.
					m_chScoreResultsText.text += string.Format("\n<color=#00b600>{0}</color>", Localization.Get("mission_end_challengescorefirst"));
				}
			}
			else
			{
				// In this branch only the score line is written, without result colours or
				// comparison.
				Level_ChallengeBase challengeLevel = Level.ActiveLevel as Level_ChallengeBase;
				string currBestChallengeResult = challengeLevel.GetChallengeResultFormatted;
				string currBestChallengeResultPB = challengeLevel.GetChallengeBestResultFormatted;

				m_chScoreResultsText.text = string.Format(Localization.Get("mission_end_challengescore"), currBestChallengeResultPB, currBestChallengeResult);
			}
		}
	}

	/// <summary>
	/// Shows the bonus button when a rewarded ad is available, otherwise hides it and checks again
	/// one second later by method name; CancelInvoke in OnDisable and ContentWillUnload stops the
	/// loop.
	/// </summary>
	private void CheckAdAvailable()
	{
		if (AdController.Instance.CanShowAd(AdType.Types.REWARDED, "PrizeAd"))
		{
			m_videoRewardButton.gameObject.SetActive(true);
		}
		else
		{
			m_videoRewardButton.gameObject.SetActive(false);
			Invoke("CheckAdAvailable", 1.0f);
		}
	}

	// override
	private void OnDisable()
	{
		// Stops the pending CheckAdAvailable retries when the behaviour is disabled.
		CancelInvoke();
	}

	/// <summary>
	/// Turning off the skip button component stops further skips; the footer is shown unless the
	/// player is in the tutorial, then animated in.
	/// </summary>
	private void OnAllAnimationsEnded()
	{
		// footer animation (watch out for magic)
		m_skipButton.enabled = false; 
		m_footerTransf.gameObject.SetActive(!appContext.serverPlayFab.isTutorial);
		m_footerAnimator.StartAnimation();
	}

	// [BUTTONS CLICK]
	private void OnReplayClick()
	{
		// Hides the debriefing and keeps the screen awake before showing the replay player.
		RAnalytics.DesignEvents("FLIGHT", "Replay", m_flightActivity.Type.ToString(), GAEvents.PlayerLevel);
		Hide();
		AppUtils.ScreenSleepNever();

		// The replay content is loaded or reused for the current page and shown without a
		// transition.
		var replayContent = appContext.ui.GetOrLoadContentForCurrentPageFromPrefab<ReplayContent>("ReplayContent", appContext);
		replayContent.ShowImmediately();
	}

	// done in the first stage to spend the tickets
	private void OnChallengeRetryClick()
	{
		if (!IsCheatAndTest)
		{
			// The retry cost is checked and paid through the spend-money content; the work in the
			// callback passed to it starts the new challenge run.
			int retryCost = appContext.serverPlayFab.playerData.userTournamentSubscriptionData.GetCurrentTryCost();
			SpendMoneyContent spendMoneyContent = uiManager.GetOrLoadContentForCurrentPageFromPrefab<SpendMoneyContent>("SpendMoneyContent", appContext);
			// After the activity indicator is shown, the game time is moved to the activity's
			// expiry and the flight reinitialised; the challenge is then started on the server and
			// the scene reloads on completion.
			spendMoneyContent.CheckStatus(retryCost, null, () =>
			{
				// complete with fake data to invalidate the dirty time warning (errorfix 3676)
				uiManager.ShowFullScreenActivityIndicatorImmediately();
				RW_Main.UpdateTimeUtc(RW_Main.Activity.ExpireDate);
				RW_Main.Flight.InitializeForGame();

				// assuming it is done. give up with the back flow...
				appContext.serverPlayFab.flightActivityAPI.StartChallengeActivity(OnRestartClick);
			});
		}
		else
		{
			// complete with fake data to invalidate the dirty time warning (errorfix 3676)
			RW_Main.UpdateTimeUtc(RW_Main.Activity.ExpireDate);
			// Performs the same time and flight reset as the other branch, then reloads the scene
			// right away without any server call.
			RW_Main.Flight.InitializeForGame();

			// assuming it is done. give up with the back flow...
			OnRestartClick();
		}
	}

	private void OnContinueClick()
	{
		// disable all buttons, skip animation and unload all contexts
		m_continueButton.Init(null);
		// Clearing the handlers makes further presses of continue and exit do nothing while the
		// exit is in progress.
		m_exitButton.Init(null);
		// Skips any running reward animation before all contents are unloaded.
		SkipAnimation();
		uiManager.UnloadAllContents();

		// wait for slots update
		WaitSlotsUpdated();
	}

	/// <summary>
	/// Goes to the menu straight away when no slot update is pending, otherwise waits for
	/// PlayerData.SlotsUpdated behind the activity indicator.
	/// </summary>
	private void WaitSlotsUpdated()
	{
		// if player did not play flights, skip waiting
		if (!appContext.serverPlayFab.playerData.slotsUpdateNeeded)
		{
			ReturnToMenu();
		}
		// else wait for slots update
		else
		{
			uiManager.ShowFullScreenActivityIndicatorImmediately();
			// Removing before adding keeps a single subscription even if continue runs twice.
			PlayerData.SlotsUpdated -= ReturnToMenu;
			PlayerData.SlotsUpdated += ReturnToMenu;
		}
	}

	/// <summary>
	/// Detaches the replay end handler and the slots event before scheduling the menu load.
	/// </summary>
	private void ReturnToMenu()
	{
		uiManager.HideFullScreenActivityIndicator();
		((Level_Replay)Level.ActiveLevel).OnReplayEnded -= OnReplayEnded;

		// to be sure this event arrives only once
		PlayerData.SlotsUpdated -= ReturnToMenu;

		// to prevent unity internal crashes
		Canvas.willRenderCanvases -= LoadMenuScene;
		// The scene load is deferred to the next willRenderCanvases callback instead of running
		// inside the current call; removing before adding avoids queuing it twice.
		Canvas.willRenderCanvases += LoadMenuScene;
	}

	/// <summary>
	/// Unsubscribes itself first so the load runs once, and restores normal time scale before the
	/// main menu scene is loaded.
	/// </summary>
	private void LoadMenuScene()
	{
		Canvas.willRenderCanvases -= LoadMenuScene;
		Time.timeScale = 1.0f;
		Master.PlaySceneLevel("mainMenu", false);
	}

	// [REWARD BONUS METHODS]
	private void OnVideoRewardClick()
	{
		// Grind activities send analytics, then any reward animation is skipped, the background
		// replay is stopped and music is muted while the rewarded ad plays.
		if (m_flightActivity.isGrindActivity)
		{
			RAnalytics.DesignEvents("MAPACTIVITIES", "OtherFlightWinAds", GAEvents.HubCount, GAEvents.PlayerLevel, GAEvents.GetActivityID(m_flightActivity));
			RAnalytics.DesignEvents("MAPACTIVITIES", "TOtherFlightWinAds", GAEvents.GetGrindType(m_flightActivity), GAEvents.HubCount, GAEvents.PlayerLevel);
		}

		SkipAnimation();
		uiManager.ShowFullScreenActivityIndicator();
		// The music setting in effect before the ad is captured so both outcome handlers can
		// restore it.
		bool musicEnabled = BackgroundMusicManager.MusicEnabled;
		BackgroundMusicManager.MusicEnabled = false;

		Level.ActiveLevel.StopReplay();

		// Both delegates are declared before being assigned so that each one can unsubscribe
		// itself and the other from all three ad events.
		Action<AdType> onAdRewardedCompleted = null;
		Action<AdType> onAdRewardedNotCompleted = null;

		// On a completed ad, all three ad subscriptions are removed, and the bonus is then granted
		// by the AddReward coroutine if this object still exists.
		onAdRewardedCompleted = delegate (AdType adType)
		{
			AdController.Instance.OnAdRewardedCompleted -= onAdRewardedCompleted;
			AdController.Instance.OnAdFailed -= onAdRewardedNotCompleted;
			AdController.Instance.OnAdRewardedNotCompleted -= onAdRewardedNotCompleted;

			// make sure we are still visible/in scene
			// you never know that the user exits in the meanwhile ;-)
			if (this == null)
			{
				return;
			}

			BackgroundMusicManager.MusicEnabled = musicEnabled;
			StartCoroutine(AddReward());
		};

		// Failure and non-completion share this handler: it unsubscribes, restores music and hides
		// the activity indicator without granting anything.
		onAdRewardedNotCompleted = delegate (AdType adType)
		{
			AdController.Instance.OnAdRewardedCompleted -= onAdRewardedCompleted;
			AdController.Instance.OnAdFailed -= onAdRewardedNotCompleted;
			AdController.Instance.OnAdRewardedNotCompleted -= onAdRewardedNotCompleted;

			// make sure we are still visible/in scene
			// you never know that the user exits in the meanwhile ;-)
			if (this == null)
			{
				return;
			}

			BackgroundMusicManager.MusicEnabled = musicEnabled;
			uiManager.HideFullScreenActivityIndicator();
		};

		// Handlers are attached before ShowAd so an immediate result is not missed.
		AdController.Instance.OnAdRewardedCompleted += onAdRewardedCompleted;
		AdController.Instance.OnAdFailed += onAdRewardedNotCompleted;
		AdController.Instance.OnAdRewardedNotCompleted += onAdRewardedNotCompleted;

		AdController.Instance.ShowAd(AdType.Types.REWARDED, "PrizeAd");
	}

	/// <summary>
	/// Coroutine that pays the ad bonus as a percentage of the achieved reward, shows it with the
	/// reused reward animators, and waits one real-time second before tidying up.
	/// </summary>
	IEnumerator AddReward()
	{
		if (m_flightActivity.isGrindActivity)
		{
			RAnalytics.DesignEvents("MAPACTIVITIES", "OtherFlightWinAdsComplete", GAEvents.HubCount, GAEvents.PlayerLevel, GAEvents.GetActivityID(m_flightActivity));
			RAnalytics.DesignEvents("MAPACTIVITIES", "TOtherFlightWinAdsComplete", GAEvents.GetGrindType(m_flightActivity), GAEvents.HubCount, GAEvents.PlayerLevel);
		}

		// call the serverfunction to award the adreward

		int rewardCurrent = 0;
		if (m_flightActivity.IsRewardInSoft)
		{
			rewardCurrent = m_achievedSoftReward;
		}
		else
		{
			rewardCurrent = m_achievedFPReward;
		}
		// Example: an achieved reward of 775 with a configured bonus of 20 gives 775 / 100 × 20 =
		// 155, rounded to the nearest integer.
		int bonus = Mathf.RoundToInt(rewardCurrent / 100.0f * appContext.serverPlayFab.datasets.configData.AdsRewardBonusGrind);

		// Both the base reward and the computed bonus are sent to the server; the local wallet is
		// updated separately below.
		appContext.serverPlayFab.flightActivityAPI.GetAdsBonusReward(m_flightActivity, rewardCurrent, bonus);

		// disable button
		m_videoRewardButton.gameObject.SetActive(false);

		// update UI element, reusing reward animator
		m_bonusLabelText.text = string.Format(Localization.Get("mission_end_bonus"), appContext.serverPlayFab.datasets.configData.AdsRewardBonusGrind);
		m_bonusScoreLabelText.text = bonus.ToString();
		m_rewardTextFade.canvasGroup = m_bonusLabelText.GetComponent<CanvasGroup>();
		m_rewardTextScale.targetRectTransform = m_bonusLabelText.GetComponent<RectTransform>();
		// A single fade-and-scale step on the bonus label replaces the reward groups.
		var bonusStep = new UIMonoAnimatorScheduler.UIMonoAnimatorGroup(m_rewardTextFade, m_rewardTextScale);
		m_rewardAnimation.SetAnimatorsGroups(new UIMonoAnimatorScheduler.UIMonoAnimatorGroup[] { bonusStep });
		// Clearing the step callback keeps OnRewardAnimationStep from running for this step, so
		// reward labels and currency are not touched again.
		m_rewardAnimation.SetOnAnimatorsGroupStartCallback(null);
		m_rewardAnimation.StartAnimations();

		// update the client data manually
		if (m_flightActivity.IsRewardInSoft)
		{
			// Adds the bonus to the local currency in the same currency as the flight reward.
			appContext.serverPlayFab.playerData.userCurrency.AddSoftCurrency(bonus);
		}
		else
		{
			appContext.serverPlayFab.playerData.userCurrency.AddPilotPointCurrency(bonus);
		}

		// wait before exiting 
		yield return new WaitForSecondsRealtime(1.0f);

		// After the real-time wait (unaffected by time scale), long replays get the same
		// play/pause toggle as at replay end.
		Level_Replay lr = Level.ActiveLevel as Level_Replay;
		if (lr.replayDuration > 2.0f)
		{
			OnReplayEnded();
		}

		uiManager.HideFullScreenActivityIndicator();
	}

	// [RESTART BUTTON METHODS]
	private void OnRestartClick()
	{
		// Hides and unloads every content before the scene reload.
		uiManager.HideAndUnloadAllContents();

		// Reloads the active scene by its build index in Single mode, which replaces the loaded
		// scenes and starts the activity over.
		int currScene = SceneManager.GetActiveScene().buildIndex;
		SceneManager.LoadScene(currScene, LoadSceneMode.Single);
	}
}
