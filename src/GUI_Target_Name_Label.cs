/*
 * Writes the navigation state's Ident into the UILabel on this object, cached in Awake, on every
 * UpdateEvery call.
 */
using UnityEngine;
public class GUI_Target_Name_Label : UpdateEveryBase
	{

		private UILabel label;

		private void Awake ()
		{
			this.label = this.GetComponent<UILabel> ();
		}

		protected override void UpdateEvery ()
		{
			label.text = RW_NavigationManager.instance.NavigationState.Ident;
		}
	
	}
