/*
 * Turns the button into an on/off toggle: Awake registers Click as the click listener, and Click
 * either flips the state or routes selection through an optional UIToggleGroup so only one toggle
 * in the group is on. Toggle applies a state and fires the value-changed callback and the OnClick
 * event. The Graphic variants change only the visuals and ToggleBehaviour hooks, without firing
 * callbacks.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System;

public class UIBaseToggle : UIBaseButton
{
	#region FIELDS
	[Header("UIBaseToggle fields")]
	[SerializeField]
	private GameObject m_toggleImage;
	[SerializeField]
	private ToggleBehaviour[] m_toggleBehaviours;
	[SerializeField]
	private UIToggleGroup m_toggleGroup;
	[SerializeField]
	private bool m_isSelected;

	Action<bool> OnToggleValueChanged;
	#endregion

	public event Action<bool> OnClick;

	public bool isSelected
	{
		get { return m_isSelected; }
	}

	#region BUILD-IN METHODS
	protected override void Awake ()
	{
		base.Awake ();
		// Click takes no arguments, so this binds to the UnityAction overload of Init.
		Init (Click);	
	}
	#endregion

	#region INITIALIZATION

		/// <summary>
		/// Declared without override, so it hides the base method; the base class's own
		/// initialization calls the base version, which does not hide m_toggleImage.
		/// </summary>
		public  void ReinitGraphicsTransition()
	{

		base.ReinitGraphicsTransition ();
		m_toggleImage.SetActive (false);
	}
	public void Init(Action<bool> onToggleValueChanged, bool startsSelected, UIToggleGroup toggleGroup = null)
	{
		m_isSelected = startsSelected;
		Init (onToggleValueChanged, toggleGroup);
	}
	public void Init(Action<bool> onToggleValueChanged, UIToggleGroup toggleGroup = null)
	{
		OnToggleValueChanged = onToggleValueChanged;

		if(toggleGroup != null)
		{
			m_toggleGroup = toggleGroup;
		}

		// With a group, Register only acts when m_isSelected is true and then goes through Toggle,
		// which fires the callbacks; an unselected toggle in a group is left as it is.
		if(m_toggleGroup != null)
		{
			m_toggleGroup.Register(this, m_isSelected);
		}
		else
		{
			Toggle(m_isSelected);
		}
	}

	public void InitWithGraphicToggle(Action<bool> onToggleValueChanged, bool startsSelected, UIToggleGroup toggleGroup = null)
	{
		m_isSelected = startsSelected;
		OnToggleValueChanged = onToggleValueChanged;

		if(toggleGroup != null)
		{
			m_toggleGroup = toggleGroup;
		}

		if(m_toggleGroup != null)
		{
			m_toggleGroup.Register(this, m_isSelected);
		}
		else
		{
			GraphicToggle(m_isSelected);
		}
	}
	#endregion


	#region PUBLIC_METHODS
	public void Click()
	{
		if(m_toggleGroup != null)
		{
			if(!m_isSelected) m_toggleGroup.Select(this);
			else 
			{
				// Clicking the selected toggle in a group turns it off only when the group allows
				// switching off.
				if(m_toggleGroup.isAllowSwitchOff) Toggle (false);
			}
		}
		else
		{
			if(!m_isSelected)Toggle(true);
			else   Toggle(false);
		}
	}

	public void Toggle(bool active)
	{
		m_isSelected = active;
		OnToggleValueChanged.InvokeSafe (m_isSelected);
		OnClick.InvokeSafe (m_isSelected);

		for(int i=0; i<m_toggleBehaviours.Length;i++)
		{
			m_toggleBehaviours[i].ToggleChange(m_isSelected);
		}

		m_toggleImage.SetActive (m_isSelected);
	}

	public void GraphicClick()
	{
		if(m_toggleGroup != null)
		{
			if(!m_isSelected) m_toggleGroup.GraphicSelect(this);
			else 
			{
				if(m_toggleGroup.isAllowSwitchOff) GraphicToggle (false);
			}
		}
		else
		{
			if(!m_isSelected)GraphicToggle(true);
			else   GraphicToggle(false);
		}
	}

	public void GraphicToggle(bool active)
	{
		m_isSelected = active;


		// The check mark stays hidden while not interactable, even if the state is selected.
		m_toggleImage.SetActive (active && m_isInteractable);

		for(int i=0; i<m_toggleBehaviours.Length;i++)
		{
			m_toggleBehaviours[i].ToggleChange(m_isSelected);
		}
		if (active) 
		{

			Select ();

		}
	}

	/// <summary>
	/// Hides the base method and skips its initialization check; disabling also clears the selected
	/// state visually.
	/// </summary>
	public void SetInteractable(bool _interactable)
	{
		m_isInteractable = _interactable;

		if(!m_isInteractable)
		{
			GraphicToggle(false);
			DisableTargets();
		}
		else
		{
			EnableTargets();
		}

	}

	#endregion
}
