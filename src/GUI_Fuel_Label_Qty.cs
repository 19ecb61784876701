/*
 * Feeds the label with the fuel manager's tank ratio for targetTank.
 */
using UnityEngine;
public class GUI_Fuel_Label_Qty : GUI_Fuel_Label
	{
		protected override float getTargetValue01 ()
		{
			return 	Level.ActiveLevel.ActiveAircraft.fuelManager.getTankRatio (this.targetTank);
		}
	}
