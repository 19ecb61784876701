/*
 * Combines an auto-returning slider with a toggle switch, plus tutorial evidence for the verbs
 * "brake" and "gear". Checked swaps which of the background and checkmark widgets is drawn and has
 * its collider on, and each accepted switch click flips it and sends OnSwitch. Update eases the
 * slider back to ReleasePosition while it is not pressed, unless AutoReturn is off, the game is
 * paused, or a KeyCommand came within the last 0.05 s. setEvidence either reddens the thumb and
 * slides the brake arrow down along brakeCurve, or fades in the gear hint.
 */
using UnityEngine;

public class SingleControlManager_Slider_And_Switch : SingleControlManager {
	
	protected UISlider slider;

	public float ReturnVelocity = 10;
	public bool AutoReturn = true;

	private UIWidget backgroundWidget;
	private UIWidget sliderWidget;
	private UIWidget thumbWidget;
	private UIWidget checkmarkWidget;
	
	public float ReleasePosition;

	public float evidenceArrowMoveAmount = 30;
	
	private Vector3 brakeEvidenceOriginalPosition;

	private UIWidget brakeEvidenceWidget;
	private UIWidget gearEvidenceWidget;
	
	public float lastKeyCommand;
	
	private void RevealWidget() {
		
		sliderWidget = transform.Find("Slider").GetComponent<UIWidget>();
		slider = sliderWidget.GetComponent<UISlider>();
		thumbWidget = transform.Find("Thumb").GetComponent<UIWidget>();
		brakeEvidenceWidget = thumbWidget.transform.Find("brakeEvidence").GetComponent<UIWidget>();
		brakeEvidenceOriginalPosition = brakeEvidenceWidget.transform.localPosition;
		backgroundWidget = transform.Find("Background").GetComponent<UIWidget>();
		checkmarkWidget = transform.Find("Checkmark").GetComponent<UIWidget>();
		gearEvidenceWidget = transform.Find("gearEvidence").GetComponent<UIWidget>();
	}

	private bool _checked = true;
	public bool Checked
	{
		get { return _checked; }
		set
		{
			// Finds the widgets on first use, so Checked can be set before Awake.
			if (backgroundWidget == null) RevealWidget();
			backgroundWidget.enabled = !value;
			// Each collider follows its widget's visibility, so only the visible part can receive
			// input.
			backgroundWidget.GetComponent<Collider>().enabled = !value;
			checkmarkWidget.enabled = value;
			checkmarkWidget.GetComponent<Collider>().enabled = value;
			_checked = value;
		}
	}
	
	public bool startChecked;
	
	protected override void Awake () {
		RevealWidget();
		
		// Assigns through the setter so the widgets and colliders match startChecked from the
		// start.
		Checked = startChecked;

		base.Awake();
	}
	
	public override void setAlpha(float alpha) {
		Color color = new Color(1,1,1,alpha);
		backgroundWidget.color = color;
		sliderWidget.color = color;
		thumbWidget.color = color;
		checkmarkWidget.color = color;
	}
		
	public override void setEvidence(float evidence, string verb) {

		Color extShadeColor = new Color(1,1,1,evidence);
		
		if (verb.Equals("brake"))
		{
			thumbWidget.color = new Color(1, evidence, evidence,1);
			brakeEvidenceWidget.color = extShadeColor;
			// The offset is evidenceArrowMoveAmount times brakeCurve evaluated at evidence,
			// applied downward from the saved rest position.
			brakeEvidenceWidget.transform.localPosition = brakeEvidenceOriginalPosition - Vector3.up * evidenceArrowMoveAmount * brakeCurve.Evaluate(evidence);	
		}
		else
		{
			// Any verb other than "brake" drives the gear hint.
			gearEvidenceWidget.color = extShadeColor;
		}
	}
	
	public void SwitchDrag()
	{
		OnSwitchClick();
	}
	
	protected override void showEvidenceVerb(string verb) {
		backgroundWidget.color = Color.white;
		sliderWidget.color = Color.white;
		checkmarkWidget.color = Color.white;
		thumbWidget.color = Color.white;
		gearEvidenceWidget.gameObject.SetActive(verb.Equals("gear"));
		brakeEvidenceWidget.gameObject.SetActive(verb.Equals("brake"));
	}
	
	protected override void hideEvidenceVerb(string verb) {
		gearEvidenceWidget.gameObject.SetActive(false);
		brakeEvidenceWidget.gameObject.SetActive(false);
	}

	private float lastClickTime;
	
	public virtual void OnSwitchClick()
	{
		// Clicks or drags within 0.25 s of the last accepted one are ignored.
		if (Time.time - lastClickTime > 0.25f)
		{
			Checked = !Checked;
			SendMessage("OnSwitch",SendMessageOptions.DontRequireReceiver);
			lastClickTime = Time.time;
		}
	}
	
	public AnimationCurve brakeCurve;
	
	/// <summary>
	/// Turns the root, background and checkmark colliders on or off together, overriding the split
	/// that Checked maintains.
	/// </summary>
	public override void setIsControlEnabled(bool enabled) {
		GetComponent<Collider>().enabled = enabled;
		backgroundWidget.GetComponent<Collider>().enabled = enabled;
		checkmarkWidget.GetComponent<Collider>().enabled = enabled;
	}

	protected override void Update ()
	{
		if (Master.Paused) return;

		base.Update();
		if (!AutoReturn) return;
		
		if (!isCurrentlyPressed && slider.value != ReleasePosition && Time.time > lastKeyCommand + 0.05f)
		{
			slider.value = Mathf.Lerp(slider.value, ReleasePosition, Time.unscaledDeltaTime * ReturnVelocity);
			if (Mathf.Abs(ReleasePosition - slider.value) < 0.01f) slider.value = ReleasePosition;
		}
	}
	public void KeyCommand()
	{
		lastKeyCommand = Time.time;
	}
}
