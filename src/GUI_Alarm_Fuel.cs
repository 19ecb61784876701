/*
 * Fuel alarm. The selected type checks either one tank falling below 5% or the two tanks differing
 * by more than 5%.
 */
using UnityEngine;

public class GUI_Alarm_Fuel : GUI_Alarm_Base {
		public AlarmType alarmType;
		
		public enum AlarmType {
				left,
				right,
				asy
		}
		
		protected override bool isInAlarm() {
				bool result=false;
				
				FuelManager fm=Level.ActiveLevel.ActiveAircraft.fuelManager;
				if (alarmType==AlarmType.left && fm.getTankRatio(FuelManager.TankPosition.Left)<0.05f)
						result=true;
				if (alarmType==AlarmType.right && fm.getTankRatio(FuelManager.TankPosition.Right)<0.05f)
						result = true;
				// For example, left 0.30 and right 0.20 differ by 0.10, which raises the asymmetry
				// alarm.
				if (alarmType==AlarmType.asy && Mathf.Abs(fm.getTankRatio(FuelManager.TankPosition.Left)-fm.getTankRatio(FuelManager.TankPosition.Right))>0.05f)
						result = true;
				
				return result;
		}
}
