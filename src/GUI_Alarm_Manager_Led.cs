/*
 * Mirrors the global alarm manager's on state onto this light.
 */
using UnityEngine;

public class GUI_Alarm_Manager_Led: GUI_Alarm_Base {
		protected override bool isInAlarm() {
				return GUI_Alarm_Manager.instance.isAlarmOn;
		}
}
