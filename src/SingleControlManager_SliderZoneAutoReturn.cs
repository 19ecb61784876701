/*
 * A slider split at ReleasePosition into a primary zone above and a secondary zone below; only the
 * secondary zone springs back up to ReleasePosition on release. While pressed below LinkedPosition
 * and the active aircraft is in state ATERRA, it drives its linked sliders to the same value and
 * marks them linked. That mark stops their own return until this slider is released or raised to
 * ReleasePosition.
 */
using UnityEngine;

public class SingleControlManager_SliderZoneAutoReturn : SingleControlManager_Slider {
	
	public float ReturnVelocity = 10;
	protected bool linked;
	protected bool haveLinked;
	public SingleControlManager_SliderZoneAutoReturn[] linkedSlider;
	
	public float ReleasePosition = 0.2f;
	public float LinkedPosition = 0.025f;
	public float lastKeyCommand;
	
	public void KeyCommand()
	{
		lastKeyCommand = Time.time;
	}
	
	protected override void Update ()
	{
		base.Update();
		if (isCurrentlyPressed)
		{
			if (slider.value < LinkedPosition || haveLinked)
			{
				if (Level.ActiveLevel.ActiveAircraft.Stato == eAereoState.ATERRA)
				{
					foreach (SingleControlManager_SliderZoneAutoReturn other in linkedSlider)
					{
						other.slider.value = slider.value;
						other.linked = true;
					}
				}
				haveLinked = true;
			}
		}
		
		// Releasing, or reaching ReleasePosition, unlinks the other sliders so they can spring
		// back again.
		if (!isCurrentlyPressed || slider.value >= ReleasePosition)
		{
			if (haveLinked)
			{
				foreach (SingleControlManager_SliderZoneAutoReturn other in linkedSlider)
				{
					other.linked = false;
				}
				haveLinked = false;
			}
		}
		
		
	
		if (!isCurrentlyPressed && slider.value < ReleasePosition && !linked && Time.time > lastKeyCommand + 0.05f)
		{
			if (ReleasePosition - slider.value < 0.005f)
			{
				slider.value = ReleasePosition;
			}
			else
			{
				slider.value = Mathf.Lerp(slider.value, ReleasePosition, Time.unscaledDeltaTime * ReturnVelocity);
			}
		}
	}
	
	public float PrimaryZoneValue {
		get {
			if (slider == null) slider = GetComponent<UISlider>();
			// Rescales the range from ReleasePosition to 1 onto 0 to 1. With ReleasePosition 0.2,
			// a slider value of 0.6 gives 0.4 / 0.8 = 0.5.
			return Mathf.Clamp01((slider.value - ReleasePosition)/(1-ReleasePosition));	
		}
		set {
			if (slider == null) slider = GetComponent<UISlider>();
			slider.value = Mathf.Clamp01(value*(1-ReleasePosition)+ReleasePosition);
		}
	}
	
	public float SecondaryZoneValue {
		get {
			// Runs from 1 at slider value 0 down to 0 at ReleasePosition. For example, a value of
			// 0.1 with ReleasePosition 0.2 gives 0.5.
			return 1-Mathf.Clamp01(slider.value/(ReleasePosition));
		}
	}
	
	public void CopyState(SingleControlManager_SliderZoneAutoReturn par)
	{
		slider.value = par.slider.value;	
	}
}
