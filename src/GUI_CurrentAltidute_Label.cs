/*
 * Shows altitude in feet in one of three modes. While the altitude sensor is damaged, it blinks
 * the error string instead.
 */
using System;
using UnityEngine;

public class GUI_CurrentAltidute_Label : GUI_UpdateEvery_Label
{
		public AltitudeMode Mode;
		public string ErrorString="ERR";

		protected override void UpdateEvery()
		{
				string tempText=string.Empty;
				if (Level.ActiveLevel.ActiveAircraft.damageManager.altitudeSensor.isCurrentyDamaged) {
						if (Mode != AltitudeMode.Kilo) {
								// The error text shows during the second half of each second. Kilo
								// mode stays blank.
								if(UnityEngine.Time.time%1f>0.5f)
									tempText = ErrorString;
						}
				} else {
						// Dividing by 0.3048, the metres in a foot, gives feet, truncated toward
						// zero.
						int tempValue = (int)(StateManager.ActiveStateManager.Altitude / 0.3048f);
				
				
						if (Mode == AltitudeMode.Total) {
								tempText = tempValue.ToString ();
						}
						
						if (Mode == AltitudeMode.Kilo) {
								// For 12345 ft, Total shows "12345", Kilo shows "12" and Kilo_Part
								// shows "345". For 5042 ft, Kilo_Part shows "042".
								tempValue = tempValue / 1000;
								tempText = tempValue.ToString ();
						}
				
						if (Mode == AltitudeMode.Kilo_Part) {
								tempValue = tempValue % 1000;
								tempText = tempValue.ToString ("000");
						}
				}
				// The label is assigned only when its text changes.
				if (!tempText.Equals (label.text))
						label.text = tempText;
		}
		
		public enum AltitudeMode
		{
				Total,
				Kilo,
				Kilo_Part
		}
}
