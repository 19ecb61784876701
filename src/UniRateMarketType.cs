/// <summary>
/// Types of services apps can use to be rated and queried for review.
/// </summary>
public enum UniRateMarketType
{
	/// <summary>
	/// GooglePlay is 0, so an unset market type means GooglePlay.
	/// </summary>
	GooglePlay,
	AmazonAppstore,
}
