/*
 * Writes the mission target's Ident into the UILabel on this object, cached in Awake, on every
 * UpdateEvery call.
 */
using UnityEngine;

public class GUI_Target_Mission_Name_Label : UpdateEveryBase
	{

		private UILabel label;

		private void Awake ()
		{
			this.label = this.GetComponent<UILabel> ();
		}

		protected override void UpdateEvery ()
		{
			label.text = StateManager.ActiveStateManager.MissionTarget.Ident;
		}
	
	}
