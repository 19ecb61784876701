/*
 * Keeps only the currently selected UIBaseToggle of a group and turns the previous one off when
 * another is selected; Register stores no list of members.
 */
using UnityEngine;

public class UIToggleGroup : MonoBehaviour
{
	[SerializeField]
	private bool m_AllowSwitchOff;

	public bool isAllowSwitchOff
	{
		get{return m_AllowSwitchOff;}
	}

	private UIBaseToggle selectedToggle;

	public void Register(UIBaseToggle toggle, bool defaulSelected = false)
	{
		if(defaulSelected) Select(toggle);
	}

	public void Select(UIBaseToggle toggle)
	{
		// Selecting the already selected toggle turns it off and then on again, firing both
		// callbacks.
		if (selectedToggle != null) 
		{
			selectedToggle.Toggle (false);
		}

		selectedToggle = toggle;
		toggle.Toggle (true);
	}

	public void GraphicSelect(UIBaseToggle toggle)
	{
		if (selectedToggle != null) 
		{
			selectedToggle.GraphicToggle (false);
		}

		selectedToggle = toggle;
		toggle.GraphicToggle (true);
	}
}
