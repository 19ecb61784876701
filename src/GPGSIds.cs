/// <summary>
/// Holds achievement and leaderboard identifiers as string constants, so callers refer to a named
/// constant rather than a literal. Being const, each value is compiled into every call site, so any
/// code that uses a changed value must be rebuilt to pick it up.
/// </summary>
public static class GPGSIds
{
	/// <summary>
	/// Achievement and leaderboard entries are interleaved rather than grouped, and their order has
	/// no effect.
	/// </summary>
	public const string achievement_flight_officer = "<ACHIEVEMENT_FLIGHT_OFFICER_ID>";
	public const string achievement_captain = "<ACHIEVEMENT_CAPTAIN_ID>";
	public const string achievement_rts_captain = "<ACHIEVEMENT_RTS_CAPTAIN_ID>";
	public const string achievement_first_officer = "<ACHIEVEMENT_FIRST_OFFICER_ID>";
	public const string leaderboard_high_point = "<LEADERBOARD_HIGH_POINT_ID>";
	public const string leaderboard_gliding = "<LEADERBOARD_GLIDING_ID>";
	public const string leaderboard_late_takeoff = "<LEADERBOARD_LATE_TAKEOFF_ID>";
	public const string achievement_senior_captain = "<ACHIEVEMENT_SENIOR_CAPTAIN_ID>";
	public const string leaderboard_landing_competition = "<LEADERBOARD_LANDING_COMPETITION_ID>";
	public const string leaderboard_low_fly = "<LEADERBOARD_LOW_FLY_ID>";
	public const string leaderboard_fast_landing_competition = "<LEADERBOARD_FAST_LANDING_COMPETITION_ID>";
	public const string achievement_junior_flight_officer = "<ACHIEVEMENT_JUNIOR_FLIGHT_OFFICER_ID>";
	public const string achievement_commercial_rts_captain = "<ACHIEVEMENT_COMMERCIAL_RTS_CAPTAIN_ID>";
	public const string leaderboard_fast_speed = "<LEADERBOARD_FAST_SPEED_ID>";
	public const string achievement_senior_rts_captain = "<ACHIEVEMENT_SENIOR_RTS_CAPTAIN_ID>";
}
