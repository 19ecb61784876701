using System;
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;

#pragma warning disable 0649
/// <summary>
/// A leaderboard panel: a title, a header with the column names, the top entries of a statistic
/// and the entries around the player, fetched from PlayFab. The page that holds it gives the
/// column values of each entry and says whether the player's own result counts as ranked; the
/// player's row is highlighted only then. A fetch in flight is dropped by OnPause and Dispose.
/// </summary>
public class LeaderboardView : MonoBehaviour
{
	[SerializeField]
	private TextLocalized m_titleText;

	[SerializeField]
	private LeaderboardHeaderItemView m_header;

	/// <summary>
	/// Template of a row: its TextLocalized children, in hierarchy order, are the columns.
	/// </summary>
	[SerializeField]
	private GameObject m_rowTemplate;

	[SerializeField]
	private Transform m_rowsContainer;

	/// <summary>
	/// Shown between the top entries and the entries around the player when the two do not meet.
	/// </summary>
	[SerializeField]
	private GameObject m_separator;

	private int m_topCount;

	private int m_aroundPlayerCount;

	private Func<PlayerLeaderboardEntry, string[]> m_valorizeColumns;

	private Func<int, bool> m_isPlayerInLeaderboard;

	private readonly List<GameObject> m_rows = new List<GameObject>();

	/// <summary>
	/// Raised by each fetch; an answer that carries an older number is dropped.
	/// </summary>
	private int m_fetchId;

	private bool m_activityIndicatorShown;

	/// <param name="valorizeColumns">Column values of an entry, in the order of columnsKeysInOrder; null leaves the entry out.</param>
	/// <param name="isPlayerInLeaderboard">Given the player's statistic value, whether the player counts as ranked.</param>
	public void Init(string title, int topCount, int aroundPlayerCount, Func<PlayerLeaderboardEntry, string[]> valorizeColumns, Func<int, bool> isPlayerInLeaderboard, string[] columnsKeysInOrder)
	{
		m_topCount = topCount;
		m_aroundPlayerCount = aroundPlayerCount;
		m_valorizeColumns = valorizeColumns;
		m_isPlayerInLeaderboard = isPlayerInLeaderboard;

		m_titleText.SetText(title);
		m_header.SetData(columnsKeysInOrder);
		m_rowTemplate.SetActive(false);
		m_separator.SetActive(false);
	}

	/// <summary>
	/// Fetches the top entries, then the entries around the player, of the given statistic (a
	/// leaderboard), fills the rows, and calls onFetchCompleted with both results. A failed fetch
	/// leaves the rows as they were and does not call back.
	/// </summary>
	public void StartLeaderboardFetching(string statisticName, Action<GetLeaderboardResult, GetLeaderboardAroundPlayerResult> onFetchCompleted)
	{
		int fetchId = ++m_fetchId;
		ShowActivityIndicator();

		PlayerProfileViewConstraints constraints = new PlayerProfileViewConstraints { ShowDisplayName = true, ShowStatistics = true };

		GetLeaderboardRequest topRequest = new GetLeaderboardRequest
		{
			StatisticName = statisticName,
			StartPosition = 0,
			MaxResultsCount = m_topCount,
			ProfileConstraints = constraints
		};

		PlayFabClientAPI.GetLeaderboard(topRequest, (topResult) =>
		{
			if (fetchId != m_fetchId)
			{
				return;
			}

			GetLeaderboardAroundPlayerRequest aroundRequest = new GetLeaderboardAroundPlayerRequest
			{
				StatisticName = statisticName,
				MaxResultsCount = m_aroundPlayerCount,
				ProfileConstraints = constraints
			};

			PlayFabClientAPI.GetLeaderboardAroundPlayer(aroundRequest, (aroundResult) =>
			{
				if (fetchId != m_fetchId)
				{
					return;
				}

				HideActivityIndicator();
				FillRows(topResult, aroundResult);
				onFetchCompleted.InvokeSafe(topResult, aroundResult);
			}, (error) => OnFetchFailed(fetchId, error));
		}, (error) => OnFetchFailed(fetchId, error));
	}

