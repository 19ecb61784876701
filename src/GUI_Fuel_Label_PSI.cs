/*
 * Feeds the label with the active aircraft's left or right fuel PSI; any targetTank other than
 * Left reads the right side.
 */
using UnityEngine;
public class GUI_Fuel_Label_PSI : GUI_Fuel_Label
	{

		protected override float getTargetValue01 ()
		{
			Aircraft ac = Level.ActiveLevel.ActiveAircraft;
			if (this.targetTank == FuelManager.TankPosition.Left) {
				return ac.fuelManager.leftPSI;
			} else {
				return ac.fuelManager.rightPSI;
			}
		}
	}
