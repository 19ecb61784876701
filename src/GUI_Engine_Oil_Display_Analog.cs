/*
 * Needle gauge driven by the engine's current oil value.
 */
using UnityEngine;

public class GUI_Engine_Oil_Display_Analog : GUI_Engine_Display_Analog {
		protected override float getTargetValue() {
				return Level.ActiveLevel.ActiveAircraft.goEngineManager[engineIndex].getCurrenOil ();
		}
}
