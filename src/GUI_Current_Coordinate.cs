/*
 * Shows the current latitude and/or longitude with two decimals, formatted with the app culture.
 */
using UnityEngine;

public class GUI_Current_Coordinate : GUI_UpdateEvery_Label {
		public bool latidute;
		public bool longidute;

		protected override void UpdateEvery ()
		{
				base.UpdateEvery ();

				string text = string.Empty;
				if (latidute) {
						// A trailing space separates this from the longitude. Both parts together
						// give e.g. "LAT 45.12 LON 9.19". If neither flag is set, the label is
						// empty.
						text = string.Format(Master.AppCulture, "LAT {0:0.00}", RW_WorldManager.instance.CurrentCoord.Latitude)+" ";
				}
				if (longidute) {
						text += string.Format(Master.AppCulture, "LON {0:0.00}", RW_WorldManager.instance.CurrentCoord.Longitude);
				}

				label.text = text;
		}
}
