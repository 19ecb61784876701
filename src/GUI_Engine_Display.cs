/*
 * Radial engine gauge. Subclasses supply a 0–1 value through getTargetValue. Update redraws only
 * when that value or the engine's display state changes. setGraphics maps the value to sprite
 * fill, colour and rotation.
 */
using UnityEngine;

public class GUI_Engine_Display : MonoBehaviour {
		public Gradient gradient;
		public int engineIndex;

		protected UISprite sprite;
		/// <summary>
		/// At amount 0 the sprite has fill 0.03 at 80°. At amount 1 it has fill 0.5 at −90°.
		/// </summary>
		protected const float baseRotation = 80f;
		protected const float baseFiller = 0.03f;
		protected const float totalRotation = -170f;
		protected const float totalFiller = 0.47f;
		protected float currentAmount;
		protected Engine.EngineDisplayState currentDisplayState;
		
		private void Awake(){
				sprite = GetComponent<UISprite>();
		}
		
		private void OnEnable(){
				// Snaps to the current value on enable. The state used here is whatever Update
				// last recorded, which is the enum default before the first Update, and the next
				// Update redraws if it differs.
				currentAmount = getTargetValue();
				setGraphics();
		}
		
		public virtual float getTargetValue(){
				return 0f;
		}
		
		private void Update(){
				float targetValue = getTargetValue();
				Engine.EngineDisplayState tempDisplayState = Level.ActiveLevel.ActiveAircraft.goEngineManager[engineIndex].engineDisplayState;
				
				if (currentAmount != targetValue || currentDisplayState != tempDisplayState) {
						currentAmount = targetValue;
						currentDisplayState=tempDisplayState;
						setGraphics();
				}
		}
		
		protected virtual void setGraphics(){
				// The gauge is visible only while the engine is starting or started.
				sprite.enabled = currentDisplayState==Engine.EngineDisplayState.Started || currentDisplayState==Engine.EngineDisplayState.Starting;
				if (currentDisplayState == Engine.EngineDisplayState.Starting) {
						sprite.color = Color.grey;
				} else {
						sprite.color = gradient.Evaluate (currentAmount);
				}
				// For example, amount 0.5 gives fill 0.265 and rotation −5°.
				sprite.fillAmount = baseFiller + (totalFiller * currentAmount);
				transform.localEulerAngles = Vector3.forward * (baseRotation + (totalRotation * currentAmount));
		}
}
