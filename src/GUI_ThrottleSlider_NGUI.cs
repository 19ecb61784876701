/*
 * Links a throttle lever that has a forward zone and a reverse zone to the power of every engine.
 * Slider changes compute a target Potenza, and Update eases the input manager's Potenza towards
 * that target. With speed autopilot on, the flow reverses and the lever follows the input manager
 * instead. With ExponentialAction the lever position is the square root of power, so half lever
 * gives a quarter of full power.
 */
using UnityEngine;

public class GUI_ThrottleSlider_NGUI : MonoBehaviour
{
	private float Potenza;

	private bool ExponentialAction;

	private SingleControlManager_SliderZoneAutoReturn slider;

	private bool lockOnChange;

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
		if (Mathf.Abs(InputManager.ActiveInputManager.Potenza - this.Potenza) > 0.001f)
		{
			InputManager.ActiveInputManager.Potenza = this.Potenza;
		}
	}

	public void setByCurrentState()
	{
		// lockOnChange makes OnSliderChange ignore any change callback raised while the lever is
		// set from state, so loading the position is not written back as a new request.
		this.lockOnChange = true;
		this.Potenza = InputManager.ActiveInputManager.Potenza;
		if (this.ExponentialAction)
		{
			this.slider.PrimaryZoneValue = Mathf.Sqrt(this.Potenza);
		}
		else
		{
			this.slider.PrimaryZoneValue = this.Potenza;
		}
		this.lockOnChange = false;
	}

	public void OnSliderChange()
	{
		if (this.lockOnChange)
		{
			return;
		}
		for (int i = 0; i < Level.ActiveLevel.ActiveAircraft.goEngineManager.engines.Length; i++)
		{
			InputManager.ActiveInputManager.SetEngineThrootlePosition(i, this.slider.getNGUISlidePosition());
		}
		if (this.slider.SecondaryZoneValue > 0f)
		{
			// Like the single-engine lever, Inversori takes the reverse depth only when the
			// reverser can be used; otherwise it and power stay at 0.
			if (Level.ActiveLevel.ActiveAircraft.canUseInversor())
			{
				InputManager.ActiveInputManager.Inversori = this.slider.SecondaryZoneValue;
				this.Potenza = Level.ActiveLevel.ActiveAircraft.PotenzaInversori * this.slider.SecondaryZoneValue;
			}
			else
			{
				InputManager.ActiveInputManager.Inversori = 0f;
				this.Potenza = 0f;
			}
		}
		else
		{
			InputManager.ActiveInputManager.Inversori = 0f;
			if (this.ExponentialAction)
			{
				// Rounded to thousandths: a lever at 0.7 gives 0.49.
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
			// On the ground, a reverse lever with Inversori still at 0 is reapplied every frame,
			// so reverse engages once canUseInversor allows it.
			if (InputManager.ActiveInputManager.Inversori == 0f && this.slider.SecondaryZoneValue > 0f && Level.ActiveLevel.ActiveAircraft.Stato == eAereoState.ATERRA)
			{
				this.OnSliderChange();
			}
			if (Mathf.Abs(InputManager.ActiveInputManager.Potenza - this.Potenza) > 0.001f)
			{
				// Differences under 0.01 snap to the target. Larger ones close 2·deltaTime of the
				// gap per frame; a 0.033 s frame closes about 6.6%.
				if (Mathf.Abs(InputManager.ActiveInputManager.Potenza - this.Potenza) < 0.01f)
				{
					InputManager.ActiveInputManager.Potenza = this.Potenza;
				}
				else
				{
					InputManager.ActiveInputManager.Potenza = Mathf.Lerp(InputManager.ActiveInputManager.Potenza, this.Potenza, Time.deltaTime * 2f);
				}
			}
		}
	}
}
