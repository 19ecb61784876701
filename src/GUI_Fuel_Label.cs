/*
 * Shows a fuel reading as gradient-coloured text on the base's UpdateEvery tick, and redraws only
 * when the value from getTargetValue01 changes.
 */
using UnityEngine;
public class GUI_Fuel_Label : GUI_UpdateEvery_Label
	{

		public bool showDecimal = false;
		public FuelManager.TankPosition targetTank;
		public Gradient gradient;

		private float currentAmount;

		protected virtual float getTargetValue01 ()
		{
			return 0.0f;
		}

		protected override void OnEnable ()
		{		
			this.currentAmount = getTargetValue01 ();
			setGraphics ();
			base.OnEnable ();
		}

		protected override void UpdateEvery ()
		{
			float tx = getTargetValue01 ();
			// This is an exact float comparison, so any change, however small, triggers a redraw.
			if (this.currentAmount != tx) {
				this.currentAmount = tx;
				setGraphics ();
			}
		}

		private void setGraphics ()
		{
			string rightText;
			if (this.showDecimal) {
				rightText = ".";
				// Decimal mode shows a single digit: for 0.5, 0.5 × 999 = 499.5, which mod 10 is
				// 9.5 and truncates to ".9".
				rightText += ((int)((this.currentAmount * 999.0f) % 10.0f)).ToString ();
			} else {
				// Whole mode: 0.5 × 99.9 = 49.95 is shown as 49, and 1.0 is shown as 99.
				rightText = ((int)(this.currentAmount * 99.9f)).ToString ();
			}
			this.label.color = this.gradient.Evaluate (this.currentAmount);
			this.label.text = rightText;
		}
	}
