// Stand-in for the PlayFab SDK's leaderboard models (PlayFab.ClientModels): plain data classes with
// the fields the game reads and sets. Stand-in, not the vendor's code.
using System;
using System.Collections.Generic;
using PlayFab.SharedModels;

namespace PlayFab.ClientModels
{
	public class PlayerProfileViewConstraints
	{
		public bool ShowDisplayName;
		public bool ShowStatistics;
	}

	public class StatisticModel
	{
		public string Name;
		public int Value;
	}

	public class PlayerProfileModel
	{
		public string PlayerId;
		public string DisplayName;
		public List<StatisticModel> Statistics;
	}

	public class PlayerLeaderboardEntry
	{
		public string PlayFabId;
		public string DisplayName;
		public int StatValue;
		/// <summary>0 for the best value.</summary>
		public int Position;
		public PlayerProfileModel Profile;
	}

	public class GetLeaderboardRequest : PlayFabRequestCommon
	{
		public string StatisticName;
		public int StartPosition;
		public int? MaxResultsCount;
		public PlayerProfileViewConstraints ProfileConstraints;
		public int? Version;
	}

	public class GetLeaderboardResult : PlayFabResultCommon
	{
		public List<PlayerLeaderboardEntry> Leaderboard;
		public int Version;
		public DateTime? NextReset;
	}

	public class GetLeaderboardAroundPlayerRequest : PlayFabRequestCommon
	{
		public string StatisticName;
		/// <summary>Null asks about the logged-in player.</summary>
		public string PlayFabId;
		public int? MaxResultsCount;
		public PlayerProfileViewConstraints ProfileConstraints;
		public int? Version;
	}

	public class GetLeaderboardAroundPlayerResult : PlayFabResultCommon
	{
		public List<PlayerLeaderboardEntry> Leaderboard;
		public int Version;
		public DateTime? NextReset;
	}
}
