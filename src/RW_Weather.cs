using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// One weather snapshot: the weather of a METAR station (built from its raw line by
/// RW_Main.LoadWeathers) or a weather made up by a level. Units: Wind in m/s, WindDirection in
/// degrees the wind blows from, CloudsBase in meters, Visibility in meters, Temperature in °C,
/// Pressure in hPa.
/// </summary>
[Serializable]
public class RW_Weather
{
	private const float STATUTE_MILE_TO_METERS = 1609.344f;
	private const float INHG_TO_HPA = 33.8639f;
	// Weather without a cloud layer keeps its clouds high, out of the way.
	private const float NO_CLOUDS_BASE = 3000f;

	public string Ident = string.Empty;
	public float Latitude;
	public float Longitude;
	/// <summary>The raw METAR text after the station ident (empty for made-up weathers).</summary>
	public string Metar = string.Empty;
	public DateTime Date;
	public RW_WeatherType WeatherType = RW_WeatherType.Clear;
	public RW_CloudType CloudType = RW_CloudType.None;
	public float CloudsBase = NO_CLOUDS_BASE;
	public float Wind;
	public float WindDirection;
	/// <summary>Gust amplitude above the mean wind (m/s).</summary>
	public float WindVariation;
	/// <summary>Half the range of a variable wind direction (degrees).</summary>
	public float WindDirectionVariation;
	/// <summary>Gust duration factor; 0 for a steady wind.</summary>
	public float WindDuration;
	/// <summary>Gust strength factor; 0 for a steady wind.</summary>
	public float WindStrenght;
	public float Temperature = 15f;
	public float Visibility = 10000f;
	public float Pressure = 1013.25f;
	/// <summary>Aircraft weather-effect template (WeatherManager); 0 is none.</summary>
	public int WeatherTemplate;

	public RW_Weather()
	{
		Date = RW_Main.TimeUtc;
	}

	public RW_Weather(DateTime date, RW_WeatherType weatherType, RW_CloudType cloudType, float cloudsBase)
		: this(date, weatherType, cloudType, cloudsBase, 0f, 0f)
	{
	}

	public RW_Weather(DateTime date, RW_WeatherType weatherType, RW_CloudType cloudType, float cloudsBase, float wind, float windDirection)
	{
		Date = date;
		WeatherType = weatherType;
		CloudType = cloudType;
		CloudsBase = cloudsBase;
		Wind = wind;
		WindDirection = windDirection;
		Temperature = DefaultTemperature(weatherType);
		Visibility = weatherType == RW_WeatherType.Fog ? 800f : 10000f;
	}

	/// <summary>
	/// Weather of one station, parsed from its line "ICAO raw-METAR" (the raw report may repeat
	/// the ident). Throws FormatException when the report holds no wind group nor cloud group.
	/// </summary>
	public RW_Weather(string ident, float latitude, float longitude, string metarLine)
	{
		Ident = ident;
		Latitude = latitude;
		Longitude = longitude;
		string text = metarLine == null ? string.Empty : metarLine.Trim();
		if (text.StartsWith(ident + " ", StringComparison.Ordinal))
		{
			text = text.Substring(ident.Length + 1).Trim();
		}
		Metar = text;
		Date = RW_Main.TimeUtc == default(DateTime) ? DateTime.UtcNow : RW_Main.TimeUtc;
		ParseMetar(text);
	}

	#region METAR parsing

