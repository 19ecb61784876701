/*
 * Radial gauge filled by the engine's current N1.
 */
using UnityEngine;

public class GUI_Engine_PSI_Display : GUI_Engine_Display
{		
		public override float getTargetValue()
		{
				return Level.ActiveLevel.ActiveAircraft.goEngineManager[engineIndex].currentN1;
		}
}
