// Stand-in for the PlayFab SDK's PlayFab.Internal.PlayFabHttp (game backend SDK): holds the session
// key; an empty key means nobody is logged in. Stand-in, not the vendor's code.
namespace PlayFab.Internal
{
	public static class PlayFabHttp
	{
		private static string s_authKey;

		internal static string AuthKey
		{
			get { return s_authKey; }
		}

		public static void SetAuthKey(string authKey)
		{
			s_authKey = authKey;
		}
	}
}
