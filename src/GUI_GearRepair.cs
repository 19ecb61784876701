/*
 * Hides the back-gear repair control on aircraft without four landing gear; otherwise OnSwitch
 * asks the active aircraft to repair this control's gear.
 */
using UnityEngine;

public class GUI_GearRepair : MonoBehaviour {

    public DamagesManager.GearInvolved gearInvolved;
	
    void Start()
    {
        if (gearInvolved == DamagesManager.GearInvolved.Back && !Level.ActiveLevel.ActiveAircraft.hasFourLandingGear) {
            gameObject.SetActive(false);
        }
    }


    public void OnSwitch()
    {
        Level.ActiveLevel.ActiveAircraft.TryRepairGear(gearInvolved);
    }
}
