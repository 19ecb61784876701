public enum RW_FlightActivityState
{
	UNUSABLE = 0,	// for activity data not yet intialized

	/// <summary>
	/// Values are banded (10000, 20000, 30000+) so states can be added without renumbering.
	/// </summary>
	LOCKED = 10000,	// kind of waiting activity for the activity the player has currently to unlock this one
	EXPIRED = 20000,

	OBTAIN_LICENSE = 30000,
	RECHARGING = 30001,	// kind of waiting activity for the activity that just expired and is now waiting for activity to recharge
	NO_ACTIVITY = 30002,	// kind of waiting activity for the activities with activity mode != balanced, focus on items

	PLAYABLE = 70000
}
