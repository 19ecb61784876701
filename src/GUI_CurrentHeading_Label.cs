/*
 * Shows the aircraft heading relative to the pole heading as a whole number of degrees.
 */
using System;
using UnityEngine;

public class GUI_CurrentHeading_Label : GUI_UpdateEvery_Label {
		protected override void UpdateEvery() {
				float degree = StateManager.ActiveStateManager.AircraftEulerAngles.y - RW_WorldManager.instance.PoleHeading;
				degree = Mathf.Repeat(degree, 360f);
				// Adding 0.5 rounds to the nearest degree, and % 360 turns 359.6 into "0" instead
				// of "360".
				string tempText =(((int)(degree+0.5f)) % 360).ToString();
				
				if (!tempText.Equals(label.text))
						label.text = tempText;
		}
}
