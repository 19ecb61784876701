/*
 * Turns the slider's 0..1 position into a -1..1 fuel-move value, so the centre at 0.5 gives 0.
 */
using UnityEngine;

public class GUI_FuelMove : MonoBehaviour
{
	private UISlider slider;

	private void Awake()
	{
		this.slider = base.GetComponent<UISlider>();
	}

	public void OnChange()
	{
		InputManager.ActiveInputManager.moveFuelValue = (this.slider.value - 0.5f) * 2f;
	}
}
