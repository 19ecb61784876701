/*
 * Shows airspeed in knots, truncated. While the speed sensor is damaged, it blinks the error
 * string instead.
 */
using System;
using UnityEngine;

public class GUI_CurrentSpeed_Label : GUI_UpdateEvery_Label
{
		public string ErrorString="ERR";
		protected override void UpdateEvery()
		{
				if (Level.ActiveLevel.ActiveAircraft.damageManager.speedSensor.isCurrentyDamaged)
				{
						// This branch writes the label on every call. The ERR text shows during
						// the second half of each second.
						label.text = UnityEngine.Time.time % 1f > 0.5f ? ErrorString : string.Empty;
				}
				else {
					int tempValue = (int)(StateManager.ActiveStateManager.Speed / 0.514444f);
					string tempText = tempValue.ToString();

					if (!tempText.Equals(label.text))
						label.text = tempText;
				}
		}
}
