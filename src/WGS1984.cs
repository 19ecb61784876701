using System;

/// <summary>
/// Latitude/longitude (degrees, WGS 84 ellipsoid) to and from UTM (metres). Zones are written as
/// number and latitude band letter, e.g. "33T"; band letters below 'N' are the southern
/// hemisphere, whose northings carry the 10 000 000 m false northing. The series are the
/// usual transverse Mercator expansions (Snyder, Map Projections - A Working Manual); the
/// work is done in double and only the results are float.
/// </summary>
public static class WGS1984
{
	private const double kA = 6378137.0;                  // semi-major axis
	private const double kF = 1.0 / 298.257223563;        // flattening
	private const double kK0 = 0.9996;                     // scale on the central meridian
	private const double kFalseEasting = 500000.0;
	private const double kFalseNorthingSouth = 10000000.0;
	private const string kBandLetters = "CDEFGHJKLMNPQRSTUVWXX";

	private static readonly double kE2 = kF * (2.0 - kF);   // first eccentricity squared
	private static readonly double kEp2 = kE2 / (1.0 - kE2); // second eccentricity squared

	/// <summary>
	/// UTM of a point in its own zone.
	/// </summary>
	public static void LatLongtoUTM(float latitude, float longitude, out float northing, out float easting, out string zone)
	{
		int zoneNumber = ZoneNumber(latitude, longitude);
		LatLongZonetoUTM(latitude, longitude, zoneNumber, out northing, out easting);
		zone = zoneNumber.ToString() + BandLetter(latitude);
	}

	/// <summary>
	/// UTM of a point in a given zone (which may be a neighbour of its own), so that points near
	/// a zone edge share one grid.
	/// </summary>
	public static void LatLongZonetoUTM(float latitude, float longitude, int zoneNumber, out float northing, out float easting)
	{
		double phi = latitude * Math.PI / 180.0;
		double lambda = longitude * Math.PI / 180.0;
		double lambda0 = CentralMeridian(zoneNumber) * Math.PI / 180.0;

		double sinPhi = Math.Sin(phi);
		double cosPhi = Math.Cos(phi);
		double tanPhi = Math.Tan(phi);

		double n = kA / Math.Sqrt(1.0 - kE2 * sinPhi * sinPhi);
		double t = tanPhi * tanPhi;
		double c = kEp2 * cosPhi * cosPhi;
		double a = cosPhi * (lambda - lambda0);
		double m = MeridianArc(phi);

		double a2 = a * a;
		double a3 = a2 * a;
		double a4 = a3 * a;
		double a5 = a4 * a;
		double a6 = a5 * a;

		double x = kK0 * n * (a + (1.0 - t + c) * a3 / 6.0
			+ (5.0 - 18.0 * t + t * t + 72.0 * c - 58.0 * kEp2) * a5 / 120.0);
		double y = kK0 * (m + n * tanPhi * (a2 / 2.0
			+ (5.0 - t + 9.0 * c + 4.0 * c * c) * a4 / 24.0
			+ (61.0 - 58.0 * t + t * t + 600.0 * c - 330.0 * kEp2) * a6 / 720.0));

		if(latitude < 0f) {
			y += kFalseNorthingSouth;
		}
		easting = (float)(x + kFalseEasting);
		northing = (float)y;
	}

