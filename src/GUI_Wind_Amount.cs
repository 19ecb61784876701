/*
 * Shows the wind force floored to a whole number and never below 0, so 7.8 shows as "7".
 */
using UnityEngine;
public class GUI_Wind_Amount : GUI_UpdateEvery_Label
	{
		protected override void UpdateEvery ()
		{
			int intWindSpeed = Mathf.Max(0, Mathf.FloorToInt(Level.ActiveLevel.WindForce));
			this.label.text = string.Format ("{0}", intWindSpeed);
			base.UpdateEvery ();
		}
	}
