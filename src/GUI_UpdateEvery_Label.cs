/*
 * Base for label readouts that caches the UILabel on this object in Awake for subclasses'
 * UpdateEvery overrides.
 */
using UnityEngine;
public class GUI_UpdateEvery_Label : UpdateEveryBase
	{
		protected UILabel label;

		private void Awake ()
		{
			this.label = this.GetComponent<UILabel> ();
		}
	}
