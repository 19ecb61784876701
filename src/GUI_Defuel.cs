/*
 * Mirrors a defuel toggle into the input manager's left or right defuel setting; enabling resets
 * both the switch and that setting to off.
 */
using UnityEngine;

public class GUI_Defuel : MonoBehaviour {

    private SingleControlManager_Button  scmSwitch;
    public FuelManager.TankPosition defuelTarget;
   
    void Awake() {
        scmSwitch = GetComponent<SingleControlManager_Button>();
    }

    void OnEnable() {     
        scmSwitch.Checked = false;
        OnSwitch(false);
        
    }

    void OnSwitch(bool value) {
        // Any target other than Left drives the right side.
        if(defuelTarget==FuelManager.TankPosition.Left)
            InputManager.ActiveInputManager.setDefuelLeft(value);
        else
            InputManager.ActiveInputManager.setDefuelRight(value);
    }

}
