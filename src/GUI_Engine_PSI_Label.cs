/*
 * Text readout of the engine's N1, rounded to two decimals.
 */
using UnityEngine;

public class GUI_Engine_PSI_Label : GUI_Engine_Label {
		protected override float getTargetValue01() {
				// For example, 0.456 becomes 45.6, which rounds to 46 and then back to 0.46.
				return UnityEngine.Mathf.Round(Level.ActiveLevel.ActiveAircraft.goEngineManager[engineIndex].currentN1*100)/100;
		}
}
