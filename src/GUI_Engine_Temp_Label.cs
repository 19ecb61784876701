/*
 * Labels an engine's temperature. The scale is read once at Start and truncated to an int, and the
 * current temperature factor is read on demand.
 */
using UnityEngine;

public class GUI_Engine_Temp_Label : GUI_Engine_Label {

	void Start(){
		scale = (int)Level.ActiveLevel.ActiveAircraft.goEngineManager[engineIndex].getTempScale();
	}

	protected override float getTargetValue01 ()
	{
		return Level.ActiveLevel.ActiveAircraft.goEngineManager[engineIndex].getCurrentTempFactor ();
	}
}
