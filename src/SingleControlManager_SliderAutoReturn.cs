/*
 * A slider that springs back to ReleasePosition when not pressed. Each frame it covers a fraction
 * of the remaining gap and snaps once within 0.01. It skips this while paused or within 0.05 s of
 * a KeyCommand, and it resets to ReleasePosition whenever it is enabled.
 */
using UnityEngine;

public class SingleControlManager_SliderAutoReturn : SingleControlManager_Slider
{
	public float ReturnVelocity = 5;
	public float ReleasePosition;
	
	public float lastKeyCommand;
	
	protected override void OnEnable ()
	{
		base.OnEnable();
		slider.value = ReleasePosition;
	}

	protected override void Update ()
	{
		if (Master.Paused) return;

		base.Update();
		
		if (!isCurrentlyPressed && slider.value != ReleasePosition && Time.time > lastKeyCommand + 0.05f)
		{
			slider.value = Mathf.Lerp(slider.value, ReleasePosition, Time.unscaledDeltaTime * ReturnVelocity);
			if (Mathf.Abs(slider.value - ReleasePosition) < 0.01f) slider.value = ReleasePosition;
		}
	}
	
	public void KeyCommand()
	{
		lastKeyCommand = Time.time;
	}
	
}