	private void ParseMetar(string text)
	{
		string[] tokens = text.Split(new char[] { ' ', '\t', '\r' }, StringSplitOptions.RemoveEmptyEntries);
		bool windFound = false;
		bool skyFound = false;
		bool thunder = false, snow = false, rain = false, fog = false;
		float lowestBase = -1f;
		RW_CloudType cover = RW_CloudType.None;
		float coverBase = -1f;
		int i = 0;
		for (; i < tokens.Length; i++)
		{
			string t = tokens[i].ToUpperInvariant();
			// The trend and the remarks describe the future or extra data, not the present.
			if (t == "RMK" || t == "TEMPO" || t == "BECMG" || t == "NOSIG")
			{
				break;
			}
			if (t == "METAR" || t == "SPECI" || t == "AUTO" || t == "COR" || t == Ident)
			{
				continue;
			}
			if (ParseTime(t))
			{
				continue;
			}
			if (!windFound && ParseWind(t))
			{
				windFound = true;
				continue;
			}
			if (ParseWindVariation(t))
			{
				continue;
			}
			if (t == "CAVOK")
			{
				Visibility = 10000f;
				skyFound = true;
				continue;
			}
			// "1 1/2SM": a whole number of miles followed by a fraction.
			if (i + 1 < tokens.Length && IsInteger(t) && t.Length == 1 && tokens[i + 1].ToUpperInvariant().EndsWith("SM"))
			{
				float fraction;
				if (ParseStatuteMiles(tokens[i + 1].ToUpperInvariant(), out fraction))
				{
					Visibility = (int.Parse(t, CultureInfo.InvariantCulture) * STATUTE_MILE_TO_METERS) + fraction;
					i++;
					continue;
				}
			}
			float vis;
			if (ParseVisibility(t, out vis))
			{
				Visibility = vis;
				continue;
			}
			if (t.StartsWith("R") && t.Contains("/") && char.IsDigit(t.Length > 1 ? t[1] : 'x'))
			{
				// Runway visual range: not used.
				continue;
			}
			RW_CloudType layerCover;
			float layerBase;
			if (ParseCloudLayer(t, out layerCover, out layerBase))
			{
				skyFound = true;
				if (layerCover != RW_CloudType.None)
				{
					if (lowestBase < 0f || layerBase < lowestBase)
					{
						lowestBase = layerBase;
					}
					// The layer with the greatest cover gives the cloud type, its lowest one the
					// base.
					if (layerCover > cover)
					{
						cover = layerCover;
						coverBase = layerBase;
					}
				}
				continue;
			}
			if (ParseTemperature(t))
			{
				continue;
			}
			if (ParsePressure(t))
			{
				continue;
			}
			ParsePhenomena(t, ref thunder, ref snow, ref rain, ref fog);
		}

		if (!windFound && !skyFound)
		{
			throw new FormatException("No METAR wind or sky group in: " + text);
		}

		CloudType = cover;
		CloudsBase = cover == RW_CloudType.None ? NO_CLOUDS_BASE : (coverBase >= 0f ? coverBase : lowestBase);

		if (thunder)
			WeatherType = RW_WeatherType.Storm;
		else if (snow)
			WeatherType = RW_WeatherType.Snow;
		else if (rain)
			WeatherType = RW_WeatherType.Rain;
		else if (fog || Visibility < 1000f)
			WeatherType = RW_WeatherType.Fog;
		else
			WeatherType = RW_WeatherType.Clear;

		// Gusty winds get the gust model; a steady wind has none.
		if (WindVariation > 0f)
		{
			WindDuration = Mathf.Clamp(0.5f + WindVariation / 10f, 0.5f, 1f);
			WindStrenght = Mathf.Clamp(WindVariation / 20f, 0.05f, 0.5f);
		}
	}

	// "ddhhmmZ": day of month and UTC time of the observation.
	private bool ParseTime(string t)
	{
		if (t.Length != 7 || t[6] != 'Z' || !IsInteger(t.Substring(0, 6)))
		{
			return false;
		}
		int day = int.Parse(t.Substring(0, 2), CultureInfo.InvariantCulture);
		int hour = int.Parse(t.Substring(2, 2), CultureInfo.InvariantCulture);
		int minute = int.Parse(t.Substring(4, 2), CultureInfo.InvariantCulture);
		DateTime now = Date;
		DateTime month = new DateTime(now.Year, now.Month, 1, 0, 0, 0, DateTimeKind.Utc);
		// A day later than today belongs to the previous month.
		if (day > now.Day)
		{
			month = month.AddMonths(-1);
		}
		if (day >= 1 && day <= DateTime.DaysInMonth(month.Year, month.Month) && hour < 24 && minute < 60)
		{
			Date = month.AddDays(day - 1).AddHours(hour).AddMinutes(minute);
		}
		return true;
	}

