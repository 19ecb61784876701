/*
 * Step that finishes once the altitude autopilot is on and its selected altitude target has stayed
 * near the wanted value long enough; it reads the target setting, not the aircraft's altitude.
 */
using UnityEngine;

public class LevelStep_Autopilot_ALT : LevelStep {

	#region Constructors
	public LevelStep_Autopilot_ALT(TextMessageEntity _message, float _targetAlt, bool _needRaise, string _tutorialControlName, string _tutorialVerb) : base(_message, _tutorialControlName, _tutorialVerb, null)
	{
		targetAlt = _targetAlt;
		needRaise = _needRaise;
	}
	#endregion Inits

	float altCorrectFor;
	float targetAlt;
	bool needRaise;

	public override void Init()
	{
		base.Init();
		// Restarts the hold timer each time the step begins, so time from an earlier run is not
		// carried over.
		altCorrectFor = 0;
	}

	public override bool isAccomplished()
	{
		if (InputManager.ActiveInputManager.isAutoPilot_ALT_On)
		{
			//minimum altitude reached
			if (!needRaise)
			{
				// Within 0.1, both this check and the 3-unit check below add deltaTime in the same
				// frame, so the counter grows twice as fast.
				if (Mathf.Abs(targetAlt - Level.ActiveLevel.ActiveAircraft.AutoPilot.altTarget) < 0.1f)
				{
					altCorrectFor += Time.deltaTime;
				}

				if (altCorrectFor > 1)
				{
					return true;
				}
			}

			//exact altitude reached
			float altError = Mathf.Abs(Level.ActiveLevel.ActiveAircraft.AutoPilot.altTarget - targetAlt);


			if (altError < 3)
			{
				altCorrectFor += Time.deltaTime;

				if (altCorrectFor > 2)
				{
					return true;
				}
			}
		}
		else
		{
			// The counter is cleared only when the mode is off; leaving the band just stops it
			// growing.
			altCorrectFor = 0f;
		}
		return false;
	}
}
