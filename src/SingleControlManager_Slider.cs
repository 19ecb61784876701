/*
 * Wraps an NGUI UISlider with tutorial evidence effects. Awake caches the background, foreground
 * and thumb widgets plus two arrow widgets under the thumb, hides the arrows and records their
 * rest positions. showEvidenceVerb reddens the thumb and reveals the "up" or "down" arrow,
 * setEvidence tints the thumb and pushes both arrows apart along the slider axis in proportion to
 * evidence, and hideEvidenceVerb restores colours, visibility and positions.
 */
using UnityEngine;

public class SingleControlManager_Slider : SingleControlManager {
	protected UISlider slider;

	private Vector3 downOriginalPosition;
	private Vector3 upOriginalPosition;

	private UIWidget backgroundWidget;
	private UIWidget foregroundWidget;
	private UIWidget thumbWidget;
	private UIWidget upEvidenceWidget;
	private UIWidget downEvidenceWidget;
	
	public float evidenceArrowMoveAmount = 30;
	
	protected override void Awake () {
		slider = GetComponent<UISlider>();
		
		backgroundWidget = getBoundWidget();
		foregroundWidget = transform.Find("Foreground").GetComponent<UIWidget>();
		thumbWidget = transform.Find("Thumb").GetComponent<UIWidget>();
		upEvidenceWidget = thumbWidget.transform.Find("up").GetComponent<UIWidget>();
		downEvidenceWidget = thumbWidget.transform.Find("down").GetComponent<UIWidget>();
		upEvidenceWidget.gameObject.SetActive(false);
		downEvidenceWidget.gameObject.SetActive(false);
		
		// Rest positions are saved so setEvidence offsets from them on each call instead of
		// accumulating, and so hideEvidenceVerb can put the arrows back.
		downOriginalPosition = downEvidenceWidget.transform.localPosition;
		upOriginalPosition = upEvidenceWidget.transform.localPosition;
		
		base.Awake();
	}
	
	public override void setAlpha(float alpha) {
		Color color = new Color(1,1,1,alpha);
		backgroundWidget.color = color;
		foregroundWidget.color = color;
		thumbWidget.color = color;	
	}

	public override void setEvidence(float evidence, string verb) {
		
		Color color = new Color(1,1,1,1);

		Color colorEvidence = new Color(1,1,1,evidence);
		
		backgroundWidget.color = color;
		foregroundWidget.color = color;
		// The thumb goes from (1, 0.5, 0.5) at evidence 0 to white at evidence 1.
		thumbWidget.color = new Color(1, 0.5f + evidence/2, 0.5f + evidence/2, 1);
		
		upEvidenceWidget.color = colorEvidence;
		downEvidenceWidget.color = colorEvidence;
		
		// Vertical slider directions move the arrows along up; all others move them along right.
		// For example, evidence 0.5 with the default amount of 30 moves each arrow 15 units from
		// its rest position, the down arrow in the opposite direction.
		if (slider.fillDirection == UIProgressBar.FillDirection.BottomToTop || slider.fillDirection ==  UIProgressBar.FillDirection.TopToBottom)
		{
			downEvidenceWidget.transform.localPosition = downOriginalPosition - Vector3.up * evidenceArrowMoveAmount * evidence;
			upEvidenceWidget.transform.localPosition = upOriginalPosition + Vector3.up * evidenceArrowMoveAmount * evidence;	
		}
		else
		{
			downEvidenceWidget.transform.localPosition = downOriginalPosition - Vector3.right * evidenceArrowMoveAmount * evidence;
			upEvidenceWidget.transform.localPosition = upOriginalPosition + Vector3.right * evidenceArrowMoveAmount * evidence;	
		}
	}
	
	protected override void showEvidenceVerb(string verb) {
		thumbWidget.color = Color.red;
		if (verb.Equals("up")) upEvidenceWidget.gameObject.SetActive(true);
		if (verb.Equals("down")) downEvidenceWidget.gameObject.SetActive(true);
	}
	
	protected override void hideEvidenceVerb(string verb) {
		thumbWidget.color = Color.white;
		upEvidenceWidget.gameObject.SetActive(false);
		upEvidenceWidget.transform.localPosition = upOriginalPosition;
		downEvidenceWidget.gameObject.SetActive(false);
		downEvidenceWidget.transform.localPosition = downOriginalPosition;
	}

    public float getNGUISlidePosition() {
        return slider.value;
    }
}
