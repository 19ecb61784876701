/*
 * Shows the navigation state's Description, then runs the base UpdateEvery.
 */
using UnityEngine;

public class GUI_Target_Name_PFD_Label : GUI_UpdateEvery_Label
	{
		
		protected override void UpdateEvery ()
		{
			label.text = RW_NavigationManager.instance.NavigationState.Description;
			base.UpdateEvery ();
		}
	
	}
