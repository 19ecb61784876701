using System;

/// <summary>
/// Date helpers. Time stamps are Unix seconds (UTC). Local airport time is worked out from the
/// airport longitude: one hour per 15 degrees, rounded to the nearest hour.
/// </summary>
public static class DateTimeExtension
{
	private static readonly DateTime kEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	/// <summary>
	/// Seconds since 1970-01-01 UTC. A Local date is converted to UTC first; an Unspecified one
	/// is taken as UTC.
	/// </summary>
	public static int ToTimeStamp(this DateTime dateTime)
	{
		if(dateTime.Kind == DateTimeKind.Local) {
			dateTime = dateTime.ToUniversalTime();
		}
		return (int)Math.Floor((dateTime - kEpoch).TotalSeconds);
	}

	/// <summary>
	/// The UTC date of a Unix time stamp in seconds.
	/// </summary>
	public static DateTime ToSystemDateTime(this int timeStamp)
	{
		return kEpoch.AddSeconds(timeStamp);
	}

	/// <summary>
	/// Whole hours between UTC and the local time at a longitude: 0 at Greenwich, +1 at 15E,
	/// -5 at 75W.
	/// </summary>
	private static int TimeZoneOffsetHours(float longitude)
	{
		return (int)Math.Round(longitude / 15.0, MidpointRounding.AwayFromZero);
	}

	public static DateTime UtcToTimeZone(this DateTime utc, float longitude)
	{
		return DateTime.SpecifyKind(utc.AddHours(TimeZoneOffsetHours(longitude)), DateTimeKind.Unspecified);
	}

	public static DateTime TimeZoneToUtc(this DateTime local, float longitude)
	{
		return DateTime.SpecifyKind(local.AddHours(-TimeZoneOffsetHours(longitude)), DateTimeKind.Utc);
	}

	/// <summary>
	/// Local time at the longitude as "HH:mm".
	/// </summary>
	public static string UtcToTimeZoneString(this DateTime utc, float longitude)
	{
		return utc.UtcToTimeZone(longitude).ToTimeZoneString();
	}

	/// <summary>
	/// "HH:mm" of an already local time.
	/// </summary>
	public static string ToTimeZoneString(this DateTime local)
	{
		return local.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// "HH:mm", followed by the day difference from reference when the calendar day differs:
	/// an arrival the day after the departure gives "08:15 +1".
	/// </summary>
	public static string ToTimeZoneString(this DateTime local, DateTime reference)
	{
		int days = (local.Date - reference.Date).Days;
		if(days == 0) {
			return local.ToTimeZoneString();
		}
		return string.Format("{0} {1}{2}", local.ToTimeZoneString(), days > 0 ? "+" : "-", Math.Abs(days));
	}
}
