/*
 * Feeds the base gauge with the active aircraft's left or right fuel PSI; any tankTarget other
 * than Left reads the right side.
 */
using UnityEngine;
public class GUI_Fuel_Display_PSI : GUI_Fuel_Display
	{
		public override float getTargetValue ()
		{
			Aircraft ac = Level.ActiveLevel.ActiveAircraft;
			if (this.tankTarget == FuelManager.TankPosition.Left) {
				return ac.fuelManager.leftPSI;
			} else {
				return ac.fuelManager.rightPSI;
			}
		}
	}