	/// <summary>
	/// Latitude and longitude of a UTM position in a zone such as "33T".
	/// </summary>
	public static void UTMtoLL(float northing, float easting, string zone, out float latitude, out float longitude)
	{
		int zoneNumber;
		bool southern;
		ParseZone(zone, out zoneNumber, out southern);

		double x = easting - kFalseEasting;
		double y = southern ? northing - kFalseNorthingSouth : northing;

		double e4 = kE2 * kE2;
		double e6 = e4 * kE2;
		double mu = (y / kK0) / (kA * (1.0 - kE2 / 4.0 - 3.0 * e4 / 64.0 - 5.0 * e6 / 256.0));
		double sqrt1e2 = Math.Sqrt(1.0 - kE2);
		double e1 = (1.0 - sqrt1e2) / (1.0 + sqrt1e2);
		double e12 = e1 * e1;
		double e13 = e12 * e1;
		double e14 = e13 * e1;

		double phi1 = mu
			+ (3.0 * e1 / 2.0 - 27.0 * e13 / 32.0) * Math.Sin(2.0 * mu)
			+ (21.0 * e12 / 16.0 - 55.0 * e14 / 32.0) * Math.Sin(4.0 * mu)
			+ (151.0 * e13 / 96.0) * Math.Sin(6.0 * mu)
			+ (1097.0 * e14 / 512.0) * Math.Sin(8.0 * mu);

		double sinPhi1 = Math.Sin(phi1);
		double cosPhi1 = Math.Cos(phi1);
		double tanPhi1 = Math.Tan(phi1);
		double w = 1.0 - kE2 * sinPhi1 * sinPhi1;
		double n1 = kA / Math.Sqrt(w);
		double t1 = tanPhi1 * tanPhi1;
		double c1 = kEp2 * cosPhi1 * cosPhi1;
		double r1 = kA * (1.0 - kE2) / Math.Pow(w, 1.5);
		double d = x / (n1 * kK0);

		double d2 = d * d;
		double d3 = d2 * d;
		double d4 = d3 * d;
		double d5 = d4 * d;
		double d6 = d5 * d;

		double phi = phi1 - (n1 * tanPhi1 / r1) * (d2 / 2.0
			- (5.0 + 3.0 * t1 + 10.0 * c1 - 4.0 * c1 * c1 - 9.0 * kEp2) * d4 / 24.0
			+ (61.0 + 90.0 * t1 + 298.0 * c1 + 45.0 * t1 * t1 - 252.0 * kEp2 - 3.0 * c1 * c1) * d6 / 720.0);
		double lambda = (d - (1.0 + 2.0 * t1 + c1) * d3 / 6.0
			+ (5.0 - 2.0 * c1 + 28.0 * t1 - 3.0 * c1 * c1 + 8.0 * kEp2 + 24.0 * t1 * t1) * d5 / 120.0) / cosPhi1;

		latitude = (float)(phi * 180.0 / Math.PI);
		longitude = (float)(CentralMeridian(zoneNumber) + lambda * 180.0 / Math.PI);
	}

	/// <summary>
	/// Distance along the meridian from the equator to latitude phi (radians).
	/// </summary>
	private static double MeridianArc(double phi)
	{
		double e4 = kE2 * kE2;
		double e6 = e4 * kE2;
		return kA * ((1.0 - kE2 / 4.0 - 3.0 * e4 / 64.0 - 5.0 * e6 / 256.0) * phi
			- (3.0 * kE2 / 8.0 + 3.0 * e4 / 32.0 + 45.0 * e6 / 1024.0) * Math.Sin(2.0 * phi)
			+ (15.0 * e4 / 256.0 + 45.0 * e6 / 1024.0) * Math.Sin(4.0 * phi)
			- (35.0 * e6 / 3072.0) * Math.Sin(6.0 * phi));
	}

	private static double CentralMeridian(int zoneNumber)
	{
		return (zoneNumber - 1) * 6.0 - 180.0 + 3.0;
	}

	/// <summary>
	/// Zone of a point, with the standard exceptions of south-west Norway (32V) and Svalbard
	/// (31X, 33X, 35X, 37X).
	/// </summary>
	private static int ZoneNumber(float latitude, float longitude)
	{
		double lon = longitude - Math.Floor((longitude + 180.0) / 360.0) * 360.0; // -180..180
		int zone = (int)Math.Floor((lon + 180.0) / 6.0) + 1;
		if(zone > 60) {
			zone = 60;
		}
		if(latitude >= 56.0f && latitude < 64.0f && lon >= 3.0 && lon < 12.0) {
			zone = 32;
		}
		if(latitude >= 72.0f && latitude < 84.0f) {
			if(lon >= 0.0 && lon < 9.0) zone = 31;
			else if(lon >= 9.0 && lon < 21.0) zone = 33;
			else if(lon >= 21.0 && lon < 33.0) zone = 35;
			else if(lon >= 33.0 && lon < 42.0) zone = 37;
		}
		return zone;
	}

	/// <summary>
	/// Latitude band letter, C (80S) to X (up to 84N); 'Z' outside the UTM range.
	/// </summary>
	private static char BandLetter(float latitude)
	{
		if(latitude < -80f || latitude > 84f) {
			return 'Z';
		}
		int index = (int)Math.Floor((latitude + 80.0) / 8.0);
		return kBandLetters[Math.Min(index, kBandLetters.Length - 1)];
	}

	/// <summary>
	/// "33T" gives zone 33, northern. A zone without a band letter is taken as northern.
	/// </summary>
	private static void ParseZone(string zone, out int zoneNumber, out bool southern)
	{
		zone = zone.Trim();
		char last = zone[zone.Length - 1];
		if(char.IsLetter(last)) {
			zoneNumber = int.Parse(zone.Substring(0, zone.Length - 1));
			southern = char.ToUpperInvariant(last) < 'N';
		} else {
			zoneNumber = int.Parse(zone);
			southern = false;
		}
	}
}
