/*
 * Maps an inverted flaps slider to five fixed flap angles. Enabling places the slider at the
 * position of the current angle, and each slide change snaps the position to an angle band and
 * writes that angle to the input manager.
 */
using UnityEngine;

public class GUI_FlapsSlider_NGUI : MonoBehaviour
{
	private float requestedFlapsAngle;

	private UISlider slider;

	private void Awake()
	{
		this.slider = base.GetComponent<UISlider>();
	}

	private void OnEnable()
	{
		this.requestedFlapsAngle = InputManager.ActiveInputManager.Flaps;
		if (this.requestedFlapsAngle == 0f)
		{
			this.slider.value = 1f;
			return;
		}
		if (this.requestedFlapsAngle == 10f)
		{
			this.slider.value = 0.75f;
			return;
		}
		if (this.requestedFlapsAngle == 15f)
		{
			this.slider.value = 0.5f;
			return;
		}
		if (this.requestedFlapsAngle == 25f)
		{
			this.slider.value = 0.25f;
			return;
		}
		// Any angle other than 0, 10, 15 or 25, including 40, parks the slider at 0, which the
		// bands in OnSlideChange read back as 40.
		this.slider.value = 0f;
	}

	private void OnSlideChange()
	{
		// invertedPosition is the inverted slider position. For example, slider 0.7 gives invertedPosition 0.3, which falls
		// in the 10-degree band.
		float invertedPosition = 1f - this.slider.value;
		if (invertedPosition < 0.125f)
		{
			this.requestedFlapsAngle = 0f;
		}
		else if (invertedPosition >= 0.125f && invertedPosition < 0.375f)
		{
			this.requestedFlapsAngle = 10f;
		}
		else if (invertedPosition >= 0.375f && invertedPosition < 0.625f)
		{
			this.requestedFlapsAngle = 15f;
		}
		else if (invertedPosition >= 0.625f && invertedPosition < 0.785f)
		{
			this.requestedFlapsAngle = 25f;
		}
		else
		{
			this.requestedFlapsAngle = 40f;
		}
		InputManager.ActiveInputManager.Flaps = this.requestedFlapsAngle;
	}
}