	/// <summary>
	/// The application goes to the background: an answer still on its way is dropped.
	/// </summary>
	public void OnPause()
	{
		m_fetchId++;
		HideActivityIndicator();
	}

	/// <summary>
	/// Drops any fetch in flight and removes the rows.
	/// </summary>
	public void Dispose()
	{
		OnPause();
		ClearRows();
		m_valorizeColumns = null;
		m_isPlayerInLeaderboard = null;
	}

	private void OnFetchFailed(int fetchId, PlayFabError error)
	{
		if (fetchId != m_fetchId)
		{
			return;
		}

		HideActivityIndicator();
		RConsole.Log("LeaderboardView: fetch failed: " + error.GenerateErrorReport(), DebugTags.DEBUG_PLAYFAB);
	}

	private void FillRows(GetLeaderboardResult topResult, GetLeaderboardAroundPlayerResult aroundResult)
	{
		ClearRows();

		string playerId = ApplicationContext.current.isServerPlayfabInitialized ? ApplicationContext.current.serverPlayFab.getUserPlayFabId() : null;
		List<PlayerLeaderboardEntry> topEntries = topResult.Leaderboard ?? new List<PlayerLeaderboardEntry>();
		List<PlayerLeaderboardEntry> aroundEntries = aroundResult.Leaderboard ?? new List<PlayerLeaderboardEntry>();

		int lastTopPosition = -1;
		for (int i = 0; i < topEntries.Count; i++)
		{
			AddRow(topEntries[i], playerId);
			lastTopPosition = Mathf.Max(lastTopPosition, topEntries[i].Position);
		}

		// Entries around the player that the top part already shows are not repeated. A gap
		// between the two parts is marked by the separator.
		bool separatorPlaced = false;
		for (int i = 0; i < aroundEntries.Count; i++)
		{
			PlayerLeaderboardEntry entry = aroundEntries[i];
			if (entry.Position <= lastTopPosition)
			{
				continue;
			}

			if (!separatorPlaced)
			{
				separatorPlaced = true;
				bool gap = lastTopPosition >= 0 && entry.Position > lastTopPosition + 1;
				m_separator.SetActive(gap);
				if (gap)
				{
					m_separator.transform.SetAsLastSibling();
				}
			}

			AddRow(entry, playerId);
		}
	}

	private void AddRow(PlayerLeaderboardEntry entry, string playerId)
	{
		string[] values = m_valorizeColumns != null ? m_valorizeColumns(entry) : null;
		if (values == null)
		{
			return;
		}

		bool isPlayer = entry.PlayFabId == playerId && (m_isPlayerInLeaderboard == null || m_isPlayerInLeaderboard(entry.StatValue));

		GameObject row = Instantiate(m_rowTemplate, m_rowsContainer, false);
		row.name = StringExt.Format("Row_{0}", entry.Position + 1);
		row.SetActive(true);

		TextLocalized[] columns = row.GetComponentsInChildren<TextLocalized>(true);
		Color textColor = StaticConf.ConstColor.GetLeaderboardTextColor(isPlayer);
		for (int i = 0; i < columns.Length && i < values.Length; i++)
		{
			columns[i].SetText(values[i]);
			columns[i].SetColor(textColor);
		}

		m_rows.Add(row);
	}

	private void ClearRows()
	{
		for (int i = 0; i < m_rows.Count; i++)
		{
			if (m_rows[i] != null)
			{
				Destroy(m_rows[i]);
			}
		}
		m_rows.Clear();
		if (m_separator != null)
		{
			m_separator.SetActive(false);
		}
	}

	private void ShowActivityIndicator()
	{
		if (!m_activityIndicatorShown)
		{
			m_activityIndicatorShown = true;
			ApplicationContext.current.ui.ShowFullScreenActivityIndicator();
		}
	}

	private void HideActivityIndicator()
	{
		if (m_activityIndicatorShown)
		{
			m_activityIndicatorShown = false;
			ApplicationContext.current.ui.HideFullScreenActivityIndicator();
		}
	}
}
#pragma warning restore 0649
