/*
 * Stores a taxiway's id, landing flag, and segment and point lists, hidden from the Inspector.
 */
using System.Collections.Generic;
using UnityEngine;

public class Taxiway : MonoBehaviour
{
    public string ID;
    public bool IsLanding;

    [HideInInspector]
    public List<TaxiwaySegment> TaxiSegments = new List<TaxiwaySegment>();
    [HideInInspector]
    public List<TaxiwayPoint> TaxiPoints = new List<TaxiwayPoint>();
}
