using System;
using System.Collections.Generic;

/// <summary>
/// Tutorial overlay: plays a named set of steps, each step the manager's dialogues for that step
/// (LocalizationKeys.Tutorial), one after the other, then hides and raises TutorialEnd. Shown
/// without LoadSteps it plays the first-run steps.
/// </summary>
public class TutorialContent : UIContent
{
	/// <summary>
	/// Step sets by name, each a list of dialogue step names.
	/// </summary>
	private static readonly Dictionary<string, string[]> StepSets = new Dictionary<string, string[]>()
	{
		{ "FirstRunTutorial", new string[] { "welcome", "home_licenses", "licenses_aircrafts" } },
		{ "ChallengeButtonTutorial", new string[] { LocalizationKeys.Tutorial.ChallengeButtonTutorial } },
		{ "AirlineToggleTutorial", new string[] { LocalizationKeys.Tutorial.TutDialogOtherAirlineToggle } },
	};

	private const string DEFAULT_STEPS = "FirstRunTutorial";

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
		}

		m_running = true;
		m_currentStep = 0;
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

		string[] dialogueKeys = LocalizationKeys.Tutorial.GetDialoguesForKey(m_steps[m_currentStep]);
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

	private void EndTutorial()
	{
		m_running = false;
		Action tutorialEnd = TutorialEnd;
		TutorialEnd = null;
		tutorialEnd.InvokeSafe();
		Hide();
	}
}
