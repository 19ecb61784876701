using PlayFab.ClientModels;
using UnityEngine;

public class LeaderboardHeaderItemView : LeaderboardItemView
{
	[SerializeField]
	private TextLocalized[] m_columnTxts;

	/// <summary>
	/// A header row never shows player entry data.
	/// </summary>
	public override bool SetData(PlayerLeaderboardEntry entryData)
	{
		return false;
	}

	public void SetData(string[] headerKeys)
	{
		// Stops at the shorter array, so extra keys are ignored and extra columns keep their
		// current key.
		for (int i = 0; i < headerKeys.Length && i < m_columnTxts.Length; i++)
		{
			m_columnTxts[i].SetKey(headerKeys[i]);
		}
	}
}