	// "dddff(f)(Gff(f))KT|MPS|KMH", direction "VRB" when variable.
	private bool ParseWind(string t)
	{
		float factor;
		string body;
		if (t.EndsWith("KT")) { factor = Conversions.KtsToMpsRatio; body = t.Substring(0, t.Length - 2); }
		else if (t.EndsWith("MPS")) { factor = 1f; body = t.Substring(0, t.Length - 3); }
		else if (t.EndsWith("KMH")) { factor = 1f / 3.6f; body = t.Substring(0, t.Length - 3); }
		else return false;
		if (body.Length < 5)
		{
			return false;
		}
		string dir = body.Substring(0, 3);
		string rest = body.Substring(3);
		string gust = null;
		int g = rest.IndexOf('G');
		if (g >= 0)
		{
			gust = rest.Substring(g + 1);
			rest = rest.Substring(0, g);
		}
		if (rest.StartsWith("P")) rest = rest.Substring(1);
		if (!IsInteger(rest) || (dir != "VRB" && !IsInteger(dir)))
		{
			return false;
		}
		Wind = int.Parse(rest, CultureInfo.InvariantCulture) * factor;
		if (dir == "VRB")
		{
			WindDirection = 0f;
			WindDirectionVariation = 180f;
		}
		else
		{
			WindDirection = int.Parse(dir, CultureInfo.InvariantCulture) % 360;
		}
		if (gust != null)
		{
			if (gust.StartsWith("P")) gust = gust.Substring(1);
			if (IsInteger(gust))
			{
				WindVariation = Mathf.Max(0f, int.Parse(gust, CultureInfo.InvariantCulture) * factor - Wind);
			}
		}
		return true;
	}

	// "dddVddd": the direction varies between two headings.
	private bool ParseWindVariation(string t)
	{
		if (t.Length != 7 || t[3] != 'V' || !IsInteger(t.Substring(0, 3)) || !IsInteger(t.Substring(4, 3)))
		{
			return false;
		}
		int from = int.Parse(t.Substring(0, 3), CultureInfo.InvariantCulture);
		int to = int.Parse(t.Substring(4, 3), CultureInfo.InvariantCulture);
		int range = (to - from + 360) % 360;
		WindDirectionVariation = range / 2f;
		return true;
	}

	private bool ParseVisibility(string t, out float meters)
	{
		meters = 0f;
		// Four digits in meters, 9999 meaning 10 km or more; an optional direction suffix.
		string digits = t.TrimEnd('N', 'E', 'S', 'W', 'D', 'V');
		if (digits.Length == 4 && IsInteger(digits) && (digits.Length == t.Length || t.EndsWith("NDV") || t.Length <= 6))
		{
			int v = int.Parse(digits, CultureInfo.InvariantCulture);
			meters = v >= 9999 ? 10000f : v;
			return true;
		}
		if (t.EndsWith("SM"))
		{
			return ParseStatuteMiles(t, out meters);
		}
		return false;
	}

	private static bool ParseStatuteMiles(string t, out float meters)
	{
		meters = 0f;
		string body = t.Substring(0, t.Length - 2).TrimStart('P', 'M');
		float miles;
		int slash = body.IndexOf('/');
		if (slash > 0)
		{
			string num = body.Substring(0, slash);
			string den = body.Substring(slash + 1);
			if (!IsInteger(num) || !IsInteger(den) || int.Parse(den, CultureInfo.InvariantCulture) == 0)
			{
				return false;
			}
			miles = (float)int.Parse(num, CultureInfo.InvariantCulture) / int.Parse(den, CultureInfo.InvariantCulture);
		}
		else if (IsInteger(body))
		{
			miles = int.Parse(body, CultureInfo.InvariantCulture);
		}
		else
		{
			return false;
		}
		meters = miles * STATUTE_MILE_TO_METERS;
		return true;
	}

