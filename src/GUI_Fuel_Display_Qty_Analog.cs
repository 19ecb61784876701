/*
 * Drives the analog needle with the active aircraft's fuel tank ratio for tankTarget.
 */
using UnityEngine;
public class GUI_Fuel_Display_Qty_Analog : GUI_Fuel_Display_Analog
	{
		protected override float getTargetValue ()
		{
			Aircraft ac = Level.ActiveLevel.ActiveAircraft;
			return ac.fuelManager.getTankRatio (this.tankTarget);
		}
	}
