/*
 * Feeds the tape with altitude and target altitude in feet; both read 0 while the altitude sensor
 * is damaged, so the tape eases toward 0.
 */
using UnityEngine;
public class GUI_Ruler_Alt : GUI_Ruler
	{
		protected override float getValue ()
		{	
			if (Level.ActiveLevel.ActiveAircraft.damageManager.altitudeSensor.isCurrentyDamaged) {
				return 0;
			}
			return (int)(StateManager.ActiveStateManager.Altitude / 0.3048f);
		}

		protected override float getTargetValue ()
		{
			if (Level.ActiveLevel.ActiveAircraft.damageManager.altitudeSensor.isCurrentyDamaged) {
				return 0;
			}
			return RW_NavigationManager.instance.NavigationState.targetAltitude / 0.3048f;
		}
	}
