/*
 * Step that finishes as soon as the aircraft reports anti-ice on, with no hold time, optionally
 * highlighting a control and repeating reminders.
 */
using UnityEngine;

public class LevelStep_AntiIce_Ok : LevelStep {

	#region Constructors
	public LevelStep_AntiIce_Ok(TextMessageEntity _message, string _tutorialControlName, string _tutorialVerb, TextMessagePool _solicitMessagesPool) : base(_message, _tutorialControlName, _tutorialVerb, _solicitMessagesPool) { }
	#endregion Inits
		
	public override bool isAccomplished()
	{
		return Level.ActiveLevel.ActiveAircraft.AntiIceOn;
	}
}
