using UnityEngine;

/// <summary>
/// Autopilot knob for one mode: pressing it engages or releases the mode, turning it moves the
/// mode's target (heading wraps at 360; speed, altitude in feet and vertical speed stay within
/// their limits). The label shows the target.
/// </summary>
public class GUI_AutopilotRotor : MonoBehaviour
{
	public enum AutopilotMode
	{
		HDG,
		SPD,
		ALT,
		VS
	}

	public AutopilotMode mode;
	/// <summary>
	/// Target change for one unit of rotation.
	/// </summary>
	public float step = 1f;
	public float minValue = 0f;
	public float maxValue = 45000f;
	public UILabel valueLabel;

	private float m_vsValue;

	public void OnOff()
	{
		InputManager input = InputManager.ActiveInputManager;
		switch (mode)
		{
			case AutopilotMode.HDG:
				input.setAutoPilot_HDG_On(!input.isAutoPilot_HDG_On);
				break;
			case AutopilotMode.SPD:
				input.setAutoPilot_SPD_On(!input.isAutoPilot_SPD_On);
				break;
			case AutopilotMode.ALT:
				input.setAutoPilot_ALT_On(!input.isAutoPilot_ALT_On);
				break;
			case AutopilotMode.VS:
				input.setAutoPilot_VS_On(!input.isAutoPilot_VS_On);
				break;
		}
	}

	public void KeyRotate(float amount)
	{
		InputManager input = InputManager.ActiveInputManager;
		float value;
		switch (mode)
		{
			case AutopilotMode.HDG:
				value = Mathf.Repeat(input.autoPilot_HDG_Value + amount * step, 360f);
				input.setAutoPilot_HDG_Value(value);
				break;
			case AutopilotMode.SPD:
				float maxSpeed = Level.ActiveLevel != null && Level.ActiveLevel.ActiveAircraft != null ? Level.ActiveLevel.ActiveAircraft.AutopilotMaxSpeed : maxValue;
				value = Mathf.Clamp(input.autoPilot_SPD_Value + amount * step, minValue, maxSpeed);
				input.setAutoPilot_SPD_Value(value);
				break;
			case AutopilotMode.ALT:
				value = Mathf.Clamp(input.autoPilot_ALT_Value + amount * step, minValue, maxValue);
				input.setAutoPilot_ALT_Value(value);
				break;
			default:
				m_vsValue = Mathf.Clamp(m_vsValue + amount * step, -maxValue, maxValue);
				value = m_vsValue;
				input.setAutoPilot_VS_Value(value);
				break;
		}
		if (valueLabel != null)
			valueLabel.text = ((int)value).ToString();
	}
}
