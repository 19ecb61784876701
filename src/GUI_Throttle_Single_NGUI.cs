/*
 * Links one engine's throttle lever, chosen by EngineIndex, to that engine's requested power.
 * Slider changes compute a target Potenza, and Update eases the engine's request towards it. With
 * speed autopilot on, the lever instead drifts towards the input manager's shared Potenza. With
 * ExponentialAction the lever position is the square root of power, so lever 0.5 means power 0.25.
 */
using UnityEngine;

public class GUI_Throttle_Single_NGUI : MonoBehaviour
{
	public int EngineIndex;

	private float Potenza;

	private bool ExponentialAction;

	private SingleControlManager_SliderZoneAutoReturn slider;

	private void Awake()
	{
		this.ExponentialAction = Level.ActiveLevel.ActiveAircraft.ExponentialThrottle;
		this.slider = base.GetComponent<SingleControlManager_SliderZoneAutoReturn>();
	}

	private void Start()
	{
		this.setByCurrentState();
	}

	public void OnEnable()
	{
		if (this.slider.Inizialized)
		{
			this.setByCurrentState();
		}
	}

	public void OnDisable()
	{
		// Disabling applies any remaining target at once instead of waiting for the easing in
		// Update.
		if (Mathf.Abs(InputManager.ActiveInputManager.getEngineRequestPower(this.EngineIndex) - this.Potenza) > 0.001f)
		{
			InputManager.ActiveInputManager.SetEngineRequestPower(this.EngineIndex, this.Potenza);
		}
	}

	public void setByCurrentState()
	{
		this.Potenza = InputManager.ActiveInputManager.getEngineRequestPower(this.EngineIndex);
		if (this.ExponentialAction)
		{
			this.slider.PrimaryZoneValue = Mathf.Sqrt(this.Potenza);
		}
		else
		{
			this.slider.PrimaryZoneValue = this.Potenza;
		}
	}

	public void OnSliderChange()
	{
		InputManager.ActiveInputManager.SetEngineThrootlePosition(this.EngineIndex, this.slider.getNGUISlidePosition());
		if (this.slider.SecondaryZoneValue > 0f)
		{
			if (Level.ActiveLevel.ActiveAircraft.canUseInversor())
			{
				// Reverse power scales the aircraft's PotenzaInversori by the reverse depth, so a
				// depth of 0.5 gives half of it. Inversori is a single value, not one per engine.
				this.Potenza = Level.ActiveLevel.ActiveAircraft.PotenzaInversori * this.slider.SecondaryZoneValue;
				InputManager.ActiveInputManager.Inversori = this.slider.SecondaryZoneValue;
			}
			else
			{
				this.Potenza = 0f;
				InputManager.ActiveInputManager.Inversori = 0f;
			}
		}
		else
		{
			InputManager.ActiveInputManager.Inversori = 0f;
			if (this.ExponentialAction)
			{
				this.Potenza = Mathf.Round(this.slider.PrimaryZoneValue * this.slider.PrimaryZoneValue * 1000f) / 1000f;
			}
			else
			{
				this.Potenza = Mathf.Round(this.slider.PrimaryZoneValue * 1000f) / 1000f;
			}
		}
	}

	private void Update()
	{
		if (Master.Paused)
		{
			return;
		}
		if (InputManager.ActiveInputManager.isAutoPilot_SPD_On)
		{
			this.slider.PrimaryZoneValue = Mathf.Lerp(this.slider.PrimaryZoneValue, InputManager.ActiveInputManager.Potenza, Time.deltaTime * 0.5f);
		}
		else
		{
			// Reapplies a reverse lever on the ground while Inversori is still 0, so reverse
			// engages as soon as it becomes allowed.
			if (InputManager.ActiveInputManager.Inversori == 0f && this.slider.SecondaryZoneValue > 0f && Level.ActiveLevel.ActiveAircraft.Stato == eAereoState.ATERRA)
			{
				this.OnSliderChange();
			}
			if (Mathf.Abs(InputManager.ActiveInputManager.getEngineRequestPower(this.EngineIndex) - this.Potenza) > 0.001f)
			{
				// Under 0.01 the request snaps to the target; otherwise it moves by 2·deltaTime of
				// the gap each frame.
				if (Mathf.Abs(InputManager.ActiveInputManager.getEngineRequestPower(this.EngineIndex) - this.Potenza) < 0.01f)
				{
					InputManager.ActiveInputManager.SetEngineRequestPower(this.EngineIndex, this.Potenza);
				}
				else
				{
					InputManager.ActiveInputManager.SetEngineRequestPower(this.EngineIndex, Mathf.Lerp(InputManager.ActiveInputManager.getEngineRequestPower(this.EngineIndex), this.Potenza, Time.deltaTime * 2f));
				}
			}
		}
	}
}
