/*
 * Step that finishes as soon as the fuel manager is out of the ASY state, which can be on its
 * first update if it never entered it.
 */
using UnityEngine;

public class LevelStep_ASY : LevelStep {

	#region Constructors
	public LevelStep_ASY(TextMessageEntity _message, string _tutorialControlName, string _tutorialVerb) : base(_message, _tutorialControlName, _tutorialVerb, null) { }
	#endregion Inits
	
	public override bool isAccomplished()
	{
		return !Level.ActiveLevel.ActiveAircraft.fuelManager.isAsyState;
	}
}
