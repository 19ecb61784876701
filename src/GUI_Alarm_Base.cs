/*
 * Base class for alarm lights. Each UpdateEvery tick asks the subclass's isInAlarm override and
 * turns the widget to onColor or offColor. It can optionally pulse.
 */
using UnityEngine;

public class GUI_Alarm_Base : UpdateEveryBase {
		/// <summary>
		/// Used as the pulse period in seconds.
		/// </summary>
		public float pulseFrequency = 0.4f;
		public Color offColor;
		public Color onColor;
		public bool pulse;
		private bool lastState=false;
		
		private UIWidget widget;
		
		private void Awake() {
				widget=GetComponent<UIWidget>();
				widget.color = offColor;
		}
		
		protected virtual bool isInAlarm() {
				return false;
		}
		
		protected override void UpdateEvery() {
				bool currentState = isInAlarm();
				if (pulse) {
						// The first half of each period forces the light off. With 0.4, the light
						// is off for 0.2 s and then follows the alarm for 0.2 s.
						if (Time.time % pulseFrequency < pulseFrequency / 2f) {
								currentState = false;
						} 
				} 
				// The colour is written only on a change. lastState starts false to match the
				// offColor set in Awake.
				if (currentState != lastState) {
						lastState = currentState;
						widget.color = currentState ? onColor : offColor;
				}
		}
}
