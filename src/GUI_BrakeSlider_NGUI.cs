using UnityEngine;

/// <summary>
/// Air brake and wheel brake lever: the child "Slider" drives InputManager.Airbrake, and follows it
/// when something else (keys, damage) changes the brake.
/// </summary>
public class GUI_BrakeSlider_NGUI : MonoBehaviour
{
	private UISlider slider;
	private float lastValue = -1f;

	private void Awake()
	{
		Transform child = transform.Find("Slider");
		slider = child != null ? child.GetComponent<UISlider>() : GetComponentInChildren<UISlider>();
	}

	private void OnEnable()
	{
		lastValue = -1f;
	}

	private void Update()
	{
		if (slider == null || InputManager.ActiveInputManager == null)
			return;

		float brake = InputManager.ActiveInputManager.Airbrake;
		if (lastValue < 0f)
		{
			slider.value = brake;
		}
		else if (slider.value != lastValue)
		{
			InputManager.ActiveInputManager.Airbrake = slider.value;
		}
		else if (brake != slider.value)
		{
			slider.value = brake;
		}
		lastValue = slider.value;
	}
}
