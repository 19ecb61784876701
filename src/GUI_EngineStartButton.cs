/*
 * Binds a manual-starter button to one engine: enabling copies that engine's starter state into
 * the button, and OnSwitch writes the button's value back.
 */
using UnityEngine;

public class GUI_EngineStartButton : MonoBehaviour
{
	public int engineIndex = 1;

	private SingleControlManager_Button scmSwitch;

	void Awake()
	{
		this.scmSwitch = base.GetComponent<SingleControlManager_Button>();
	}

	void OnEnable()
	{
		this.scmSwitch.Checked = InputManager.ActiveInputManager.getEngineManualStarter(this.engineIndex);
	}

	void OnSwitch(bool value)
	{
		InputManager.ActiveInputManager.setEngineManualStarter(this.engineIndex, value);
	}
}
