/*
 * Feeds the base gauge with the fuel manager's tank ratio for tankTarget.
 */
using UnityEngine;
public class GUI_Fuel_Display_Qty : GUI_Fuel_Display
	{
		public override float getTargetValue ()
		{
			Aircraft ac = Level.ActiveLevel.ActiveAircraft;
			return ac.fuelManager.getTankRatio (this.tankTarget);
		}
	}
