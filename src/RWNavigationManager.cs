/*
 * Tracks the selected navigation target and turns it, and any ILS at an airport target, into the
 * shared NavigationState struct on each tick. A waypoint arrives through SetWaypoint or SetTarget,
 * or is looked up later by its stored ident. UpdateEvery then fills identity, description, world
 * position, distance and heading, and calls Update for the ILS angles. CurrentILS, NextILS and the
 * private ilsIndex and ilsRunwayIdent fields choose which of an airport's ILS entries is used. A
 * preferred runway ident is matched once, and after that the index alone picks the entry.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

public class RW_NavigationManager : UpdateEveryBase
{
    public RW_Waypoint CurrentWaypoint
    {
        get => currentWaypoint;
    }
    public string CurrentIdent
    {
        get => currentIdent;
    }
    public int ILSIndex
    {
        get => ilsIndex;
    }
    /// <summary>
    /// Finds the airport's ILS entries by checking whether ILS_ID contains the airport ident, using
    /// the flight point's parent airport when one is set. If ilsRunwayIdent is pending, the first
    /// entry whose runwayIdent is a substring of it wins and is cached. The pending ident is then
    /// cleared, so later reads skip the search.
    /// </summary>
    public RW_ILS CurrentILS
    {
        get
        {
            if (currentWaypoint == null || !currentWaypoint.isAirport) { currentIls = null; return null; }
            string airportID = currentWaypoint.Ident;
            if (currentWaypoint is RW_FlightPoint && (currentWaypoint as RW_FlightPoint).Airport != null)
            {
                airportID = (currentWaypoint as RW_FlightPoint).Airport.Ident;
            }
            if (currentIls != null && currentIls.ILS_ID.Contains(airportID))
            {
                return currentIls;
            }
            List<RW_ILS> filteredILS = RW_ILS.AllILSs.Where(a => a.ILS_ID.Contains(airportID)).ToList();
            if (filteredILS.Count > 0)
            {
                if (!String.IsNullOrEmpty(ilsRunwayIdent))
                {
                    for (int i = 0; i < filteredILS.Count; i++)
                    {
                        if (this.ilsRunwayIdent.Contains(filteredILS[i].runwayIdent))
                        {
                            this.ilsRunwayIdent = String.Empty;
                            this.ilsIndex = i;
                            this.currentIls = filteredILS[this.ilsIndex];
                            break;
                        }
                    }
                }
                // currentIls is set only on a runway match. Otherwise each read rebuilds the list
                // and indexes it with the existing ilsIndex, wrapped to 0 when out of range.
                if (this.ilsIndex >= filteredILS.Count) { this.ilsIndex = 0; }
                return filteredILS[this.ilsIndex];
            }
            return null;
        }
    }

    /// <summary>
    /// Optional; when set, Update hands the ILS geometry to it instead of computing the angles
    /// inline.
    /// </summary>
    public RW_AccurateILSCalculator AccurateILSCalculator;
    public static RW_NavigationManager instance;
    [NonSerialized]
    public string PrevIdent;
    [NonSerialized]
    public RW_NavigationState NavigationState;
    [NonSerialized]
    public bool customAltitudeTarget;
    //
    private RW_ILS currentIls;
    private RW_Waypoint currentWaypoint;
    private int ilsIndex;
    /// <summary>
    /// Runway preference still waiting to be matched by CurrentILS; empty means use ilsIndex as it
    /// stands.
    /// </summary>
    private string ilsRunwayIdent = String.Empty;
    /// <summary>
    /// Kept apart from currentWaypoint so that a target known only by ident can be resolved against
    /// the world's waypoints later.
    /// </summary>
    private string currentIdent = String.Empty;

    void Awake()
    {
        // Exposes this component as the single shared instance and starts from an empty state.
        instance = this;
        NavigationState.IsAirport = false;
        NavigationState.VAngle = 0;
        NavigationState.HAngle = 0;
        NavigationState.Orientation = Vector3.zero;
        NavigationState.Ident = String.Empty;
        NavigationState.Description = String.Empty;
        NavigationState.Position = Vector3.zero;
        NavigationState.Distance = 0;
        NavigationState.Heading = 0;
        NavigationState.isInRange = false;
    }

    protected override void UpdateEvery()
    {
        // Resolves a pending ident to a waypoint. SetWaypoint re-enters UpdateEvery, so the state
        // is filled once there and again below.
        if (currentWaypoint == null && !String.IsNullOrEmpty(currentIdent))
        {
            RW_Waypoint wp = RW_WorldManager.instance.Waypoints.FirstOrDefault(a => a.Ident == currentIdent);
            if (wp != null)
            {
                this.SetWaypoint(wp);
            }
            else
            {
                // Clearing an unknown ident stops the lookup from running again on every tick.
                currentIdent = String.Empty;
            }
        }
        if (currentWaypoint != null)
        {
            NavigationState.Ident = currentWaypoint.Ident;
            NavigationState.IsAirport = currentWaypoint.isAirport;
            NavigationState.VAngle = 0;
            NavigationState.HAngle = 0;
            NavigationState.Orientation = Vector3.zero;
            if (currentWaypoint.isAirport)
            {
                NavigationState.Description = currentWaypoint.Ident;
            }
            else
            {
                NavigationState.Description = currentWaypoint.Description + "\n" + currentWaypoint.Ident;
            }
            NavigationState.Position = RW_WorldManager.instance.WorldPositionFromCoords(currentWaypoint.Latitude, currentWaypoint.Longitude);
            // RW_Coordinate subtraction yields the distance used here.
            NavigationState.Distance = RW_WorldManager.instance.CurrentCoord - currentWaypoint;
            NavigationState.Heading = RW_Coordinate.TargetHeading(RW_WorldManager.instance.CurrentCoord, currentWaypoint);
        }
        else
        {
            NavigationState.IsAirport = false;
            NavigationState.VAngle = 0;
            NavigationState.HAngle = 0;
            NavigationState.Orientation = Vector3.zero;
            NavigationState.Ident = String.Empty;
            NavigationState.Description = String.Empty;
            NavigationState.Position = Vector3.zero;
            NavigationState.Distance = 0;
            NavigationState.Heading = 0;
            NavigationState.isInRange = false;
        }
        // Runs right after the state refresh so the ILS fields never lag the target fields by a
        // tick.
        Update();
    }

    void Update()
    {
        if (currentWaypoint != null && currentWaypoint.isAirport)
        {
            NavigationState.isILSAvailable = CurrentILS != null;
            if (NavigationState.isILSAvailable)
            {
                if (AccurateILSCalculator != null)
                {
                    // Replaces the description set in UpdateEvery with the runway label while an
                    // ILS is in use.
                    NavigationState.Description = "Runway {0}\n{1}".Format(CurrentILS.runwayIdent, this.currentIdent);
                    AccurateILSCalculator.transform.position = CurrentILS.transform.position + Vector3.up * 10;
                    // Aims the calculator along the ILS heading turned by 180 on y and tilted by
                    // 3.5 on x before it computes.
                    AccurateILSCalculator.transform.eulerAngles = CurrentILS.transform.eulerAngles - (Vector3.right * 3.5f) + (Vector3.up * 180);
                    NavigationState.Orientation = CurrentILS.transform.eulerAngles;
                    AccurateILSCalculator.Calculate(ref NavigationState);
                }
                else
                {
                    // Fallback geometry. targetDir points from the aircraft to the ILS, and
                    // XZTargetDir is the same vector with the height difference removed. Their
                    // angle is the unsigned elevation. For an aircraft 100 units above and 1000
                    // units away, that gives about 5.7.
                    Vector3 targetDir = CurrentILS.transform.position - StateManager.ActiveStateManager.AircraftPosition;

                    Vector3 XZTargetDir = CurrentILS.transform.position - new Vector3(StateManager.ActiveStateManager.AircraftPosition.x, CurrentILS.transform.position.y, StateManager.ActiveStateManager.AircraftPosition.z);
                    NavigationState.VAngle = Vector3.Angle(targetDir, XZTargetDir);
                    // Bearing to the ILS in degrees, from atan2 on x and z, compared with the ILS
                    // yaw. A bearing of 0 against a yaw of 180 gives 180.
                    NavigationState.HAngle = Mathf.DeltaAngle(Mathf.Atan2(targetDir.x, targetDir.z) * (180 / Mathf.PI), CurrentILS.transform.eulerAngles.y);
                }
            }
        }
        else
        {
            NavigationState.isInRange = false;
            NavigationState.isILSAvailable = false;
        }
    }

    /// <summary>
    /// A null argument clears currentWaypoint but leaves currentIdent, so UpdateEvery will try to
    /// find that ident again.
    /// </summary>
    public void SetWaypoint(RW_Waypoint Waypoint)
    {
        currentWaypoint = Waypoint;
        if (currentWaypoint != null)
        {
            currentIls = null;
            currentIdent = currentWaypoint.Ident;
            if (currentWaypoint.isAirport)
            {
                // For airports the waypoint's own ident is used as the runway preference for
                // CurrentILS to match.
                ilsRunwayIdent = currentWaypoint.Ident;
            }
            this.UpdateEvery();
        }
    }

    /// <summary>
    /// Cycles the ILS, ignoring whether the index wrapped.
    /// </summary>
    public void NextTargetTag()
    {
        if (NextILS()) return;
    }

    public void SetTarget(RW_FlightPoint target)
    {
        // Set before SetWaypoint so the flight point's ident becomes the runway preference. For
        // airport targets SetWaypoint then sets it again to the same ident.
        ilsRunwayIdent = target.Ident;
        SetWaypoint(target);
    }

    /// <summary>
    /// Steps ilsIndex through the airport's ILS list and returns false on wrap or when there is
    /// nothing to step. With 3 entries and index 2, the index becomes 0 and the result is false.
    /// currentIls and the runway preference are cleared so CurrentILS follows the new index.
    /// </summary>
    public bool NextILS()
    {
        if (currentWaypoint == null || !currentWaypoint.isAirport) { return false; }
        string airportID = currentWaypoint.Ident;
        if (currentWaypoint is RW_FlightPoint && (currentWaypoint as RW_FlightPoint).Airport != null)
        {
            airportID = (currentWaypoint as RW_FlightPoint).Airport.Ident;
        }
        List<RW_ILS> filteredILS = RW_ILS.AllILSs.Where(a => a.ILS_ID.Contains(airportID)).ToList();
        if (filteredILS.Count > 0)
        {
            currentIls = null;
            if (ILSIndex < (filteredILS.Count - 1))
            {
                ilsRunwayIdent = String.Empty;
                ilsIndex++;
                return true;
            }
            else
            {
                ilsRunwayIdent = String.Empty;
                ilsIndex = 0;
                return false;
            }
        }
        return false;
    }
}

public struct RW_NavigationState
{
    public bool IsAirport;
    public bool isILSAvailable;
    public float VAngle;
    public float HAngle;
    public Vector3 Orientation;
    public Vector3 Position;
    public string Ident;
    public string Description;
    public float Distance;
    public float Heading;
    public bool isInRange;
    public bool isTo;
    public float targetAltitude;
    public float targetSpeed;
    public string CSpeedLabel;
    public float CSpeedValue;
    public bool isAlignedForLanding;

    public override string ToString()
    {
        // Placeholders are numbered out of argument order, with the target first. Speed and
        // altitude are divided by fixed factors before printing.
        return "[Target:{7} ILSState:isAirportIstantiate:{6} inRange:{0} isAlignedForLanding:{5} vAngle:{1} hAngle:{2} TargetSpeed:{3:0} TargetAlt:{4:0} ]".Format(isInRange, VAngle, HAngle, targetSpeed / 0.514444f, targetAltitude / 0.3048f, this.isAlignedForLanding, this.isILSAvailable, this.Ident);
    }
}
