/*
 * Highlights whichever navigation target, mission or custom, the state manager has selected. The
 * highlight is refreshed on enable and after each OnSwitch toggles the selection.
 */
using UnityEngine;

public class GUI_NavigationManager_Switch : MonoBehaviour
{
	public Color colorOn;

	public Color colorOff;

	public UILabel missionTargetLabel;

	public GUI_Target_Distance_Mission_Label missionTargetDistanceLabel;

	public UILabel customTargetLabel;

	public GUI_Target_Distance_Custom_Label customTargetDistanceLabel;

	private void OnEnable()
	{
		this.RefreshLabels();
	}

	public void OnSwitch()
	{
		StateManager.ActiveStateManager.SwitchMissionCustom();
		this.RefreshLabels();
	}

	private void RefreshLabels()
	{
		// Only the selected target's distance label stays enabled; the other is disabled and its
		// text set to a dash placeholder, so it shows no distance while inactive.
		if (StateManager.ActiveStateManager.missionTargetSelected)
		{
			this.missionTargetLabel.color = this.colorOn;
			this.customTargetLabel.color = this.colorOff;
			this.missionTargetDistanceLabel.enabled = true;
			this.customTargetDistanceLabel.enabled = false;
			this.customTargetDistanceLabel.GetComponent<UILabel>().text = " - - -";
		}
		else
		{
			this.customTargetLabel.color = this.colorOn;
			this.missionTargetLabel.color = this.colorOff;
			this.customTargetDistanceLabel.enabled = true;
			this.missionTargetDistanceLabel.enabled = false;
			this.missionTargetDistanceLabel.GetComponent<UILabel>().text = " - - -";
		}
	}
}
