/*
 * Lights the alarm while the active aircraft's asm damage flag is set.
 */
using UnityEngine;

public class GUI_Alarm_ASM: GUI_Alarm_Base {
		protected override bool isInAlarm() {
				return Level.ActiveLevel.ActiveAircraft.damageManager.asm.isCurrentyDamaged;
		}
}
