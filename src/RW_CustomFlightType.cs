/// <summary>
/// Kinds of slot flight, named after UserSlotData.eFlightType: a STANDARD flight is a real
/// scheduled one.
/// </summary>
public static class RW_CustomFlightType
{
	public const UserSlotData.eFlightType STANDARD = UserSlotData.eFlightType.REAL;
}
