/*
 * Step that finishes when one chosen autopilot mode (speed, heading, altitude or vertical speed)
 * is in the wanted on or off state, read each frame from the input manager.
 */
using UnityEngine;

public class LevelStep_Autopilot : LevelStep {

	public enum AutoPilot { SPD, HDG, ALT, VS }

	private AutoPilot type;
	/// <summary>
	/// Compared for equality, so passing false makes the step wait for the mode to be switched off.
	/// </summary>
	private bool targetState;

	#region Constructors
	public LevelStep_Autopilot(TextMessageEntity _message, AutoPilot _type, bool _targetState, string _tutorialControlName, string _tutorialVerb) : base(_message, _tutorialControlName, _tutorialVerb, null)
	{
		type = _type;
		targetState = _targetState;
	}
	#endregion Inits
	
	public override bool isAccomplished()
	{
		if (type == AutoPilot.SPD)
			return InputManager.ActiveInputManager.isAutoPilot_SPD_On == targetState;
		if (type == AutoPilot.ALT)
			return InputManager.ActiveInputManager.isAutoPilot_ALT_On == targetState;
		if (type == AutoPilot.HDG)
			return InputManager.ActiveInputManager.isAutoPilot_HDG_On == targetState;
		if (type == AutoPilot.VS)
			return InputManager.ActiveInputManager.isAutoPilot_VS_On == targetState;

		// Reached only for a value outside the four named modes.
		return false;
	}
}
