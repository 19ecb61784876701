/*
 * A three-position selector driven by drag direction, with tutorial hints. OnDrag accumulates the
 * drag and maps it to index 0 (up), 1 (sideways) or 2 (down). The SelectedIndex setter then shows
 * the matching LED and label and rotates the background to the matching angle, and releasing the
 * press sends OnSelectionChange. During tutorials, showEvidenceVerb reads the target index from a
 * verb such as "Tut1" and aims a finger sprite, which setEvidence moves and swaps as the evidence
 * value changes.
 */
using UnityEngine;
using System.Globalization;

public class SingleControlManager_Selector : SingleControlManager {

	Vector3 fingerPositionStart;
	Vector3 fingerDirection;

	public float SelectionRotationCenter;
	public Vector3 fingerMove = new Vector3(100,100,0);
	public float SelectionRotationUp = -64;
	public float SelectionRotationBottom = 64;
	public Color LabelColor = Color.green;
	public Color TutorialLabelColor = new Color(1,0.5f,0,1);

	private UIWidget backgroundWidget;
	private UIWidget panelWidget;
	private UISprite fingerWidget;
	private UIWidget[] labelWidget;
	private UIWidget[] greenLedWidget;
	private UIWidget[] orangeLedWidget;

	private UIWidget ledOn;

	private int tutorialIndex;

	public const int NOSELECTION = -99;
	
	/// <summary>
	/// Looks up the fixed child widgets. Background, Panel, LedOn, finger, Label0-2, Led0-2 and
	/// Tut0-2 must all exist, or the GetComponent call on a null Find result throws.
	/// </summary>
	private void RevealWidget() {

		backgroundWidget = transform.Find("Background").GetComponent<UIWidget>();

		panelWidget = transform.Find("Panel").GetComponent<UIWidget>();
		ledOn = backgroundWidget.transform.Find("LedOn").GetComponent<UIWidget>();

		fingerWidget = transform.Find("finger").GetComponent<UISprite>();
		fingerPositionStart = fingerWidget.transform.localPosition;
		
		labelWidget = new UIWidget[3];
		greenLedWidget = new UIWidget[3];
		orangeLedWidget = new UIWidget[3];
		for (int i = 0; i < 3; i++) {
			labelWidget[i] = transform.Find("Label"+i).GetComponent<UIWidget>();
			greenLedWidget[i] = transform.Find("Led"+i).GetComponent<UIWidget>();
			orangeLedWidget[i] = transform.Find("Tut"+i).GetComponent<UIWidget>();
		}
	}
	
	private int _selectedIndex = -1;
	public int SelectedIndex
	{
		get { return _selectedIndex; }
		set
		{
			// Assigning the same value again is skipped. NOSELECTION (-99) matches no LED index,
			// so all LEDs and labels hide and LedOn turns fully transparent.
			if (_selectedIndex != value)
			{
				_selectedIndex = value;
				for (int i = 0; i < 3; i++)
				{
					if (greenLedWidget[i] == null) { Debug.Log("greenLedWidget[i] NULL!!!!!!!!",this);}
					greenLedWidget[i].gameObject.SetActive(i == _selectedIndex);
					labelWidget[i].gameObject.SetActive(i == _selectedIndex);
				}

				if (_selectedIndex != NOSELECTION)
				{
					// Index 0 uses SelectionRotationUp, 1 uses SelectionRotationCenter, and any
					// other value uses SelectionRotationBottom.
					backgroundWidget.transform.localEulerAngles = new Vector3(0,0,(SelectedIndex == 0 ? SelectionRotationUp : (SelectedIndex == 1 ? SelectionRotationCenter : SelectionRotationBottom)));
					ledOn.color = Color.white;
				}
				else
				{
					ledOn.color = new Color(0,0,0,0);
				}
			}
		}
	}
	
	public int SelectedIndexAtStart = 1;
	 
	protected override void Awake () {
			
		RevealWidget();

		// Must run after RevealWidget because the setter touches the widget arrays. _selectedIndex
		// starts at -1, so this first assignment takes effect unless SelectedIndexAtStart is also
		// -1.
		SelectedIndex = SelectedIndexAtStart;

		base.Awake();
	}
	
