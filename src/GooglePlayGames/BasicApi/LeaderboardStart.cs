namespace GooglePlayGames.BasicApi
{
	// <summary>
	// Defines the range of a leaderboard to present.
	// </summary>
	public enum LeaderboardStart
	{
		// <summary>
		// Presents leaderboard entries starting wtih the highest
		// scores
		// </summary>
		TopScores = 1,

		// <summary>
		// Presents the leaderboard entries centered around the current
		// player.
		// </summary>
		PlayerCentered = 2,
	}
}
