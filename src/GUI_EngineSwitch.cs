/*
 * Binds an engine switch to the engine at engineIndex: enabling loads the switch from the input
 * manager, and OnSwitch stores the new value back.
 */
using UnityEngine;

public class GUI_EngineSwitch : MonoBehaviour
{
	public int engineIndex = 1;

	private SingleControlManager_Switch scmSwitch;

	private void Awake()
	{
		this.scmSwitch = base.GetComponent<SingleControlManager_Switch>();
	}

	private void OnEnable()
	{
		this.scmSwitch.Checked = InputManager.ActiveInputManager.getEngineSwitch(this.engineIndex);
	}

	private void OnSwitch(bool value)
	{
		InputManager.ActiveInputManager.setEngineSwitch(this.engineIndex, value);
	}
}
