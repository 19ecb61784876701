/*
 * Points a target marker at the navigation heading relative to the aircraft's yaw. It publishes
 * the raw relative angle in a static field used by two heading checks, and pins the marker to a
 * limit when the target is out of view.
 */
using UnityEngine;

public class GUI_Compass_Target : MonoBehaviour {
		 public UISprite PointTo;
		 public float compassLimitLow = 65;
		 public float compassLimitHigh = 295;
		 
				[HideInInspector]
		 		public float TargetAngle;
		 		
		 /// <summary>
		 /// Static, so every instance writes to it and the last FixedUpdate wins.
		 /// </summary>
		 public static float EffectiveAngle = 0;

		public static bool hasCorrectHeading()
		{
				// Uses the literal 65 and 295, not the instance limits. It returns true within 65°
				// either side of straight ahead.
				float effectiveAgle = EffectiveAngle;
				
				return !(effectiveAgle < 295 && effectiveAgle > 65);
		}
		public static bool hasCorrectHeadingToEscape()
		{
				// True within 25° either side of 180°, meaning the target is roughly behind the
				// aircraft.
				return EffectiveAngle > 155 && EffectiveAngle < 205;
		}
		private void FixedUpdate()
		{
				
				if (StateManager.ActiveStateManager!=null) {
						if (Level.ActiveLevel.ActiveAircraft.damageManager.radar.isCurrentyDamaged) {
								// Deactivating does not end this call, so the angle is still
								// computed for this step.
								gameObject.SetActive(false);
						}
						TargetAngle = Level.ActiveLevel.ActiveAircraft.transform.eulerAngles.y - RW_NavigationManager.instance.NavigationState.Heading;
						// A single correction brings a difference of less than one turn into
						// 0–360.
						if (TargetAngle < 0) TargetAngle += 360;
						if (TargetAngle > 360) TargetAngle -= 360;
						EffectiveAngle = TargetAngle;
						// Angles inside the hidden arc snap to the nearer limit. For example, 100
						// becomes 65 and 250 becomes 295.
						if (TargetAngle < compassLimitHigh && TargetAngle > compassLimitLow) {
								if (TargetAngle > 180) TargetAngle = compassLimitHigh;
								else TargetAngle = compassLimitLow;
						}
						transform.localEulerAngles = new Vector3 (0, 0, TargetAngle);
				}
		}
}
