/*
 * Shows one-off copilot hints during takeoff and landing when a control is in the wrong state
 * inside a stretch of the flight path. Awake picks the hints for the activity type; a one-second
 * loop turns the ribbon's progress into a run value, distance flown for takeoff and distance left
 * for landing, and offers it to every hint.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FlightSupport : MonoBehaviour
{

	private FlightPathRibbon flightPathRibbon;
	private List<FlightSupportMessage> messages = new List<FlightSupportMessage>();

	void Awake()
	{
		flightPathRibbon = gameObject.GetComponent<FlightPathRibbon>();
		TextMessageEntity.Character ch = (RW_Main.Activity.isExam ? TextMessageEntity.Character.Suzy : TextMessageEntity.Character.CoPilot);

		switch (RW_Main.Activity.Type)
		{
			case RW_FlightActivityType.TAKEOFF:
			case RW_FlightActivityType.TAKEOFF_COMPLETE:
				// Takeoff ranges measure distance flown: the gear hint can fire anywhere in 0 to
				// 5000 while the gear is neither up nor retracting; conditions are lambdas read at
				// check time.
				messages.Add(new FlightSupportMessage(0, 5000, TextMessageEntity.CreateLocalized("com_support_to_gear", ch, TextMessageEntity.MessageUrgency.Normal, 6, true), () => { return InputManager.ActiveInputManager.StatoLandingGear != eGearState.UP && InputManager.ActiveInputManager.StatoLandingGear != eGearState.TOUP; }));
				if (TutorialConfigs.CheckTutorial(TutorialConfigs.Tutorial.TAEKOFF_ADVANCED))
					messages.Add(new FlightSupportMessage(5000, 7000, TextMessageEntity.CreateLocalized("com_support_to_flaps", ch, TextMessageEntity.MessageUrgency.Normal, 6, true), () => { return InputManager.ActiveInputManager.Flaps > 0; }));
				break;

			case RW_FlightActivityType.LANDING:
			case RW_FlightActivityType.LANDING_COMPLETE:
				if (TutorialConfigs.CheckTutorial(TutorialConfigs.Tutorial.LANDING_ADVANCED))
					messages.Add(new FlightSupportMessage(8000, 10000, TextMessageEntity.CreateLocalized("com_support_la_flaps", ch, TextMessageEntity.MessageUrgency.Normal, 6, true), () => { return InputManager.ActiveInputManager.Flaps == 0; }));
				// Landing ranges measure distance left to the end of the path, so 1000 to 8000
				// covers the final stretch.
				messages.Add(new FlightSupportMessage(1000, 8000, TextMessageEntity.CreateLocalized("com_support_la_gear", ch, TextMessageEntity.MessageUrgency.Normal, 6, true), () => { return InputManager.ActiveInputManager.StatoLandingGear != eGearState.DOWN && InputManager.ActiveInputManager.StatoLandingGear != eGearState.TODOWN; }));
				// The 0 to 0 range matches only a run of exactly 0, which the loop reports after
				// landing at the arrival airport.
				if (TutorialConfigs.CheckTutorial(TutorialConfigs.Tutorial.AIRBRAKE))
					messages.Add(new FlightSupportMessage(0, 0, TextMessageEntity.CreateLocalized("com_support_la_brake", ch, TextMessageEntity.MessageUrgency.Normal, 6, true), () => { return InputManager.ActiveInputManager.Airbrake < 0.1f; }));
				break;
		}

		if (!RW_Main.Activity.isExam)
			StartCoroutine(checkPath());
	}

	IEnumerator checkPath()
	{
		while (true)
		{
			if (Master.GameState == eGameState.PLAYING && !Master.Replay)
			{
				float run = -1;
				// After an accomplished landing on the ground at the arrival airport run is 0, but
				// a still-valid on-path reading below overrides it.
				if (flightPathRibbon.accomplished)
				{
					switch (RW_Main.Activity.Type)
					{
						case RW_FlightActivityType.LANDING:
						case RW_FlightActivityType.LANDING_COMPLETE:
							if (Level.ActiveLevel.ActiveAircraft.Stato == eAereoState.ATERRA && Level.ActiveLevel.ActiveAircraft.AtterratoIn == RW_Main.Flight.arrivalAirport.Ident)
								run = 0;
							break;
					}
				}
				if (flightPathRibbon.IsActive && flightPathRibbon.onPath)
				{
					switch (RW_Main.Activity.Type)
					{
						case RW_FlightActivityType.TAKEOFF:
						case RW_FlightActivityType.TAKEOFF_COMPLETE:
							run = flightPathRibbon.currentRun;
							break;
						case RW_FlightActivityType.LANDING:
						case RW_FlightActivityType.LANDING_COMPLETE:
							run = flightPathRibbon.totalRun - flightPathRibbon.currentRun;
							break;
					}
				}

				// A run of -1 means neither case applied, so no hint is checked that tick.
				if (run >= 0)
				{
					foreach (var msg in messages)
					{
						msg.checkSupport(run);
					}
				}
			}
			yield return new WaitForSeconds(1);
		}
	}

}

public class FlightSupportMessage
{

	private float rangeStart;
	private float rangeEnd;
	private TextMessageEntity message;
	private bool showed;
	private System.Func<bool> condition;

	public FlightSupportMessage(float _rangeStart, float _rangeEnd, TextMessageEntity _message, System.Func<bool> _condition)
	{
		rangeStart = _rangeStart;
		rangeEnd = _rangeEnd;
		message = _message;
		condition = _condition;
		showed = false;
	}

	public void checkSupport(float run)
	{
		// Each hint shows at most once; the range is inclusive at both ends and the condition is
		// evaluated only after the range matches.
		if (!showed && run >= rangeStart && run <= rangeEnd && condition())
		{
			message.Show();
			showed = true;
		}
	}

}
