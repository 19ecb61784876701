/*
 * Two steps built around the Inversori input. LevelStep_Inversor completes once Inversori reaches
 * a target or the aircraft reads ATTERRATOFERMO, and it highlights the throttle control with the
 * verb down. LevelStep_InversoriTutorial picks brake and Inversori controls for the active panel
 * in Init and highlights them. It completes when the aircraft reads ATTERRATOFERMO at the named
 * target, and its StopTutorial override clears those highlights.
 */
using System;
using UnityEngine;

public class LevelStep_Inversor : LevelStep
{
	private float InversoriTarget;

	public LevelStep_Inversor(TextMessageEntity me, float _inversoriTarget, TextMessagePool _solicit = null)
		: base(me, "0_Throttle", "down", _solicit)
	{
		this.InversoriTarget = _inversoriTarget;
	}
	
	public override bool isAccomplished()
	{
		// Reaching ATTERRATOFERMO also completes the step, even if the Inversori target was never
		// reached.
		return InputManager.ActiveInputManager.Inversori >= this.InversoriTarget || Level.ActiveLevel.ActiveAircraft.Stato == eAereoState.ATTERRATOFERMO;
	}
}
public class LevelStep_InversoriTutorial : LevelStep
{
	private string target;

	private SingleControlManager brakeControl;

	private SingleControlManager inversoriControl;

	private string brakeVerb = "brake";

	public LevelStep_InversoriTutorial(TextMessageEntity me, string _target) : base(me)
	{
		this.target = _target;
	}
	
	public override bool isAccomplished()
	{
		return Level.ActiveLevel.ActiveAircraft.Stato == eAereoState.ATTERRATOFERMO && Level.ActiveLevel.ActiveAircraft.AtterratoIn.Equals(this.target);
	}
	
	public override void Init()
	{
		// Panels 0, 2, 4 and 5 get both controls, with panel 2's brake using the verb down. Panel
		// 1 gets only an Inversori control. Any other index leaves both null, so nothing is
		// highlighted.
		int currentPanelIndex = Level.ActiveLevel.CurrentPanelIndex;
		if (currentPanelIndex == 0)
		{
			this.brakeControl = Manager.instance.getControl("0_Gear_And_AirBrakeBR");
			this.inversoriControl = Manager.instance.getControl("0_Throttle");
		}
		else if (currentPanelIndex == 1)
		{
			this.inversoriControl = Manager.instance.getControl("1_Engine1");
		}
		else if (currentPanelIndex == 2)
		{
			this.brakeControl = Manager.instance.getControl("2_SimpleBrakeBR");
			this.brakeVerb = "down";
			this.inversoriControl = Manager.instance.getControl("2_Throttle");
		}
		else if (currentPanelIndex == 4)
		{
			this.brakeControl = Manager.instance.getControl("4_Gear_And_AirBrakeBR");
			this.inversoriControl = Manager.instance.getControl("4_Throttle");
		}
		else if (currentPanelIndex == 5)
		{
			this.brakeControl = Manager.instance.getControl("5_Gear_And_AirBrakeBR");
			this.inversoriControl = Manager.instance.getControl("5_Throttle");
		}
		if (this.brakeControl != null)
		{
			this.brakeControl.Evidence(this.brakeVerb);
		}
		if (this.inversoriControl != null)
		{
			this.inversoriControl.Evidence("down");
		}
	}
	
	protected override void StopTutorial()
	{
		if (this.brakeControl != null)
		{
			this.brakeControl.StopEvidence();
		}
		if (this.inversoriControl != null)
		{
			this.inversoriControl.StopEvidence();
		}
	}
}
