/*
 * Records an opened air route between a hub and another airport, built from a contract or loaded
 * from JSON. On first access it builds a great-circle path for the route. The path starts as the
 * two airports, and any leg at or above a minimum distance is split recursively at its
 * great-circle midpoint until every leg is shorter. Equality and hashing use only the two airport
 * IDs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PlayFab.Json;

[Serializable]
public class UserAirRouteData
{
    public string AirRouteID = string.Empty;
    public string AirplaneID = string.Empty;
    public string AirportHubID = string.Empty;
    public string AirportOtherID = string.Empty;
    public int Revenue;
    public int OpenTS;

    private List<RW_Coordinate> routePath;
    /// <summary>
    /// Cached hash, where -1 means not computed yet. The airport IDs must not change after the
    /// first GetHashCode call.
    /// </summary>
    private int HC = -1;
    private float MinimumOrthodromicKmDistance = 700f;

    public UserAirRouteData()
    {
    }

    public UserAirRouteData(UserContractData contractData, int TS)
    {
        AirplaneID = contractData.AirplaneID;
        AirportHubID = contractData.AirportHubID;
        AirportOtherID = contractData.AirportOtherID;
        // Joins airplane, hub and other airport IDs in the same form that
        // UserContractData.GetRouteIDs builds for that airplane and hub.
        AirRouteID = AirplaneID + AirportHubID + AirportOtherID;
        Revenue = contractData.Revenue;
        OpenTS = TS;
    }

    public static List<UserAirRouteData> getObjectFromTitleData(string JsonData)
    {
        if (string.IsNullOrEmpty(JsonData))
            return null;

        var routes = PlayFabSimpleJson.DeserializeObject<List<UserAirRouteData>>(JsonData);
        return routes;
    }

    public override string ToString()
    {
        return "[UserAirRouteData: AirRouteID={0}, AirplaneID={1}, HubID={2}, OtherAirportID={3}, Revenue={4}".Format(
            AirRouteID, AirplaneID, AirportHubID, AirportOtherID, Revenue);
    }

    public override bool Equals(object obj)
    {
        UserAirRouteData other = obj as UserAirRouteData;

        if (other != null)
            return GetHashCode() == other.GetHashCode();
        else
            return false;
    }

    public override int GetHashCode()
    {
        // The airplane is ignored, so routes between the same airports with different airplanes
        // are equal. Order matters, so hub A with other B differs from hub B with other A.
        if (HC == -1)
            HC = (AirportHubID + AirportOtherID).GetHashCode();
        return HC;
    }

    public List<RW_Coordinate> RoutePath
    {
        get
        {
            // Built once on first access, with the airports looked up at that moment. Each airport
            // is passed where an RW_Coordinate is expected.
            if (routePath == null)
            {
                routePath = new List<RW_Coordinate>();
                RW_Airport hub = RW_Main.GetAirport(AirportHubID);
                RW_Airport other = RW_Main.GetAirport(AirportOtherID);
                addCoordinateToRoutePath(hub);
                addCoordinateToRoutePath(other);
            }
            return routePath;
        }
    }

    private void addCoordinateToRoutePath(RW_Coordinate coordinate)
    {
        if (routePath.Count == 0)
        {
            routePath.Add(coordinate);
        }
        else
        {
            RW_Coordinate last = routePath[routePath.Count - 1];
            float distance = last - coordinate;
            // The 700 km threshold is compared as 700000 against the coordinate difference, so
            // that difference is taken as metres. Shorter legs are added whole.
            if (distance < MinimumOrthodromicKmDistance * 1000f)
            {
                routePath.Add(coordinate);
            }
            else
            {
                // A longer leg is halved: the midpoint is added first, and split again if still
                // too long, then the end point, so the path stays in order. For example, a 2000 km
                // leg becomes two 1000 km legs, each split into 500 km legs, giving five points.
                RW_Coordinate midPoint = CalculateOrthodromicMidPoint(last.Coordinate, coordinate.Coordinate);
                addCoordinateToRoutePath(midPoint);
                addCoordinateToRoutePath(coordinate);
            }
        }
    }

    /// <summary>
    /// Great-circle midpoint of two points given as Vector2 with x as longitude and y as latitude
    /// in degrees. Longitude is converted to radians for the trigonometry and then back.
    /// </summary>
    public static RW_Coordinate CalculateOrthodromicMidPoint(Vector2 point1, Vector2 point2)
    {
        float lat1 = point1.y * Mathf.Deg2Rad;
        float lat2 = point2.y * Mathf.Deg2Rad;
        float lon1 = point1.x * Mathf.Deg2Rad;
        float lon2 = point2.x * Mathf.Deg2Rad;

        float bx = Mathf.Cos(lat2) * Mathf.Cos(lon2 - lon1);
        float by = Mathf.Cos(lat2) * Mathf.Sin(lon2 - lon1);

        float latMid = Mathf.Atan2(Mathf.Sin(lat1) + Mathf.Sin(lat2), Mathf.Sqrt((Mathf.Cos(lat1) + bx) * (Mathf.Cos(lat1) + bx) + by * by));
        float lonMid = lon1 + Mathf.Atan2(by, Mathf.Cos(lat1) + bx);

        float longitude = lonMid * Mathf.Rad2Deg;
        // Brings the longitude back into the range -180 to 180. For example, 190 becomes -170.
        if (longitude < -180f)
            longitude += 360f;
        if (longitude > 180f)
            longitude -= 360f;
        float latitude = latMid * Mathf.Rad2Deg;

        return new RW_Coordinate(longitude, latitude);
    }
}
