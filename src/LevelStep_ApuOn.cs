/*
 * Step that finishes when the input manager reports the APU on, optionally with a tutorial
 * control, verb and reminder pool.
 */
using UnityEngine;

public class LevelStep_ApuOn : LevelStep {

	#region Constructors
	public LevelStep_ApuOn(TextMessageEntity _message, string _tutorialControlName, string _tutorialVerb, TextMessagePool _solicitMessagesPool) : base(_message, _tutorialControlName, _tutorialVerb, _solicitMessagesPool) { }
	public LevelStep_ApuOn(TextMessageEntity _message, string _tutorialControlName, string _tutorialVerb) : base(_message, _tutorialControlName, _tutorialVerb, null) { }
	/// <summary>
	/// Message-only form that defaults the tutorial to the control named 4_APU with verb click0 and
	/// no reminder pool.
	/// </summary>
	public LevelStep_ApuOn(TextMessageEntity _message) : this(_message, "4_APU", "click0" /*ZERO IS NOT LETTER O*/) { } 
	#endregion Inits
		
	public override bool isAccomplished()
	{
		return InputManager.ActiveInputManager.isApuOn;
	}
}
