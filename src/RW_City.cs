/*
 * A city name with coordinates and a ZoomFrom value, parsed from one semicolon-separated text
 * line.
 */
using UnityEngine;
using System;

[Serializable]
public class RW_City
{
    public string Name = string.Empty;
    public float ZoomFrom;
    public float Latitude;
    public float Longitude;

    public RW_City()
    {
    }

    /// <summary>
    /// Expects name;latitude;longitude;zoomFrom with numbers in Master.SysCulture; fewer than four
    /// fields or a malformed number throws, and extra fields are ignored.
    /// </summary>
    public static RW_City Parse(string Value)
    {
        RW_City RetVal = new RW_City();
        string[] Sep = Value.Split(';');
        RetVal.Name = Sep[0];
        RetVal.Latitude = float.Parse(Sep[1], Master.SysCulture);
        RetVal.Longitude = float.Parse(Sep[2], Master.SysCulture);
        RetVal.ZoomFrom = float.Parse(Sep[3], Master.SysCulture);
        return RetVal;
    }
}