	// "FEW030", "SCT025CB", "BKN012", "OVC008", "VV002"; "SKC", "CLR", "NSC", "NCD" mean none.
	private static bool ParseCloudLayer(string t, out RW_CloudType cover, out float baseMeters)
	{
		cover = RW_CloudType.None;
		baseMeters = 0f;
		if (t == "SKC" || t == "CLR" || t == "NSC" || t == "NCD")
		{
			return true;
		}
		string kind;
		string height;
		if (t.StartsWith("VV") && t.Length >= 5)
		{
			kind = "VV";
			height = t.Substring(2, 3);
		}
		else if (t.Length >= 6)
		{
			kind = t.Substring(0, 3);
			height = t.Substring(3, 3);
		}
		else
		{
			return false;
		}
		switch (kind)
		{
			case "FEW": cover = RW_CloudType.Few; break;
			case "SCT": cover = RW_CloudType.Scattered; break;
			case "BKN": cover = RW_CloudType.Broken; break;
			case "OVC":
			case "VV": cover = RW_CloudType.Overcast; break;
			default: return false;
		}
		if (height == "///")
		{
			// Unknown height: the layer is taken as low.
			baseMeters = 300f;
			return true;
		}
		if (!IsInteger(height))
		{
			cover = RW_CloudType.None;
			return false;
		}
		// Hundreds of feet above the station.
		baseMeters = int.Parse(height, CultureInfo.InvariantCulture) * 100f * Conversions.FeetToMeters;
		return true;
	}

	// "TT/DD" in °C, "M" for minus; the dew point may be missing.
	private bool ParseTemperature(string t)
	{
		int slash = t.IndexOf('/');
		if (slash <= 0 || slash != t.LastIndexOf('/'))
		{
			return false;
		}
		string temp = t.Substring(0, slash);
		string dew = t.Substring(slash + 1);
		int value;
		if (!ParseSignedDegrees(temp, out value))
		{
			return false;
		}
		int dewValue;
		if (dew.Length > 0 && !ParseSignedDegrees(dew, out dewValue))
		{
			return false;
		}
		Temperature = value;
		return true;
	}

	private static bool ParseSignedDegrees(string s, out int value)
	{
		value = 0;
		bool minus = s.StartsWith("M");
		if (minus) s = s.Substring(1);
		if (s.Length < 1 || s.Length > 2 || !IsInteger(s))
		{
			return false;
		}
		value = int.Parse(s, CultureInfo.InvariantCulture) * (minus ? -1 : 1);
		return true;
	}

	// "Q1013" in hPa or "A2992" in hundredths of inches of mercury.
	private bool ParsePressure(string t)
	{
		if (t.Length != 5 || !IsInteger(t.Substring(1)))
		{
			return false;
		}
		int v = int.Parse(t.Substring(1), CultureInfo.InvariantCulture);
		if (t[0] == 'Q')
		{
			Pressure = v;
			return true;
		}
		if (t[0] == 'A')
		{
			Pressure = v / 100f * INHG_TO_HPA;
			return true;
		}
		return false;
	}

