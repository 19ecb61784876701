/*
 * Needle gauge for an engine value. It snaps to position on enable, then eases toward it each
 * frame. The value counts as zero unless the engine is starting or started.
 */
using UnityEngine;

public class GUI_Engine_Display_Analog : MonoBehaviour {
		public int engineIndex=0;
		public float pos = 0f;
		public float startAngle = -45f;
		public float totalAngle = 90f;
		
		protected virtual float getTargetValue() {
				return 0f;
		}
		
		private void OnEnable(){
				Engine.EngineDisplayState state = Level.ActiveLevel.ActiveAircraft.goEngineManager [engineIndex].engineDisplayState;
				if (state == Engine.EngineDisplayState.Started || state == Engine.EngineDisplayState.Starting) {
						pos = getTargetValue();
				} else
						pos = 0f;
				
				// For example, startAngle −45, totalAngle 90 and pos 0.5 give 0°.
				transform.localEulerAngles = new Vector3 (0f, 0f, startAngle + pos * totalAngle);
		}
		
		public void Update(){
				Engine.EngineDisplayState state = Level.ActiveLevel.ActiveAircraft.goEngineManager[engineIndex].engineDisplayState;
				if (state == Engine.EngineDisplayState.Started || state == Engine.EngineDisplayState.Starting) {
						pos = getTargetValue();
				} else
						pos = 0f;
				
				// LerpAngle takes the shortest way round, so a local z reported as 315 moves
				// correctly toward −45. The rate is 1.5 per second of frame time.
				transform.localEulerAngles = new Vector3(0f, 0f, Mathf.LerpAngle(transform.localEulerAngles.z, startAngle + pos * totalAngle, Time.deltaTime * 1.5f));
		}
}
