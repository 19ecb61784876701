/// <summary>
/// Unit conversion factors.
/// </summary>
public static class Conversions
{
	/// <summary>
	/// Metres in one foot: feet * FeetToMeters = metres.
	/// </summary>
	public const float FeetToMeters = 0.3048f;

	/// <summary>
	/// Metres per second in one knot: knots * KtsToMpsRatio = m/s.
	/// </summary>
	public const float KtsToMpsRatio = 0.514444f;
}
