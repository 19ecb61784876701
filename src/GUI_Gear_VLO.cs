/*
 * On Start, when a level is active and the advanced landing tutorial applies to the current
 * activity or is flagged, fills the localized "gear_cannotmove" text with the model's VLO divided
 * by MapUtils.meterToKnotDivision and rounded.
 */
using UnityEngine;
public class GUI_Gear_VLO : MonoBehaviour
	{
		private void Start ()
		{
			if (Level.ActiveLevel != null) {
				if(TutorialConfigs.CheckActivityTutorial( RW_Main.Activity, TutorialConfigs.Tutorial.LANDING_ADVANCED) || TutorialConfigs.CheckTutorial(TutorialConfigs.Tutorial.LANDING_ADVANCED))
				{
					this.GetComponent<UILabel>().text = string.Format(Localization.Get("gear_cannotmove"), Mathf.Round(Level.ActiveLevel.AircraftModel.VLO / MapUtils.meterToKnotDivision));
				}
			}
		}
	}
