/*
 * Approximates the sun's zenith angle in degrees for a point and a time, and converts a date to
 * days since the J2000 epoch. The DateTime fields are used as they are, so they count as UTC; the
 * two-argument overload passes DateTime.UtcNow.
 */
using System;
using UnityEngine;

public class RW_SolarZenith
{
	// Compute solar zenith angle based on
	// http://www.srrb.noaa.gov/highlights/sunrise/sunrise.html
	// http://www.srrb.noaa.gov/highlights/sunrise/solareqns.PDF
	public static float ComputeSolarZenith(float Latitude, float Longitude, DateTime date)
	{
	    var DayOfYear = date.DayOfYear;
	    var Hour = date.Hour;

	    // Fractional year in radians, with the hour term centring each day on noon.
	    float yr = 2 * Mathf.PI / 365 * (DayOfYear - 1 + (Hour - 12) / 24f);

	    float Dec = 0.006918f - 0.399912f * Mathf.Cos(yr) + 0.070257f * Mathf.Sin(yr) - 0.006758f * Mathf.Cos(2 * yr) +
	                0.000907f * Mathf.Sin(2 * yr) - 0.002697f * Mathf.Cos(3 * yr) + 0.00148f * Mathf.Sin(3 * yr);

	    float EqTime = 229.18f*
	                   (7.5e-5f + 0.001868f*Mathf.Cos(yr) - 0.032077f*Mathf.Sin(yr) - 0.014615f*Mathf.Cos(2*yr) -
	                    0.040849f*Mathf.Sin(2*yr));

	    // Equation of time plus 4 minutes per degree of longitude, with east positive.
	    float LongCorr = EqTime - 4f* -Longitude;

	    var MinOfDay = Hour*60f + date.Minute + date.Second/60f + LongCorr;
	    // Hour angle in degrees, which is 0 at solar noon.
	    float hourAngle = MinOfDay/4 - 180f;

	    float solarZenith = Mathf.Rad2Deg*Mathf.Acos(Mathf.Sin(Mathf.Deg2Rad*Latitude)*Mathf.Sin(Dec) +
	                                                 Mathf.Cos(Mathf.Deg2Rad*Latitude)*Mathf.Cos(Dec)*Mathf.Cos(Mathf.Deg2Rad*hourAngle));

	    return solarZenith;
	}


	public static float ComputeSolarZenith(float Latitude, float Longitude)
	{
		return ComputeSolarZenith(Latitude, Longitude, DateTime.UtcNow);
	}


	public static float ConvertToJulian2000(DateTime Date)
	{
		var month = Date.Month;
		var day = Date.Day;
		var year = Date.Year;

		// January and February count as months 13 and 14 of the year before, and the integer
		// divisions below truncate.
		if (month < 3) {
			month += 12;
			year--;
		}

		double JD = (Date.Hour/24.0) + day +
		           ((153*month) - 457)/5 +
		           365*year + year/4 - year/100 + year/400 +
		           1721118.5;

		// Noon on the epoch day gives JD 2451545.0 and so returns 0; minutes and seconds are
		// ignored.
		return (float)(JD - 2451545.0);
	}
}
