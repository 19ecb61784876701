/*
 * Scrolling tape display. Update eases currentValue toward getValue at deltaTime per frame,
 * scrolls the texture and the tick-label holder by currentValue × ratio, relabels the child labels
 * when the value crosses a stepValue boundary, and places the targetValue marker by its distance
 * from getTargetValue, clamped to ±4.5 label steps.
 */
using UnityEngine;
public class GUI_Ruler : MonoBehaviour
	{
		public float ratio = 0.1f;
		public Transform targetValue;
		public float textureU = 1f;
		public float textureV = 10f;
		public float labelStep = -16.0f;
		public int stepValue = 20;
		/// <summary>
		/// Starting at -1 makes the first Update relabel for any non-negative value.
		/// </summary>
		private int currentScaleFactor = -1;
		private Transform tickLabel;
		private UITexture texture;
		private UILabel[] labels;
		private float currentValue;

		private void Awake ()
		{
			this.texture = this.GetComponent<UITexture> ();
			this.tickLabel = this.transform.GetChild (0);
			// The order returned for the first child's labels decides which label gets the highest
			// number.
			this.labels = tickLabel.GetComponentsInChildren<UILabel> ();
		}

		private void Start ()
		{
		}

		protected virtual float getValue ()
		{
			return 0;
		}

		protected virtual float getTargetValue ()
		{
			return 0.0f;
		}

		void OnEnable ()
		{
			this.currentValue = getValue ();
		}

		private void Update ()
		{
			float v = getValue ();
			this.currentValue = Mathf.Lerp (this.currentValue, v, Time.deltaTime);

			int scaleFactor = (int)this.currentValue / this.stepValue;

			if (this.currentScaleFactor != scaleFactor) {
				this.currentScaleFactor = scaleFactor;

				// With stepValue 20 and a value of 130, scaleFactor is 6 and the labels read 6 ×
				// 20 + 50 = 170, then 150, 130, 110 and so on.
				int currentItem = this.currentScaleFactor * this.stepValue + (int)(this.stepValue * 2.5f);
				foreach (UILabel l in this.labels) {
					l.text = currentItem.ToString ();
					currentItem -= this.stepValue;
				}
			}
			float diffValue = getTargetValue () - this.currentValue;
			// With ratio 0.1 and labelStep -16, a target 50 above the value gives 50 × 0.1 × -16 =
			// -80, which is clamped to -72, so the marker moves 72 up.
			float value = Mathf.Clamp (diffValue * this.ratio * this.labelStep, this.labelStep * (4.5f), - this.labelStep * (4.5f));

			this.targetValue.transform.localPosition = Vector3.down * value;
			this.texture.uvRect = new Rect (0f, this.currentValue * this.ratio % 1f, this.textureU, this.textureV);
			// The holder wraps every 2 units of value × ratio, which with the defaults is every 20
			// of value, matching the stepValue relabel boundaries.
			this.tickLabel.localPosition = Vector3.up * ((this.currentValue * this.ratio) % 2.0f) * this.labelStep;
		}
	}
