/// <summary>
/// Values of RW_Flight.ManagedTag: whether the in-game flight manager has placed an AI aircraft
/// for the flight (RW_FlightManagerInGame sets 1 once it has).
/// </summary>
public static class FlightManagedStatus
{
	public const int NONE = 0;
}
