/*
 * Supplies the speed delta in knots (current minus target speed, divided by 0.514444 and
 * truncated) to the base label, or 0 when the speed sensor is damaged or the aircraft is not both
 * aligned for landing and in range. It also shows a named reference speed and its value, but only
 * for names unlocked by tutorials in Start.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GUI_ILS_DeltaLabel_Speed : GUI_ILS_DeltaLabel
	{
		public UILabel CSpeedLabel;
		public UILabel CSpeedValue;
		
		/// <summary>
		/// Holds the reference speed names allowed on screen; it is filled once in Start and
		/// checked every Update.
		/// </summary>
		HashSet<string> activatedVInfo = new HashSet<string>();

		void Start()
		{
            if (TutorialConfigs.CheckActivityTutorial(RW_Main.Activity, TutorialConfigs.Tutorial.LANDING_ADVANCED) || TutorialConfigs.CheckTutorial(TutorialConfigs.Tutorial.LANDING_ADVANCED))
            {
				activatedVInfo.Add("VLO");
				activatedVInfo.Add("VREF");
			}
            if (TutorialConfigs.CheckActivityTutorial(RW_Main.Activity, TutorialConfigs.Tutorial.TAKEOFF_COMPLETE) || TutorialConfigs.CheckTutorial(TutorialConfigs.Tutorial.TAKEOFF_COMPLETE))
            {
				activatedVInfo.Add("VR");
			}
		}
		
		protected override int getDeltaValue ()
		{
			if (Level.ActiveLevel.ActiveAircraft.damageManager.speedSensor.isCurrentyDamaged) {
				return 0;
			}
			if (!RW_NavigationManager.instance.NavigationState.isAlignedForLanding || !RW_NavigationManager.instance.NavigationState.isInRange) {
				return 0;
			}
			return (int)((StateManager.ActiveStateManager.Speed - RW_NavigationManager.instance.NavigationState.targetSpeed) / 0.514444f);
		}

		protected override void Update ()
		{
			// The delta readout always runs; the reference speed pair below is optional and is
			// skipped when CSpeedLabel is unassigned.
			base.Update ();

			if (CSpeedLabel == null) return;

			// The pair shows only when the speed sensor works and the state's label is non-empty
			// and unlocked, so for example VR stays hidden until the takeoff tutorial applies.
			if (!Level.ActiveLevel.ActiveAircraft.damageManager.speedSensor.isCurrentyDamaged
			    && !string.IsNullOrEmpty(RW_NavigationManager.instance.NavigationState.CSpeedLabel)
			    && activatedVInfo.Contains(RW_NavigationManager.instance.NavigationState.CSpeedLabel)) {

				CSpeedLabel.text = RW_NavigationManager.instance.NavigationState.CSpeedLabel;
				// Rounded to whole knots: 72.02 / 0.514444 ≈ 140.0, which shows as "140".
				CSpeedValue.text = Mathf.Round(RW_NavigationManager.instance.NavigationState.CSpeedValue / 0.514444f).ToString();

				CSpeedLabel.enabled = true;
				CSpeedValue.enabled = true;
			} else {
				CSpeedLabel.enabled = false;
				CSpeedValue.enabled = false;
			}
		}
	}
