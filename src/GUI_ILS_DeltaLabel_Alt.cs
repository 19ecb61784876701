/*
 * Supplies the altitude delta in whole feet (current minus target, divided by 0.3048). It returns
 * 0 while the altitude sensor is damaged, or when no custom altitude target is set and the
 * aircraft is not both aligned for landing and in range.
 */
using UnityEngine;
public class GUI_ILS_DeltaLabel_Alt : GUI_ILS_DeltaLabel
	{
		protected override int getDeltaValue ()
		{
			if (Level.ActiveLevel.ActiveAircraft.damageManager.altitudeSensor.isCurrentyDamaged) {
				return 0;
			}
			if (!RW_NavigationManager.instance.customAltitudeTarget && (!RW_NavigationManager.instance.NavigationState.isAlignedForLanding || !RW_NavigationManager.instance.NavigationState.isInRange)) {
				return 0;
			}
			return (int)((StateManager.ActiveStateManager.Altitude - RW_NavigationManager.instance.NavigationState.targetAltitude) / 0.3048f);
		}
	}