	public override void setAlpha(float alpha) {
		backgroundWidget.color = new Color(1,1,1,alpha);
		Color color = new Color(1,1,1,getVisibilityRatio());
		Color labelColor = new Color(LabelColor.r, LabelColor.g, LabelColor.b, getVisibilityRatio());
		panelWidget.color = color;
		
		for (int i = 0; i < 3; i++)
		{
			greenLedWidget[i].color = color;
			labelWidget[i].color = labelColor;
		}
	}
		
	public override void setEvidence(float evidence, string verb) {
		Color color = new Color(1,evidence,evidence,1);

		Color orangecolor = new Color(1,1,1,evidence);

		backgroundWidget.color = color;
		
		panelWidget.color = Color.white;
		for (int i = 0; i < 3; i++)
		{
			greenLedWidget[i].color = Color.white;
			orangeLedWidget[i].color = orangecolor;
		}
		fingerWidget.gameObject.SetActive((evidence > 0.15f));
		
		// Maps evidence in the range 0.45 to 0.7 onto 0 to 1 before easing. For example, 0.575
		// gives 0.5; values below 0.45 keep the finger at its start, and values above 0.7 give the
		// full fingerDirection offset.
		float fingerMove01 = Mathf.Clamp01((evidence - 0.45f) / (0.7f - 0.45f));
		fingerWidget.transform.localPosition = fingerPositionStart + fingerDirection * Easing.EaseIn(fingerMove01, EasingType.Cubic);
		
		// Passes true to setSpriteForClickSimulation at both ends of the evidence range, below 0.3
		// and above 0.85.
		bool fingerEffectClick = evidence < 0.3f || evidence > 0.85f;
		setSpriteForClickSimulation(fingerWidget, fingerEffectClick);
	}
	
	protected override void showEvidenceVerb(string verb) {

		// The verb must be "Tut" followed by a number, or int.Parse throws. Index 1 points the
		// finger right by fingerMove.x, index 2 points it down by fingerMove.y, and any other
		// index points it up.
		tutorialIndex = int.Parse(verb.Substring(3), CultureInfo.InvariantCulture);
		
		fingerWidget.spriteName = fingerUpSpriteName;
		fingerWidget.gameObject.SetActive(true);
		fingerDirection = Vector3.up * fingerMove.y;
		if (tutorialIndex == 1) fingerDirection = Vector3.right * fingerMove.x;
		if (tutorialIndex == 2) fingerDirection = Vector3.down * fingerMove.y;

		for (int i = 0; i < 3; i++)
		{
			orangeLedWidget[i].gameObject.SetActive(verb.Equals("Tut" + i));
			labelWidget[i].gameObject.SetActive(verb.Equals("Tut" + i));
		}
	}
	
	protected override void hideEvidenceVerb(string verb) {
		fingerWidget.gameObject.SetActive(false);

		for (int i = 0; i < 3; i++)
		{
			orangeLedWidget[i].gameObject.SetActive(false);
			// Restores the label of the current selection, which showEvidenceVerb may have hidden.
			labelWidget[i].gameObject.SetActive(i == _selectedIndex);
		}
	}
	
	public override void OnPress (bool isPressed)
	{
		// Only a real change of press state resets the drag total. On release, OnSelectionChange
		// is sent before base.OnPress runs.
		if (isCurrentlyPressed != isPressed)
		{
			dragTotal = Vector2.zero;
			if (!isPressed) gameObject.SendMessage("OnSelectionChange",SendMessageOptions.DontRequireReceiver);
		}
		base.OnPress(isPressed);
	}
	
	private Vector2 dragTotal = Vector2.zero;
	private void OnDrag(Vector2 delta)
	{
		dragTotal += delta;
		// Acts once the accumulated drag is longer than about 5.5 units (squared length 30).
		if (dragTotal.sqrMagnitude > 30)
		{
			int newIndex = SelectedIndex;
			// Mostly horizontal drags select 1, upward drags 0 and downward drags 2. For example,
			// a total of (3, -6) has squared length 45, is mostly vertical and points down, so it
			// gives 2.
			if (Mathf.Abs(dragTotal.x) > Mathf.Abs(dragTotal.y)) 
			{
				newIndex = 1;
			} 
			else if (dragTotal.y > 0)
			{
				newIndex = 0;
			}
			else
			{
				newIndex = 2;
			}
			
			if (newIndex != SelectedIndex)
			{
				if (GetComponent<AudioSource>()) GetComponent<AudioSource>().Play();
				SelectedIndex = newIndex;
			}
		}
	}
}
