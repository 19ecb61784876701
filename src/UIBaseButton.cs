/*
 * Extends Unity's Button to drive a list of GraphicTransitionBehaviour components from pointer and
 * submit events. It tracks whether the pointer is over the button and whether it is held down, so
 * it can pick the highlighted, pressed or normal look. Transitions are initialized once from Awake
 * or Init, guarded by m_initialized. Clicks invoke onClick and play the click sound only while
 * m_isInteractable is set, a flag separate from Button's own interactable.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.U2D;

/// <summary>
/// Base class for all buttons on the UI system.
/// </summary>
public class UIBaseButton : Button, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler

{
	#region FIELDS
	[Header("UIButton fields")]
	[SerializeField]
	protected GraphicTransitionBehaviour[] m_transitions;
	[SerializeField]
	private TextLocalized m_labelText;
	[SerializeField]
	private Image m_image;
	[SerializeField]
	private Image m_colliderImage;

	/// <summary>
	/// m_isOver stops repeated enter events from restarting the highlight; m_isHolding makes
	/// re-entering while held show the pressed look.
	/// </summary>
	private bool m_isOver = false;
	private bool m_isHolding = false;

	private bool m_initialized;


	protected bool m_isInteractable = true;
	#endregion

	#region BUILD-IN METHODS
	protected override void Awake ()
	{
		base.Awake();
		InternalInitialize();
	}
	#endregion

	#region INITIALIZATION
	private void InternalInitialize()
	{
		if (!m_initialized)
		{
			ReinitGraphicsTransition ();
		}
	}

	/// <summary>
	/// Calling this again re-runs each transition's Init, which recaptures the targets' current
	/// look as their normal state.
	/// </summary>
	public void ReinitGraphicsTransition()
	{
		for (int i = 0; i < m_transitions.Length; i++)
		{
			m_transitions [i].Init ();
		}

		m_initialized = true;
	}

	public virtual void Init(UnityAction OnButtonClicked)
	{
		// Clears every existing listener, so a button keeps at most the one callback passed here.
		ResetCallback ();
		if (OnButtonClicked != null)
		{
			onClick.AddListener (OnButtonClicked);
		}

		InternalInitialize ();
	}
	#endregion

	#region SETTERS
	public void SetImage(SpriteAtlas atlas, string spriteName)
	{
		m_image.sprite = atlas.GetSprite (spriteName);
	}

	public void SetLabelKey(string labelKey)
	{
		m_labelText.SetKey( labelKey );
	}

	public void SetLabelString( string labelString )
	{
		m_labelText.SetText(labelString);
	}

	#endregion

	#region CALLBACK_MANAGEMENT
	public void ResetCallback()
	{
		onClick.RemoveAllListeners ();
	}
	#endregion

	#region UI_INTERACTION
	public override void OnSubmit (BaseEventData eventData)
	{
		if (m_isInteractable)
		{
			base.OnSubmit (eventData);
			ApplicationContext.current.audioManager.PlayFXOneShot (ApplicationContext.current.audioManager.audioReferences.buttonClick);
		}

		// The press look runs even when not interactable; NormalTargets is scheduled by name, so
		// renaming it stops the reset from happening.
		PressTargets ();
		Invoke ("NormalTargets", 0.1f);
	}
	#endregion

	#region IMPLEMENTED_INTERFACES_METHODS
	void IPointerEnterHandler.OnPointerEnter (PointerEventData eventData)
	{
		OnSelect (eventData);
	}
	public override void OnSelect (BaseEventData eventData)
	{
		if(!m_isOver)
		{
			if(!m_isHolding)
			{
				HighLightTargets();
			}
			else
			{
				PressTargets();
			}

			m_isOver = true;
		}
	}

	void IPointerExitHandler.OnPointerExit (PointerEventData eventData)
	{
		OnDeselect (eventData);
	}
	public override void OnDeselect (BaseEventData eventData)
	{
		if(m_isOver)
		{
			NormalTargets();
			m_isOver = false;
		}
	}
	/// <summary>
	/// Select goes through the event system's selection and so through OnSelect; PressTargets runs
	/// after it so the pressed look wins.
	/// </summary>
	void IPointerDownHandler.OnPointerDown (PointerEventData eventData)
	{
		Select ();
		PressTargets();
		m_isHolding = true;
	}

	void IPointerUpHandler.OnPointerUp (PointerEventData eventData)
	{
		if(m_isOver)
		{
			HighLightTargets();
		}
		else
		{
			NormalTargets();
		}
		m_isHolding = false;
	}

	/// <summary>
	/// Explicitly reimplementing the interface replaces Button's own click handling for events
	/// dispatched through IPointerClickHandler, so clicks depend on m_isInteractable rather than
	/// Button.interactable.
	/// </summary>
	void IPointerClickHandler.OnPointerClick (PointerEventData eventData)
	{
		if (onClick != null && m_isInteractable)
		{
			onClick.Invoke();
			ApplicationContext.current.audioManager.PlayFXOneShot(ApplicationContext.current.audioManager.audioReferences.buttonClick);
		}
	}
	#endregion

	#region UTILITIES
	public void SetInteractable(bool _interactable)
	{
		// Calls made before the transitions are initialized are ignored and leave the flag
		// unchanged.
		if(m_initialized)
		{
			m_isInteractable = _interactable;
			if(!m_isInteractable)
			{
				DisableTargets();
			}
			else
			{
				EnableTargets();
			}
		}
	}

	public void SetColliderActive(bool active)
	{
		m_colliderImage.raycastTarget = active;
	}
	#endregion

	#region ANIMATIONS
		void PressTargets()
	{
		for (int i = 0; i < m_transitions.Length; i++)
		{
			m_transitions [i].Press ();
		}
	}

	void HighLightTargets()
	{
		for (int i = 0; i < m_transitions.Length; i++)
		{
			m_transitions [i].Highlight();
		}
	}

	void NormalTargets()
	{
		for (int i = 0; i < m_transitions.Length; i++)
		{
			m_transitions [i].Normal ();
		}
	}

	protected void DisableTargets()
	{
		for (int i = 0; i < m_transitions.Length; i++)
		{
			m_transitions [i].Disable ();
		}
	}

	protected void EnableTargets()
	{
		for (int i = 0; i < m_transitions.Length; i++)
		{
			m_transitions [i].Enable ();
		}
	}
	#endregion
}
