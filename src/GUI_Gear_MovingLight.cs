/*
 * Blinks a widget while the active aircraft's landing gear moves in this light's direction (up
 * when isForUp is set, down otherwise) and keeps it hidden in every other gear state.
 */
using UnityEngine;
public class GUI_Gear_MovingLight : UpdateEveryBase
	{
		public bool isForUp = false;
		public float blinkCicleTime = 0.5f;
		UIWidget widget;

		void Awake ()
		{
			this.widget = this.GetComponent<UIWidget> ();
		}

		protected override void UpdateEvery ()
		{
			Aircraft ac = Level.ActiveLevel.ActiveAircraft;

			bool visibilityCondition = false;

			if (ac.LandingGearState == eGearState.TOUP && this.isForUp) {
				visibilityCondition = true;
			}
			if (ac.LandingGearState == eGearState.TODOWN && !this.isForUp) {
				visibilityCondition = true;
			}

			// Time modulo the cycle splits each cycle in two: with 0.5 s, the widget is hidden for
			// the first 0.25 s and shown for the second 0.25 s.
			if (visibilityCondition && Time.time % this.blinkCicleTime > this.blinkCicleTime / 2.0f) {
				this.widget.alpha = 1;
			} else {
				this.widget.alpha = 0;
			}
			base.UpdateEvery ();
		}
	}
