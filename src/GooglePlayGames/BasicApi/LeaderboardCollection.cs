namespace GooglePlayGames.BasicApi
{
	// <summary>
	// Specifies the collection of leaderboards to load/present.
	// </summary>
	public enum LeaderboardCollection
	{
		// <summary>
		// Leaderboards that represent the player's physical proximity (typically
		// on a map).  These leaderboards are not present in the
		// <see cref="GooglePlayGames.BasicApi.LeaderboardCollection.Social"/> spanning leaderboards.
		// </summary>
		Public = 1,

		// <summary>
		// Leaderboards that represent reported scores from friends.  These leaderboard
		// specifically do not have locational component, and are usually not present
		// in <see cref="GooglePlayGames.BasicApi.LeaderboardCollection.Public"/> leaderboards.
		// </summary>
		Social = 2,
	}
}
