/*
 * Step that finishes once the speed autopilot is on and its selected speed target has stayed near
 * the wanted speed long enough; the counter resets only when the mode is switched off.
 */
using UnityEngine;

public class LevelStep_Autopilot_SPD : LevelStep {

	#region Constructors
	public LevelStep_Autopilot_SPD(TextMessageEntity _message, float _targetSpeed, bool _needRaise, string _tutorialControlName, string _tutorialVerb) : base(_message, _tutorialControlName, _tutorialVerb, null)
	{
		targetSpeed = _targetSpeed;
		needRaise = _needRaise;
	}
	#endregion Inits

	float speedCorrectFor;
	float targetSpeed;
	bool needRaise;

	public override void Init()
	{
		base.Init();

		speedCorrectFor = 0;
	}

	public override bool isAccomplished()
	{
		if (InputManager.ActiveInputManager.isAutoPilot_SPD_On)
		{
			//minimum speed reached
			if (!needRaise)
			{
				// When needRaise is false, a target within 0.5 counts toward a 1-second hold, and
				// since that also falls inside the 3-unit band the counter gains twice per frame.
				if (Mathf.Abs(targetSpeed - Level.ActiveLevel.ActiveAircraft.AutoPilot.spdTarget) < 0.5f)
				{
					speedCorrectFor += Time.deltaTime;
				}

				if (speedCorrectFor > 1)
				{
					return true;
				}
			}

			//exact speed reached
			float speedError = Mathf.Abs(Level.ActiveLevel.ActiveAircraft.AutoPilot.spdTarget - targetSpeed);

			// General case: within 3 units for more than 3 seconds of accumulated time.
			if (speedError < 3)
			{
				speedCorrectFor += Time.deltaTime;

				if (speedCorrectFor > 3)
				{
					return true;
				}
			}
		}
		else
		{
			speedCorrectFor = 0f;
		}
		return false;
	}
}
