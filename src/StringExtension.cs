using System;

/// <summary>
/// Lets a format string format itself: "{0} m".Format(x) is string.Format("{0} m", x).
/// </summary>
public static class StringExtension
{
	public static string Format(this string format, params object[] args)
	{
		return string.Format(format, args);
	}
}
