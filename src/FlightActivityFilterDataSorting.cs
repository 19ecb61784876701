/// <summary>
/// Sort key for filtered flight activity data, by date or reward.
/// </summary>
public enum FlightActivityFilterDataSorting
{
	DATE,
	REWARD
}
