using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Base of the licence item views that offer two actions (left and right buttons) on one licence.
/// A subclass fills m_inits with what to show for each licence status, and its buttons report
/// back with the view itself, so the page can read the licence from it.
/// </summary>
public abstract class BaseItemView : MonoBehaviour
{
	/// <summary>
	/// What the view shows for each licence status; a null entry shows nothing more.
	/// </summary>
	protected Dictionary<LicenseData.LicenseStatus, Action> m_inits;

	protected LicenseData m_license;

	protected UnityAction<BaseItemView> OnButtonLeftClicked;

	protected UnityAction<BaseItemView> OnButtonRightClicked;

	/// <summary>
	/// The licence the view shows.
	/// </summary>
	public LicenseData license
	{
		get { return m_license; }
	}
}
