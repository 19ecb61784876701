/*
 * Describes a circular zone around a coordinate, with separate enter and leave distances. Airport
 * zones use 25 parts and a 40000/45000 range; custom zones set every value and also compute UTM
 * data.
 */
using System;
using UnityEngine;

public class RW_ZoneHD
{
    public RW_Coordinate ZoneCoord;
    public int Parts;
    public float RangeIn;
    public float RangeOut;
    public string UTMZone;
    public float UTMEasting;
    public float UTMNorthing;
    public string ID = string.Empty;
    public bool OnlyForPurchasedProduct;
    public RW_Airport Airport;
    public int m_UTMZoneInt;

    public RW_ZoneHD(string airportIdent, bool _OnlyForPurchasedProduct){
        // This constructor never fills the UTM fields, so m_UTMZoneInt stays 0.
        ID="{0}_HD".Format(airportIdent); 
        this.Airport = RW_Main.GetAirport(airportIdent);
        this.ZoneCoord = new RW_Coordinate(Airport.Longitude, Airport.Latitude);
        this.Parts = 25;
        this.RangeIn = 40000;
        this.RangeOut= 45000;
        this.OnlyForPurchasedProduct = _OnlyForPurchasedProduct;
    }
    public RW_ZoneHD(string ID, float Latitude, float Longitude, int Parts, float RangeIn, float RangeOut, bool _OnlyForPurchasedProduct){
        this.ID=ID;
        this.ZoneCoord = new RW_Coordinate(Longitude, Latitude);
        this.Parts = Parts;
        this.RangeIn = RangeIn;
        this.RangeOut = RangeOut;
        OnlyForPurchasedProduct = _OnlyForPurchasedProduct;
        Airport = RW_Main.GetAirport(ID);
        //UTM
        WGS1984.LatLongtoUTM(Latitude, Longitude, out this.UTMNorthing, out this.UTMEasting, out this.UTMZone);
        // Drops the last character of the zone string and parses the rest, so "33T" gives 33.
        m_UTMZoneInt = Int32.Parse(UTMZone.Substring(0, UTMZone.Length - 1));
    }

    public bool CheckIn(RW_Coordinate coord)
    {
        // Enter and leave thresholds differ, so a point between RangeIn and RangeOut passes
        // neither check. By default that gap is 5000.
        return coord - ZoneCoord < RangeIn;
    }

    public bool CheckOut(RW_Coordinate coord)
    {
        return coord - ZoneCoord > RangeOut;
    }
}
