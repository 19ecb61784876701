/// <summary>
/// Menu state kept across scene loads for the length of a session: the pages to go back to, the
/// airport the player left the map on, and what the player went to fly, so that the menu reopens
/// where the player left it. ApplicationContext clears it when the session restarts.
/// </summary>
public static class SessionMenuValue
{
	/// <summary>
	/// What the player left the menu for. HomeContent reads it on return to reopen the map after a
	/// flight or the licences after an exam.
	/// </summary>
	public enum PlayedGameType
	{
		NONE,
		FLIGHT,
		EXAM
	}

	public static PlayedGameType LastPlayedGameType = PlayedGameType.NONE;

	/// <summary>
	/// Airplane whose licence exam (or practice) was played last; LicensesContent reopens on it.
	/// </summary>
	public static string AirplaneExamPlayed;

	/// <summary>
	/// The airport selected on the map when a flight was started from it.
	/// </summary>
	public static RW_Airport MenuExitAirportSelected;

	/// <summary>
	/// contentName of the page AirplanesContent returns to, or null.
	/// </summary>
	public static string AirplanesContentPreviousPage;

	/// <summary>
	/// contentName of the page LicensesContent returns to, or null.
	/// </summary>
	public static string LicensesContentPreviousPage;

	/// <summary>
	/// Forgets what was played and the pages to return to. The exit airport is kept: the map
	/// still opens on it (ApplicationContext clears it separately on a restart).
	/// </summary>
	public static void Reset()
	{
		LastPlayedGameType = PlayedGameType.NONE;
		AirplaneExamPlayed = null;
		AirplanesContentPreviousPage = null;
		LicensesContentPreviousPage = null;
	}
}