	// Present weather: intensity (+/-/VC), descriptors and phenomena in two-letter codes.
	private static void ParsePhenomena(string t, ref bool thunder, ref bool snow, ref bool rain, ref bool fog)
	{
		string s = t.TrimStart('+', '-');
		if (s.StartsWith("VC"))
		{
			// In the vicinity only: a nearby storm still counts, other phenomena do not.
			if (s.Contains("TS")) thunder = true;
			return;
		}
		if (s.Length < 2 || s.Length % 2 != 0)
		{
			return;
		}
		for (int k = 0; k + 1 < s.Length; k += 2)
		{
			string code = s.Substring(k, 2);
			switch (code)
			{
				case "TS": thunder = true; break;
				case "SN":
				case "SG":
				case "PL":
				case "IC":
				case "GS":
				case "GR": snow = true; break;
				case "RA":
				case "DZ":
				case "UP": rain = true; break;
				case "FG": fog = true; break;
				case "SH":
				case "FZ":
				case "MI":
				case "BC":
				case "PR":
				case "DR":
				case "BL":
				case "BR":
				case "HZ":
				case "FU":
				case "SA":
				case "DU":
				case "VA":
				case "SQ":
				case "PO":
				case "FC":
				case "SS":
				case "DS":
					break;
				default:
					return;
			}
		}
	}

	private static bool IsInteger(string s)
	{
		if (string.IsNullOrEmpty(s)) return false;
		for (int k = 0; k < s.Length; k++)
		{
			if (s[k] < '0' || s[k] > '9') return false;
		}
		return true;
	}

	#endregion

	private static float DefaultTemperature(RW_WeatherType type)
	{
		switch (type)
		{
			case RW_WeatherType.Snow: return -3f;
			case RW_WeatherType.Rain: return 12f;
			case RW_WeatherType.Storm: return 18f;
			case RW_WeatherType.Fog: return 8f;
			default: return 20f;
		}
	}

	/// <summary>Great-circle distance in meters from the station to a coordinate.</summary>
	public float Distance(RW_Coordinate coord)
	{
		return new RW_Coordinate(Longitude, Latitude) - coord;
	}

	public RW_Weather Clone()
	{
		return (RW_Weather)MemberwiseClone();
	}

	/// <summary>A plausible random weather, for places without a station.</summary>
	public static RW_Weather GetRandom()
	{
		DateTime date = RW_Main.TimeUtc == default(DateTime) ? DateTime.UtcNow : RW_Main.TimeUtc;
		float roll = UnityEngine.Random.value;
		RW_WeatherType type = RW_WeatherType.Clear;
		if (roll > 0.95f) type = RW_WeatherType.Storm;
		else if (roll > 0.85f) type = RW_WeatherType.Rain;
		else if (roll > 0.8f) type = RW_WeatherType.Fog;
		RW_CloudType cloud = type == RW_WeatherType.Clear ? (RW_CloudType)UnityEngine.Random.Range(0, 4) : RW_CloudType.Overcast;
		float cloudsBase = type == RW_WeatherType.Clear ? UnityEngine.Random.Range(600f, 2000f) : UnityEngine.Random.Range(200f, 800f);
		return new RW_Weather(date, type, cloud, cloudsBase, UnityEngine.Random.Range(0f, 8f), UnityEngine.Random.Range(0, 36) * 10f);
	}

	/// <summary>
	/// The weather chosen in the settings (PlayerPrefs weathertime, weatherclouds 0..1,
	/// weatherfog 0..1, weatherwind in m/s).
	/// </summary>
	public static RW_Weather GetFromSettings()
	{
		DateTime date = RW_Main.TimeUtc == default(DateTime) ? DateTime.UtcNow : RW_Main.TimeUtc;
		string time = PlayerPrefs.GetString("weathertime", "day");
		date = date.Date.AddHours(time == "night" ? 23 : (time == "dawn" ? 6 : (time == "dusk" ? 19 : 12)));
		float clouds = Mathf.Clamp01(PlayerPrefs.GetFloat("weatherclouds", 0.3f));
		float fog = Mathf.Clamp01(PlayerPrefs.GetFloat("weatherfog", 0f));
		float wind = PlayerPrefs.GetFloat("weatherwind", 0f);
		RW_CloudType cloud = (RW_CloudType)Mathf.Clamp(Mathf.RoundToInt(clouds * 4f), 0, 4);
		RW_WeatherType type = fog > 0.5f ? RW_WeatherType.Fog : RW_WeatherType.Clear;
		RW_Weather weather = new RW_Weather(date, type, cloud, Mathf.Lerp(2000f, 300f, clouds), wind, 0f);
		weather.Visibility = Mathf.Lerp(10000f, 200f, fog);
		return weather;
	}

