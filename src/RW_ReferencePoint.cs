/*
 * Creates helper transforms under the world's Airs parent that keep a fixed pose relative to
 * either an ILS or a latitude/longitude/altitude point. The static factories build the GameObject,
 * pick the target, set the initial pose and return its transform, or null when no ILS matches.
 * Each instance then re-applies that pose in UpdateEvery with an interval of 0.5. An ILS-linked
 * point follows the ILS by its ID. A coordinate point is placed again from its stored coordinates.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

public class RW_ReferencePoint : UpdateEveryBase
{
    /// <summary>
    /// When empty, the instance is coordinate-based; UpdateEvery branches on this.
    /// </summary>
    string ILS_ID_Target;
    float Latitude, Longitude, Altitude;
    float Orientation;
    Vector3 Offset = Vector3.zero;
    Vector3 AngleOffset = Vector3.zero;
    public static Transform CreateLinkedToILS(string AirportIdent, string runway, string _scope)
    {
        // Default pose: 10 units above the ILS, with angles shifted by -5 on x and 180 on y.
        return CreateLinkedToILS(AirportIdent, runway, Vector3.up * 10f, Vector3.right * -5f + Vector3.up * 180f, _scope);
    }

    public static Transform CreateLinkedToILS(string AirportIdent, bool reverse, string _scope)
    {
        return CreateLinkedToILS(AirportIdent, reverse, Vector3.up * 10f, Vector3.right * -5f + Vector3.up * 180f, _scope);
    }

    public static Transform CreateLinkedToILS(string AirportIdent, bool reverse, Vector3 offset, Vector3 angleOffset, string _scope)
    {
        // Always uses runway index 0 of the airport.
        return CreateLinkedToILS(AirportIdent, 0, reverse, offset, angleOffset, _scope);
    }

    public static Transform CreateLinkedToILS(string AirportIdent, int runwayIndex /* 0 - 1 */, bool reverse, Vector3 offset, Vector3 angleOffset, string _scope)
    {
        GameObject txo = new GameObject();
        RW_ReferencePoint component = txo.AddComponent<RW_ReferencePoint>();
        component.updateEvery = 0.5f;
        txo.transform.parent = RW_WorldManager.instance.Airs;
        // Matches ILS_IDs that start with "<airport>_<runwayIndex>". More than one match is
        // needed, because reverse picks the second entry after ordering by runwayOrder.
        IEnumerable<RW_ILS> filteredILS = RW_ILS.AllILSs.Where(a => a.ILS_ID.StartsWith("{0}_{1}".Format(AirportIdent, runwayIndex)));
        if (filteredILS != null && filteredILS.Count() > 1)
        {
            IEnumerable<RW_ILS> sortedFilteredILS = filteredILS.OrderBy(a => a.runwayOrder);
            RW_ILS targetILS = sortedFilteredILS.ElementAt(reverse ? 1 : 0);
            component.ILS_ID_Target = targetILS.ILS_ID;
            txo.name = "ReferencePointTo_ILS_{0}_{1}".Format(targetILS.ILS_ID, _scope);
            component.Offset = offset;
            component.AngleOffset = angleOffset;
            component.transform.position = targetILS.transform.position + component.Offset;
            component.transform.eulerAngles = targetILS.transform.eulerAngles + angleOffset;
            return txo.transform;
        }
        return null;
    }

    /// <summary>
    /// Takes the first ILS in AllILSs of the given airport whose runwayIdent equals runway exactly.
    /// </summary>
    public static Transform CreateLinkedToILS(string AirportIdent, string runway, Vector3 offset, Vector3 angleOffset, string _scope)
    {
        GameObject txo = new GameObject();
        RW_ReferencePoint rp = txo.AddComponent<RW_ReferencePoint>();
        rp.updateEvery = 0.5f;
        txo.transform.parent = RW_WorldManager.instance.Airs;
        RW_ILS targetILS = RW_ILS.AllILSs.FirstOrDefault(a => a.ILS_ID.StartsWith("{0}_".Format(AirportIdent)) && a.runwayIdent == runway);
        if (targetILS != null)
        {
            rp.ILS_ID_Target = targetILS.ILS_ID;
            txo.name = "ReferencePointTo_ILS_{0}_{1}".Format(targetILS.ILS_ID, _scope);
            rp.Offset = offset;
            rp.AngleOffset = angleOffset;
            rp.transform.position = targetILS.transform.position + rp.Offset;
            rp.transform.eulerAngles = targetILS.transform.eulerAngles + angleOffset;
            return txo.transform;
        }
        return null;
    }

    public static Transform CreateLinkedToWorldPoint(float lat, float lon, float alt, float orientation, string _scope)
    {
        GameObject txo = new GameObject();
        RW_ReferencePoint component = txo.AddComponent<RW_ReferencePoint>();
        component.updateEvery = 0.5f;
        txo.transform.parent = RW_WorldManager.instance.Airs;
        component.Latitude = lat;
        component.Longitude = lon;
        component.Altitude = alt;
        component.Orientation = orientation;
        // Coordinates are truncated to integers in the name only; the stored values keep full
        // precision.
        txo.name = "ReferencePointTo_Coord_{0}_{1}_{2}_{3}".Format((int)lon, (int)lat, (int)alt, _scope);
        // Offset is still zero here, since this factory never sets it.
        component.transform.position = RW_WorldManager.instance.WorldPositionFromCoords(component.Latitude, component.Longitude, component.Altitude) + component.Offset;
        component.transform.eulerAngles = new Vector3(0, component.Orientation, 0);
        return txo.transform;
    }

    protected override void UpdateEvery()
    {
        base.UpdateEvery();
        if (!String.IsNullOrEmpty(ILS_ID_Target))
        {
            // Looked up again by ID on each tick. If the ILS is gone, the point keeps its last
            // pose.
            RW_ILS targetILS = RW_ILS.AllILSs.Where(a => a.ILS_ID.Equals(ILS_ID_Target)).FirstOrDefault();
            if (targetILS != null)
            {
                this.transform.position = targetILS.transform.position + Offset;
                this.transform.eulerAngles = targetILS.transform.eulerAngles + AngleOffset;
            }
        }
        else
        {
            // Converted again on every tick, so the point follows any change in what
            // WorldPositionFromCoords returns.
            this.transform.position = RW_WorldManager.instance.WorldPositionFromCoords(Latitude, Longitude, Altitude) + Offset;
            this.transform.eulerAngles = new Vector3(0, Orientation, 0);
        }
    }
}
