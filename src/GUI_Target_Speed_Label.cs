/*
 * Shows the target speed in whole knots, truncated; while the speed sensor is damaged, it blinks
 * "ERR" during the second half of each second.
 */
using UnityEngine;
public class GUI_Target_Speed_Label : GUI_UpdateEvery_Label
	{
		protected override void UpdateEvery ()
		{
			
			if (Level.ActiveLevel.ActiveAircraft.damageManager.speedSensor.isCurrentyDamaged) {
				this.label.text = Time.time % 1f > 0.5f ? "ERR" : string.Empty;
			} else {
				int speedVal = (int)(RW_NavigationManager.instance.NavigationState.targetSpeed / 0.514444f);
				this.label.text =speedVal.ToString ();
			}
		}
	}
