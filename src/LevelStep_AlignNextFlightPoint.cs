/*
 * Step that finishes when the aircraft's yaw is within a tolerance, in degrees, of the navigation
 * heading; there is no hold time, so one frame inside the band is enough.
 */
using UnityEngine;

public class LevelStep_AlignNextFlightPoint : LevelStep {

	/// <summary>
	/// Default of 4 degrees unless a constructor passes another value.
	/// </summary>
	float tollerance = 4;
	
	#region Constructors
	public LevelStep_AlignNextFlightPoint(TextMessageEntity _message) : base(_message) { }

	public LevelStep_AlignNextFlightPoint(TextMessageEntity _message, float _tollerance) : base(_message)
	{
		tollerance = _tollerance;
	}

	public LevelStep_AlignNextFlightPoint(TextMessageEntity _message, string _tutorialControlName, string _tutorialVerb, TextMessagePool _solicit) : base(_message, _tutorialControlName, _tutorialVerb, _solicit) { }

	public LevelStep_AlignNextFlightPoint(TextMessageEntity _message, float _tollerance, string _tutorialControlName, string _tutorialVerb, TextMessagePool _solicit = null) : base(_message, _tutorialControlName, _tutorialVerb, _solicit)
	{
		tollerance = _tollerance;
	}
	#endregion Inits
	
	public override bool isAccomplished()
	{
		// Repeat wraps the heading into 0..360 and DeltaAngle takes the shortest difference, so
		// yaw 358 against heading 2 gives 4, which passes the default.
		float deltaAngle = Mathf.Abs(Mathf.DeltaAngle(Level.ActiveLevel.ActiveAircraft.transform.eulerAngles.y, Mathf.Repeat(RW_NavigationManager.instance.NavigationState.Heading, 360f)));
		
		return deltaAngle <= tollerance;
	}
}
