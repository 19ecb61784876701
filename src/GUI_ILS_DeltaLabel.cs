/*
 * Shows the signed difference from a target, supplied by the overridable getDeltaValue, as text
 * with an up or down arrow, all tinted from a gradient. Update zeroes deltas below the tolerance
 * and redraws only when the result differs from lastValue; a value of zero hides every part.
 */
using UnityEngine;
public class GUI_ILS_DeltaLabel : MonoBehaviour
	{
		public int tollerance = 10;
		public int limitDelta = 50;
		public Gradient colorizing;
		private UILabel deltaValue;
		private UISprite up;
		private UISprite down;
		private int lastValue;

		private void Awake ()
		{
			this.deltaValue = this.transform.Find ("DeltaValue").GetComponent<UILabel> ();
			this.up = this.transform.Find ("up").GetComponent<UISprite> ();
			this.down = this.transform.Find ("down").GetComponent<UISprite> ();
			// Starting at zero hides all parts and sets lastValue to 0, so nothing shows until a
			// delta reaches the tolerance.
			this.renderObject (0);
		}

		private void renderObject (int value)
		{
			if (value == 0) {
				this.deltaValue.gameObject.SetActive (false);
				this.up.gameObject.SetActive (false);
				this.down.gameObject.SetActive (false);
			} else {
				this.deltaValue.gameObject.SetActive (true);
				// Tint ratio: with tolerance 10 and limit 50, a delta of 35 gives (35 - 10) / 50 =
				// 0.5, and 60 or more gives 1.
				float ratio = Mathf.Clamp01 ((Mathf.Abs (value) - this.tollerance) / (float)this.limitDelta); 
				this.up.color = this.down.color = this.deltaValue.color = this.colorizing.Evaluate (ratio);
				float sign = Mathf.Sign (value);
				this.deltaValue.text = (((sign > 0) ? "+" : string.Empty) + value.ToString ());
				// A positive delta shows the down sprite with a "+" prefix, and a negative delta
				// shows the up sprite.
				this.up.gameObject.SetActive (sign < 0);
				this.down.gameObject.SetActive (sign > 0);
			}

			this.lastValue = value;

		}

		protected virtual int getDeltaValue ()
		{
			return 0;
		}

		protected virtual void Update ()
		{
			int tx = getDeltaValue ();
			if (Mathf.Abs (tx) < this.tollerance) {
				tx = 0;
			}
			if (tx != this.lastValue) {
				this.renderObject (tx);
			}
		}
	}
