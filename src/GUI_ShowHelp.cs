/*
 * Shows the first child, the key-help labels, only while the KeyHelp key is held.
 */
using UnityEngine;

public class GUI_ShowHelp : MonoBehaviour
{
	private KeyCode keyHelp;

	private GameObject keyHelpLabels;

	private void Start()
	{
		this.keyHelp = InputKeys.getKeyCodeOf("KeyHelp");
		this.keyHelpLabels = base.transform.GetChild(0).gameObject;
	}

	private void Update()
	{
		if (Input.GetKeyDown(this.keyHelp))
		{
			this.keyHelpLabels.SetActive(true);
		}
		if (Input.GetKeyUp(this.keyHelp))
		{
			this.keyHelpLabels.SetActive(false);
		}
		// Hides the labels even if the key-up event was missed, once the key is no longer down.
		if (this.keyHelpLabels.activeSelf && !Input.GetKey(this.keyHelp))
		{
			this.keyHelpLabels.SetActive(false);
		}
	}
}
