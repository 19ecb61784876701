/*
 * Moves a vertical speed marker along Y from startPosition by up to extension either way. The
 * reading is converted to feet per minute, divided by scale, eased with Lerp, and mapped through
 * curve by its magnitude, with its sign choosing up or down. The colour switches to
 * outOfScaleColor above magnitude 1, and updates pause while the altitude sensor is damaged, which
 * freezes the marker.
 */
using UnityEngine;
public class GUI_PFD_Vertical_Speed : MonoBehaviour
	{
		public float startPosition = -92f;
		public float extension = 54f;
		public AnimationCurve curve = AnimationCurve.Linear (0, 0, 1, 1);
		public Color normalColor = Color.red;
		public Color outOfScaleColor = Color.yellow;
		public float scale = 100f;
		private bool currentOutOfScale;
		private float currentVelocity;
		private UIWidget widget;

		private void Awake ()
		{
			this.widget = this.GetComponent<UIWidget> ();
			this.widget.color = this.normalColor;
			this.currentOutOfScale = false;
			this.currentVelocity = 0;
		}

		void OnEnable ()
		{
			// Seeding from the current reading keeps the marker from easing in from an old value
			// when re-enabled.
			this.currentVelocity = StateManager.ActiveStateManager.VerticalSpeed / 0.3048f * 60 / scale;
		}

		private void Update ()
		{
			if (Level.ActiveLevel.ActiveAircraft.damageManager.altitudeSensor.isCurrentyDamaged) {
				return;
			}
			// 5.08 m/s is 1000 ft/min, which with scale 100 gives 10 and is out of scale; 0.508
			// m/s gives exactly 1, which still counts as in scale.
			float currentVelocity = StateManager.ActiveStateManager.VerticalSpeed / 0.3048f * 60 / scale;
			this.currentVelocity = Mathf.Lerp (this.currentVelocity, currentVelocity, Time.deltaTime);
			float vAbs = Mathf.Abs (this.currentVelocity);
			float factor = this.curve.Evaluate (vAbs);

			Vector3 localPosition = base.transform.localPosition;
			// With the defaults and the linear curve, 0.5 places the marker at -92 + 27 = -65, and
			// -0.5 places it at -119.
			localPosition.y = this.startPosition + this.extension * factor * Mathf.Sign (this.currentVelocity);
			base.transform.localPosition = localPosition;

			bool newOutOfScaleStatus = vAbs > 1;

			if (newOutOfScaleStatus != this.currentOutOfScale) {
				this.currentOutOfScale = newOutOfScaleStatus;
				this.widget.color = (this.currentOutOfScale ? this.outOfScaleColor : this.normalColor);
			}
		}
	}
