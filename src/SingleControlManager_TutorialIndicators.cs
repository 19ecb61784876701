/*
 * Shows one of two tutorial help sprites, chosen by the verb "rotate_help" or "pitch_help". While
 * evidence is updated, each sprite alternates between its "a" and "b" frame, using a "key" or
 * "ipad" sprite-name prefix depending on Master.InputKeyboard.
 */
using UnityEngine;

public class SingleControlManager_TutorialIndicators : SingleControlManager {

	UISprite rotate_help;
	UISprite pitch_help;

	protected override void Awake () {
		if (Master.InputKeyboard)
		{
			getBoundWidget().width = 250;
			getBoundWidget().height = 250;
		}
		rotate_help = transform.Find("rotate_help").GetComponent<UISprite>();
		pitch_help = transform.Find("pitch_help").GetComponent<UISprite>();
		rotate_help.gameObject.SetActive(false);
		pitch_help.gameObject.SetActive(false);
		base.Awake();
	}
	
	protected override void showEvidenceVerb(string verb) {
		rotate_help.gameObject.SetActive(verb.Equals("rotate_help"));
		pitch_help.gameObject.SetActive(verb.Equals("pitch_help"));
	}
	
	protected override void hideEvidenceVerb(string verb) {
		rotate_help.gameObject.SetActive(false);
		pitch_help.gameObject.SetActive(false);
	}

	public override void setEvidence(float evidence, string verb) {
		// The frame flips every 1/1.5 s. For example, Time.time 1.0 gives a = 1 and b = 1, which
		// selects the "b" sprites.
		int a = (int)(Time.time * 1.5f);
		int b = a % 2;
		string platform = "ipad";
		if (Master.InputKeyboard) platform = "key";
		rotate_help.spriteName = b == 0 ? platform + "_rotate_1a" : platform + "_rotate_1b";
		pitch_help.spriteName = b == 0 ? platform + "_rotate_2a" : platform + "_rotate_2b";
	}
	
	
}
