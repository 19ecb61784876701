/*
 * Draws a speed-trend bar. Its length is proportional to the clamped speed delta, and it extends
 * from its start point in the delta's direction.
 */
using UnityEngine;

public class GUI_CurrentSpeedDelta : UpdateEveryBase {
		private UIWidget sprite;
		public float maxLenght = 50f;
		public float scale = 100f;
		private Vector3 startPosition;
		
		private void Awake() {
				sprite=GetComponent<UIWidget>();
				startPosition = transform.localPosition;
		}
		
		protected override void UpdateEvery() {
				// For example, a delta of −50 with scale 100 gives −0.5. With maxLenght 50 that is
				// a height of 25.
				float fillAmout = Mathf.Clamp (StateManager.ActiveStateManager.DeltaSpeed / scale, -1, 1);

				if (Level.ActiveLevel.ActiveAircraft.damageManager.speedSensor.isCurrentyDamaged)
				{
						// A damaged speed sensor collapses the bar to zero height.
						fillAmout = 0;
				}
				
				sprite.height = (int)(maxLenght * Mathf.Abs (fillAmout));
				if (fillAmout > 0) {
						sprite.transform.localPosition = startPosition;
				} else {
						// For a negative fill, Vector3.down times a negative length points up.
						// Subtracting it moves the bar down by exactly its height.
						sprite.transform.localPosition = startPosition - (Vector3.down * (maxLenght * fillAmout));
				}
		}
}
