/*
 * Button that passes a fixed index to its click callback, with pointer clicks calling OnClick
 * directly. The UnityAction Init wraps a plain callback so it runs through the same path via
 * OnBaseClick.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class UIIndexedButton : UIBaseButton, IPointerClickHandler
{
	private Action<int> onClickIdx;
	private int m_index;

	#region INITIALIZATION
	public override void Init (UnityAction OnButtonClicked)
	{
		onClickIdx = OnBaseClick;
		base.Init(OnButtonClicked);
	}

	public void Init(Action<int> OnButtonClicked, int index)
	{
		onClickIdx = OnButtonClicked;
		m_index = index;
		base.Init(OnClick);
	}
	#endregion

	#region IMPLEMENTED_INTERFACES_METHODS
	public override void OnSubmit (BaseEventData eventData)
	{
		base.OnSubmit (eventData);
		OnClick();
	}
	void IPointerClickHandler.OnPointerClick (PointerEventData eventData)
	{
		OnClick();
	}
	#endregion

	#region UTILITIES
	void OnClick()
	{
		if (m_isInteractable)
		{
			onClickIdx.InvokeSafe(m_index);
		}
		// The click sound plays even when not interactable.
		ApplicationContext.current.audioManager.PlayFXOneShot(ApplicationContext.current.audioManager.audioReferences.buttonClick);
	}

	/// <summary>
	/// Ignores the index and forwards to the listeners on onClick.
	/// </summary>
	void OnBaseClick(int idx)
	{
		if (onClick != null)onClick.Invoke();
	}
	#endregion
}
