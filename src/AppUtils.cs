using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Formatting and screen helpers shared by the UI. The int formatters and Raise are extension
/// methods, so both AppUtils.FormatPrettyTime(t) and t.FormatPrettyTime() work.
/// </summary>
public static class AppUtils
{
	private const int kSecondsInMinute = 60;
	private const int kSecondsInHour = 60 * kSecondsInMinute;
	private const int kSecondsInDay = 24 * kSecondsInHour;

	#region Formatting
	/// <summary>
	/// Null gives an empty string; surrounding blanks are removed.
	/// </summary>
	public static string FormatDisplayName(string displayName)
	{
		if(string.IsNullOrEmpty(displayName)) {
			return string.Empty;
		}
		return displayName.Trim();
	}

	/// <summary>
	/// Whole amount with thousands separators: 1234567 gives "1,234,567".
	/// </summary>
	public static string FormatPrettyCurrencies(this int amount)
	{
		return amount.ToString("N0", CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// The two largest units of a duration: "2d 05h", "1h 07m", "4m 09s", "9s". With showSeconds
	/// the seconds are always added: "1h 07m 03s". Negative durations count as 0.
	/// </summary>
	public static string FormatPrettyTime(this int seconds, bool showSeconds = false)
	{
		if(seconds < 0) {
			seconds = 0;
		}
		int days = seconds / kSecondsInDay;
		int hours = (seconds % kSecondsInDay) / kSecondsInHour;
		int minutes = (seconds % kSecondsInHour) / kSecondsInMinute;
		int secs = seconds % kSecondsInMinute;

		string text;
		if(days > 0) {
			text = string.Format("{0}d {1:00}h", days, hours);
			if(showSeconds) {
				text += string.Format(" {0:00}m {1:00}s", minutes, secs);
			}
		}
		else if(hours > 0) {
			text = string.Format("{0}h {1:00}m", hours, minutes);
			if(showSeconds) {
				text += string.Format(" {0:00}s", secs);
			}
		}
		else if(minutes > 0) {
			text = string.Format("{0}m {1:00}s", minutes, secs);
		}
		else {
			text = string.Format("{0}s", secs);
		}
		return text;
	}

	/// <summary>
	/// Like FormatPrettyTime, but the smallest unit shown is rounded up, so the text never shows
	/// less time than is left: 3601 seconds gives "1h 01m", 86401 gives "1d 01h".
	/// </summary>
	public static string FormatPrettyTimeCeil(this int seconds)
	{
		if(seconds < 0) {
			seconds = 0;
		}
		int unit;
		if(seconds > kSecondsInDay) {
			unit = kSecondsInHour;
		}
		else if(seconds > kSecondsInHour) {
			unit = kSecondsInMinute;
		}
		else {
			unit = 1;
		}
		int rounded = (seconds + unit - 1) / unit * unit;
		return FormatPrettyTime(rounded);
	}
	#endregion

	#region Events
	/// <summary>
	/// Invokes the action when it is not null.
	/// </summary>
	public static void Raise(this Action action)
	{
		if(action != null) {
			action();
		}
	}

	public static void Raise<T>(this Action<T> action, T arg)
	{
		if(action != null) {
			action(arg);
		}
	}
	#endregion

	#region Graphics and screen
	/// <summary>
	/// Copies a texture into a new one with the given format and no mipmaps, and wraps it in a
	/// sprite covering the whole texture, pivoted at its centre.
	/// </summary>
	public static Sprite GetSpriteNoMipmap(Texture2D texture, TextureFormat format)
	{
		Texture2D copy = new Texture2D(texture.width, texture.height, format, false);
		copy.SetPixels(texture.GetPixels());
		copy.Apply();
		return Sprite.Create(copy, new Rect(0, 0, copy.width, copy.height), new Vector2(0.5f, 0.5f));
	}

	/// <summary>
	/// The screen dims and sleeps as the device settings say.
	/// </summary>
	public static void ScreenSleepSystem()
	{
		Screen.sleepTimeout = SleepTimeout.SystemSetting;
	}

	/// <summary>
	/// The screen stays on (during flights).
	/// </summary>
	public static void ScreenSleepNever()
	{
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}
	#endregion
}
