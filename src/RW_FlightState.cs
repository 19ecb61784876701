/// <summary>
/// Flight phases, from UNSET at zero to LANDED last at five.
/// </summary>
public enum RW_FlightState
{
	UNSET,
	GROUND,
	TAXI_START,
	INFLIGHT,
	TAXI_END,
	LANDED,
}
