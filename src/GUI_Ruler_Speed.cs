/*
 * Feeds the tape with speed and target speed in knots (divided by 0.514444); both read 0 while the
 * speed sensor is damaged, so the tape eases toward 0.
 */
using UnityEngine;
public class GUI_Ruler_Speed : GUI_Ruler
	{
		protected override float getValue ()
		{	
			if (Level.ActiveLevel.ActiveAircraft.damageManager.speedSensor.isCurrentyDamaged) {
				return 0;
			}
			return StateManager.ActiveStateManager.Speed / 0.514444f;
		}

		protected override float getTargetValue ()
		{
			if (Level.ActiveLevel.ActiveAircraft.damageManager.speedSensor.isCurrentyDamaged) {
				return 0;
			}
			return RW_NavigationManager.instance.NavigationState.targetSpeed / 0.514444f;
		}
	}
