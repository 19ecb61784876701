/*
 * Shows vertical speed in feet per minute. While the altitude sensor is damaged, it blinks the
 * error string instead.
 */
using System;
using UnityEngine;

public class GUI_CurrentVerticalSpeed_Label : GUI_UpdateEvery_Label {
		public string ErrorString = "ERR";
		
		protected override void UpdateEvery() {
				if (Level.ActiveLevel.ActiveAircraft.damageManager.altitudeSensor.isCurrentyDamaged) {
						label.text = UnityEngine.Time.time % 1f > 0.5f ? ErrorString : string.Empty;
				} else {
						// Metres per second divided by 0.3048 and multiplied by 60 gives feet per
						// minute, capped at ±6000.
						int tempValue = Mathf.Clamp ((int)(StateManager.ActiveStateManager.VerticalSpeed / 0.3048f * 60), -6000, 6000);
						// The sign is a separate prefix with the magnitude after a space. For
						// example, +1200 renders as " 1200".
						string tempText = string.Format ("{0} {1}", tempValue > 0 ? string.Empty : "- ", Mathf.Abs (tempValue));
						if (!tempText.Equals (label.text))
								label.text = tempText;
				}
		}
}
