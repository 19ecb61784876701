// Stand-in for the PlayFab SDK's shared request/result bases and player data records
// (PlayFab.SharedModels / PlayFab.ClientModels): plain data classes with the fields the game reads
// and sets. Stand-in, not the vendor's code.
using System;
using System.Collections.Generic;

namespace PlayFab.SharedModels
{
	public class PlayFabRequestCommon
	{
	}

	public class PlayFabResultCommon
	{
		/// <summary>The customData the caller passed with its request.</summary>
		public object CustomData;
	}
}

namespace PlayFab.ClientModels
{
	public class UserDataRecord
	{
		public string Value;
		public DateTime LastUpdated;
	}

	public class StatisticValue
	{
		public string StatisticName;
		public int Value;
	}

	public class UserTitleInfo
	{
		public string DisplayName;
		public string AvatarUrl;
	}

	public class UserFacebookInfo
	{
		public string FacebookId;
	}

	public class UserGoogleInfo
	{
		public string GoogleId;
	}

	public class UserAccountInfo
	{
		public string PlayFabId;
		public DateTime Created;
		public UserTitleInfo TitleInfo;
		/// <summary>Null when no Facebook account is linked.</summary>
		public UserFacebookInfo FacebookInfo;
		/// <summary>Null when no Google account is linked.</summary>
		public UserGoogleInfo GoogleInfo;
	}

	public class GetPlayerCombinedInfoRequestParams
	{
		public bool GetUserAccountInfo;
		public bool GetUserData;
		public bool GetUserReadOnlyData;
		/// <summary>Null asks for every key.</summary>
		public List<string> UserReadOnlyDataKeys;
		public bool GetTitleData;
		/// <summary>Accepted; this stand-in keeps no inventory, so nothing is returned for it.</summary>
		public bool GetUserInventory;
		public bool GetUserVirtualCurrency;
		public bool GetPlayerStatistics;
	}

	/// <summary>Each part is filled only when the request parameters asked for it.</summary>
	public class GetPlayerCombinedInfoResultPayload
	{
		public UserAccountInfo AccountInfo;
		public Dictionary<string, UserDataRecord> UserData;
		public Dictionary<string, UserDataRecord> UserReadOnlyData;
		public Dictionary<string, string> TitleData;
		public Dictionary<string, int> UserVirtualCurrency;
		public List<StatisticValue> PlayerStatistics;
	}
}
