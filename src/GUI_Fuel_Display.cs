/*
 * Drives a gauge sprite from the value returned by the overridable getTargetValue: the value
 * selects the sprite colour from a gradient, sets its fill amount and rotates the transform around
 * Z. Subclasses supply the value, and the base returns the public targetValue field.
 */
using UnityEngine;
public class GUI_Fuel_Display : MonoBehaviour
	{
		public FuelManager.TankPosition tankTarget;
		public Gradient gradient;
		public int engineIndex;
		public float baseRotation = 80.0f;
		public float baseFiller = 0.03f;
		public float totalRotation = -170.0f;
		public float totalFiller = 0.47f;
		protected UISprite sprite;
		protected float currentAmount;
		public float targetValue;

		void Awake ()
		{
			this.sprite = this.GetComponent<UISprite> ();
		}

		void OnEnable ()
		{
			this.currentAmount = getTargetValue ();
			setGraphics ();
		}

		public virtual float getTargetValue ()
		{
			return this.targetValue;
		}

		void Update ()
		{
			float tx = getTargetValue ();
			this.currentAmount = tx;
			setGraphics ();
		}

		protected virtual void setGraphics ()
		{
			this.sprite.color = this.gradient.Evaluate (this.currentAmount);
			// With the defaults, a value of 0 gives fill 0.03 at 80 degrees and a value of 1 gives
			// fill 0.50 at -90 degrees.
			this.sprite.fillAmount = this.baseFiller + this.totalFiller * this.currentAmount;
			this.transform.localEulerAngles = Vector3.forward * (this.baseRotation + this.totalRotation * this.currentAmount);
		}
	}
