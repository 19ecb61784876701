// Stand-in for the PlayFab SDK's PlayFab.PlayFabSettings (game backend SDK): a plain holder of the
// title id the code sets before logging in. Stand-in, not the vendor's code.
namespace PlayFab
{
	public static class PlayFabSettings
	{
		public static string TitleId;
	}
}
