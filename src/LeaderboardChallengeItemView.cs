using System;
using PlayFab.ClientModels;
using static StaticConf;
using UnityEngine;
using UnityEngine.Events;

public class LeaderboardChallengeItemView : LeaderboardItemView
{
	[SerializeField]
	private TextLocalized m_txt1;

	[SerializeField]
	private TextLocalized m_txt2;

	[SerializeField]
	private TextLocalized m_txt3;

	[SerializeField]
	private TextLocalized m_txt4;

	[SerializeField]
	private UIBaseButton m_replayButton;

	private Action<PlayerLeaderboardEntry> ReplayClick;

	private void Awake()
	{
		m_replayButton.Init(new UnityAction(OnReplayButtonClicked));
	}

	public override bool SetData(PlayerLeaderboardEntry entryData)
	{
		base.SetData(entryData);
		if (ApplicationContext.current.isServerPlayfabInitialized)
		{
			ServerPlayFab serverPlayFab = ApplicationContext.current.serverPlayFab;
			ChallengeConfigData currentChallengeConfigData = serverPlayFab.playerData.GetCurrentChallengeConfigData();
			// Only scores strictly above the challenge Min are shown. Otherwise, or before PlayFab
			// is ready, this returns false and leaves the texts unchanged.
			if (entryData.StatValue > currentChallengeConfigData.Min)
			{
				// Position is zero-based, so the top entry shows as 1.
				m_txt1.SetText((entryData.Position + 1).ToString());
				m_txt2.SetText(currentChallengeConfigData.ConvertLeaderboardScore(entryData.StatValue));
				m_txt3.SetText(GetRewardString(entryData));
				m_txt4.SetText(GetDisplayName(entryData));
				return true;
			}
		}
		return false;
	}

	private string GetRewardString(PlayerLeaderboardEntry entry)
	{
		// Stays empty when PlayFab is not ready or no reward row matches.
		string empty = string.Empty;
		if (ApplicationContext.current.isServerPlayfabInitialized)
		{
			ServerPlayFab serverPlayFab = ApplicationContext.current.serverPlayFab;
			ChallengeData currentChallengeData = serverPlayFab.playerData.GetCurrentChallengeData();
			// Alternates the reward set with the leaderboard version. For example, version 7 gives
			// index 1 and version 8 gives index 0.
			int rewardIndex = serverPlayFab.playerData.lastPlayerChallengeLeaderboard.Version % 2;
			// From and To are inclusive bounds on the zero-based Position.
			ChallengeRewardData challengeRewardData = serverPlayFab.datasets.challengeRewardData.Find((ChallengeRewardData r) => r.Index == rewardIndex && r.Rank == currentChallengeData.Rank && entry.Position >= r.From && entry.Position <= r.To);
			if (challengeRewardData != null)
			{
				empty = "{0} {1}".Format(challengeRewardData.Reward, DialogFormatting.GetCurrencyFromattedFromPlayfabKey(challengeRewardData.Currency));
			}
		}
		return empty;
	}

	public override void SetButton(Action<PlayerLeaderboardEntry> onClick)
	{
		// With no callback the replay button is hidden.
		ReplayClick = onClick;
		((Component)m_replayButton).gameObject.SetActive(onClick != null);
	}

	public override void SetColors(int index, bool selected)
	{
		base.SetColors(index, selected);
		Color leaderboardTextColor = ConstColor.GetLeaderboardTextColor(selected);
		m_txt1.SetColor(leaderboardTextColor);
		m_txt2.SetColor(leaderboardTextColor);
		m_txt3.SetColor(leaderboardTextColor);
		m_txt4.SetColor(leaderboardTextColor);
	}

	private void OnReplayButtonClicked()
	{
		ReplayClick.InvokeSafe(m_entry);
	}
}
