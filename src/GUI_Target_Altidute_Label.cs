/*
 * Shows the target altitude in whole feet; while the altitude sensor is damaged, it blinks "ERR"
 * during the second half of each second.
 */
using UnityEngine;
public class GUI_Target_Altidute_Label : GUI_UpdateEvery_Label
	{
		protected override void UpdateEvery ()
		{
			if (Level.ActiveLevel.ActiveAircraft.damageManager.altitudeSensor.isCurrentyDamaged) {
				this.label.text = Time.time % 1f > 0.5f ? "ERR" : string.Empty;
			} else {
				int altVal = (int)(RW_NavigationManager.instance.NavigationState.targetAltitude / 0.3048f);
				this.label.text = altVal.ToString ();
			}
		}
	}
