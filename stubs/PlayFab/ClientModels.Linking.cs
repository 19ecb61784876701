// Stand-in for the PlayFab SDK's account-linking, Facebook login and title data models
// (PlayFab.ClientModels): plain data classes with the fields the game reads and sets. Stand-in, not
// the vendor's code.
using System.Collections.Generic;
using PlayFab.SharedModels;

namespace PlayFab.ClientModels
{
	public class LoginWithFacebookRequest : PlayFabRequestCommon
	{
		public string TitleId;
		public string AccessToken;
		public bool? CreateAccount;
		public GetPlayerCombinedInfoRequestParams InfoRequestParameters;
	}

	public class LinkFacebookAccountRequest : PlayFabRequestCommon
	{
		public string AccessToken;
		public bool? ForceLink;
	}

	public class LinkFacebookAccountResult : PlayFabResultCommon
	{
	}

	public class UnlinkFacebookAccountRequest : PlayFabRequestCommon
	{
	}

	public class UnlinkFacebookAccountResult : PlayFabResultCommon
	{
	}

	public class UnlinkAndroidDeviceIDRequest : PlayFabRequestCommon
	{
		/// <summary>Null unlinks the device ids of the account.</summary>
		public string AndroidDeviceId;
	}

	public class UnlinkAndroidDeviceIDResult : PlayFabResultCommon
	{
	}

	public class GetTitleDataRequest : PlayFabRequestCommon
	{
		/// <summary>Null asks for every key.</summary>
		public List<string> Keys;
	}

	public class GetTitleDataResult : PlayFabResultCommon
	{
		public Dictionary<string, string> Data;
	}
}
