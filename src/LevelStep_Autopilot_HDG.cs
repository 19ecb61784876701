/*
 * Step that finishes after the heading autopilot, with a mission target selected, has kept its
 * heading target within 1 degree of the wanted heading for over a second of accumulated time.
 */
using UnityEngine;

public class LevelStep_Autopilot_HDG : LevelStep {

	#region Constructors
	public LevelStep_Autopilot_HDG(TextMessageEntity _message, string _tutorialControlName, string _tutorialVerb) : base(_message, _tutorialControlName, _tutorialVerb, null)
	{
	}

	public LevelStep_Autopilot_HDG(TextMessageEntity _message, float _targetHeading, string _tutorialControlName, string _tutorialVerb) : base(_message, _tutorialControlName, _tutorialVerb, null)
	{
		targetHeading = _targetHeading;
		// Marks the heading as fixed; otherwise the wanted heading follows the navigation heading
		// each frame.
		customTargetHeading = true;
	}
	#endregion Inits

	float timeCorrectHeading;
	bool customTargetHeading;
	float targetHeading = -1f;

	public override void Init()
	{
		base.Init();
		timeCorrectHeading = 0;
	}

	public override bool isAccomplished()
	{
		if (InputManager.ActiveInputManager.isAutoPilot_HDG_On && StateManager.ActiveStateManager.missionTargetSelected)
		{
			if (!customTargetHeading)
			{
				targetHeading = RW_NavigationManager.instance.NavigationState.Heading;
			}
			// DeltaAngle wraps around north: a target of 359 against a heading of 1 gives 2, which
			// is outside the 1-degree band.
			float headingError = Mathf.Abs(Mathf.DeltaAngle(Level.ActiveLevel.ActiveAircraft.AutoPilot.hdgTarget, targetHeading));

			if (headingError <= 1)
			{
				timeCorrectHeading += Time.deltaTime;

				if (timeCorrectHeading > 1.0f)
				{
					return true;
				}
			}
		}
		else
		{
			// Clears the timer when the mode is off or no mission target is selected.
			timeCorrectHeading = 0f;
		}
		return false;
	}
}
