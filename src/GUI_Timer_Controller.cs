/*
 * Runs a fast-time mode tied to the autopilot. OnAutoPilotClick raises Time.timeScale above 1 and
 * forces altitude and heading hold on, saving their earlier flags. A second click, disabling, or
 * either hold being turned off restores scale 1 and the saved flags. The button is hidden when the
 * level disallows autopilot at enable time.
 */
using UnityEngine;

public class GUI_Timer_Controller : UpdateEveryBase
{
	public SingleControlManager_Hider FastTimerButtonHider;

	public GameObject FastTimerLed;

	private bool lastCanAutoPilot;

	private bool lastALT;

	private bool lastHDG;

	protected override void OnEnable()
	{
		this.lastCanAutoPilot = Level.ActiveLevel.CanAutoPilot();
		Time.timeScale = 1f;
		this.FastTimerLed.SetActive(false);
		this.FastTimerButtonHider.isHide = !this.lastCanAutoPilot;
		base.OnEnable();
	}

	protected override void OnDisable()
	{
		if (Time.timeScale > 1f)
		{
			Time.timeScale = 1f;
			this.FastTimerLed.SetActive(false);
			InputManager.ActiveInputManager.setAutoPilot_ALT_On(this.lastALT);
			InputManager.ActiveInputManager.setAutoPilot_HDG_On(this.lastHDG);
		}
		base.OnDisable();
	}

	protected override void UpdateEvery()
	{
		if (Time.timeScale > 1f && (!InputManager.ActiveInputManager.isAutoPilot_ALT_On || !InputManager.ActiveInputManager.isAutoPilot_HDG_On))
		{
			Time.timeScale = 1f;
			this.FastTimerLed.SetActive(false);
			// Only a hold that is still on is restored, and restoring it to its saved flag may
			// turn it off as well.
			if (InputManager.ActiveInputManager.isAutoPilot_ALT_On)
			{
				InputManager.ActiveInputManager.setAutoPilot_ALT_On(this.lastALT);
			}
			if (InputManager.ActiveInputManager.isAutoPilot_HDG_On)
			{
				InputManager.ActiveInputManager.setAutoPilot_HDG_On(this.lastHDG);
			}
		}
	}

	public void OnAutoPilotClick()
	{
		if (!this.lastCanAutoPilot)
		{
			return;
		}
		if (Time.timeScale == 1f && this.lastCanAutoPilot)
		{
			// The multiplier is added to 1, so a multiplier of 3 gives four-times speed.
			Time.timeScale = 1f + QualityController.Instance.Quality.CurrentQualityLevel.TimeScaleMultiplier;
			this.FastTimerLed.SetActive(true);
			this.lastALT = InputManager.ActiveInputManager.isAutoPilot_ALT_On;
			this.lastHDG = InputManager.ActiveInputManager.isAutoPilot_HDG_On;
			if (!this.lastALT)
			{
				// Holds the present altitude when ALT was off; dividing by 0.3048 converts metres
				// to feet.
				InputManager.ActiveInputManager.setAutoPilot_ALT_Value(StateManager.ActiveStateManager.Altitude / 0.3048f);
			}
			InputManager.ActiveInputManager.setAutoPilot_ALT_On(true);
			if (!this.lastHDG)
			{
				InputManager.ActiveInputManager.setAutoPilot_HDG_Value(StateManager.ActiveStateManager.AircraftEulerAngles.y);
			}
			InputManager.ActiveInputManager.setAutoPilot_HDG_On(true);
		}
		else
		{
			Time.timeScale = 1f;
			this.FastTimerLed.SetActive(false);
			InputManager.ActiveInputManager.setAutoPilot_ALT_On(this.lastALT);
			InputManager.ActiveInputManager.setAutoPilot_HDG_On(this.lastHDG);
		}
	}
}
