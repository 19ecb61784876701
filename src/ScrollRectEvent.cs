using System;
using UnityEngine.EventSystems;

/// <summary>
/// A ScrollRect that tells its owner when the content is dragged and when a drag ends, so the
/// owner can hold the content within limits while the user scrolls.
/// </summary>
public class ScrollRectEvent : UnityEngine.UI.ScrollRect
{
	/// <summary>
	/// Raised after each drag step has moved the content.
	/// </summary>
	public event Action Drag;

	/// <summary>
	/// Raised once the drag is over.
	/// </summary>
	public event Action EndDrag;

	public override void OnDrag(PointerEventData eventData)
	{
		base.OnDrag(eventData);
		Drag.InvokeSafe();
	}

	public override void OnEndDrag(PointerEventData eventData)
	{
		base.OnEndDrag(eventData);
		EndDrag.InvokeSafe();
	}
}
