using System;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Base of a leaderboard row: keeps the entry it shows, colours the row by its position and by
/// whether it is the player's, and offers an optional click on the entry.
/// </summary>
public abstract class LeaderboardItemView : MonoBehaviour
{
	[SerializeField]
	private Image m_background;

	/// <summary>
	/// Row backgrounds alternate between these two; a selected (the player's) row uses the third.
	/// </summary>
	[SerializeField]
	private Color m_evenRowColor = new Color(1f, 1f, 1f, 0.05f);

	[SerializeField]
	private Color m_oddRowColor = new Color(1f, 1f, 1f, 0.1f);

	[SerializeField]
	private Color m_selectedRowColor = new Color(1f, 1f, 1f, 0.8f);

	protected PlayerLeaderboardEntry m_entry;

	/// <summary>
	/// Keeps the entry. Returns whether the row is to be shown; a subclass decides from the entry.
	/// </summary>
	public virtual bool SetData(PlayerLeaderboardEntry entryData)
	{
		m_entry = entryData;
		return true;
	}

	/// <summary>
	/// Rows have no click unless a subclass offers one.
	/// </summary>
	public virtual void SetButton(Action<PlayerLeaderboardEntry> onClick)
	{
	}

	public virtual void SetColors(int index, bool selected)
	{
		if (selected)
		{
			m_background.color = m_selectedRowColor;
		}
		else
		{
			m_background.color = index % 2 == 0 ? m_evenRowColor : m_oddRowColor;
		}
	}

	/// <summary>
	/// The entry's display name without its last 4 characters (the discriminator added to make
	/// names unique), e.g. "Pilot1234" shows "Pilot". Names of 4 or fewer characters are kept.
	/// </summary>
	protected string GetDisplayName(PlayerLeaderboardEntry entry)
	{
		string displayName = entry.DisplayName ?? string.Empty;

		if (displayName.Length > 4)
		{
			displayName = displayName.Remove(displayName.Length - 4);
		}

		return displayName;
	}
}
