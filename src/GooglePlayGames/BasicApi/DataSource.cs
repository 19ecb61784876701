namespace GooglePlayGames.BasicApi
{
	/// <summary>
	/// ReadCacheOrNetwork is 0, so an unset value may return cached data.
	/// </summary>
	public enum DataSource
	{
		// <summary>
		// Reads should start by reading cached data, and then
		// move on to only fetching new information from
		// the network, saving data if a cache value wasn't available.
		// </summary>
		ReadCacheOrNetwork = 0,
		// <summary>
		// Reads directly from the network, not using any
		// cached data.
		// </summary>
		ReadNetworkOnly = 1
	}
}
