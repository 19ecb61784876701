using PlayFab.ClientModels;
using static StaticConf;
using UnityEngine;
using UnityEngine.U2D;

public class LeaderboardTotalItemView : LeaderboardItemView
{
	[SerializeField]
	private TextLocalized m_txt1;

	[SerializeField]
	private TextLocalized m_txt2;

	[SerializeField]
	private RankView m_rankView;

	[SerializeField]
	private TextLocalized m_txt4;

	private SpriteAtlas m_atlasRef;

	/// <summary>
	/// Call this before SetData so the rank view gets the atlas.
	/// </summary>
	public void SetAtlas(SpriteAtlas atlas)
	{
		m_atlasRef = atlas;
	}

	public override bool SetData(PlayerLeaderboardEntry entryData)
	{
		base.SetData(entryData);
		// Rank 1 is used when PlayFab is not ready or the profile has no Level statistic.
		int rank = 1;
		// Profile and its Statistics list must be non-null here.
		StatisticModel statisticModel = entryData.Profile.Statistics.Find((StatisticModel obj) => obj.Name == "Level");
		if (ApplicationContext.current.isServerPlayfabInitialized && statisticModel != null)
		{
			rank = ApplicationContext.current.serverPlayFab.datasets.GetRankByLevel(statisticModel.Value);
		}
		m_txt1.SetText((entryData.Position + 1).ToString());
		m_txt2.SetText(entryData.StatValue.ToString());
		m_rankView.Init(m_atlasRef, rank);
		m_txt4.SetText(GetDisplayName(entryData));
		// Total rows show every entry.
		return true;
	}

	public override void SetColors(int index, bool selected)
	{
		base.SetColors(index, selected);
		Color leaderboardTextColor = ConstColor.GetLeaderboardTextColor(selected);
		m_txt1.SetColor(leaderboardTextColor);
		m_txt2.SetColor(leaderboardTextColor);
		m_txt4.SetColor(leaderboardTextColor);
	}
}
