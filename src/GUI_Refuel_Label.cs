/*
 * Shows the active aircraft's refuel progress as localized text, and hides the panel outside the
 * refuel zone or two seconds after completion. The text changes only while the game is neither
 * paused nor in replay.
 */
using UnityEngine;

public class GUI_Refuel_Label : GUI_UpdateEvery_Label
{

    public SingleControlManager_Hider hider;
    private float timeRefuelCompleted;
    protected override void UpdateEvery()
    {

        // Any state without a message below leaves the text empty.
        string currentText = string.Empty;        
        FuelManager.RefuelStateEnum currentState = Level.ActiveLevel.ActiveAircraft.fuelManager.RefuelState;

        if (!Master.Paused && !Master.Replay && currentState != FuelManager.RefuelStateEnum.NonInZone) {         

            if (currentState == FuelManager.RefuelStateEnum.InZoneStarting)
                currentText = string.Format(Localization.Get("REFUEL_START"), Level.ActiveLevel.ActiveAircraft.fuelManager.RefuelTimeLeftToStart);
            if (currentState == FuelManager.RefuelStateEnum.InZoneRefueling) {
                currentText = string.Format(Localization.Get("REFUEL_DOING"), Level.ActiveLevel.ActiveAircraft.fuelManager.RefuelPercentage);
            }
            if (currentState == FuelManager.RefuelStateEnum.InZoneRefuelComplete) {
                currentText = Localization.Get("REFUEL_COMPLETED");
            }

            if (currentState == FuelManager.RefuelStateEnum.InZoneButEngineOn)
                currentText = Localization.Get("REFUEL_TURNOFF");

            // The completion deadline is set only when the text changes, so it is set once on
            // entering InZoneRefuelComplete rather than pushed forward every tick.
            if (!currentText.Equals(label.text)) {
                label.text = currentText;
                if (currentState == FuelManager.RefuelStateEnum.InZoneRefuelComplete)
                    timeRefuelCompleted = Time.time + 2;
            }
        }

        // The complete message stays until that deadline; for example, completion at 10 s keeps it
        // shown until 12 s.
        if ((currentState == FuelManager.RefuelStateEnum.InZoneRefuelComplete && timeRefuelCompleted < Time.time) || currentState == FuelManager.RefuelStateEnum.NonInZone) {
            if (!hider.isHide)
                hider.isHide = true;
        }
        else {
            if (hider.isHide)
                hider.isHide = false;
        }
    }
}
