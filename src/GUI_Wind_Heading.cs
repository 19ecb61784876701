/*
 * Rotates the wind arrow to the wind direction relative to the aircraft heading, offset by the
 * world pole heading, and hides the arrow sprite when the wind force floors to 0.
 */
using System.Linq;
using UnityEngine;
public class GUI_Wind_Heading : UpdateEveryBase
	{
		private UISprite windDirection;
		
		void Start()
		{
			// The last UISprite found under this object, which may include the object itself, is
			// the one that gets toggled.
			windDirection = gameObject.transform.GetComponentsInChildren<UISprite>().Last();
		}

		protected override void UpdateEvery ()
		{
			if (StateManager.ActiveStateManager != null) {
				bool enable = Mathf.FloorToInt(Level.ActiveLevel.WindForce) > 0;
				windDirection.enabled = enable;
				float r = Level.ActiveLevel.WindWorldDirection + (RW_WorldManager.instance.PoleHeading - StateManager.ActiveStateManager.AircraftEulerAngles.y);
				base.transform.localEulerAngles = new Vector3 (0, 0, -r);
			}
		}
	}
