/*
 * Needle gauge driven by the engine's temperature factor.
 */
using UnityEngine;

public class GUI_Engine_Temp_Display_Analog : GUI_Engine_Display_Analog {
		protected override float getTargetValue() {
				return Level.ActiveLevel.ActiveAircraft.goEngineManager[engineIndex].getCurrentTempFactor();
		}
}
