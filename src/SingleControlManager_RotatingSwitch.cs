/*
 * A multi-position switch. Each click or drag end advances CurrentIndex, wrapping to 0 past the
 * end of Angles, rotates RotorPivot to that angle, and sends OnSwitch with the new index.
 */
using UnityEngine;

public class SingleControlManager_RotatingSwitch : SingleControlManager {

	public float[] Angles;
	public Transform RotorPivot;

	private int _currentIndex;
	
	float nextEnableClick;
	
	protected override void Awake() {
		CurrentIndex = 0;
		base.Awake();
	}
	
	public int CurrentIndex
	{
		get { return _currentIndex; }
		set
		{
			if (value>=Angles.Length) value = 0;
			_currentIndex = value;
			RotorPivot.localEulerAngles = new Vector3(0,0,Angles[value]);
		}
	}
	
	public override void setAlpha(float alpha) {
		
	}
	
	public virtual void OnClick()
	{
		if (Time.time > nextEnableClick)
		{
			if (GetComponent<AudioSource>()) GetComponent<AudioSource>().Play();
			CurrentIndex++;
			SendMessage("OnSwitch",CurrentIndex,SendMessageOptions.DontRequireReceiver);
			// Clicks within 0.15 s of the last accepted one are ignored.
			nextEnableClick = Time.time + 0.15f;
		}
	}
			
	public virtual void OnDragEnd()
	{
		OnClick();
	}
}
