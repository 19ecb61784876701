/*
 * PSI needle that wobbles slightly around the engine's base pressure value.
 */
using System;
using UnityEngine;

public class GUI_Engine_PSI_Display_Analog : GUI_Engine_Display_Analog {
		private float randomT=0;
		private float randomPSI;
		
		protected override float getTargetValue() {
				randomT+=UnityEngine.Time.deltaTime;
				
				// randomPSI stays 0 until more than 0.25 s of frame time has built up. From then
				// on it takes values between 0.5 and 1.
				if (randomT > 0.25f)
						randomPSI=UnityEngine.Random.Range (0.5f, 1f);
				
				float basePSI = Level.ActiveLevel.ActiveAircraft.goEngineManager[engineIndex].getCurrentPSI ();
				// The wobble amplitude is (1 − base)/35, so base 0.3 swings by 0.02, and it
				// shrinks to zero as the base nears 1.
				return basePSI + (1f - basePSI) / 35f * Mathf.Cos(UnityEngine.Time.time*(9.0f*randomPSI));
		}
}
