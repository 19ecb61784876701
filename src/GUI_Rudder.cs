/*
 * Maps the slider's 0..1 position to a -1..1 rudder value, centred at 0.5.
 */
using UnityEngine;

public class GUI_Rudder : MonoBehaviour
{
	private UISlider slider;

	private void Awake()
	{
		this.slider = base.GetComponent<UISlider>();
	}

	public void OnChange()
	{
		InputManager.ActiveInputManager.RudderValue = (this.slider.value - 0.5f) * 2f;
	}
}
