using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tutorial overlay: plays a named set of steps, each step the manager's dialogues for that step
/// (LocalizationKeys.Tutorial), one after the other, then hides and raises TutorialEnd. Shown
/// without LoadSteps it plays the first-run steps, whose flight step flies the tutorial's mission
/// (TutorialConfigs 0, Level_M000); the menu opens the tutorial again after that flight and it
/// goes on with the flight's debriefing.
/// </summary>
public class TutorialContent : UIContent
{
	/// <summary>
	/// Step sets by name, each a list of dialogue step names.
	/// </summary>
	private static readonly Dictionary<string, string[]> StepSets = new Dictionary<string, string[]>()
	{
		{ "FirstRunTutorial", new string[] { "welcome", FLIGHT_STEP, DEBRIEF_STEP, "home_licenses", "licenses_aircrafts" } },
		{ "ChallengeButtonTutorial", new string[] { LocalizationKeys.Tutorial.ChallengeButtonTutorial } },
		{ "AirlineToggleTutorial", new string[] { LocalizationKeys.Tutorial.TutDialogOtherAirlineToggle } },
	};

	private const string DEFAULT_STEPS = "FirstRunTutorial";

	private const string FLIGHT_STEP = "flight";
	private const string DEBRIEF_STEP = "debrief";
	private const int FLIGHT_TUTORIAL_ID = 0;
	private const string FLIGHT_SCENE = "level1";

	/// <summary>
	/// The first-run step after the flight, and the debriefing the flight's end chose.
	/// </summary>
	private static int s_resumeStep;
	private static string s_debriefStep;

	/// <summary>
	/// Raised once, when the last step is over.
	/// </summary>
	public event Action TutorialEnd;

	private string[] m_steps;

	private int m_currentStep;

	private bool m_running;

	/// <summary>
	/// Chooses the set of steps to play when the content appears. An unknown name is a single
	/// step of that name.
	/// </summary>
	public void LoadSteps(string stepsName)
	{
		if (!StepSets.TryGetValue(stepsName, out m_steps))
		{
			m_steps = new string[] { stepsName };
		}
		m_currentStep = 0;
	}

	protected override void ContentDidAppear()
	{
		if (m_running)
		{
			return;
		}

		if (m_steps == null)
		{
			LoadSteps(DEFAULT_STEPS);
			m_currentStep = s_resumeStep;
		}

		m_running = true;
		PlayCurrentStep();
	}

	public override bool ContentBackNavigation()
	{
		// The tutorial is not left with the back key.
		return true;
	}

	private void PlayCurrentStep()
	{
		if (m_currentStep >= m_steps.Length)
		{
			EndTutorial();
			return;
		}

		if (m_steps[m_currentStep] == FLIGHT_STEP)
		{
			FlyTutorialMission();
			return;
		}

		string step = m_steps[m_currentStep] == DEBRIEF_STEP ? s_debriefStep : m_steps[m_currentStep];
		string[] dialogueKeys = LocalizationKeys.Tutorial.GetDialoguesForKey(step);
		string[] dialogues = new string[dialogueKeys.Length];
		for (int i = 0; i < dialogueKeys.Length; i++)
		{
			dialogues[i] = Localization.Get(dialogueKeys[i]);
		}

		uiManager.ShowDialogues(dialogues, 0, DialoguesContent.CharacterSide.RIGHT, DialoguesContent.BackgroundType.DARK_SKIP, OnStepEnded);
	}

	private void OnStepEnded()
	{
		// The content may have been unloaded while a dialogue was up.
		if (this == null)
		{
			return;
		}

		m_currentStep++;
		PlayCurrentStep();
	}

	/// <summary>
	/// Flies the exam of the licence that teaches the tutorial's mission, as the briefing flies an
	/// exam; the menu is left without its pages.
	/// </summary>
	private void FlyTutorialMission()
	{
		s_resumeStep = m_currentStep + 1;
		Level.OnMissionSuccess += OnTutorialMissionSuccess;
		Level.OnMissionFail += OnTutorialMissionFail;
		LicenseData license = appContext.serverPlayFab.datasets.licenseData.Find(l => l.GetLicenseTutorialID() == FLIGHT_TUTORIAL_ID);
		RW_Main.Activity = MissionHelper.CreateLicenseActivity(license);
		Master.SimulationMode = true;
		// So that the menu opens the tutorial again when the flight is over.
		appContext.isTutorialInProgress = false;
		m_running = false;
		Hide();
		uiManager.HideAndUnloadAllContents();
		Master.PlaySceneLevel(FLIGHT_SCENE, false);
	}

	private static void OnTutorialMissionSuccess()
	{
		EndTutorialMission("debrief_succ");
	}

	private static void OnTutorialMissionFail()
	{
		EndTutorialMission("debrief_fail");
	}

	/// <summary>
	/// The tutorial's mission shows no summary: its end goes back to the menu.
	/// </summary>
	private static void EndTutorialMission(string debriefStep)
	{
		Level.OnMissionSuccess -= OnTutorialMissionSuccess;
		Level.OnMissionFail -= OnTutorialMissionFail;
		s_debriefStep = debriefStep;
		Time.timeScale = 1.0f;
		Master.PlaySceneLevel("mainMenu", false);
	}

	private void EndTutorial()
	{
		m_running = false;
		s_resumeStep = 0;
		Action tutorialEnd = TutorialEnd;
		TutorialEnd = null;
		tutorialEnd.InvokeSafe();
		Hide();
	}
}
