/*
 * A two-state switch that shows the checkmark widget when checked and the background widget
 * otherwise. A click or drag end flips it, plays any attached AudioSource and sends OnSwitch with
 * the new state. Clicks within 0.25 s of the last accepted one are ignored.
 */
using UnityEngine;

public class SingleControlManager_Switch : SingleControlManager {
	
	private UIWidget backgroundWidget;
	private UIWidget checkmarkWidget;
	
	private void RevealWidget() {
		backgroundWidget = transform.Find("Background").GetComponent<UIWidget>();
		checkmarkWidget = transform.Find("Checkmark").GetComponent<UIWidget>();
	}
	
	private bool _checked = true;
	public bool Checked
	{
		get { return _checked; }
		set
		{
			if (backgroundWidget == null) RevealWidget();
			backgroundWidget.enabled = !value;
			checkmarkWidget.enabled = value;
			_checked = value;
		}
	}
	
	protected override void Awake () {
		// Writes the field directly rather than through the setter, so the widgets keep whatever
		// enabled state they already had until the first toggle.
		_checked = false;
		lastClick = 0;
		
		RevealWidget();
		base.Awake();
	}
	
	public override void setAlpha(float alpha) {
		Color color = new Color(1,1,1,alpha);
		backgroundWidget.color = color;
		checkmarkWidget.color = color;
	}
	
	float lastClick = 0;
	public virtual void OnClick()
	{
		if (Time.time - lastClick > 0.25f)
		{
			if (GetComponent<AudioSource>()) GetComponent<AudioSource>().Play();
			Checked = !Checked;
			SendMessage("OnSwitch",Checked, SendMessageOptions.DontRequireReceiver);
			lastClick = Time.time;
		}
	}
	
	public virtual void OnDragEnd()
	{
		OnClick();
	}
}
