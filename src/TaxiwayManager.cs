/*
 * Plans aircraft ground routes and manages gate assignment for an airport. Awake collects the
 * Taxiway components on this object and the AirportArmIk components among its children. Each
 * taxiway's points and segments form a graph that is searched depth-first, from an entry point
 * (the nearest landing point, or the gate nearest the aircraft) to an exit (the gate nearest the
 * destination, or the first takeoff point), giving a list of positions. Locking a gate sets it to
 * LOCKED and records it in LockedTaxiGates, and ReleaseGate undoes both. Jet-bridge arms are
 * matched to gates by ID and are either extended toward the nearest aircraft door or reset.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;

public class TaxiwayManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it refers to the most recently awoken manager.
    /// </summary>
    public static TaxiwayManager instance;

    private CrossPathManager _crossPathManager;


    [HideInInspector]
    public List<TaxiwayPoint> TaxiGates = new List<TaxiwayPoint>();

    /// <summary>
    /// Runtime-only bookkeeping of gates taken by the LockFreeGate methods; it starts empty each
    /// session.
    /// </summary>
    [NonSerialized]
    public List<TaxiwayPoint> LockedTaxiGates = new List<TaxiwayPoint>();

    private List<Taxiway> Taxiways = new List<Taxiway>();

    [NonSerialized]
    public List<AirportArmIk> AirportArmIks;

    /// <summary>
    /// Looks up the CrossPathManager on this GameObject on first access and caches it; while none
    /// exists, each access searches again.
    /// </summary>
    public CrossPathManager crossPathManager
    {
        get
        {
            if (_crossPathManager == null)
            {
                _crossPathManager = GetComponent<CrossPathManager>();
            }

            return _crossPathManager;
        }
    }

#region unilty 
    /// <summary>
    /// Returns IDs of taxiways whose IsLanding flag equals the argument, in component order;
    /// returns an empty list if none match.
    /// </summary>
    public List<string> GetRunwaiesID(bool landing)
    {
        List<string> result = new List<string>();
        List<Taxiway> taxiways = Taxiways.FindAll(t => t.IsLanding == landing);
        for (int i = 0; i < taxiways.Count; i++)
        {
            result.Add(taxiways[i].ID);
        }
        return result;
    }

    #endregion

    /// <summary>
    /// The path and gate methods read Taxiways and AirportArmIks, so this has to run before they
    /// are called.
    /// </summary>
    public void Awake()
    {
        instance = this;
        Taxiways.AddRange(GetComponents<Taxiway>());

        AirportArmIks = GetComponentsInChildren<AirportArmIk>().ToList();
    }

    public void LoadParkedAirplanes()
    {
        // Spawns parked airplanes for 30% of gates, capped so at least one unlocked gate is left
        // over. With 10 gates and 3 locked: floor(3.0)=3, min(3, 10-3-1=6)=3. With 4 gates and 3
        // locked: floor(1.2)=1, min(1, 0)=0, so nothing spawns.
        int step = Mathf.FloorToInt(TaxiGates.Count * 0.3f); //30% of gats
        step = Mathf.Min(step, TaxiGates.Count - LockedTaxiGates.Count - 1);

        for (int i = 0; i < step; i++)
        {
            // Flights are drawn at random with replacement, so the same flight can back more than
            // one parked airplane.
            int index = UnityEngine.Random.Range(0, RW_Main.Flights.Count);
            RW_Flight flight = RW_Main.Flights.GetAt( index);
		    // Model used when no flight is returned; otherwise the path is built from the flight's
		    // AircraftID.
		    string prefabName= "rworld/airplanes/A320";

            if(flight != null)
            {
                prefabName = string.Format("rworld/airplanes/{0}",flight.AircraftID);
            }
            GameObject airplane = RW_WorldManager.instance.AddAirElement(RW_WorldManager.instance.CurrentCoord,10000, System.Guid.NewGuid().ToString(),prefabName);

            if(flight != null)
            {
                MeshRenderer[] meshRenderers;
                meshRenderers = airplane.GetComponentsInChildren<MeshRenderer>(true);

                foreach (MeshRenderer r in meshRenderers)
                {
                    // Renderer.materials returns per-renderer material instances, so the
                    // recoloring affects only this airplane.
                    foreach (Material m in r.materials)
                    {
                        // Materials are matched by substring so that instance suffixes in the name
                        // still match. Slots 01 to 03 take the airline's three colors.
                        if (m.name.Contains("mat_low_01"))
                        {
                            m.color = flight.airlineData.Color1;
                        }
                        else if (m.name.Contains("mat_low_02"))
                        {
                            m.color = flight.airlineData.Color2;
                        }
                        else if (m.name.Contains("mat_low_03"))
                        {
                            m.color = flight.airlineData.Color3;
                        }
                    }
                }
            }
            // Makes the model, gears and shadow visible before Park runs.
            RW_OtherAirplane otherAirplane = airplane.GetComponent<RW_OtherAirplane> ();
            otherAirplane.AirplaneModel.SetActive(true);
            otherAirplane.AirplaneGears.SetActive(true);
            otherAirplane.AirplaneShadow.SetActive(true);
            otherAirplane.Park();
        }
    }

    /// <summary>
    /// Landing route that uses the aircraft's heading. It takes the first landing taxiway whose ID
    /// contains the runway string, chooses a landing point ahead of the aircraft, chooses the gate
    /// nearest the destination, and returns the path with startposition prepended. It returns null
    /// if no taxiway, point or route is found.
    /// </summary>
    public List<Vector3> GetLandingPath(string runway,Vector3 startposition,Vector3 destination, Vector3 forward)
    {
        Taxiway tyxiway = null;
        for(int i=0;i<Taxiways.Count;i++)
        {
            if(Taxiways[i].ID.Contains(runway) && Taxiways[i].IsLanding)
            {
                tyxiway = Taxiways[i];
                break;
            }
        }

        if(tyxiway != null)
        {
            TaxiwayPoint startpoint = null;
            TaxiwayPoint endpoint = null;

            List<TaxiwayPoint> landingPoints = tyxiway.TaxiPoints.Where(a => a.PointType == TaxiwayPoint.TaxiwayPointType.LANDING).ToList();
            if(landingPoints.Count>0)
            {
                // The last landing point is the fallback. It is replaced only by a point that is
                // both closer and ahead, so if every point is behind the aircraft the fallback
                // stays, even though it is behind.
                startpoint = landingPoints.Last();
                float distance = Vector3.Distance(startposition, startpoint.Position);
                for (int i=0;i<landingPoints.Count; i++)
                {
                    float d = Vector3.Distance(startposition, landingPoints[i].Position);
                    // Angle under 90 means the point lies in front. With forward (0,0,1), a point
                    // 5 units behind gives 180 degrees and is skipped.
                    float angle = Vector3.Angle(forward, landingPoints[i].Position - startposition);
                    if (d < distance && angle<90)
                    {
                        distance = d;
                        startpoint = landingPoints[i];
                    }
                }
            }

            // Considers every gate whatever its type or GateStatus, so a locked gate can still be
            // the endpoint.
            if (TaxiGates.Count > 0)
            {
                endpoint = TaxiGates[0];
                float distance = Vector3.Distance(destination, TaxiGates[0].Position);
                for (int i = 0; i < TaxiGates.Count; i++)
                {
                    float d = Vector3.Distance(destination, TaxiGates[i].Position);
                    if (d < distance)
                    {
                        distance = d;
                        endpoint = TaxiGates[i];
                    }
                }
            }

            if (startpoint != null && endpoint != null)
            {
                var p = findPath(tyxiway, startpoint, endpoint);
                if (p == null)
                    return null;

                // Puts the aircraft's actual position before the first graph point.
                p.Insert(0, startposition);
                return p;
            }
        }

        return null;
    }

    /// <summary>
    /// Same as the heading overload, except the start is simply the landing point nearest
    /// startposition, with the first landing point as the fallback.
    /// </summary>
    public List<Vector3> GetLandingPath(string runway, Vector3 startposition, Vector3 destination)
    {
        Taxiway tyxiway = null;
        for (int i = 0; i < Taxiways.Count; i++)
        {
            if (Taxiways[i].ID.Contains(runway) && Taxiways[i].IsLanding)
            {
                tyxiway = Taxiways[i];
                break;
            }
        }

        if (tyxiway != null)
        {
            TaxiwayPoint startpoint = null;
            TaxiwayPoint endpoint = null;

            List<TaxiwayPoint> landingPoints = tyxiway.TaxiPoints.Where(a => a.PointType == TaxiwayPoint.TaxiwayPointType.LANDING).ToList();
            if (landingPoints.Count > 0)
            {
                startpoint = landingPoints[0];
                float distance = Vector3.Distance(startposition, landingPoints[0].Position);
                for (int i = 0; i < landingPoints.Count; i++)
                {
                    float d = Vector3.Distance(startposition, landingPoints[i].Position);
                    if (d < distance)
                    {
                        distance = d;
                        startpoint = landingPoints[i];
                    }
                }
            }
            if (TaxiGates.Count > 0)
            {
                endpoint = TaxiGates[0];
                float distance = Vector3.Distance(destination, TaxiGates[0].Position);
                for (int i = 0; i < TaxiGates.Count; i++)
                {
                    float d = Vector3.Distance(destination, TaxiGates[i].Position);
                    if (d < distance)
                    {
                        distance = d;
                        endpoint = TaxiGates[i];
                    }
                }
            }
            if (startpoint != null && endpoint != null)
            {
                var p = findPath(tyxiway, startpoint, endpoint);
                if (p == null)
                    return null;

                p.Insert(0, startposition);
                return p;
            }
        }

        return null;
    }

    /// <summary>
    /// Takeoff route from the gate nearest startposition to the first TAKEOFF point of the first
    /// non-landing taxiway whose ID contains the runway string. Unlike the landing paths,
    /// startposition is not prepended, so the path begins at the gate.
    /// </summary>
    public List<Vector3> GetTakeoffPath(string runway, Vector3 startposition)
    {
        Taxiway tyxiway = null;
        for (int i = 0; i < Taxiways.Count; i++)
        {
            if (Taxiways[i].ID.Contains(runway) && !Taxiways[i].IsLanding)
            {
                tyxiway = Taxiways[i];
                break;
            }
        }

        if (tyxiway != null)
        {
            TaxiwayPoint startpoint = null;
            TaxiwayPoint endpoint = null;

            if (TaxiGates.Count > 0)
            {
                startpoint = TaxiGates[0];
                float distance = Vector3.Distance(startposition, TaxiGates[0].Position);
                for (int i = 0; i < TaxiGates.Count; i++)
                {
                    float d = Vector3.Distance(startposition, TaxiGates[i].Position);
                    if (d < distance)
                    {
                        distance = d;
                        startpoint = TaxiGates[i];
                    }
                }
            }
            endpoint = tyxiway.TaxiPoints.FirstOrDefault(a => a.PointType == TaxiwayPoint.TaxiwayPointType.TAKEOFF);
            if (startpoint != null && endpoint != null)
            {
               // Returns null when findnextpoint finds no route.
               return  findPath(tyxiway, startpoint, endpoint);
            }
        }
        return null;
    }

    /// <summary>
    /// findnextpoint appends positions while the recursion unwinds, so they arrive endpoint-first.
    /// Adding the start and reversing gives start-to-end order. For A-B-C: the recursion adds C,
    /// then B; A is added here, giving [C,B,A], which reverses to [A,B,C].
    /// </summary>
    public List<Vector3> findPath(Taxiway taxiway, TaxiwayPoint startpoint, TaxiwayPoint endpoint)
    {
        path = new List<Vector3>();

        if (findnextpoint(taxiway, null, startpoint, endpoint))
        {
            path.Add(startpoint.Position);
            path.Reverse();
            
            return path;
        }


        return null;
    }

    /// <summary>
    /// Filled by findnextpoint and replaced by each findPath call.
    /// </summary>
    List<Vector3> path;
    /// <summary>
    /// Depth-first search that returns true on the first branch reaching endpoint, not the shortest
    /// one. A branch adds positions only after it succeeds, so failed branches leave path
    /// untouched.
    /// </summary>
    bool findnextpoint(Taxiway taxiway, TaxiwayPoint parent, TaxiwayPoint startpoint, TaxiwayPoint endpoint)
    {
        string startpointID = startpoint.ID;
        string parentpointID = string.Empty;
        if (parent != null)
        {
            parentpointID = parent.ID;
        }
        // Keeps segments touching the current point and drops any segment with the parent at
        // either end, so the search does not step straight back. With no parent the filter
        // compares against an empty ID.
        List<TaxiwaySegment> segments = taxiway.TaxiSegments.Where(a => (a.PointFrom == startpointID || a.PointTo == startpointID) && a.PointTo != parentpointID && a.PointFrom != parentpointID).ToList();
        if (segments.Count == 0)
        {

            return false;
        }
        else if (segments.Count == 1)
        {
            // A segment's neighbor is its PointFrom end, unless that end is the current point, in
            // which case it is the PointTo end.
            TaxiwayPoint point = GetPoint(segments[0].PointFrom, taxiway);
            if (point == startpoint)
            {
                point = GetPoint(segments[0].PointTo, taxiway);
            }

            // The endpoint is checked before recursing, so the search stops as soon as the
            // endpoint is a direct neighbor.
            if (point == endpoint)
            {
                path.Add(point.Position);
                return true;
            }
            else if (findnextpoint(taxiway, startpoint, point, endpoint))
            {
                path.Add(point.Position);
                return true;
            }
            else
            {
                return false;
            }
            
        }
        else
        {
            // Branches are tried in TaxiSegments order, and the first success wins.
            foreach (var a in segments)
            {
                TaxiwayPoint point = GetPoint(a.PointFrom, taxiway);
                if (point == startpoint)
                {
                    point = GetPoint(a.PointTo, taxiway);
                }

                if (point == endpoint)
                {
                    path.Add(point.Position);
                    return true;
                }
                else if (findnextpoint(taxiway, startpoint, point, endpoint))
                {
                    path.Add(point.Position);
                    return true;
                }
            }
            return false;
        }

    }


    /// <summary>
    /// Looks in the gates first, then in this taxiway's points. Gates are held outside taxiways, so
    /// segment IDs that name a gate still resolve, and a gate shadows any taxiway point with the
    /// same ID.
    /// </summary>
    private TaxiwayPoint GetPoint(string ID,Taxiway taxiway)
    {
        TaxiwayPoint point = TaxiGates.FirstOrDefault(a => a.ID == ID);
        if (point != null)
        {
            return point;
        }   

        point = taxiway.TaxiPoints.FirstOrDefault(a => a.ID == ID);
        if (point != null)
        {
            return point;   
        }
        return null;
    }


    /// <summary>
    /// Like the overload above, but searches every taxiway in Awake order after the gates.
    /// </summary>
    private TaxiwayPoint GetPoint(string ID)
    {
        TaxiwayPoint point = TaxiGates.FirstOrDefault(a => a.ID == ID);
        if (point != null)
        {
            return point;
        }

        for (int i=0;i< Taxiways.Count;i++)
        {
            point = Taxiways[i].TaxiPoints.FirstOrDefault(a => a.ID == ID);
            if (point != null)
            {
                return point;
            }
        }
        return null;
    }

    /// <summary>
    /// Locks the first FREE GATEHD gate in list order. Plain GATE gates are never chosen; returns
    /// null when no free GATEHD exists.
    /// </summary>
    public TaxiwayPoint LockFreeGate()
    {
        for (int i=0;i<TaxiGates.Count; i++)
        {
            if (TaxiGates[i].PointType == TaxiwayPoint.TaxiwayPointType.GATEHD && TaxiGates[i].GateStatus == TaxiwayPoint.TaxiwayGateStatus.FREE)
            {
                TaxiGates[i].GateStatus = TaxiwayPoint.TaxiwayGateStatus.LOCKED;
                LockedTaxiGates.Add(TaxiGates[i]);
                return TaxiGates[i];
            }
        }
        
        return null;
    }

    /// <summary>
    /// If the gate is not free, every live airplane whose agent holds it is removed first. The gate
    /// is then locked whatever its previous status. Returns null when no gate has that ID.
    /// </summary>
    public TaxiwayPoint LockFreeGate(string GateID)
    {
        TaxiwayPoint tp = TaxiGates.FirstOrDefault(a => a.ID == GateID);
        if (tp != null)
        {
            if (tp.GateStatus != TaxiwayPoint.TaxiwayGateStatus.FREE)
            {
                foreach (RW_OtherAirplane flight in Level.ActiveLevel.OtherAirplanes)
                {
                    if ((flight.m_aircraftAgent.lockedgate == tp) && !flight.Removed)
                    {
                        flight.Remove();
                    }
                }
            }
            tp.GateStatus = TaxiwayPoint.TaxiwayGateStatus.LOCKED;
            LockedTaxiGates.AddIfNew(tp);
            return tp;
        }

        return null;
    }

    /// <summary>
    /// GATEHD gates are taken only while more than one is free; otherwise plain GATE gates are
    /// used. For example, with 1 free GATEHD and 2 free GATE, a GATE is returned.
    /// </summary>
    public TaxiwayPoint LockFreeGateAI()
    {
        int HDCount = TaxiGates.Count(a => a.PointType == TaxiwayPoint.TaxiwayPointType.GATEHD && a.GateStatus == TaxiwayPoint.TaxiwayGateStatus.FREE);
        if (HDCount > 1)
        {
            for (int i = 0; i < TaxiGates.Count; i++)
            {
                if (TaxiGates[i].PointType == TaxiwayPoint.TaxiwayPointType.GATEHD && TaxiGates[i].GateStatus == TaxiwayPoint.TaxiwayGateStatus.FREE)
                {
                    TaxiGates[i].GateStatus = TaxiwayPoint.TaxiwayGateStatus.LOCKED;
                    LockedTaxiGates.Add(TaxiGates[i]);
                    return TaxiGates[i];
                }
            }
        }
        else
        {
            int freeGateCount = TaxiGates.Count(a => a.PointType == TaxiwayPoint.TaxiwayPointType.GATE && a.GateStatus == TaxiwayPoint.TaxiwayGateStatus.FREE);
            // With no free GATE, a FREEABLE locked gate still held by a live airplane is
            // reclaimed. Its airplane is removed, its arm is reset, and the gate is relocked and
            // moved to the end of LockedTaxiGates. Returning right after the Remove/Add keeps the
            // loop from reading the shifted list.
            if (freeGateCount == 0)
            {
                for (int i = 0; i < LockedTaxiGates.Count; i++)
                {
                    TaxiwayPoint lockedGate = LockedTaxiGates[i];
                    if (lockedGate.GateStatus == TaxiwayPoint.TaxiwayGateStatus.FREEABLE)
                    {
                        foreach (RW_OtherAirplane flight in Level.ActiveLevel.OtherAirplanes)
                        {
                            if ((flight.m_aircraftAgent.lockedgate == lockedGate) && !flight.Removed)
                            {
                                flight.Remove();
                                LockedTaxiGates.Remove(lockedGate);
                                instance.ResetArm(lockedGate);
                                lockedGate.GateStatus = TaxiwayPoint.TaxiwayGateStatus.LOCKED;
                                LockedTaxiGates.Add(lockedGate);
                                return lockedGate;
                            }
                        }
                    }
                }
            }
            else
            {
                for (int i = 0; i < TaxiGates.Count; i++)
                {
                    if (TaxiGates[i].PointType == TaxiwayPoint.TaxiwayPointType.GATE && TaxiGates[i].GateStatus == TaxiwayPoint.TaxiwayGateStatus.FREE)
                    {
                        TaxiGates[i].GateStatus = TaxiwayPoint.TaxiwayGateStatus.LOCKED;
                        LockedTaxiGates.Add(TaxiGates[i]);
                        return TaxiGates[i];
                    }
                }
            }


        }

        // Reached when no gate could be locked or reclaimed.
        return null;
    }


    /// <summary>
    /// Returns the first gate entry of type NULL_LANDING, or null.
    /// </summary>
    public TaxiwayPoint GetNullLanding()
    {
        TaxiwayPoint nullLanding = TaxiGates.FirstOrDefault(a => a.PointType == TaxiwayPoint.TaxiwayPointType.NULL_LANDING);
        if (nullLanding != null)
        {
            return nullLanding;
        }

        return null;
    }


    /// <summary>
    /// Returns the first gate entry of type NULL_TAKEOFF, or null.
    /// </summary>
    public TaxiwayPoint GetNullTakeoff()
    {
        TaxiwayPoint nullLanding = TaxiGates.FirstOrDefault(a => a.PointType == TaxiwayPoint.TaxiwayPointType.NULL_TAKEOFF);
        if (nullLanding != null)
        {
            return nullLanding;
        }        
        return null;
    }


    /// <summary>
    /// Frees the gate and drops it from the locked list; removing a gate that is not in the list
    /// does nothing. The arm is not reset here.
    /// </summary>
    public void ReleaseGate(TaxiwayPoint point)
    {
        point.GateStatus = TaxiwayPoint.TaxiwayGateStatus.FREE;
        LockedTaxiGates.Remove(point);
    }

    /// <summary>
    /// Finds the arm whose m_taxiwayPointID matches the gate, aims it at the door target nearest
    /// the arm's end object, and starts the animation with finishedCBK. Returns the chosen target.
    /// On failure it logs an error, returns null, and never calls finishedCBK.
    /// </summary>
    public Transform ExtendArm(Transform[] m_doorTargets,TaxiwayPoint gate,System.Action finishedCBK = null)
    {
        AirportArmIk arm = AirportArmIks.Find(a=>a.m_taxiwayPointID == gate.ID);
        if(arm !=null && m_doorTargets!=null && m_doorTargets.Length>0)
        {
            Transform hooktarget = m_doorTargets[0];
            float distance = Vector3.Distance(hooktarget.position, arm.m_armNulLEndObj.position);
            foreach (Transform t in m_doorTargets)
            {
                float d = Vector3.Distance(t.position, arm.m_armNulLEndObj.position);
                if(d<distance)
                {
                    hooktarget = t;
                    distance = d;
                }
            }

            arm.IK_GOAL = hooktarget;
            arm.SetObjToTargetAnim(finishedCBK);
            return arm.IK_GOAL;
        }
        else
        {
            if (arm == null)
            {
                Debug.LogError("ExtendArm: arm not found!");
            }
            else if(m_doorTargets == null || m_doorTargets.Length == 0)
            {
                Debug.LogError("ExtendArm: m_doorTargets is  null or zero length");
            }
        }

        return null;
    }

    /// <summary>
    /// Does nothing if no arm is linked to the gate.
    /// </summary>
    public void ResetArm(TaxiwayPoint gate)
    {
        AirportArmIk arm = AirportArmIks.FirstOrDefault(a => a.m_taxiwayPointID == gate.ID);
        if (arm != null )
        {
            arm.Reset();
        }
    }

}

/// <summary>
/// Graph node, gate or special marker. Segments, gates and arms all refer to it by ID.
/// </summary>
[Serializable]
public class TaxiwayPoint
{
    /// <summary>
    /// FREE gates can be locked. LockFreeGateAI reclaims only gates marked FREEABLE.
    /// </summary>
    public enum TaxiwayGateStatus
    {
        FREE,
        LOCKED,
        FREEABLE
    }
    public enum TaxiwayPointType
    {
        NORMAL,
        LANDING,
        TAKEOFF,
        GATE,
        GATEHD,
        NULL_LANDING,
        NULL_TAKEOFF
    }

    public string ID;
    public TaxiwayPointType PointType;
    public Vector3 Position;
    public Quaternion Rotation = Quaternion.identity;
    public TaxiwayGateStatus GateStatus;

    /// <summary>
    /// Each new point gets a fresh GUID as its ID.
    /// </summary>
    public TaxiwayPoint()
    {
        ID = Guid.NewGuid().ToString();
    }
}


/// <summary>
/// Edge between two point IDs. findnextpoint treats both ends alike, so segments are traversed in
/// either direction.
/// </summary>
[Serializable]
public class TaxiwaySegment
{
    public string PointFrom;
    public string PointTo;
}
