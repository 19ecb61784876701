/*
 * Turns a selector index into a level panel index by adding panelGroup, and snaps the selector
 * back when the level refuses the choice.
 */
using UnityEngine;

public class GUI_PanelManager : MonoBehaviour
{
	public int panelGroup;

	private SingleControlManager_Selector selector;

	private void Awake()
	{
		this.selector = base.GetComponent<SingleControlManager_Selector>();
	}

	public void OnSelectionChange()
	{
		// -99 is treated as no selection and ignored.
		if (this.selector.SelectedIndex == -99)
		{
			return;
		}
		if (Level.ActiveLevel.canSelectControlPanel(this.selector.SelectedIndex + this.panelGroup))
		{
			Level.ActiveLevel.CurrentPanelIndex = this.selector.SelectedIndex + this.panelGroup;
		}
		else
		{
			int currentPanelIndex = Level.ActiveLevel.CurrentPanelIndex;
			// Snapping back happens only when the current panel lies in this group, panelGroup to
			// panelGroup+2; for example, group 3 with panel 4 restores index 1.
			if (currentPanelIndex >= this.panelGroup && currentPanelIndex <= this.panelGroup + 2)
			{
				this.selector.SelectedIndex = currentPanelIndex - this.panelGroup;
			}
		}
	}
}
