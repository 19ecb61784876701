using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Colour helpers. Colours are stored as "RRGGBB" hex strings (UserAirlineData) and edited as
/// 0-255 channels (AirlineSettingsContent).
/// </summary>
public static class ColorExtension
{
	/// <summary>
	/// Parses "RRGGBB" or "RRGGBBAA", with or without a leading '#'. Anything else gives white.
	/// </summary>
	public static Color ToColor(this string hex)
	{
		if(string.IsNullOrEmpty(hex)) {
			return Color.white;
		}
		if(hex[0] == '#') {
			hex = hex.Substring(1);
		}
		uint value;
		if((hex.Length != 6 && hex.Length != 8) || !uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value)) {
			return Color.white;
		}
		if(hex.Length == 6) {
			value = (value << 8) | 0xFF;
		}
		return new Color(((value >> 24) & 0xFF) / 255f, ((value >> 16) & 0xFF) / 255f, ((value >> 8) & 0xFF) / 255f, (value & 0xFF) / 255f);
	}

	/// <summary>
	/// "RRGGBB", upper case; alpha is left out.
	/// </summary>
	public static string ToHex(this Color color)
	{
		return string.Format("{0:X2}{1:X2}{2:X2}", color.Red(), color.Green(), color.Blue());
	}

	public static int Red(this Color color)
	{
		return ToByte(color.r);
	}

	public static int Green(this Color color)
	{
		return ToByte(color.g);
	}

	public static int Blue(this Color color)
	{
		return ToByte(color.b);
	}

	/// <summary>
	/// A copy with the channels set from 0-255 values; alpha is kept.
	/// </summary>
	public static Color Set(this Color color, int red, int green, int blue)
	{
		return new Color(Mathf.Clamp(red, 0, 255) / 255f, Mathf.Clamp(green, 0, 255) / 255f, Mathf.Clamp(blue, 0, 255) / 255f, color.a);
	}

	/// <summary>
	/// A copy with another alpha.
	/// </summary>
	public static Color SetAlpha(this Color color, float alpha)
	{
		return new Color(color.r, color.g, color.b, alpha);
	}

	/// <summary>
	/// A copy with the red, green and blue of rgb and the alpha of color.
	/// </summary>
	public static Color SetRGB(this Color color, Color rgb)
	{
		return new Color(rgb.r, rgb.g, rgb.b, color.a);
	}

	private static int ToByte(float channel)
	{
		return Mathf.Clamp(Mathf.RoundToInt(channel * 255f), 0, 255);
	}
}