	#region Icons and texts

	/// <summary>True when the sun is down at the station at the given UTC time.</summary>
	private bool IsNightAt(DateTime utc)
	{
		float localHour = (float)(utc.TimeOfDay.TotalHours + Longitude / 15.0);
		localHour = Mathf.Repeat(localHour, 24f);
		return localHour < 6f || localHour >= 19f;
	}

	private string IconFor(DateTime utc)
	{
		bool night = IsNightAt(utc);
		switch (WeatherType)
		{
			case RW_WeatherType.Fog: return "meteo_fog";
			case RW_WeatherType.Rain: return "meteo_rain";
			case RW_WeatherType.Storm: return "meteo_storm";
			case RW_WeatherType.Snow: return "meteo_snow";
		}
		switch (CloudType)
		{
			case RW_CloudType.Broken:
			case RW_CloudType.Overcast: return "meteo_cloudy";
			case RW_CloudType.Few:
			case RW_CloudType.Scattered: return night ? "meteo_partlycloudy_night" : "meteo_partlycloudy_day";
			default: return night ? "meteo_clear_night" : "meteo_clear_day";
		}
	}

	/// <summary>Icon of the weather at the time of the report.</summary>
	public string getMeteoIcon()
	{
		return IconFor(Date);
	}

	/// <summary>Icon of the weather now (day or night by the game clock).</summary>
	public string getCurrentMeteoIcon()
	{
		return IconFor(RW_Main.TimeUtc == default(DateTime) ? DateTime.UtcNow : RW_Main.TimeUtc);
	}

	public string GetWindIcon()
	{
		if (Wind < 1f) return "wind_calm";
		if (Wind <= 10f) return "wind_moderate";
		return "wind_strong";
	}

	public string GetWeatherBGTexture()
	{
		return GetWeatherBGTexture(Date);
	}

	public string GetWeatherBGTexture(DateTime date)
	{
		string time = IsNightAt(date) ? "night" : "day";
		switch (WeatherType)
		{
			case RW_WeatherType.Fog: return "bg_fog_" + time;
			case RW_WeatherType.Rain: return "bg_rain_" + time;
			case RW_WeatherType.Storm: return "bg_storm_" + time;
			case RW_WeatherType.Snow: return "bg_snow_" + time;
		}
		return (CloudType >= RW_CloudType.Broken ? "bg_cloudy_" : "bg_clear_") + time;
	}

	/// <summary>Localized name of the weather (keys meteo_clear, meteo_fog, meteo_rain …).</summary>
	public string GetWeatherDescription()
	{
		string key;
		switch (WeatherType)
		{
			case RW_WeatherType.Fog: key = "meteo_fog"; break;
			case RW_WeatherType.Rain: key = "meteo_rain"; break;
			case RW_WeatherType.Storm: key = "meteo_storm"; break;
			case RW_WeatherType.Snow: key = "meteo_snow"; break;
			default: key = CloudType >= RW_CloudType.Broken ? "meteo_cloudy" : "meteo_clear"; break;
		}
		return Localization.Get(key);
	}

	#endregion

	public override string ToString()
	{
		return string.Format(CultureInfo.InvariantCulture, "[RW_Weather {0} {1} {2} base {3:0} wind {4:0}/{5:0.0} temp {6:0}]", Ident, WeatherType, CloudType, CloudsBase, WindDirection, Wind, Temperature);
	}
}
