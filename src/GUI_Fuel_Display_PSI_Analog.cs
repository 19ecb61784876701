/*
 * Feeds the analog needle with the left or right fuel PSI divided by 0.57375; any tankTarget other
 * than Left reads the right side.
 */
using UnityEngine;
public class GUI_Fuel_Display_PSI_Analog : GUI_Fuel_Display_Analog
	{
		protected override float getTargetValue ()
		{
			Aircraft ac = Level.ActiveLevel.ActiveAircraft;
			if (this.tankTarget == FuelManager.TankPosition.Left) {
				return ac.fuelManager.leftPSI / 0.57375f;
			} else {
				return ac.fuelManager.rightPSI / 0.57375f;
			}
		}
	}
