namespace Com.Google.Android.Gms.Games.Stats
{
	using Com.Google.Android.Gms.Common.Api;
	using UnityEngine;

	/// <summary>
	/// Abstract translation of Android's com.google.android.gms.games.stats.Stats class.
	/// </summary>
	public interface Stats
	{
		/// <summary>
		/// Loads a PlayerStats object containing stats about the current player.
		/// </summary>
		/// <returns>The player stats result object with the PendingResult in it.</returns>
		/// <param name="apiClient">Api client.</param>
		/// <param name="forceReload">If set to <c>true</c> then don't return the cached copy.</param>
		Com.Google.Android.Gms.Common.Api.PendingResult<Stats_LoadPlayerStatsResultObject> loadPlayerStats(
			GoogleApiClient apiClient, 
			bool forceReload);
	}






	/// <summary>
	/// Abstract translation of Android's
	/// com.google.android.gms.games.stats.Stats_LoadPlayerStatsResult class.
	/// </summary>
	public interface Stats_LoadPlayerStatsResult : Result
	{
		/// <summary>
		/// Gets the player stats object.
		/// </summary>
		/// <returns>The player stats.</returns>
		PlayerStats getPlayerStats();
	}
}
