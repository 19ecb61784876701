/*
 * Places the navigation target on a round map display relative to the aircraft. Each UpdateEvery
 * call rotates the marker by heading minus the target orientation, picks a range that is a
 * multiple of 3 nautical miles, places the marker and its label from the horizontal distance and
 * bearing scaled to that range, and writes the three ring labels. The marker size depends on both
 * the range and the parent panel's scale ratio, which is read once in Awake.
 */
using UnityEngine;
public class GUI_ND_Airport : UpdateEveryBase
	{
		public UILabel Scale1;
		public UILabel Scale2;
		public UILabel Scale3;
		public float targetScale = 500;
		public float currentScale = 500;
		public UILabel label;
		public Transform direction;
		public Transform helper;
		public UIWidget meteo;
		public float baseX = 17;
		public float baseY = 34;
		public float circleSize = 47.0f;
		private float ratio;
		private UIWidget widget;

		void Awake ()
		{
			this.ratio = this.transform.parent.GetComponent<SingleControlManager_ClippedPanel> ().getScaleRatio ();
			this.widget = this.GetComponent<UIWidget> ();
		}

		protected override void UpdateEvery ()
		{
			if (StateManager.ActiveStateManager != null) {
				bool isRadarDamaged = Level.ActiveLevel.ActiveAircraft.damageManager.radar.isCurrentyDamaged;
				// Radar damage hides the marker and its parts, and the rest of this pass still
				// runs.
				if (isRadarDamaged) {
					this.gameObject.SetActive (false);
					this.direction.gameObject.SetActive (false);
					this.helper.gameObject.SetActive (false);
					this.label.gameObject.SetActive (false);
				}
				Vector3 ownPosition = StateManager.ActiveStateManager.AircraftPosition;
				float heading = StateManager.ActiveStateManager.AircraftEulerAngles.y;

				if (!this.direction.gameObject.activeSelf && !isRadarDamaged) {
					this.direction.gameObject.SetActive (true);
				}

				if (this.widget.alpha == 0) {
					this.widget.alpha = 1.0f;
				}

				float r = heading - RW_NavigationManager.instance.NavigationState.Orientation.y;

				this.transform.localEulerAngles = new Vector3 (0, 0, r);

				Vector3 targetPosition = RW_NavigationManager.instance.NavigationState.Position;
				float distance = Vector2.Distance (new Vector2 (ownPosition.x, ownPosition.z), new Vector2 (targetPosition.x, targetPosition.z));

				// This is the bearing from the target to the aircraft, in degrees from the Z axis,
				// shifted by -270 and made relative to the heading; cos and sin then turn it into
				// the x and y offset.
				float worldR = (Mathf.Atan2 (ownPosition.x - targetPosition.x, ownPosition.z - targetPosition.z) * Mathf.Rad2Deg - 270f) - heading;

				// The range is a multiple of 3 nm above the distance: 1000 m (0 whole nm) gives 3,
				// 4000 m (2 nm) gives ((2 + 1) / 3 + 1) × 3 = 6, and 5 nm gives 9.
				int scaleUnit = (((int)(distance / 1852f) + 1) / 3 + 1) * 3;
				// Metres per local unit for the first ring: a range of 6 gives 2 × 1852 / 47 ≈
				// 78.8.
				this.targetScale = scaleUnit / 3 * 1852f / this.circleSize;

				float x = distance * Mathf.Cos (worldR * Mathf.Deg2Rad) / this.targetScale;
				float y = -distance * Mathf.Sin (worldR * Mathf.Deg2Rad) / this.targetScale;

				this.direction.localEulerAngles = new Vector3 (0, 0, -90 - worldR);
				// This local is the label's transform; the helper field is used only for hiding on
				// radar damage.
				Transform helper = this.label.transform;
				Vector3 pos = new Vector3 (x, y, 0) + this.direction.localPosition;
				this.transform.localPosition = pos;
				helper.localPosition = pos;

				this.Scale1.text = (scaleUnit / 3).ToString ();
				this.Scale2.text = (scaleUnit / 3 * 2).ToString ();
				this.Scale3.text = (scaleUnit).ToString ();
		
				// The marker shrinks by 10% per ring step: a range of 3 gives a factor of 1, 6
				// gives 0.9, 9 gives 0.8, and 33 gives 0.
				float factor = 1f - ((scaleUnit / 3) - 1) * 0.1f;
				this.widget.width = (int)(this.baseX * ratio * factor);
				this.widget.height = (int)(this.baseY * ratio * factor);
				// A range of 3 gives 18 × 47 = 846, and a range of 6 gives 423.
				this.meteo.width = this.meteo.height = (int)(18f / ((scaleUnit / 3f) / circleSize));

				// Only the widget is disabled, so this script keeps running and can enable it
				// again when ILS becomes available.
				this.widget.enabled = RW_NavigationManager.instance.NavigationState.isILSAvailable;

			}
		}
	}
