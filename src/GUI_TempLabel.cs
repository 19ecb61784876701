/*
 * Shows an outside temperature as "°C / °F", dropping 0.0065 degrees per unit of aircraft height
 * from the level's sea-level value.
 */
using System;
using UnityEngine;
public class GUI_TempLabel : GUI_UpdateEvery_Label
	{
		private float deltaEvery100M = 0.0065f;

		protected override void UpdateEvery ()
		{
			// The integer Random.Range(-1, 1) adds -1 or 0, so sea level 15 at height 1000 reads 7
			// or 8 °C.
			int temperature = (int)(Level.ActiveLevel.TempAtSeaLevel - this.deltaEvery100M * Level.ActiveLevel.ActiveAircraft.transform.position.y + (float)UnityEngine.Random.Range (-1, 1));
			int m2m = (int)(((float)temperature) * 9f / 5f + 32f);
			this.label.text = string.Concat (new object[] {
				temperature,
				"°C / ",
				m2m,
				"°F"
			});
		}
	}
