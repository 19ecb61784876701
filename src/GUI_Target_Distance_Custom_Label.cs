/*
 * Shows the navigation target's distance in nautical miles with one decimal, so 3704 m reads "2.0
 * nm".
 */
using UnityEngine;

public class GUI_Target_Distance_Custom_Label : GUI_UpdateEvery_Label
	{
		protected override void UpdateEvery ()
		{	
			label.text = string.Format("{0:0.0} nm", RW_NavigationManager.instance.NavigationState.Distance / 1852f);
		}
	}
