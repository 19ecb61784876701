/*
 * Highlights one of three radar widgets during tutorial evidence. showEvidenceVerb picks the
 * widget for the verb, setEvidence tints it from white toward red as evidence falls from 1 to 0,
 * and hideEvidenceVerb resets it to white.
 */
using UnityEngine;

public class SingleControlManager_Radar : SingleControlManager {

	UIWidget	background;
	UIWidget	pointTo;
	UIWidget	targetOrientation;
	
	private UIWidget evidenceTarget;

	protected override void Awake () {

		background = transform.Find("Background").GetComponent<UIWidget>();
		pointTo = transform.Find("targetPivot").Find("PointTo").GetComponent<UIWidget>();
		targetOrientation = transform.Find("TargetOrientation").GetComponent<UIWidget>();
		
		base.Awake();
	}
	
	/// <summary>
	/// An unknown verb leaves the previous target selected.
	/// </summary>
	protected override void showEvidenceVerb(string verb) {
		if (verb.Equals("Radar")) evidenceTarget = background;
		if (verb.Equals("PointTo")) evidenceTarget = pointTo;
		if (verb.Equals("TargetOrientation")) evidenceTarget = targetOrientation;
	}
	
	public override void setEvidence(float evidence, string verb) {
		evidenceTarget.color = new Color(1,evidence,evidence,1);
	}
	
	protected override void hideEvidenceVerb(string verb) {
		evidenceTarget.color = Color.white;
	}
	
}
