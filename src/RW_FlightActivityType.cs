/// <summary>
/// Activity type component for FLOW Activity-model class.
/// 
/// It is used to determine the flightActivity type of an flightActivity, which in turn makes it possible to construct different HUDs for different activity types
/// </summary>
public enum RW_FlightActivityType
{
	UNSET = -1,
	/// <summary>
	/// UNKNOWN is last, so an unset field reads TAKEOFF, not UNKNOWN.
	/// </summary>
	TAKEOFF,    // Takeoff 
	TAKEOFF_COMPLETE, 
	FLIGHT_COMPLETE,
	LANDING,    // Landing
	LANDING_COMPLETE,
	UNKNOWN,
};
