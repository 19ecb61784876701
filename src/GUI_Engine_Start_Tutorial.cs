/*
 * Tutorial gauge. It ignores the engine's real value and ramps with the parent's looping
 * "engine_tutorial" animation, always drawn in gradient colours.
 */
using UnityEngine;

public class GUI_Engine_Start_Tutorial : GUI_Engine_Display {
		public float startTime = 2;
		public float Duration = 2;
		public float limit= 0.6f;
		
		public override float getTargetValue() {
				if (transform.parent.GetComponent<Animation> () ["engine_tutorial"] != null) {
						// Time modulo length gives the position within the current loop.
						float tempTime = (transform.parent.GetComponent<Animation> () ["engine_tutorial"].time%transform.parent.GetComponent<Animation> () ["engine_tutorial"].length);
		
						// The value rises from 0 at startTime to limit after Duration. With
						// startTime 2, Duration 2 and limit 0.6, time 3 gives 0.3.
						return Mathf.Clamp01((tempTime - startTime) / Duration) * limit;
				}
				return 0;
		}
		/// <summary>
		/// Skips the engine-state check, so the sprite keeps its enabled state and is never greyed.
		/// </summary>
		protected override void setGraphics() {
				sprite.color = gradient.Evaluate (currentAmount);
				sprite.fillAmount = baseFiller + totalFiller * currentAmount;
				transform.localEulerAngles = Vector3.forward * (baseRotation + totalRotation * currentAmount);
		}
}
