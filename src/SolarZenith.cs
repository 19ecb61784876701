/*
 * Estimates the current solar zenith angle in degrees for a latitude and longitude from the UTC
 * clock. It uses fractional-year series for the equation of time and the declination. A separate
 * helper gives days since the J2000 epoch.
 */
using System;
using UnityEngine;

public class SolarZenith
{

    public static float ComputeSolarZenith(float Latitude, float Longitude)
    {        


        DateTime d = DateTime.UtcNow;

        int N = d.DayOfYear;
        float H = d.Hour;

        // Compute solar time correction and sun declination        
        float Q = (2 * Mathf.PI / 365) * (N - 1 + (H - 12) / 24);

        // Teq is in minutes, and Declination is in radians and goes straight into Sin and Cos.
        float Teq = 229.18f * (0.000075f + 0.001868f * Mathf.Cos(Q) - 0.032077f * Mathf.Sin(Q) - 0.014615f * Mathf.Cos(2 * Q) - 0.040849f * Mathf.Sin(2 * Q));

        float Declination = 0.006918f - 0.399912f * Mathf.Cos(Q) + 0.070257f * Mathf.Sin(Q) -
          0.006758f * Mathf.Cos(2 * Q) + 0.000907f * Mathf.Sin(2 * Q) -
          0.002697f * Mathf.Cos(3 * Q) + 0.00148f * Mathf.Sin(3 * Q);

        // Compute the hour of the day correction        
        float Corr = Teq - 4 * -Longitude;

        // Compute solar time in hours        
        float localtime = H * 60 + d.Minute + d.Second / 60f + Corr;

        // Four minutes of time make one degree, and subtracting 180 makes solar noon (localtime
        // 720) an hour angle of 0. The zenith angle is then |Latitude − declination|.
        float SolarTime = (localtime / 4) - 180;

        // Compute solar zenith angle        
        float zenit = (180/Mathf.PI) * Mathf.Acos(Mathf.Sin((Mathf.PI/180) * Latitude) * Mathf.Sin(Declination) +
            Mathf.Cos((Mathf.PI / 180) * Latitude) * Mathf.Cos(Declination) * Mathf.Cos((Mathf.PI / 180) * SolarTime));

        return zenit;
    }

    public static float ConvertToJulian2000(DateTime Date)
    {
        int Year = Date.Year;
        int Month = Date.Month;
        int DayOfMonth = Date.Day;

        // January and February count as months 13 and 14 of the previous year, so the leap day
        // falls at the end of the counted year. For example, month 14 gives (2142−457)/5 = 337
        // days, and March gives 0.
        if (Month < 3)
        {
            Month = Month + 12;
            Year = Year - 1;
        }

        double julianDate = ((double)Date.Hour / 24) + DayOfMonth + ((153 * Month - 457) / 5) +
            365 * Year + (Year / 4) - (Year / 100) + (Year / 400) + 1721118.5;

        // 2451545 is the J2000.0 Julian date, so the epoch itself returns 0. Minutes and seconds
        // are ignored.
        julianDate = julianDate - 2451545;

        return (float)julianDate;
    }
}
