/*
 * Passes the selector's chosen index to the input manager as the start engine.
 */
using UnityEngine;

public class GUI_EngineStart_Selector : MonoBehaviour {

    public void OnSwitch(int CurrentIndex)
    {
        InputManager.ActiveInputManager.setCurrentSelectedStartEngine(CurrentIndex);
    }
}
