// Stand-in for the PlayFab SDK's login and account models (PlayFab.ClientModels): plain data
// classes with the fields the game reads and sets. Stand-in, not the vendor's code.
using System;
using System.Collections.Generic;
using PlayFab.SharedModels;

namespace PlayFab.ClientModels
{
	public class LoginWithCustomIDRequest : PlayFabRequestCommon
	{
		public string TitleId;
		public string CustomId;
		public bool? CreateAccount;
		public GetPlayerCombinedInfoRequestParams InfoRequestParameters;
	}

	public class LoginWithAndroidDeviceIDRequest : PlayFabRequestCommon
	{
		public string TitleId;
		public string AndroidDeviceId;
		public string AndroidDevice;
		public string OS;
		public bool? CreateAccount;
		public GetPlayerCombinedInfoRequestParams InfoRequestParameters;
	}

	public class LoginResult : PlayFabResultCommon
	{
		public string PlayFabId;
		public string SessionTicket;
		public bool NewlyCreated;
		/// <summary>The login before this one; null for a new account.</summary>
		public DateTime? LastLoginTime;
		public GetPlayerCombinedInfoResultPayload InfoResultPayload;
	}

	public class GetAccountInfoRequest : PlayFabRequestCommon
	{
	}

	public class GetAccountInfoResult : PlayFabResultCommon
	{
		public UserAccountInfo AccountInfo;
	}

	public class UpdateUserTitleDisplayNameRequest : PlayFabRequestCommon
	{
		public string DisplayName;
	}

	public class UpdateUserTitleDisplayNameResult : PlayFabResultCommon
	{
		public string DisplayName;
	}

	public class UpdateAvatarUrlRequest : PlayFabRequestCommon
	{
		public string ImageUrl;
	}

	public class EmptyResponse : PlayFabResultCommon
	{
	}

	public class WriteClientPlayerEventRequest : PlayFabRequestCommon
	{
		public string EventName;
		public Dictionary<string, object> Body;
	}

	public class WriteEventResponse : PlayFabResultCommon
	{
		public string EventId;
	}
}
