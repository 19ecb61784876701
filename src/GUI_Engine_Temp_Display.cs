/*
 * Temperature bar gauge. It keeps the base visibility and colour rules but only fills, with no
 * rotation.
 */
using UnityEngine;

public class GUI_Engine_Temp_Display : GUI_Engine_Display {
		public override float getTargetValue() {
				return Level.ActiveLevel.ActiveAircraft.goEngineManager[engineIndex].getCurrentTempFactor();
		}
		
		protected override void setGraphics() {
				sprite.enabled = currentDisplayState==Engine.EngineDisplayState.Started || currentDisplayState==Engine.EngineDisplayState.Starting;
				if (currentDisplayState == Engine.EngineDisplayState.Starting) {
						sprite.color = Color.grey;
				} else {
						sprite.color = gradient.Evaluate(currentAmount);
				}
				
				// Full temperature fills 52% of the sprite.
				sprite.fillAmount = 0.52f * currentAmount ;
		}
}
