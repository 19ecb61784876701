/*
 * Serializable navigation point with an ident, a one-character type code and a uid. It is parsed
 * from "lat;lon;type;ident" lines, and the type code is mapped to an airport flag, an icon number
 * and a label.
 */
using UnityEngine;
using System;

[Serializable]
public class RW_Waypoint : RW_Coordinate
{
    public string Ident;
    public string Type;
    public string uid;

    public RW_Waypoint()
    {

    }

    /// <summary>
    /// Copies only latitude and longitude from the given coordinate.
    /// </summary>
    public RW_Waypoint(string uid, string Ident, string Type, RW_Coordinate Coordinate)
    {
        this.Latitude = Coordinate.Latitude;
        this.Longitude = Coordinate.Longitude;
        this.Type = Type;
        this.Ident = Ident;
        this.uid = uid;
    }

    public override string ToString()
    {
        return "{0};{1};{2};{3}\n".Format(Latitude, Longitude, Type, Ident);
    }

	public static RW_Waypoint Parse(string Value)
    {
        RW_Waypoint wp = new RW_Waypoint();
        // Any exception, such as too few fields or a bad number, is logged, and the partly filled
        // waypoint is still returned.
        string[] values = Value.Split(';');
        try
        {
            wp.Latitude = float.Parse(values[0], Master.SysCulture);
            wp.Longitude = float.Parse(values[1], Master.SysCulture);
            wp.Type = values[2];
            wp.Ident = values[3];
            // The uid combines type, ident and the parsed numbers, e.g. type "E", ident "ABC", lon
            // 2.5, lat 48 gives "WPEABC2.5X48".
            wp.uid = "WP" + wp.Type + wp.Ident + wp.Longitude + "X" + wp.Latitude;
        }
        catch
        {
            Debug.LogWarning("value:"+Value);
        }
        return wp;
    }

    /// <summary>
    /// Only types "X" and "Y" count as airports, which enables ILS handling in the navigation
    /// manager.
    /// </summary>
    public bool isAirport => Type == "X" || Type == "Y";

    public int IconId
    {
        get
        {
            if (Type == "L") return 1;
            if (Type == "B") return 1;
            if (Type == "1") return 1;
            if (Type == "6") return 1;
            if (Type == "9") return 1;
            if (Type == "D") return 2;
            if (Type == "2") return 2;
            if (Type == "7") return 2;
            if (Type == "8") return 2;
            if (Type == "C") return 2;
            if (Type == "A") return 4;
            if (Type == "J") return 4;
            if (Type == "E") return 5;
            if (Type == "I") return 5;
            if (Type == "M") return 5;
            if (Type == "O") return 5;
            if (Type == "5") return 5;
            if (Type == "4") return 6;
            if (Type == "Q") return 6;
            if (Type == "G") return 6;
            if (Type == "F") return 7;
            if (Type == "X") return 8;
            if (Type == "Y") return 2;
            // Codes not listed fall through to 999.
            return 999;
        }
    }

    public string Description
    {
        get
        {
            if (Type == "L") return "COORDN-FIX";
            if (Type == "B") return "AWY-INTXN";
            if (Type == "1") return "REP-PT";
            if (Type == "6") return "MIL-REP-PT";
            if (Type == "9") return "NRS-WAYPOINT";
            if (Type == "D") return "GPS-WP";
            if (Type == "2") return "RNAV-WP";
            if (Type == "7") return "VFR-WP";
            if (Type == "8") return "WAYPOINT";
            if (Type == "C") return "MIL-WAYPOINT";
            if (Type == "A") return "VORTAC";
            if (Type == "J") return "VOR/TACAN";
            if (Type == "E") return "VOR";
            if (Type == "I") return "VOT";
            if (Type == "M") return "TVOR";
            if (Type == "O") return "TVOR/DME";
            if (Type == "5") return "VOR/DME";
            if (Type == "4") return "NDB";
            if (Type == "Q") return "UHF/NDB";
            if (Type == "G") return "NDB/DME";
            if (Type == "F") return "TACAN";
            if (Type == "X") return "AIRPORT";
            if (Type == "Y") return "RUNWAY";
            // Unlisted codes show "-".
            return "-";
        }
    }
}
