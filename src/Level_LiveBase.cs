/*
 * Runs a live takeoff, landing or gate-to-gate flight on top of the replay level, with m_status as
 * the phase that Update dispatches on. Awake takes start airport, fuel, gear and engine states
 * from the activity type. StartMission places the aircraft, turns RW_Main.Flight.FlightPath into
 * targets and picks the first one. Gate starts go TAXI_START_GATE, TAXI_START, INFLIGHT; complete
 * landings at managed airports go INFLIGHT, TAXI_END, PARKING, PARKED. Flight and taxiway targets
 * share nextTarget and nextTargetIndex, so move them only through selectTarget or
 * selectTaxiwayTarget, which keep mission target, reverse script and lastDistance in step.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;



public class Level_LiveBase : Level_Replay
{
    /// <summary>
    /// Horizontal distance, in world units, within which check_PARKING counts the measured door
    /// point as on the parking target; it is also handed to ParkTargetScript.Init as the box
    /// tolerance.
    /// </summary>
    public const float PARKING_TARGET_POSITION_TOLERANCE = 3f;
    /// <summary>
    /// Both vectors in the dot product it is compared with are unit length, so this acts as a
    /// cosine bound on the heading error against the gate direction.
    /// </summary>
    public const float PARKING_TARGET_DIRECTION_TOLERANCE = 0.707f;    //TUTTO CIO' CHE SIA UNDER!!!! (entro 45 gradi)
    /// <summary>
    /// Parking speeds are in knots, because check_PARKING divides Velocita by
    /// MapUtils.meterToKnotDivision; above this value the player is told to slow down, and a
    /// timeout still counts as partial parking only at or below it.
    /// </summary>
    public const float PARKING_SUGGESTED_SPEED = 8f;
    /// <summary>
    /// At or below this speed the aircraft counts as stopped; both finishing the parking and
    /// freezing the aircraft in place require it.
    /// </summary>
    public const float PARKING_STATIONARY_SPEED = 1f;
    /// <summary>
    /// Seconds left on the parking clock when the timeout warning starts: with the default 45 s
    /// limit it runs from 30 s until the timeout. Both alert values are also passed to the parking
    /// camera display.
    /// </summary>
    public const float PARKING_TIME_FIRST_ALERT = 15f;
    public const float PARKING_TIME_SECOND_ALERT = 5f;

    /// <summary>
    /// Limits vector handed to takeoffAndLandingCheck.StartCheck for the takeoff check;
    /// LANDING_LIMITS holds the same values and is used for the landing check.
    /// </summary>
    public static readonly Vector3 TAKEOFF_LIMITS = new Vector3(500, 500, 5000);
    public static readonly Vector3 LANDING_LIMITS = new Vector3(500, 500, 5000);

    /// <summary>
    /// Static copy of the current flight-path target index, written by selectTarget and the path
    /// rebuilders; it stays -1 until a flight target is chosen.
    /// </summary>
    [NonSerialized]
    public static int NextFlightPointIndex = -1;
    /// <summary>
    /// Static copy of the current taxiway target index, written only by selectTaxiwayTarget; -1
    /// until taxiing starts.
    /// </summary>
    [NonSerialized]
    public static int NextTaxiwayPointIndex = -1;


    /// <summary>
    /// Phases for Update's dispatch. UNKNOWN lasts until createFlightPointTargets sets a phase, and
    /// Update runs no check for UNKNOWN or PARKED, so nothing phase-driven happens before setup or
    /// after parking ends.
    /// </summary>
    public enum Status
    {
        UNKNOWN = 0,
        TAXI_START_GATE,
        TAXI_START,
        INFLIGHT,
        TAXI_END,
        PARKING,
        PARKED,
    }


    /// <summary>
    /// Ribbon along the flight path; its nextPoint and accomplished values drive target changes in
    /// check_INFLIGHT, and when it is null or inactive that method switches targets by distance
    /// instead.
    /// </summary>
    public FlightPathRibbon flightPathRibbon;
    /// <summary>
    /// True lets a plain TAKEOFF activity get a TARGET point that cuts the flight path short;
    /// TAKEOFF_COMPLETE gets one regardless of this flag.
    /// </summary>
    [NonSerialized]
    public bool hasTargetOnTakeoff = true;

    /// <summary>
    /// Ribbon along taxiwayPath; check_TAXI_START and check_TAXI_END follow its nextPoint and end
    /// their phase when it reports accomplished.
    /// </summary>
    public TaxiwayPathRibbon taxiwayPathRibbon;

    /// <summary>
    /// Started for the runway in use at a runway start, at the end of taxi-out and when the flight
    /// ribbon is finished; stopped once airborne after takeoff, after landing in complete
    /// activities, and on replay.
    /// </summary>
    public TakeoffAndLandingCheck takeoffAndLandingCheck;
    /// <summary>
    /// Gate reserved through LockFreeGate. A gate start sets it; startTAXI_END locks a new one only
    /// while it is still null, so a flight-complete reuses its departure gate; AddParkingTarget and
    /// ShowEndParkingAnimation read it.
    /// </summary>
    [NonSerialized]
    public TaxiwayPoint LockedGate;

    /// <summary>
    /// Read by RefreshFlightPath; every change in this class is followed by a RefreshFlightPath
    /// call, which is what shows or hides the ribbon.
    /// </summary>
    [NonSerialized]
    public bool flightPathRibbonVisible;

    /// <summary>
    /// Read by RefreshTaxiwayPath, and likewise every change here is followed by a call to it.
    /// </summary>
    [NonSerialized]
    public bool taxiwayPathRibbonVisible;

    /// <summary>
    /// Object spawned under the nose wheel at a gate start; told Completed when the reverse phase
    /// ends.
    /// </summary>
    protected Tractor tractor;

    /// <summary>
    /// Departure airport for takeoff types, arrival airport for landing types, chosen in Awake;
    /// GoAround's fallback path ends at it.
    /// </summary>
    protected RW_Airport airport;
    /// <summary>
    /// Transform of the ILS a runway start is placed on.
    /// </summary>
    protected Transform ils;
    protected InitialAircraftState aircraftState;

    /// <summary>
    /// Current phase; only the phase methods and createFlightPointTargets change it.
    /// </summary>
    protected Status m_status = Status.UNKNOWN;

    /// <summary>
    /// One marker per taxiway route point in route order, so index i matches taxiwayPath[i]; used
    /// for turn arrows and destroyed at the end of taxi-out.
    /// </summary>
    protected List<RW_TaxiwayPointTarget> taxiwayPointTargets;
    /// <summary>
    /// World-space taxi route from TaxiwayManager for the current taxi phase; shared with
    /// ReverseScript during the reverse phase and indexed by selectTaxiwayTarget, the ribbon and
    /// SkipTaxiConfirm.
    /// </summary>
    protected List<Vector3> taxiwayPath;
    /// <summary>
    /// Current target as a flight point; for taxiway targets it is a temporary point built from the
    /// route position, not an entry of FlightPath.
    /// </summary>
    protected RW_FlightPoint nextTarget;
    /// <summary>
    /// Index into FlightPath or into taxiwayPath depending on the phase; one field serves both, so
    /// compare it only with the ribbon of the current phase.
    /// </summary>
    protected int nextTargetIndex;
    /// <summary>
    /// Seconds accumulated since check_INFLIGHT last ran its body.
    /// </summary>
    protected float checkDistanceTimeThreshold;
    /// <summary>
    /// Reverse-move driver added to the aircraft in start_TAXI_START_GATE and destroyed when it
    /// stops; while it exists, both target selectors copy the new index into it.
    /// </summary>
    protected ReverseScript reverseScript;

    /// <summary>
    /// Local z of the parking camera relative to the aircraft origin; converts between the aircraft
    /// position and the point that parking measures.
    /// </summary>
    protected float parkingCameraOffset;
    /// <summary>
    /// Visible park target; told when the position is reached and disabled when parking ends.
    /// </summary>
    protected ParkTargetScript parkTargetScript;
    /// <summary>
    /// World point the measured door point must reach, computed in AddParkingTarget.
    /// </summary>
    protected Vector3 parkingTargetPosition;
    /// <summary>
    /// Unit forward direction of the locked gate; used for the heading test and to tell an
    /// overshoot from an approach.
    /// </summary>
    protected Vector3 parkingTargetDirection;
    /// <summary>
    /// Seconds spent in the parking phase; advanced only on frames that do not return early, and
    /// compared with parkingTimeLimit.
    /// </summary>
    protected float parkingTime;
    /// <summary>
    /// Trigger box placed on the first reverse point; removed once taxi-out passes route index 2.
    /// </summary>
    protected GameObject taxiwayPointReservation;
    /// <summary>
    /// Child object carrying AIProximityAlerter while taxiing; the null checks keep at most one,
    /// and it is destroyed on reaching the gate.
    /// </summary>
    protected GameObject aiProximityAlerter;
    /// <summary>
    /// Default parking limit in seconds; StartMission replaces it with server config when
    /// available.
    /// </summary>
    protected float parkingTimeLimit = 45f;  // 45
    /// <summary>
    /// Set once the first or second engine reminder has been shown; they lower StatsEngines from 1
    /// to 0.5 or 0 and are cleared whenever a phase that uses them ends.
    /// </summary>
    protected bool engineAlert1Enabled;
    protected bool engineAlert2Enabled;
    /// <summary>
    /// Seconds of engineAlertTime before the first and second engine reminders; StartMission can
    /// replace both from server config.
    /// </summary>
    protected float engineAlert1 = 10f;
    protected float engineAlert2 = 20f;
    /// <summary>
    /// Set when the end-of-parking sequence starts.
    /// </summary>
    public bool endParkingAnimation;

    /// <summary>
    /// Latches true in check_TAXI_START once every engine runs, after which that method only
    /// follows the taxi ribbon.
    /// </summary>
    private bool taxiStartEnginesStarted;
    /// <summary>
    /// Stops the gear reminder from repeating until the gear leaves UP.
    /// </summary>
    private bool gearAlertVerbEnabled;
    /// <summary>
    /// Pin pool for taxiway markers; created in Awake only for complete activities.
    /// </summary>
    private GameObjectPool m_taxiwayTargetsPool;
    /// <summary>
    /// Park target prefab, loaded together with the pool.
    /// </summary>
    private GameObject m_parkTargetPrefab;
    /// <summary>
    /// Camera view saved before the reverse phase forces view 0, restored when that phase ends.
    /// </summary>
    private int DefaultCameraView;

    public Level_LiveBase()
    {
        
    }

    public Status AircraftStatus
    {
        get
        {
            return m_status;
        }
    }

    /// <summary>
    /// Gate starts hide every control under panel 0 until the reverse phase ends;
    /// check_TAXI_START_GATE brings them back through ShowUI. The gate-start test matches the one
    /// in Awake, setInitialPosition and createFlightPointTargets.
    /// </summary>
    protected override void InstantiateControls()
    {
        base.InstantiateControls();
        CurrentPanelIndex = 0;
        DisableLockedTutorialUI();
        if (RW_Main.Activity.Type == RW_FlightActivityType.TAKEOFF_COMPLETE || (RW_Main.Activity.Type == RW_FlightActivityType.FLIGHT_COMPLETE && RW_Main.Flight.departureAirport.IsManaged))
        {
            HideUI();
        }
    }
    /// <summary>
    /// For each tutorial not yet completed, hides its controls and switches on the matching
    /// automatic behaviour, e.g. an unfinished airbrake tutorial hides the airbrake thumb and sets
    /// AutoGearBreak. ShowUI calls this after enabling every child, so locked controls go hidden
    /// again.
    /// </summary>
    void DisableLockedTutorialUI()
    {
        if (!TutorialConfigs.CheckTutorial(TutorialConfigs.Tutorial.TAEKOFF_ADVANCED))
            AutoFlapsTakeOff = true;
        if (!TutorialConfigs.CheckTutorial(TutorialConfigs.Tutorial.LANDING_ADVANCED))
            AutoFlapsLanding = true;
        if (!TutorialConfigs.CheckTutorial(TutorialConfigs.Tutorial.WIND_INDICATOR))
        {
            // Assumes panel 0 has a Wind child; the result is used without a null check.
            Transform windPanel = ControlPanels[0].transform.Find("Wind");
            windPanel.gameObject.SetActive(false);
        }
        if (!TutorialConfigs.CheckTutorial(TutorialConfigs.Tutorial.AIRBRAKE))
        {
            Transform gearAndAirBrakeBR = ControlPanels[0].transform.Find("Gear_And_AirBrakeBR");
            gearAndAirBrakeBR.transform.Find("Thumb").gameObject.SetActive(false);
            gearAndAirBrakeBR.transform.Find("Background").GetChild(0).gameObject.SetActive(false);
            gearAndAirBrakeBR.transform.Find("Checkmark").GetChild(0).gameObject.SetActive(false);
            AutoGearBreak = true;
        }
        // The computed-speed label and value stay hidden unless an advanced landing or takeoff
        // tutorial is completed or belongs to this activity.
        if ((!TutorialConfigs.CheckActivityTutorial(RW_Main.Activity, TutorialConfigs.Tutorial.LANDING_ADVANCED) &&
            !TutorialConfigs.CheckTutorial(TutorialConfigs.Tutorial.LANDING_ADVANCED)) &&
            (!TutorialConfigs.CheckActivityTutorial(RW_Main.Activity, TutorialConfigs.Tutorial.TAEKOFF_ADVANCED) &&
            !TutorialConfigs.CheckTutorial(TutorialConfigs.Tutorial.TAEKOFF_ADVANCED)))
        {
            Transform speed = ControlPanels[0].transform.Find("Speed");
            if (speed != null)
            {
                GUI_ILS_DeltaLabel_Speed speedDL = speed.GetComponentInChildren<GUI_ILS_DeltaLabel_Speed>();
                speedDL.CSpeedLabel.gameObject.SetActive(false);
                speedDL.CSpeedValue.gameObject.SetActive(false);
            }
        }
        // Each side of the panel selector is shown only once its own tutorial is completed.
        bool leftPanels = TutorialConfigs.CheckTutorial(TutorialConfigs.Tutorial.LEFT_PANELS);
        bool rightPanels = TutorialConfigs.CheckTutorial(TutorialConfigs.Tutorial.RIGHT_PANELS);
        Manager.instance.showPanelSelector(leftPanels, rightPanels);
    }

    /// <summary>
    /// Sets every start value read at startup before base.Awake, then syncs engines and loads taxi
    /// assets after it.
    /// </summary>
    protected override void Awake()
    {
        if (StateManager.ActiveStateManager != null) StateManager.ActiveStateManager.missionTargetSelected = true;
        Debug.Log(RW_Main.Flight.flightID + " " + RW_Main.Activity.Type + " " + RW_Main.TimeUtc);

        // Fuel fraction for each tank: 0.7 for takeoff types and 0.3 for landings; 0.5 is only
        // kept by types not listed below.
        float initFuel = 0.5f;
        InitialAircraftState initialState = null;
        // One of these five cases must set initialState, because its fields are read right after
        // the switch.
        switch (RW_Main.Activity.Type)
        {
            case RW_FlightActivityType.TAKEOFF:
            case RW_FlightActivityType.TAKEOFF_COMPLETE:
            case RW_FlightActivityType.FLIGHT_COMPLETE:
                // control if is a complete or a go
                if (RW_Main.Activity.Type == RW_FlightActivityType.TAKEOFF_COMPLETE || (RW_Main.Activity.Type == RW_FlightActivityType.FLIGHT_COMPLETE && RW_Main.Flight.departureAirport.IsManaged))
                    initialState = new InitialAircraftState(false, false);
                else
                    initialState = new InitialAircraftState(false, true);
                // Gate starts use InitialAircraftState(false, false), runway starts (false, true);
                // both start at the departure airport's coordinates with zero speed.
                airport             = RW_Main.Flight.departureAirport;
                StartLatitude       = airport.Latitude;
                StartLongitude      = airport.Longitude;
                StartSpeed          = 0f;
                initFuel            = 0.7f;
                break;

            case RW_FlightActivityType.LANDING:
            case RW_FlightActivityType.LANDING_COMPLETE:
                // Landings start from the flight's current position and speed toward the arrival
                // airport.
                initialState        = new InitialAircraftState(true, true);
                airport             = RW_Main.Flight.arrivalAirport;
                StartLatitude       = RW_Main.Flight.Latitude;
                StartLongitude      = RW_Main.Flight.Longitude;
                StartSpeed          = RW_Main.Flight.speed;
                initFuel            = 0.3f;
                break;
        }
        // A managed arrival marks the landing path as already generated, so
        // GenerateFinalLandingPath never replaces its flight path.
        if(RW_Main.Flight.arrivalAirport.IsManaged)
        {
            landingPathGenerated = true;
        }

        // These values from initialState override the StartSpeed chosen in the switch.
        StartPotenza        = initialState.startPotenza;
        StartSpeed          = initialState.startSpeed;
        StartCarrello       = initialState.startGearState;
        rightFuelStartQuantity = leftFuelStartQuantity = initFuel;

        base.Awake();

        // Each engine's input switch mirrors whether its start state is Started, and the engine is
        // given that same state, so switch and engine agree from the first frame.
        for (int i = 0; i < ActiveAircraft.goEngineManager.engines.Length; i++)
        {
            InputManager.ActiveInputManager.setEngineSwitch(i, initialState.StartEngineStates[i] == Engine.EngineState.Started);
            ActiveAircraft.goEngineManager[i].state = initialState.StartEngineStates[i];
        }

        // Exams speak through the standards pilot, other activities through the co-pilot; the
        // stall warning uses the matching sprite.
        TextMessageEntity.Character character = RW_Main.Activity.isExam ? TextMessageEntity.Character.StandardsPilot : TextMessageEntity.Character.CoPilot;
        stallWarningMSG.character = TextMessageEntity.getSpriteNameFromCharacter(character);

        // The taxiway pin pool and park target prefab exist only for complete activities;
        // startTAXI_END and the gate-start branch of createFlightPointTargets call
        // m_taxiwayTargetsPool.Get() and rely on them.
        if (RW_FlightActivityEnum.IsComplete(RW_Main.Activity.Type))
        {
            m_taxiwayTargetsPool = new GameObjectPool(Resources.Load<GameObject>("rworld/hudpins/TaxiwayPointHUDPin"), Manager.instance.ContainerHUDFlightPoint, 20, GameObjectPool.kDefaultDisposer, GameObjectPool.PoolResizePolicy.LINEAR, GameObjectPool.PoolObjManipulationPolicy.CGROUP_ALPHA);
            m_parkTargetPrefab = Resources.Load<GameObject>("Prefabs/ParkTarget");
        }
    }

  
    /// <summary>
    /// Order matters: setInitialPosition places the aircraft and may lock a gate, then
    /// createFlightPointTargets measures from the new position and plans taxi routes from it. The
    /// destination marker reads CustomTarget, which the first target selection in
    /// createFlightPointTargets sets when it selects one.
    /// </summary>
    public override void StartMission()
    {
        setInitialPosition();
        createFlightPointTargets();

        // DESTINATION TARGET
        GameObject TargetGO = RW_WorldManager.instance.AddAirElement(StateManager.ActiveStateManager.CustomTarget, 5000f, StateManager.ActiveStateManager.CustomTarget.Ident, "rworld/prefabs/FlightPointTarget");
        RW_FlightPointTarget TargetScript = TargetGO.GetComponent<RW_FlightPointTarget>();
        TargetScript.InitializeCustomTarget();

        createLevelSteps();

        // The subclass steps from createLevelSteps exist before the base class starts the mission.
        base.StartMission();

        if (RW_Main.Activity != null && !RW_Main.Activity.isExam)
        {
            Gui.GetComponentInChildren<AudioRadio>().StartRadioComm();
        }

        // With automatic takeoff flaps, flaps go to 15 at the start of every takeoff-type
        // activity.
        if (AutoFlapsTakeOff && RW_FlightActivityEnum.IsTakeoff(RW_Main.Activity.Type))
        {
            InputManager.ActiveInputManager.SetFlapTo(15f);
        }

        switch (RW_Main.Activity.Type)
        {
            case RW_FlightActivityType.LANDING:
            case RW_FlightActivityType.LANDING_COMPLETE:
                // Outside exams and challenges, the tower's approach call names airline and flight
                // number plus either the STAR name or " Vector" when there is no STAR; the next
                // waypoint message is queued after it.
                if (!RW_Main.Activity.isExam && !RW_Main.Activity.isChallenge)
                {
                    string messageStr = string.Format(Localization.Get("com_approach"), RW_Main.Flight.airlineData.Name, RW_Main.Flight.flightNumber);
                    messageStr += RW_Main.Flight.Star != null ? " STAR " + RW_Main.Flight.Star.Name : " Vector";
                    TextMessageEntity textMessage = TextMessageEntity.CreateLocalized(messageStr, TextMessageEntity.Character.Tower, TextMessageEntity.MessageUrgency.Moderate, 10f, true);
                    textMessage.Show();

                    ShowNextFlightPointMessage();
                }
                break;
        }

        // Server config replaces the parking limit and both engine reminder delays; they are read
        // only later by the parking and taxi-start checks.
        if(ApplicationContext.current.serverPlayFab != null)
        {
            parkingTimeLimit = ApplicationContext.current.serverPlayFab.datasets.configData.ParkingTime;
            engineAlert1 = ApplicationContext.current.serverPlayFab.datasets.configData.EngineAlert1;
            engineAlert2 = ApplicationContext.current.serverPlayFab.datasets.configData.EngineAlert2;
        }
    }


    /// <summary>
    /// Hides both panel selectors and every child of control panel 0; ShowUI reverses it.
    /// </summary>
    protected virtual void HideUI()
    {
        Manager.instance.showPanelSelector(false, false);
        for (int i = 0; i < ControlPanels[0].transform.childCount; i++)
        {
            ControlPanels[0].transform.GetChild(i).gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Re-enables everything, then reapplies the tutorial locks so unfinished features stay hidden.
    /// </summary>
    protected virtual void ShowUI()
    {
        Manager.instance.showPanelSelector(true, true);
        for (int i = 0; i < ControlPanels[0].transform.childCount; i++)
        {
            ControlPanels[0].transform.GetChild(i).gameObject.SetActive(true);
        }
        DisableLockedTutorialUI();
    }

    /// <summary>
    /// Negative indices count back from the end, offset by one: with 10 points, -1 gives 10 - 1 - 1
    /// = 8 and -2 gives 7. Other indices are used directly and must be below taxiwayPath.Count.
    /// </summary>
    public Vector3 GetTaxyWayPoint(int taxiPointIndex)
    {
        if (taxiPointIndex < 0)
            taxiPointIndex = taxiwayPath.Count - 1 + taxiPointIndex;

        return taxiwayPath[taxiPointIndex];
    }
    /// <summary>
    /// Linq's Last throws on an empty sequence, so this needs a built taxi route.
    /// </summary>
    public Vector3 GetLastTaxiWayPoint()
    {
        return taxiwayPath.Last();
    }


    /// <summary>
    /// Places and orients the aircraft for the activity: at a locked gate, on a runway threshold,
    /// or airborne on the approach.
    /// </summary>
    protected virtual void setInitialPosition()
    {
        // Dynamic speed zoom stays off for ground starts; only the landing branch turns it back
        // on.
        InputManager.ActiveInputManager.DynamicSpeedZoom = false;
        // GenerateFinalLandingPath refuses to run until this is set.
        initialPositionSetted = true;
        switch (RW_Main.Activity.Type)
        {
            case RW_FlightActivityType.TAKEOFF:
            case RW_FlightActivityType.TAKEOFF_COMPLETE:
            case RW_FlightActivityType.FLIGHT_COMPLETE:
                
                // Gate start: the aircraft is placed so that its parking camera point, not its
                // origin, sits on the locked gate, and a tractor is spawned under the nose wheel.
                if (RW_Main.Activity.Type == RW_FlightActivityType.TAKEOFF_COMPLETE || (RW_Main.Activity.Type == RW_FlightActivityType.FLIGHT_COMPLETE && RW_Main.Flight.departureAirport.IsManaged))
                {
                    LockedGate = LockFreeGate();

                    StartX = LockedGate.Position.x;
                    StartZ = LockedGate.Position.z;
                    // 9000 is kept as the height when the terrain raycast misses.
                    StartY = 9000f;

                    // Casts down from 20000 over 25000 units against the terrain layer only, so
                    // hits down to -5000 are found; the aircraft then sits
                    // HeightFromTerrainAtStart above the hit.
                    Ray ray = new Ray(new Vector3(StartX, 20000f, StartZ), Vector3.down);
                    RaycastHit raycastHit;
                    int layerMask = 1 << RW_World.TerrainLayer;
                    if (Physics.Raycast(ray, out raycastHit, 25000f, layerMask))
                    {
                        StartY = raycastHit.point.y + ActiveAircraft.HeightFromTerrainAtStart;
                    }

                    // Heading is set before the offset below is measured, because the door point
                    // uses the aircraft's rotation.
                    ActiveAircraft.transform.eulerAngles = new Vector3(0f, LockedGate.Rotation.eulerAngles.y, 0f);
                    ActiveAircraft.ResetStartEulerAngles();

                    // Moving the origin back by the camera's local z along the heading puts the
                    // camera point on the gate. Example: an offset of 20 leaves the origin 20
                    // behind the gate, and check_PARKING's forward-times-offset point lands back
                    // on it.
                    parkingCameraOffset = ActiveAircraft.transform.InverseTransformPoint(ActiveAircraft.parkingCameraScript.transform.position).z;
                    Vector3 position = new Vector3(StartX, StartY, StartZ);
                    Vector3 doorPoint = position + ActiveAircraft.transform.rotation * Vector3.back * parkingCameraOffset;

                    ActiveAircraft.SetPosition(doorPoint);

                    // Spawned at the front wheel lowered by its suspension distance plus radius,
                    // roughly where the tyre meets the ground, facing the aircraft's heading.
                    GameObject tractorGO = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Scene/Tractor"), ActiveAircraft.wheelFront.transform.position + Vector3.down * (ActiveAircraft.wheelFront.suspensionDistance + ActiveAircraft.wheelFront.radius), ActiveAircraft.transform.rotation);
                    tractor = tractorGO.GetComponent<Tractor>();
                }
                else
                {
                    // Runway start. A managed departure uses the ILS of the assigned takeoff
                    // runway; an unmanaged one takes the airport's runtime ILS, records its runway
                    // as assigned and drops the first flight-path point before
                    // createFlightPointTargets reworks the front of the path.
                    RW_ILS currentILS = null;
                    if (RW_Main.Flight.departureAirport.IsManaged){
                        currentILS = RW_ILS.AllILSs.FirstOrDefault((RW_ILS a) => { return a.runwayIdent == RW_Main.Flight.AssignedTakeoffRunway; });
                    }
                    else{
                        currentILS = RW_Main.Flight.departureAirport.GetruntimeILS();
                        RW_Main.Flight.AssignedTakeoffRunway = currentILS.runwayIdent;
                        RW_Main.Flight.FlightPath.RemoveAt(0);
                    }
                    // An ILS must have been found, since its transform is read without a check.
                    ils = currentILS.transform;

                    StartX = ils.position.x;
                    StartZ = ils.position.z;
                    StartY = 9000f;

                    Ray ray = new Ray(new Vector3(StartX, 20000f, StartZ), Vector3.down);
                    RaycastHit raycastHit;
                    int layerMask = 1 << RW_World.TerrainLayer;
                    if (Physics.Raycast(ray, out raycastHit, 25000f, layerMask))
                    {
                        StartY = raycastHit.point.y + ActiveAircraft.HeightFromTerrainAtStart;
                    }

                    ActiveAircraft.SetPosition(new Vector3(StartX, StartY, StartZ));
                    ActiveAircraft.transform.eulerAngles = new Vector3(0f, ils.eulerAngles.y, 0f);
                    ActiveAircraft.ResetStartEulerAngles();
                    // Challenges run without the takeoff check.
                    if (!RW_Main.Activity.isChallenge &&  currentILS != null)
                        takeoffAndLandingCheck.StartCheck(TakeoffAndLandingCheck.State.TAKEOFF, currentILS, TAKEOFF_LIMITS);
                   
                }

                break;

            case RW_FlightActivityType.LANDING:
            case RW_FlightActivityType.LANDING_COMPLETE:
                // position aircraft
                Vector3 startPos = RW_WorldManager.instance.WorldPositionFromCoords(RW_Main.Flight, RW_Main.Flight.altitude);               

                // For a loaded, implemented, unmanaged arrival with a runtime ILS, the start moves
                // onto that runway's approach, 800 up and max(12000, distance to the airport) back
                // along the ILS axis: 8000 from the airport gives 12000, 30000 gives 30000. The
                // new coordinates, altitude and heading are written into RW_Main.Flight, which the
                // placement below reads.
                if (RW_WorldManager.instance.LoadedAirports.Contains(RW_Main.Flight.arrivalAirport) && !RW_Main.Flight.arrivalAirport.IsManaged  && RW_Main.Flight.arrivalAirport.IsImplemented)
                {
                    RW_ILS currentILS = RW_Main.Flight.arrivalAirport.GetruntimeILS();
                    if (currentILS != null)
                    {
                        RW_Main.Flight.AssignedLandingRunway = currentILS.runwayIdent;
                        float dist = (RW_Coordinate)RW_Main.Flight.arrivalAirport - (RW_Coordinate)RW_Main.Flight;
                        startPos = currentILS.transform.TransformPoint(0, 800, -Mathf.Max(12000, dist));
                        RW_Coordinate coord = RW_WorldManager.instance.CoordsFromWorldPosition(startPos);
                        RW_Main.Flight.Latitude = coord.Latitude;
                        RW_Main.Flight.Longitude = coord.Longitude;
                        RW_Main.Flight.altitude = currentILS.transform.position.y + 1000;
                        RW_Coordinate coordIls = RW_Main.Flight;
                        RW_Coordinate coordPlane = RW_WorldManager.instance.CoordsFromWorldPosition(currentILS.transform.position);
                        // Heading is the negated bearing between the threshold coordinate and the
                        // new start coordinate.
                        RW_Main.Flight.heading = -RW_Flight.bearing(coordPlane, coordIls);
                        RW_WorldManager.instance.CurrentCoord = RW_Main.Flight;
                    }
                }
                // Other traffic within 250 units of the start point is removed so the aircraft
                // does not appear inside it.
                RW_FlightManagerInGame.instance.RemoveOtherAirplaneInArea(startPos, 250f);
                // Placed from the flight's coordinates and heading, then launched forward at
                // StartSpeed, the value Awake took from the initial state.
                ActiveAircraft.SetPosition(RW_Main.Flight.Latitude, RW_Main.Flight.Longitude, RW_Main.Flight.altitude);
                ActiveAircraft.transform.eulerAngles = Vector3.up * RW_Main.Flight.heading;
                ActiveAircraft.ResetStartEulerAngles();

                // set speed
                ActiveAircraft.GetComponent<Rigidbody>().velocity = ActiveAircraft.transform.forward * StartSpeed;

                // CHECK IF WIND CHANGED ABOVE START ALTITUDE
                RW_WeatherSet.instance.CheckStartUnder(RW_Main.Flight.altitude);

                // dynamic speed zoom
                InputManager.ActiveInputManager.DynamicSpeedZoom = true;

                break;
        }
    }


    /// <summary>
    /// Builds the targets in passes over RW_Main.Flight.FlightPath: reshape the start of the path
    /// for takeoffs, optionally cut it at a TARGET point, create a marker for each point, build
    /// taxiway markers for gate starts, then select the first target and set m_status. For landings
    /// it calls GenerateFinalLandingPath, which rebuilds the path and calls back in here, so
    /// landingPathGenerated must already be true for that nested pass.
    /// </summary>
    protected virtual void createFlightPointTargets()
    {
        

        if (RW_WorldManager.instance.LoadedAirports.Contains(RW_Main.Flight.departureAirport))
        {
            // airport point
            if (RW_Main.Activity.Type == RW_FlightActivityType.TAKEOFF || RW_Main.Activity.Type == RW_FlightActivityType.TAKEOFF_COMPLETE || (RW_Main.Activity.Type == RW_FlightActivityType.FLIGHT_COMPLETE))
            {
                // The first path point is tagged as the departure airport's procedure point before
                // it is kept, moved or dropped.
                RW_FlightPoint airportPoint = RW_Main.Flight.FlightPath[0];
                airportPoint.IsProcedure = true;
                airportPoint.Airport = RW_Main.Flight.departureAirport;

                RW_ILS currentILS;
                if (RW_Main.Flight.departureAirport.IsManaged)
                {
                    currentILS = RW_ILS.AllILSs.FirstOrDefault((RW_ILS a) => { return a.runwayIdent == RW_Main.Flight.AssignedTakeoffRunway; });

                    // remove airport point
                    if ((RW_Coordinate)airportPoint - RW_WorldManager.instance.CurrentCoord < 10000)
                    {
                        // A managed departure drops its airport point when it lies within 10000 of
                        // the current position.
                        RW_Main.Flight.FlightPath.RemoveAt(0);
                    }
                }
                else
                {                    
                    currentILS = RW_Main.Flight.departureAirport.GetruntimeILS();
                    // For an unmanaged departure, a first point within 20000 is raised to 4000
                    // above the runway.
                    if (currentILS != null && (RW_Coordinate)airportPoint - RW_WorldManager.instance.CurrentCoord < 20000)
                    {
                        RW_Main.Flight.FlightPath[0].Altitude = currentILS.transform.position.y + 4000f;
                    }
                }

                if (currentILS != null)
                {
                    // New first point 10000 ahead of the threshold along the runway axis at 1000
                    // above it, named after the takeoff runway, so the path leaves along the
                    // runway heading.
                    RW_Coordinate endPoint = RW_WorldManager.instance.CoordsFromWorldPosition(currentILS.transform.TransformPoint(0, 0, 10000));

                    // landing point on runway
                    airportPoint = new RW_FlightPoint(endPoint)
                    {
                        Ident = RW_Main.Flight.AssignedTakeoffRunway,
                        Altitude = currentILS.transform.position.y + 1000f,
                        IsProcedure = true,
                        Airport = RW_Main.Flight.departureAirport
                    };
                    // Distances along the path are recalculated after the insert so FlightDistance
                    // matches the new list.
                    RW_Main.Flight.FlightPath.Insert(0, airportPoint);
                }
                RW_Main.Activity.Flight.RecalculareDistanceProgression();
            }
        }

        // ADD TARGET POINT FOR TAKEOFF
        if ((hasTargetOnTakeoff && RW_Main.Activity.Type == RW_FlightActivityType.TAKEOFF) || RW_Main.Activity.Type == RW_FlightActivityType.TAKEOFF_COMPLETE)
        {
            // Target distance = (40 + AddictiveTimeSec) × maxSpeed × 0.7; with 20 extra seconds
            // and maxSpeed 250 it is 60 × 250 × 0.7 = 10500. Leg lengths are summed until the
            // total passes it; if the path never gets that long, nothing is inserted.
            float targetTimeFlight = 40 + RW_Main.Activity.AddictiveTimeSec;
            float distTarget = targetTimeFlight * RW_Main.Activity.Flight.Aircraft.maxSpeed * 0.7f;
            int targetPointIndex = 0;
            float currDistTarget = 0;

            for (targetPointIndex = 1; targetPointIndex < RW_Main.Flight.FlightPath.Count; targetPointIndex++)
            {
                currDistTarget += RW_Main.Flight.FlightPath[targetPointIndex] - RW_Main.Flight.FlightPath[targetPointIndex - 1];
                if (currDistTarget > distTarget)
                {
                    RW_FlightPoint fp1 = RW_Main.Flight.FlightPath[targetPointIndex - 1];
                    RW_FlightPoint fp2 = RW_Main.Flight.FlightPath[targetPointIndex];
                    float heading = RW_Flight.bearing(fp2, fp1);
                    // TARGET lies on the leg leaving fp1, at least 4000 from fp1 even when fp1's
                    // FlightDistance already exceeds the target distance.
                    float remainDistTarget = Mathf.Max(distTarget - fp1.FlightDistance, 4000f);
                    Vector2 customTargetPosition = RW_Flight.pointFromDistanceAndBearing(fp1, heading, remainDistTarget);
                    RW_FlightPoint targetPoint = new RW_FlightPoint(customTargetPosition)
                    {
                        Ident = "TARGET",
                        Altitude = fp1.Altitude,
                        FlightDistance = fp1.FlightDistance + remainDistTarget,
                        IsProcedure = true,
                        Airport = RW_Main.Flight.departureAirport
                    };

                    RW_Main.Flight.FlightPath.Insert(targetPointIndex, targetPoint);
                    // Everything after TARGET is removed so it becomes the last point: 6 points
                    // with TARGET inserted at 3 make 7, and removing 3 from index 4 leaves 4.
                    RW_Main.Flight.FlightPath.RemoveRange(targetPointIndex + 1, RW_Main.Flight.FlightPath.Count - targetPointIndex - 1);

                    break;
                }
            }

            RW_Main.Activity.Flight.RecalculareDistanceProgression();
        }

        // ADD FLIGHT PATH POINTS
        int startIndex = 0;
        // Landings create markers only from the flight's next index onward; takeoff types mark the
        // whole path.
        if(RW_FlightActivityEnum.IsLanding(RW_Main.Activity.Type))
        {
            startIndex = RW_Main.Flight.NextFlightPointIndex;
        }
        for (int i = startIndex; i < RW_Main.Flight.FlightPath.Count; i++)
        {
            // Each marker faces the heading from the previous point; the first point has none and
            // gets 0.
            float fp_heading = 0f;
            if (i == 0)
            {
                fp_heading = 0f;
            }
            else
            {
                fp_heading = RW_Coordinate.TargetHeading(RW_Main.Flight.FlightPath[i - 1], RW_Main.Flight.FlightPath[i]);
            }

            RW_FlightPoint flightPoint = RW_Main.Flight.FlightPath[i];

            GameObject fpTarget =
                  RW_WorldManager.instance.AddAirElement(
                        flightPoint, flightPoint.Altitude, flightPoint.Ident, "rworld/prefabs/FlightPointTarget");

            fpTarget.transform.eulerAngles = new Vector3(0f, fp_heading, 0f);

            RW_FlightPointTarget fpTargetScript = fpTarget.GetComponent<RW_FlightPointTarget>();
            fpTargetScript.Initialize(flightPoint, i);
        }

        // Landings show the flight ribbon from the start.
        if (RW_FlightActivityEnum.IsLanding(RW_Main.Activity.Type))
        {
            flightPathRibbonVisible = true;
            RefreshFlightPath();
        }

        // ADD TAXIWAY TARGET POINTS
        if (RW_WorldManager.instance.LoadedAirports.Contains(RW_Main.Flight.departureAirport))
        {
            // Gate start: TaxiwayManager plans a route to the assigned takeoff runway from the
            // aircraft's spot, and each route point gets a marker with a pin from the pool.
            if (RW_Main.Activity.Type == RW_FlightActivityType.TAKEOFF_COMPLETE || (RW_Main.Activity.Type == RW_FlightActivityType.FLIGHT_COMPLETE && RW_Main.Flight.departureAirport.IsManaged))
            {
                m_status = Status.TAXI_START_GATE;
                if (TaxiwayManager.instance != null)
                {
                    taxiwayPath = TaxiwayManager.instance.GetTakeoffPath(RW_Main.Flight.AssignedTakeoffRunway, Level.ActiveLevel.ActiveAircraft.transform.position);

                    taxiwayPointTargets = new List<RW_TaxiwayPointTarget>();
                    for (int i = 0; i < taxiwayPath.Count; i++)
                    {
                        GameObject taxiwayTarget = RW_WorldManager.instance.AddAirElement(taxiwayPath[i], i.ToString(), "rworld/prefabs/TaxiwayPointTarget");
                        taxiwayTarget.transform.eulerAngles = Vector3.zero;

                        RW_TaxiwayPointTarget taxiwayPointTargetScript = taxiwayTarget.GetComponent<RW_TaxiwayPointTarget>();
                        taxiwayPointTargetScript.Initialize(m_taxiwayTargetsPool.Get(), taxiwayPath[i], i);

                        taxiwayPointTargets.Add(taxiwayPointTargetScript);
                    }

                    // Interior points get a turn arrow when the route bends by more than 10°.
                    // SignedAngle about up is positive for a clockwise bend seen from above:
                    // heading north then east gives +90 and TurnRight; the two end points get
                    // none.
                    for (int taxiwayIndex = 1; taxiwayIndex < taxiwayPointTargets.Count - 1; taxiwayIndex++)
                    {
                        float angle = Vector3.SignedAngle(taxiwayPointTargets[taxiwayIndex].transform.position - taxiwayPointTargets[taxiwayIndex - 1].transform.position, taxiwayPointTargets[taxiwayIndex + 1].transform.position - taxiwayPointTargets[taxiwayIndex].transform.position, Vector3.up);

                        if (Mathf.Abs(angle) > 10f)
                        {
                            if (angle > 0)
                            {
                                taxiwayPointTargets[taxiwayIndex].TurnRight();
                            }
                            else
                            {
                                taxiwayPointTargets[taxiwayIndex].TurnLeft();
                            }
                        }
                    }
                }
            }
        }

        // START FIRST TARGET
        switch (RW_Main.Activity.Type)
        {
            case RW_FlightActivityType.TAKEOFF:
            case RW_FlightActivityType.TAKEOFF_COMPLETE:
            case RW_FlightActivityType.FLIGHT_COMPLETE:
                if (RW_WorldManager.instance.LoadedAirports.Contains(RW_Main.Flight.departureAirport))
                {
                    if (RW_Main.Activity.Type == RW_FlightActivityType.TAKEOFF_COMPLETE || (RW_Main.Activity.Type == RW_FlightActivityType.FLIGHT_COMPLETE && RW_Main.Flight.departureAirport.IsManaged))
                    {
                        // Target 1 is the first reverse point; start_TAXI_START_GATE then starts
                        // the reverse move toward it.
                        selectTaxiwayTarget(1);
                        m_status = Status.TAXI_START_GATE;
                        start_TAXI_START_GATE();
                    }
                    else
                    {
                        // Managed departures start at index 1, unmanaged ones at index 0.
                        if (RW_Main.Flight.departureAirport.IsManaged)
                        {
                            selectTarget(1);
                        }
                        else
                        {
                            selectTarget(0);
                        }

                        m_status = Status.INFLIGHT;
                    }
                }
                break;

            case RW_FlightActivityType.LANDING:
            case RW_FlightActivityType.LANDING_COMPLETE:
                // The flight's stored next index is kept, so a landing resumes where the flight
                // had got to.
                selectTarget(RW_Main.Flight.NextFlightPointIndex);
                m_status = Status.INFLIGHT;

                if (RW_WorldManager.instance.LoadedAirports.Contains(RW_Main.Flight.arrivalAirport))
                {
                    // A loaded arrival airport lets the landing swap in the generated final
                    // approach here.
                    GenerateFinalLandingPath();
                }
                break;
        }
    }
    /// <summary>
    /// Set once the final landing path exists or the arrival airport is managed; blocks
    /// GenerateFinalLandingPath from running twice and breaks its nested call from
    /// createFlightPointTargets.
    /// </summary>
    bool landingPathGenerated = false;

    /// <summary>
    /// Returns false, changing nothing, when index is past the last point; negative indices are not
    /// checked. On success it updates both NextFlightPointIndex copies, the reverse script and the
    /// mission and custom targets, and resets lastDistance to the distance to the new target.
    /// </summary>
    public bool selectTarget(int index)
    {
        if (index > RW_Main.Flight.FlightPath.Count - 1)
        {
            return false;
        }

        NextFlightPointIndex = index;
        RW_Main.Flight.NextFlightPointIndex = NextFlightPointIndex;
        nextTargetIndex = index;
        if (reverseScript != null)
        {
            reverseScript.nextTargetIndex = nextTargetIndex;
        }
        nextTarget = RW_Main.Flight.FlightPath[nextTargetIndex];
        StateManager.ActiveStateManager.SetMissionTarget(nextTarget);

        StateManager.ActiveStateManager.CustomTarget = nextTarget;

        lastDistance = (RW_Coordinate)nextTarget - RW_WorldManager.instance.CurrentCoord;

        return true;
    }

    /// <summary>
    /// Only sets a flag; Update calls showNextFlightPointMessage when the GUI message slot is free
    /// and clears the flag even when nothing is shown.
    /// </summary>
    public void ShowNextFlightPointMessage()
    {
        nextFlightPointMessageToShow = true;
    }

    /// <summary>
    /// Runs only outside exams and challenges while Stato is INVOLO and Velocita exceeds 40;
    /// otherwise the queued request is dropped.
    /// </summary>
    public void showNextFlightPointMessage()
    {
        if (!RW_Main.Activity.isExam && !RW_Main.Activity.isChallenge)
        {
            if (Level.ActiveLevel.ActiveAircraft.Stato == eAereoState.INVOLO && Level.ActiveLevel.ActiveAircraft.Velocita > 40.0f)
            {
                TextMessageEntity nextTargetTM = null;
                // At the last point of an activity that lands, the tower clears the landing with
                // wind direction + 180 wrapped to 0–360 (300 gives 120) and a wind force of at
                // least 1.
                if (nextTargetIndex == RW_Main.Flight.FlightPath.Count - 1 &&
                    RW_Main.Activity.Type != RW_FlightActivityType.TAKEOFF_COMPLETE && RW_Main.Activity.Type != RW_FlightActivityType.TAKEOFF)
                {
                    float relativeDir = WindWorldDirection;

                    relativeDir += 180;
                    relativeDir = Mathf.Repeat(relativeDir, 360f);

                    Debug.Log("DisplayNextFlightPointMessage");
                    nextTargetTM = TextMessageEntity.CreateLocalized(
                                   string.Format(Localization.Get("com_cleared_to_land"),
                                                        RW_Main.Flight.airlineData.Name,
                                                        RW_Main.Flight.flightNumber,
                                                        RW_Main.Flight.AssignedLandingRunway,
                                                        Mathf.Max(1f, WindForce), relativeDir), TextMessageEntity.Character.Tower, TextMessageEntity.MessageUrgency.Moderate, 6f, true);
                }
                else if (nextTarget != null)
                {
                    // -1 means no heading: target 0 has no previous point, so the message falls
                    // back to name and distance only. Negative headings are moved up by 360, e.g.
                    // -90 becomes 270.
                    float nextHeading = -1f;
                    if (nextTargetIndex > 0 && nextTargetIndex < RW_Main.Flight.FlightPath.Count)
                    {
                        nextHeading = RW_Coordinate.TargetHeading(RW_Main.Flight.FlightPath[nextTargetIndex - 1], nextTarget);
                        if (nextHeading < 0)
                        {
                            nextHeading += 360;
                        }
                    }

                    // The distance is divided by MapUtils.meterToNauticMileDivision for the
                    // message.
                    float nextTargetDistance = (RW_Coordinate)nextTarget - RW_WorldManager.instance.CurrentCoord;
                    if (nextHeading >= 0)
                    {
                        nextTargetTM = TextMessageEntity.CreateLocalized(string.Format(Localization.Get("com_next_waypoint_heading"), nextTarget.Ident, (nextTargetDistance / MapUtils.meterToNauticMileDivision), nextHeading), TextMessageEntity.Character.CoPilot, TextMessageEntity.MessageUrgency.Moderate, 6f, true);
                    }
                    else
                    {
                        nextTargetTM = TextMessageEntity.CreateLocalized(string.Format(Localization.Get("com_next_waypoint"), nextTarget.Ident, (nextTargetDistance / MapUtils.meterToNauticMileDivision)), TextMessageEntity.Character.CoPilot, TextMessageEntity.MessageUrgency.Moderate, 6f, true);
                    }
                }

                // The message becomes a step inserted at the current index and started at once;
                // the interrupted step shifts to the next index and follows it.
                if (nextTargetTM != null && CurrentStep != null)
                {
                    CurrentStep.Stop();
                    Steps.Insert(CurrentStepIndex, new LevelStep(nextTargetTM));
                    SetStep(CurrentStepIndex);
                }
            }
        }
    }

    /// <summary>
    /// Out-of-range indices are ignored without a result. Unlike selectTarget it leaves the
    /// flight's NextFlightPointIndex alone, and nextTarget is a point built from the route position
    /// and named "A" plus the index, e.g. A3.
    /// </summary>
    public void selectTaxiwayTarget(int index)
    {
        if (index > taxiwayPath.Count - 1)
        {
            return;
        }

        NextTaxiwayPointIndex = index;
        nextTargetIndex = index;
        if (reverseScript != null)
        {
            reverseScript.nextTargetIndex = nextTargetIndex;
        }
        nextTarget = new RW_FlightPoint(RW_WorldManager.instance.CoordsFromWorldPosition(taxiwayPath[index]));
        nextTarget.Ident = "A" + index.ToString();
        StateManager.ActiveStateManager.SetMissionTarget(nextTarget);
        StateManager.ActiveStateManager.CustomTarget = nextTarget;

        lastDistance = (RW_Coordinate)nextTarget - RW_WorldManager.instance.CurrentCoord;
    }

    /// <summary>
    /// Drops every flight-point marker plus the old runway element and rebuilds the path from the
    /// current position. With ILSs for both runways the route is E1 3000 beyond the current
    /// threshold, E2 4000 to its left, E3 4000 left of and 4000 before the new threshold, E4 4000
    /// before it on the centreline, then the new runway. Returns the new runway's ILS, which can be
    /// null.
    /// </summary>
    public RW_ILS GoAround(string currentLandingRunway, string newLandingRunway)
    {
        RW_ILS currIls = RW_ILS.AllILSs.Find(i => i.runwayIdent == currentLandingRunway);
        RW_ILS newIls = RW_ILS.AllILSs.Find(i => i.runwayIdent == newLandingRunway);

        RW_WorldManager.instance.RemoveElement("RW" + currentLandingRunway);
        // Unity's Destroy takes effect after the current frame, so childCount does not shrink
        // while this loop indexes the children.
        for (int i = 0; i < Manager.instance.ContainerHUDFlightPoint.childCount; i++)
        {
            GameObject child = Manager.instance.ContainerHUDFlightPoint.GetChild(i).gameObject;
            HudPinFlightPoint cScript = child.GetComponent<HudPinFlightPoint>();
            if (cScript != null)
            {
                RW_WorldManager.instance.RemoveElement(cScript.Ident.text);
                Destroy(child);
            }
        }

        RW_Main.Flight.FlightPath.Clear();

        RW_FlightPoint startPoint = new RW_FlightPoint(RW_WorldManager.instance.CurrentCoord);
        startPoint.Altitude = ActiveAircraft.transform.position.y;
        startPoint.IsProcedure = true;
        RW_Main.Flight.FlightPath.Add(startPoint);

        // Both ILSs are needed because E1 and E2 hang off the current runway and E3 onward off the
        // new one.
        bool hasFullILS = currIls != null && newIls != null;
        if (hasFullILS)
        {
            startPoint = new RW_FlightPoint(RW_WorldManager.instance.CoordsFromWorldPosition(currIls.transform.TransformPoint(0, 500f, 3000f)));
            startPoint.Altitude = currIls.transform.position.y + 500f;
            startPoint.Airport = RW_Main.Flight.arrivalAirport;
            startPoint.IsProcedure = true;
            startPoint.Ident = "E1";
            RW_Main.Flight.FlightPath.Add(startPoint);

            startPoint = new RW_FlightPoint(RW_WorldManager.instance.CoordsFromWorldPosition(currIls.transform.TransformPoint(-4000f, 500f, 3000f)));
            startPoint.Altitude = currIls.transform.position.y + 500f;
            startPoint.Airport = RW_Main.Flight.arrivalAirport;
            startPoint.IsProcedure = true;
            startPoint.Ident = "E2";
            RW_Main.Flight.FlightPath.Add(startPoint);

            startPoint = new RW_FlightPoint(RW_WorldManager.instance.CoordsFromWorldPosition(newIls.transform.TransformPoint(-4000f, 500f, -4000f)));
            startPoint.Altitude = newIls.transform.position.y + 500f;
            startPoint.Airport = RW_Main.Flight.arrivalAirport;
            startPoint.IsProcedure = true;
            startPoint.Ident = "E3";
            RW_Main.Flight.FlightPath.Add(startPoint);

            startPoint = new RW_FlightPoint(RW_WorldManager.instance.CoordsFromWorldPosition(newIls.transform.TransformPoint(0, 500f, -4000f)));
            startPoint.Altitude = newIls.transform.position.y + 500f;
            startPoint.Airport = RW_Main.Flight.arrivalAirport;
            startPoint.IsProcedure = true;
            startPoint.Ident = "E4";
            RW_Main.Flight.FlightPath.Add(startPoint);

            startPoint = new RW_FlightPoint(RW_WorldManager.instance.CoordsFromWorldPosition(newIls.transform.position));
            startPoint.Altitude = newIls.transform.position.y;
            startPoint.Airport = RW_Main.Flight.arrivalAirport;
            startPoint.Type = "Y";
            startPoint.Ident = "RW" + newIls.runwayIdent;
            RW_Main.Flight.FlightPath.Add(startPoint);
        }
        else
        {
            // Without both ILSs the path is one type Y point at the airport itself at field
            // elevation.
            RW_FlightPoint endPoint = new RW_FlightPoint((RW_Waypoint)this.airport);
            endPoint.Altitude = airport.Elevation;
            endPoint.Airport = airport;
            endPoint.IsProcedure = true;
            endPoint.Type = "Y";
            endPoint.Ident = airport.Ident;
            RW_Main.Flight.FlightPath.Add(endPoint);
        }


        // Markers are made for every point, including the start point at index 0.
        for (int i = 0; i < RW_Main.Flight.FlightPath.Count; i++)
        {
            float fp_heading = 0f;
            if (i == 0)
            {
                fp_heading = 0f;
            }
            else
            {
                fp_heading = RW_Coordinate.TargetHeading(RW_Main.Flight.FlightPath[i - 1], RW_Main.Flight.FlightPath[i]);
            }

            RW_FlightPoint flightPoint = RW_Main.Flight.FlightPath[i];

            GameObject fpTarget =
                  RW_WorldManager.instance.AddAirElement(
                        flightPoint, flightPoint.Altitude, flightPoint.Ident, "rworld/prefabs/FlightPointTarget");

            fpTarget.transform.eulerAngles = new Vector3(0f, fp_heading, 0f);

            RW_FlightPointTarget fpTargetScript = fpTarget.GetComponent<RW_FlightPointTarget>();
            fpTargetScript.Initialize(flightPoint, i);
        }

        // Target 1 is the first point after the current position.
        RW_Main.Flight.NextFlightPointIndex = 1;
        NextFlightPointIndex = 1;
        selectTarget(1);

        // Only the ILS path resets and shows the ribbon; firstPointAfterTakeoff is cleared so
        // RefreshFlightPath draws from the path, not from the aircraft.
        if (hasFullILS)
        {
            firstPointAfterTakeoff = false;
            flightPathRibbon.accomplished = false;
            flightPathRibbonVisible = true;
            RefreshFlightPath();
        }

        return newIls;
    }

    /// <summary>
    /// True until RefreshFlightPath has drawn the ribbon once from the aircraft's own position.
    /// </summary>
    protected bool firstPointAfterTakeoff = true;

    /// <summary>
    /// Runs once, after the aircraft is placed, for a loaded, implemented, unmanaged arrival with a
    /// runtime ILS; returns true only when it rebuilt the path. The new path is current position,
    /// E1 3000 ahead along the aircraft's heading at the higher of ILS + 1000 and the current
    /// altitude, E2 7000 before the threshold at +600, E3 5000 before at +300, then the threshold.
    /// </summary>
    public bool GenerateFinalLandingPath()
    {
        if (initialPositionSetted && !landingPathGenerated && RW_WorldManager.instance.LoadedAirports.Contains(RW_Main.Flight.arrivalAirport) && !RW_Main.Flight.arrivalAirport.IsManaged && RW_Main.Flight.arrivalAirport.IsImplemented)
        {
            RW_ILS currentILS = RW_Main.Flight.arrivalAirport.GetruntimeILS();
            if (currentILS != null)
            {
                RW_Main.Flight.AssignedLandingRunway = currentILS.runwayIdent;

                // Same deferred-Destroy pass as in GoAround, clearing the old markers before the
                // path is rebuilt.
                for (int i = 0; i < Manager.instance.ContainerHUDFlightPoint.childCount; i++)
                {
                    GameObject child = Manager.instance.ContainerHUDFlightPoint.GetChild(i).gameObject;
                    HudPinFlightPoint cScript = child.GetComponent<HudPinFlightPoint>();
                    if (cScript != null)
                    {
                        RW_WorldManager.instance.RemoveElement(cScript.Ident.text);
                        Destroy(child);
                    }
                }

                RW_Main.Flight.FlightPath.Clear();

                RW_FlightPoint startPoint = new RW_FlightPoint(RW_WorldManager.instance.CurrentCoord);
                startPoint.Altitude = ActiveAircraft.transform.position.y;
                startPoint.IsProcedure = true;
                RW_Main.Flight.FlightPath.Add(startPoint);

                Vector2 g = RW_Flight.pointFromDistanceAndBearing(RW_WorldManager.instance.CurrentCoord, -ActiveAircraft.transform.eulerAngles.y, 3000f);
                startPoint = new RW_FlightPoint(g);

                startPoint.Altitude = Mathf.Max(currentILS.transform.position.y + 1000f, StateManager.ActiveStateManager.Altitude);
                startPoint.Airport = RW_Main.Flight.arrivalAirport;
                startPoint.IsProcedure = true;
                startPoint.Ident = "E1";
                RW_Main.Flight.FlightPath.Add(startPoint);

                startPoint = new RW_FlightPoint(RW_WorldManager.instance.CoordsFromWorldPosition(currentILS.transform.TransformPoint(0, 600f, -7000)));
                startPoint.Altitude = currentILS.transform.position.y + 600f;
                startPoint.Airport = RW_Main.Flight.arrivalAirport;
                startPoint.IsProcedure = true;
                startPoint.Ident = "E2";
                RW_Main.Flight.FlightPath.Add(startPoint);

                startPoint = new RW_FlightPoint(RW_WorldManager.instance.CoordsFromWorldPosition(currentILS.transform.TransformPoint(0, 300, -5000)));
                startPoint.Altitude = currentILS.transform.position.y + 300;
                startPoint.Airport = RW_Main.Flight.arrivalAirport;
                startPoint.IsProcedure = true;
                startPoint.Ident = "E3";
                RW_Main.Flight.FlightPath.Add(startPoint);

                startPoint = new RW_FlightPoint(RW_WorldManager.instance.CoordsFromWorldPosition(currentILS.transform.position));
                startPoint.Altitude = currentILS.transform.position.y;
                startPoint.Airport = RW_Main.Flight.arrivalAirport;
                startPoint.IsProcedure = true;
                startPoint.Type = "Y";
                startPoint.Ident = "RW" + currentILS.runwayIdent;
                RW_Main.Flight.FlightPath.Add(startPoint);

                RW_Main.Flight.NextFlightPointIndex = 1;
                NextFlightPointIndex = 1;
                // Set before createFlightPointTargets, whose landing branch calls this method
                // again; the flag makes that call return false. With NextFlightPointIndex at 1,
                // that pass marks points from index 1 and selects target 1.
                landingPathGenerated = true;
                createFlightPointTargets();
                selectTarget(1);

                firstPointAfterTakeoff = false;
                flightPathRibbon.accomplished = false;
                flightPathRibbonVisible = true;
                RefreshFlightPath();
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Set by ShowNextFlightPointMessage, consumed in Update.
    /// </summary>
    bool nextFlightPointMessageToShow = false;
    /// <summary>
    /// Phase checks run only in live, unpaused play, never during replay; the computed-speed label
    /// below updates on every frame.
    /// </summary>
    protected override void Update()
    {
        base.Update();


        if (nextFlightPointMessageToShow && Manager.instance.GUIMessage.isAvailable())
        {
            showNextFlightPointMessage();
            nextFlightPointMessageToShow = false;
        }

        if (!Master.Replay && Master.GameState == eGameState.PLAYING && !Master.Paused)
        {
            switch (m_status)
            {
                case Status.INFLIGHT:
                    check_INFLIGHT();
                    break;

                case Status.TAXI_END:
                    check_TAXI_END();
                    break;

                case Status.PARKING:
                    check_PARKING();
                    break;

                case Status.TAXI_START_GATE:
                    check_TAXI_START_GATE();
                    break;

                case Status.TAXI_START:
                    check_TAXI_START();
                    break;
            }
        }

        // While Stato is INVOLO the label shows VLO with gear UP and VREF otherwise; on the ground
        // only takeoff activities show VR with the model's takeoff speed.
        if (Level.ActiveLevel.ActiveAircraft.Stato == eAereoState.INVOLO)
        {
            if (Level.ActiveLevel.ActiveAircraft.LandingGearState == eGearState.UP)
            {
                RW_NavigationManager.instance.NavigationState.CSpeedLabel = "VLO";
                RW_NavigationManager.instance.NavigationState.CSpeedValue = Level.ActiveLevel.AircraftModel.VLO;
            }
            else
            {
                RW_NavigationManager.instance.NavigationState.CSpeedLabel = "VREF";
                RW_NavigationManager.instance.NavigationState.CSpeedValue = Level.ActiveLevel.AircraftModel.landingSpeed;
            }
        }
        else
        {
            if (RW_FlightActivityEnum.IsTakeoff(RW_Main.Activity.Type))
            {
                RW_NavigationManager.instance.NavigationState.CSpeedLabel = "VR";
                RW_NavigationManager.instance.NavigationState.CSpeedValue = Level.ActiveLevel.AircraftModel.takeoffSpeed;
            }
            else
            {
                RW_NavigationManager.instance.NavigationState.CSpeedLabel = String.Empty;
            }
        }
    }

    /// <summary>
    /// Distance to nextTarget at the previous check; starts very large so the first comparison
    /// cannot count as moving away.
    /// </summary>
    protected float lastDistance = 100000000;
    /// <summary>
    /// Stall prediction runs each fixed step outside challenges while Stato is INVOLO, and a
    /// visible warning is closed once Stato is ATTERRAGGIO.
    /// </summary>
    protected override void FixedUpdate()
    {
        base.FixedUpdate();

        if (!RW_Main.Activity.isChallenge)
        {
            if (ActiveAircraft.Stato == eAereoState.INVOLO)
            {
                CheckStallPredictionMessage();
            }
            else if (ActiveAircraft.Stato == eAereoState.ATTERRAGGIO)
            {
                CheckStallPredictionMessageClosed();
            }
        }
    }

    /// <summary>
    /// With an active flight ribbon the ribbon decides: finished means hide it and start the
    /// landing check, a later ribbon point moves the target, otherwise the gear reminder is
    /// checked. Without one, targets advance by distance. The activity switch then handles
    /// touchdown, the move to taxi-in and takeoff.
    /// </summary>
    void check_INFLIGHT()
    {
        checkDistanceTimeThreshold += Time.deltaTime;
        if (checkDistanceTimeThreshold > 0.33f)
        {
            // Reset to zero rather than reduced by 0.33, so leftover time is dropped and the body
            // runs about three times a second.
            checkDistanceTimeThreshold = 0f;

            if (flightPathRibbon != null && flightPathRibbon.IsActive)
            {
                if (flightPathRibbon.accomplished)
                {
                    flightPathRibbonVisible = false;
                    RefreshFlightPath();

                    if (!RW_Main.Activity.isChallenge)
                    {
                        // The landing check uses the ILS of the assigned landing runway and is
                        // skipped in challenges.
                        RW_ILS currentILS = RW_ILS.AllILSs.FirstOrDefault((RW_ILS a) => { return a.runwayIdent == RW_Main.Flight.AssignedLandingRunway; });
                        if (currentILS != null)
                            takeoffAndLandingCheck.StartCheck(TakeoffAndLandingCheck.State.LANDING, currentILS, LANDING_LIMITS);
                    }

                }
                else if (flightPathRibbon.nextPoint > nextTargetIndex)
                {
                    Debug.Log("CAMBIO TARGET RIBBON " + flightPathRibbon.nextPoint.ToString());
                    if (selectTarget(flightPathRibbon.nextPoint))
                    {
                        ShowNextFlightPointMessage();
                    }
                }
                else
                {
                    if (!Master.SimulationMode)
                    {
                        if (CurrentStep is LevelStep_LiveLanding || CurrentStep is LevelStep_LiveLandingGate)
                        {
                            // Gear reminder during landing steps: gear UP, on the ribbon and
                            // within 2000 of its end. The flag lets it fire once; the switch below
                            // clears it when the gear leaves UP.
                            if (InputManager.ActiveInputManager.StatoLandingGear == eGearState.UP &&
                                flightPathRibbon.onPath && flightPathRibbon.currentRun > flightPathRibbon.totalRun - 2000 &&
                                !gearAlertVerbEnabled)
                            {
                                gearAlertVerbEnabled = true;
                                TextMessageEntity textMessage = TextMessageEntity.CreateLocalized("msg_geardown_sol_a", TextMessageEntity.Character.CoPilot, TextMessageEntity.MessageUrgency.Priority, 6f, true);
                                textMessage.Show();
                                SingleControlManager control = Manager.instance.getControl("0_Gear_And_AirBrakeBR");
                                if (control != null)
                                {
                                    control.Evidence("gear");
                                }
                            }
                        }
                    }
                }

            }
            else
            {
                // The last point is never switched away from here; the landing handling below
                // takes over.
                if (nextTargetIndex < RW_Main.Flight.FlightPath.Count - 1)
                {
                    float distnt = (RW_Coordinate)nextTarget - RW_WorldManager.instance.CurrentCoord;
                    // Non-procedure points switch within 5 nm (distance / 1852; 9000 is about 4.9
                    // nm).
                    if (!nextTarget.IsProcedure)
                    {
                        if ((distnt / 1852f) < 5f)
                        {
                            if (selectTarget(nextTargetIndex + 1))
                            {
                                ShowNextFlightPointMessage();
                            }
                        }
                        else if (distnt > lastDistance)
                        {
                            // Moving away from the target: the first later point within 20000
                            // becomes the target, skipping any missed in between.
                            for (int i = nextTargetIndex + 1; i < RW_Main.Flight.FlightPath.Count; i++)
                            {
                                float distc = RW_Main.Flight.FlightPath[i] - RW_WorldManager.instance.CurrentCoord;

                                if (distc < 20000)
                                {
                                    if (selectTarget(i))
                                    {
                                        ShowNextFlightPointMessage();
                                    }
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Procedure points need 3 nm, about 5556.
                        if ((distnt / 1852f) < 3f)
                        {
                            if (selectTarget(nextTargetIndex + 1))
                            {
                                ShowNextFlightPointMessage();
                            }
                        }
                    }
                    lastDistance = distnt;
                }
            }

            switch (RW_Main.Activity.Type)
            {
                case RW_FlightActivityType.LANDING:
                    // The gear flag and highlight are cleared once the gear leaves UP, so the
                    // reminder can fire again.
                    if (gearAlertVerbEnabled && InputManager.ActiveInputManager.StatoLandingGear != eGearState.UP)
                    {
                        gearAlertVerbEnabled = false;
                        SingleControlManager control = Manager.instance.getControl("0_Gear_And_AirBrakeBR");
                        if (control != null)
                        {
                            control.StopEvidence();
                        }
                    }
                    // Touchdown at the arrival airport; for LANDING the status stays INFLIGHT, so
                    // this repeats on each check, and the runway comparison can end the mission.
                    if (ActiveAircraft.Stato == eAereoState.ATTERRATO && ActiveAircraft.AtterratoIn == RW_Main.Flight.arrivalAirport.Ident)
                    {
                        BackgroundMusicManager.Stop();
                        flightPathRibbonVisible = false;
                        RefreshFlightPath();
                        CheckLandedOverAssignedRunway();
                    }
                    break;

                case RW_FlightActivityType.FLIGHT_COMPLETE:
                case RW_FlightActivityType.LANDING_COMPLETE:

                    if (gearAlertVerbEnabled && InputManager.ActiveInputManager.StatoLandingGear != eGearState.UP)
                    {
                        gearAlertVerbEnabled = false;
                        SingleControlManager control = Manager.instance.getControl("0_Gear_And_AirBrakeBR");
                        if (control != null)
                        {
                            control.StopEvidence();
                        }
                    }

                    if (ActiveAircraft.Stato == eAereoState.ATTERRATO && ActiveAircraft.AtterratoIn == RW_Main.Flight.arrivalAirport.Ident)
                    {
                        BackgroundMusicManager.Stop();
                        flightPathRibbonVisible = false;
                        RefreshFlightPath();
                        CheckLandedOverAssignedRunway();

                        // Complete activities also stop the landing check and, at a managed
                        // arrival, start taxi-in, which changes the status when TaxiwayManager
                        // exists.
                        takeoffAndLandingCheck.StopCheck();

                        if (RW_Main.Flight.arrivalAirport.IsManaged)
                        {
                            startTAXI_END();
                        }
                    }
                    break;

                case RW_FlightActivityType.TAKEOFF:
                case RW_FlightActivityType.TAKEOFF_COMPLETE:
                    // Once airborne after a takeoff, a running takeoff check is stopped.
                    if (ActiveAircraft.Stato == eAereoState.INVOLO)
                    {
                        if (takeoffAndLandingCheck != null && takeoffAndLandingCheck.enabled)
                        {
                            takeoffAndLandingCheck.StopCheck();
                        }
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Compares runway identifiers as strings; any mismatch ends the mission with the wrong-runway
    /// message.
    /// </summary>
    void CheckLandedOverAssignedRunway()
    {
        if(ActiveAircraft.LandedOnRunway != RW_Main.Activity.Flight.AssignedLandingRunway)
        {
            GameOver(Localization.Get("mission_fail_wrongrunway"));
        }
    }

    /// <summary>
    /// Velocita at the previous fixed step, used to derive acceleration.
    /// </summary>
    protected float prevSpeed;
    /// <summary>
    /// Real time of the last stall warning, for the repeat and minimum-display intervals.
    /// </summary>
    protected float warningShownAt;
    protected const float STALL_WARN_REPEAT_SECS = 5f;
    /// <summary>
    /// A drop faster than 0.5 speed units per second counts as decelerating; ACC_TRESH holds the
    /// same value as the bound for hiding the warning.
    /// </summary>
    protected const float DEC_TRESH = -0.5f;
    protected const float ACC_TRESH = -0.5f;
    protected const float STALL_WARN_DURATION_SECS = 2f;
    /// <summary>
    /// Window size counted in samples, one per decelerating fixed step.
    /// </summary>
    protected const int STALL_WARN_SAMPL_SECS = 90;
    protected const float STALL_WARN_PREDICT_INTERVAL_SECS = 1.5f;
    protected const float STALL_WARN_MIN_ALTITUDE = 10f;

    /// <summary>
    /// Built once with the field; Awake sets its speaker sprite.
    /// </summary>
    TextMessageEntity stallWarningMSG = TextMessageEntity.CreateLocalized(  Localization.Get("msg_stall_avoid_sol"), TextMessageEntity.Character.CoPilot, TextMessageEntity.MessageUrgency.Priority, false);

    List<float> speedSamples = new List<float>(STALL_WARN_SAMPL_SECS);

    /// <summary>
    /// Predicts speed 1.5 s ahead while decelerating: average of recent decelerating samples +
    /// acceleration × 1.5. Example: average 70 and acceleration -4 give 64, which warns when the
    /// near-stall speed is 65. The window holds at most 90 samples and any step that is not
    /// decelerating clears it.
    /// </summary>
    protected void CheckStallPredictionMessage()
    {

        // Divides by fixedDeltaTime because this runs from FixedUpdate once per physics step.
        float speedAccel = (ActiveAircraft.Velocita - prevSpeed) / Time.fixedDeltaTime;
        prevSpeed = ActiveAircraft.Velocita;

        float nearStallSpeed = ActiveAircraft.GetNearToStallSpeed();

        if (speedAccel < DEC_TRESH)
        {
            // At capacity the oldest sample is dropped before the new one is added, keeping a
            // rolling window.
            if (speedSamples.Count == STALL_WARN_SAMPL_SECS)
            {
                speedSamples.RemoveAt(0);
                speedSamples.Add(ActiveAircraft.Velocita);
            }
            else
            {
                speedSamples.Add(ActiveAircraft.Velocita);
            }

            float speedAverage = speedSamples.Average();

            float predictedSpeed = speedAverage + speedAccel * STALL_WARN_PREDICT_INTERVAL_SECS;

            // Needs at least two samples, no autopilot control, no stall already, altitude above
            // 10 and 5 s since the last warning.
            if (speedSamples.Count > 1
                && !ActiveAircraft.AutoPilot.hasControl
                && !ActiveAircraft.Stallo
                && ActiveAircraft.Altitude > STALL_WARN_MIN_ALTITUDE
                && Time.realtimeSinceStartup - warningShownAt > STALL_WARN_REPEAT_SECS
                && predictedSpeed < nearStallSpeed)
            {
                warningShownAt = Time.realtimeSinceStartup;
                // The current GUI message is skipped so the warning shows at once.
                Manager.instance.GUIMessage.skipMessage();
                stallWarningMSG.Show();
            }
        }
        else
        {
            speedSamples.Clear();
        }

        // Hides the warning once deceleration has eased, speed is back above near-stall and it has
        // shown for at least 2 s.
        if (stallWarningMSG.isVisible && speedAccel > ACC_TRESH && prevSpeed > nearStallSpeed && Time.realtimeSinceStartup - warningShownAt > STALL_WARN_DURATION_SECS)
        {
            Manager.instance.GUIMessage.HideMessage();
        }

    }
    protected void CheckStallPredictionMessageClosed()
    {

        if (stallWarningMSG.isVisible)
        {
            Manager.instance.GUIMessage.HideMessage();
        }
    }

    /// <summary>
    /// Virtual so subclasses can choose the gate; by default TaxiwayManager reserves one.
    /// </summary>
    protected virtual TaxiwayPoint LockFreeGate()
    {
        return TaxiwayManager.instance.LockFreeGate();
    }

    /// <summary>
    /// Plans taxi-in from the runway to the gate, reusing any gate already locked, builds markers
    /// and turn arrows as for taxi-out, and adds the parking target. Without a TaxiwayManager the
    /// status stays INFLIGHT, so check_INFLIGHT calls this again on later checks; the null test
    /// keeps a single proximity alerter.
    /// </summary>
    void startTAXI_END()
    {
        if (TaxiwayManager.instance != null)
        {
            // calculate landing path
            if (LockedGate == null)
            {
                LockedGate = LockFreeGate();
            }
            // The route starts from the aircraft's position and forward direction and ends at the
            // gate position.
            taxiwayPath = TaxiwayManager.instance.GetLandingPath(RW_Main.Flight.AssignedLandingRunway, Level.ActiveLevel.ActiveAircraft.transform.position, LockedGate.Position, Level.ActiveLevel.ActiveAircraft.transform.forward);

            taxiwayPointTargets = new List<RW_TaxiwayPointTarget>();
            for (int i = 0; i < taxiwayPath.Count; i++)
            {
                GameObject taxiwayTarget = RW_WorldManager.instance.AddAirElement(taxiwayPath[i], i.ToString(), "rworld/prefabs/TaxiwayPointTarget");
                taxiwayTarget.transform.eulerAngles = Vector3.zero;
                RW_TaxiwayPointTarget taxiwayPointTargetScript = taxiwayTarget.GetComponent<RW_TaxiwayPointTarget>();
                taxiwayPointTargetScript.Initialize(m_taxiwayTargetsPool.Get(), taxiwayPath[i], i);
                taxiwayPointTargets.Add(taxiwayPointTargetScript);
            }

            for (int taxiwayIndex = 1; taxiwayIndex < taxiwayPointTargets.Count - 1; taxiwayIndex++)
            {
                float angle = Vector3.SignedAngle(taxiwayPointTargets[taxiwayIndex].transform.position - taxiwayPointTargets[taxiwayIndex - 1].transform.position, taxiwayPointTargets[taxiwayIndex + 1].transform.position - taxiwayPointTargets[taxiwayIndex].transform.position, Vector3.up);

                if (Mathf.Abs(angle) > 10f)
                {
                    if (angle > 0)
                    {
                        taxiwayPointTargets[taxiwayIndex].TurnRight();
                    }
                    else
                    {
                        taxiwayPointTargets[taxiwayIndex].TurnLeft();
                    }
                }
            }

            // start taxiway 
            m_status = Status.TAXI_END;
            // Exams get neither the skip button nor the tower's taxi message.
            if (!RW_Main.Activity.isExam)
            {
                Manager.instance.SkipButton.Show();

                TextMessageEntity textMessage = TextMessageEntity.CreateLocalized(string.Format(Localization.Get("com_start_taxi_to_gate"), RW_Main.Flight.airlineData.Name, RW_Main.Flight.flightNumber, RW_Main.TimeUtc), TextMessageEntity.Character.Tower, true);
                textMessage.Show();
            }

            // Target 0 is the first route point; the ribbon is shown, then its accomplished flag
            // is cleared so a result from taxi-out cannot end this taxi.
            selectTaxiwayTarget(0);
            taxiwayPathRibbonVisible = true;
            RefreshTaxiwayPath();
            taxiwayPathRibbon.accomplished = false;

            AddParkingTarget();
        }

        if (aiProximityAlerter == null)
        {
            aiProximityAlerter = new GameObject("AIProximityCollider", typeof(AIProximityAlerter));
            aiProximityAlerter.transform.SetParent(ActiveAircraft.transform, false);
        }
    }


    /// <summary>
    /// Finishing the ribbon sets Stato to ATTERRATOGATE, removes the proximity alerter and starts
    /// parking; otherwise the target follows the ribbon.
    /// </summary>
    void check_TAXI_END()
    {
        if (taxiwayPathRibbon != null)
        {
            if (taxiwayPathRibbon.accomplished)
            {
                taxiwayPathRibbonVisible = false;
                RefreshTaxiwayPath();
                ActiveAircraft.Stato = eAereoState.ATTERRATOGATE;
                Debug.Log("ATTERRATO GATE");
                if (aiProximityAlerter != null)
                {
                    DestroyImmediate(aiProximityAlerter);
                }
                m_status = Status.PARKING;
                start_PARKING();
            }
            else if (taxiwayPathRibbon.IsActive && taxiwayPathRibbon.nextPoint > nextTargetIndex)
            {
                Debug.Log("CAMBIO TARGET RIBBON " + taxiwayPathRibbon.nextPoint.ToString() + "/" + taxiwayPath.Count.ToString());

                // This local hides the field of the same name; the field changes only through
                // selectTaxiwayTarget. The skip button goes within the last three points: with 10
                // points, from index 7.
                int nextTargetIndex = taxiwayPathRibbon.nextPoint;

                if (nextTargetIndex >= Mathf.Max(taxiwayPath.Count - 3, 0))
                {
                    Manager.instance.SkipButton.Hide();
                }

                selectTaxiwayTarget(nextTargetIndex);
            }
        }
    }


    /// <summary>
    /// Target = gate + gate direction × (camera offset − door offset). check_PARKING measures the
    /// point camera offset ahead of the origin, so reaching the target while aligned puts the first
    /// door on the gate. Example: offsets 20 and 12 put the target 8 ahead of the gate; the origin
    /// ends 12 behind it, the door 12 ahead of the origin. parkingTime restarts here.
    /// </summary>
    protected void AddParkingTarget()
    {
        parkingCameraOffset = ActiveAircraft.transform.InverseTransformPoint(ActiveAircraft.parkingCameraScript.transform.position).z;

        float zdoorOffset = ActiveAircraft.transform.InverseTransformPoint(ActiveAircraft.doorTargets[0].position).z;

        parkingTargetDirection = LockedGate.Rotation * Vector3.forward;
        parkingTargetPosition = LockedGate.Position + parkingTargetDirection * (parkingCameraOffset - zdoorOffset);

        parkingTime = 0f;
        GameObject parkTargetGO = GameObject.Instantiate<GameObject>(m_parkTargetPrefab);
        parkTargetScript = parkTargetGO.GetComponent<ParkTargetScript>();
        parkTargetScript.Init(parkingTargetPosition, PARKING_TARGET_POSITION_TOLERANCE, parkingTargetDirection);
    }



    /// <summary>
    /// Shows the parking camera with its first prompt, zeroes the gate and engine scores until
    /// parking ends, and hides the skip button.
    /// </summary>
    protected virtual void start_PARKING()
    {
        ActiveAircraft.parkingCameraScript.gameObject.SetActive(true);

        StatsGate = 0f;
        StatsEngines = 0f;

        ActiveAircraft.parkingCameraScript.DisplayMessage(Localization.Get("msg_parking_place_aircraft"));
        CameraSmooth.AngleYOffset = 0.3f;

        Manager.instance.SkipButton.Hide();
    }

    /// <summary>
    /// Branch order: timeout, then on target, then overshot, then timeout warning, then too fast,
    /// then the default prompt. Branches that finish parking or freeze the aircraft return before
    /// parkingTime advances.
    /// </summary>
    void check_PARKING()
    {
        Transform aircraftTransform = ActiveAircraft.transform; // plane transform
        Vector3 doorPoint = aircraftTransform.position + aircraftTransform.rotation * Vector3.forward * parkingCameraOffset;

        // Distance ignores height, comparing only x and z.
        Vector2 posdiff = new Vector2(parkingTargetPosition.x - doorPoint.x, parkingTargetPosition.z - doorPoint.z);
        float distance = posdiff.magnitude;

        float speed = ActiveAircraft.Velocita / MapUtils.meterToKnotDivision;


        // Time can run out only while the game state is PLAYING.
        bool timesup = Master.GameState == eGameState.PLAYING && parkingTime > parkingTimeLimit;
        bool alertsup = timesup == false && (parkingTimeLimit - parkingTime <= PARKING_TIME_FIRST_ALERT);
        bool posOk = distance <= PARKING_TARGET_POSITION_TOLERANCE;

        // "aligned" is true when off target with the door point beyond the target along the gate
        // direction, i.e. the target has been overshot.
        bool aligned = posOk == false && (Vector2.Dot(new Vector2(doorPoint.x - parkingTargetPosition.x, doorPoint.z - parkingTargetPosition.z), new Vector2(parkingTargetDirection.x, parkingTargetDirection.z)) > 0f);
        bool dirOk = Vector3.Dot(parkingTargetDirection, aircraftTransform.forward) >= PARKING_TARGET_DIRECTION_TOLERANCE;
        bool speedTooBig = speed > PARKING_SUGGESTED_SPEED;
        bool speedPermited = speed <= PARKING_STATIONARY_SPEED;
        bool allEnginesStopped = true;
        Engine[] engines = ActiveAircraft.goEngineManager.engines;
        // Stops at the first engine still Started.
        for (int i = 0; allEnginesStopped && i < engines.Length; i++)
        {
            allEnginesStopped = engines[i].state == Engine.EngineState.Started ? false : true;
        }
        ActiveAircraft.parkingCameraScript.DisplayData(distance, posOk, PARKING_SUGGESTED_SPEED, speed, parkingTimeLimit - parkingTime, PARKING_TIME_FIRST_ALERT, PARKING_TIME_SECOND_ALERT);
        parkTargetScript.SetReached(posOk);

        if (timesup)
        {
            Debug.Log("PARKING TIMEOUT");
            // Timeout still earns half the gate score when position and heading are right and
            // speed is at most 8 knots; engines earn nothing either way.
            if (posOk && dirOk && !speedTooBig)
            {
                StatsGate = 0.5f;
                StatsEngines = 0f;
                Manager.instance.AirplaneControls.SetActive(false);
                ActiveAircraft.Stato = eAereoState.PARCHEGGIATO;
                ActiveAircraft.parkingCameraScript.DisplayMessage(Localization.Get("msg_parking_timout_parking_partially_completed"));
                parkTargetScript.DisableBox();
                Debug.Log("PARKING PARTIALLY COMPLETED");
            }
            else
            {
                StatsGate = 0f;
                StatsEngines = 0f;
                Manager.instance.AirplaneControls.SetActive(false);
                ActiveAircraft.Stato = eAereoState.PARCHEGGIATO;
                ActiveAircraft.parkingCameraScript.DisplayMessage(Localization.Get("msg_parking_timout_parking_not_completed"));
                Debug.Log("PARKING NOT COMPLETED");
            }
        }
        else
        {
            if (posOk)
            {
                if (dirOk)
                {
                    if (speedPermited)
                    {
                        if (allEnginesStopped)
                        {
                            StatsGate = 1f;
                            // Engine score is 1 with no reminders shown, 0.5 after the first, 0
                            // after the second.
                            StatsEngines = engineAlert2Enabled ? 0f : engineAlert1Enabled ? 0.5f : 1f;
                            m_status = Status.PARKED;
                            parkTargetScript.DisableBox();
                            Manager.instance.GUIMessage.gameObject.SetActive(false);
                            ActiveAircraft.ControlsDisabled = true;
                            // HIDE MSG VERB
                            TextMessageEntity.Hide();
                            engineAlertTime = 0f;
                            engineAlert1Enabled = false;
                            engineAlert2Enabled = false;
                            float time = 1f;
                            if (RW_Main.Activity.isExam) time = 5f;
                            // The end sequence starts after 1 s, or 5 s in exams, while controls
                            // stay disabled.
                            Invoke("ShowEndParkingAnimation", time);
                            return;
                        }
                        else
                        {
                            // Compared with the frozen set so this block runs once: it freezes
                            // position, pitch and roll, announces the position and hides the
                            // parking camera after 2 s.
                            if (ActiveAircraft.RigidBody.constraints != (RigidbodyConstraints.FreezePosition | RigidbodyConstraints.FreezeRotationZ | RigidbodyConstraints.FreezeRotationX))
                            {
                                ActiveAircraft.parkingCameraScript.DisplayMessage(Localization.Get("msg_parking_position_reached"));
                                Invoke("HideParkingCamera", 2f);
                                ActiveAircraft.RigidBody.constraints = RigidbodyConstraints.FreezePosition | RigidbodyConstraints.FreezeRotationZ | RigidbodyConstraints.FreezeRotationX;
                            }

                            // The first reminder fires once engineAlertTime passes engineAlert1
                            // (10 s by default) and the second after engineAlert2 (20 s); with the
                            // first delay shorter, the first reminder comes first. Here they show
                            // only when the LANDING_COMPLETE tutorial is completed and not part of
                            // this activity.
                            engineAlertTime += Time.deltaTime;
                            if (!TutorialConfigs.CheckActivityTutorial(RW_Main.Activity, TutorialConfigs.Tutorial.LANDING_COMPLETE) &&
                                                TutorialConfigs.CheckTutorial(TutorialConfigs.Tutorial.LANDING_COMPLETE))
                            {
                                TextMessageEntity.Character character = RW_Main.Activity.isExam ? TextMessageEntity.Character.StandardsPilot : TextMessageEntity.Character.CoPilot;
                                if (!engineAlert2Enabled && engineAlertTime > engineAlert2)
                                {
                                    TextMessageEntity textMessage = TextMessageEntity.CreateLocalized("msg_parking_turnoff_motors_alert2", character, false);
                                    textMessage.Show();
                                    engineAlert2Enabled = true;
                                }
                                else if (!engineAlert1Enabled && engineAlertTime > engineAlert1)
                                {
                                    TextMessageEntity textMessage = TextMessageEntity.CreateLocalized("msg_parking_turnoff_motors_alert1", character, false);
                                    textMessage.Show();
                                    engineAlert1Enabled = true;
                                }
                            }
                            return;
                        }
                    }
                    else
                    {
                        ActiveAircraft.parkingCameraScript.DisplayMessage(Localization.Get("msg_parking_stop_aircraft"));
                    }
                }
                else
                {
                    ActiveAircraft.parkingCameraScript.DisplayMessage(Localization.Get("msg_parking_align_aircraft"));
                }
            }
            else if (aligned)
            {
                if (speedPermited)
                {
                    if (allEnginesStopped)
                    {
                        // Stopping past the target with engines off ends parking with no gate
                        // score and no end sequence.
                        StatsGate = 0f;
                        StatsEngines = engineAlert2Enabled ? 0f : engineAlert1Enabled ? 0.5f : 1f;
                        m_status = Status.PARKED;
                        parkTargetScript.DisableBox();
                        Manager.instance.GUIMessage.gameObject.SetActive(false);
                        Manager.instance.AirplaneControls.SetActive(false);
                        ActiveAircraft.Stato = eAereoState.PARCHEGGIATO;
                        // HIDE MSG VERB
                        TextMessageEntity.Hide();
                        engineAlertTime = 0f;
                        engineAlert1Enabled = false;
                        engineAlert2Enabled = false;
                        Debug.Log("PARKING COMPLETED");
                        return;
                    }
                    else
                    {
                        if (ActiveAircraft.RigidBody.constraints != (RigidbodyConstraints.FreezePosition | RigidbodyConstraints.FreezeRotationZ | RigidbodyConstraints.FreezeRotationX))
                        {
                            Invoke("HideParkingCamera", 2f);
                            ActiveAircraft.RigidBody.constraints = RigidbodyConstraints.FreezePosition | RigidbodyConstraints.FreezeRotationZ | RigidbodyConstraints.FreezeRotationX;
                        }

                        engineAlertTime += Time.deltaTime;
                        // In the overshot case the reminders depend only on LANDING_COMPLETE not
                        // being part of this activity.
                        if (!TutorialConfigs.CheckActivityTutorial(RW_Main.Activity, TutorialConfigs.Tutorial.LANDING_COMPLETE))
                        {
                            TextMessageEntity.Character character = RW_Main.Activity.isExam ? TextMessageEntity.Character.StandardsPilot : TextMessageEntity.Character.CoPilot;
                            if (!engineAlert2Enabled && engineAlertTime > engineAlert2)
                            {
                                TextMessageEntity textMessage = TextMessageEntity.CreateLocalized("msg_parking_turnoff_motors_alert2", character, false);
                                textMessage.Show();
                                engineAlert2Enabled = true;
                            }
                            else if (!engineAlert1Enabled && engineAlertTime > engineAlert1)
                            {
                                TextMessageEntity textMessage = TextMessageEntity.CreateLocalized("msg_parking_turnoff_motors_alert1", character, false);
                                textMessage.Show();
                                engineAlert1Enabled = true;
                            }
                        }
                        return;
                    }
                }
                else
                {
                    ActiveAircraft.parkingCameraScript.DisplayMessage(Localization.Get("msg_parking_position_exceeded"));
                }
            }
            else if (alertsup)
            {
                // During the last 15 s the parking camera is brought back if it was hidden, and
                // the timeout warning shows.
                if (!ActiveAircraft.parkingCameraScript.gameObject.activeSelf)
                {
                    ActiveAircraft.parkingCameraScript.gameObject.SetActive(true);
                    // HIDE MSG VERB
                    TextMessageEntity.Hide();
                }

                ActiveAircraft.parkingCameraScript.DisplayMessage(Localization.Get("msg_parking_timeout_alert"));
            }
            else if (speedTooBig)
            {
                ActiveAircraft.parkingCameraScript.DisplayMessage(Localization.Get("msg_parking_reduce_speed"));
            }
            else
            {
                if (!ActiveAircraft.parkingCameraScript.gameObject.activeSelf)
                {
                    ActiveAircraft.parkingCameraScript.gameObject.SetActive(true);
                    // HIDE MSG VERB
                    TextMessageEntity.Hide();
                }
                ActiveAircraft.parkingCameraScript.DisplayMessage(Localization.Get("msg_parking_place_aircraft"));
            }

            // The clock advances only on frames that reach this point.
            parkingTime += Time.deltaTime;
        }
    }

    /// <summary>
    /// Invoked 2 s after the aircraft is frozen; resets the parking clock and engine reminders so
    /// reminder timing counts from here, hides the camera and target box, and restores SwitchR's
    /// background opacity.
    /// </summary>
    virtual protected void HideParkingCamera()
    {
        if (ActiveAircraft.parkingCameraScript.gameObject.activeSelf)
        {
            parkingTime = 0f;
            engineAlertTime = 0f;
            engineAlert1Enabled = false;
            engineAlert2Enabled = false;
            ActiveAircraft.parkingCameraScript.gameObject.SetActive(false);
            parkTargetScript.DisableBox();
            UISprite sprite = SwitchR.transform.Find("Background").GetComponent<UISprite>();
            sprite.color = sprite.color.SetAlpha(1f);
            if (!TutorialConfigs.CheckActivityTutorial(RW_Main.Activity, TutorialConfigs.Tutorial.LANDING_COMPLETE))
            {
                TextMessageEntity.Character character = RW_Main.Activity.isExam ? TextMessageEntity.Character.StandardsPilot : TextMessageEntity.Character.CoPilot;
                TextMessageEntity textMessage = TextMessageEntity.CreateLocalized("msg_parking_turnoff_motors", character, false);
                textMessage.Show();
            }
        }
    }

    /// <summary>
    /// Hides the in-game UI and cockpit, offers a background button that ends the sequence early,
    /// extends the gate arm to the doors and aims the ParkingCompleted camera at the arm; either
    /// the button or the arm callback sets Stato to PARCHEGGIATO.
    /// </summary>
    protected virtual void ShowEndParkingAnimation()
    {
        endParkingAnimation = true;
        Manager.instance.showPanelSelector(false, false);
        CurrentPanelIndex = 0;

        for (int i = 0; i < ControlPanels.Length; i++)
        {
            ControlPanels[i].SetActive(false);
        }

        Manager.instance.UIInGame.SetActive(false);
        ActiveCockpit(false);

        BackgroundButtonContent backgroundButtonContent = ApplicationContext.current.ui.GetOrLoadContentForCurrentPageFromPrefab("BackgroundButtonContent") as BackgroundButtonContent;
        backgroundButtonContent.Init(() => { endtimeLeft = 0.3f; ActiveAircraft.Stato = eAereoState.PARCHEGGIATO; backgroundButtonContent.HideAndUnload(); });
        backgroundButtonContent.Show(UIContent.QueuePushMode.DEFAULT);

        Transform armTarget = TaxiwayManager.instance.ExtendArm(ActiveAircraft.doorTargets, LockedGate, () => { ActiveAircraft.Stato = eAereoState.PARCHEGGIATO; Debug.Log("PARKING COMPLETED"); });
        CameraManager.GetCameraBehaviour("ParkingCompleted").SetParams(ParkingCompletedCameraBehaviourParams.CreateInstance("ParkingCompleted", MainCameraComponent, 2f, CameraSmooth, ActiveAircraft, armTarget, 20f, 2f));
        CameraManager.StartCameraBehaviour("ParkingCompleted");
    }

    /// <summary>
    /// Set by setInitialPosition; GenerateFinalLandingPath waits for it.
    /// </summary>
    protected bool initialPositionSetted = false;

    /// <summary>
    /// Reverse-phase setup: clears traffic within 85 of the current taxiway target, reserves that
    /// spot with a 60×10×60 trigger tagged Radar, and adds a ReverseScript with the route and a
    /// target speed of -10. UI, touch camera and cockpit go off, view 0 is forced after saving the
    /// old view, and the ParkingCompleted camera follows the aircraft.
    /// </summary>
    void start_TAXI_START_GATE()
    {
        RW_FlightManagerInGame.instance.RemoveOtherAirplaneInArea(taxiwayPath[nextTargetIndex], 85f);
        taxiwayPointReservation = new GameObject();
        BoxCollider aiProximityReservationBoxCollider = taxiwayPointReservation.AddComponent<BoxCollider>();
        aiProximityReservationBoxCollider.size = new Vector3(60f, 10f, 60f);
        aiProximityReservationBoxCollider.isTrigger = true;
        taxiwayPointReservation.transform.position = taxiwayPath[nextTargetIndex];
        taxiwayPointReservation.tag = "Radar";

        // INIT REVERSE SCRIPT
        reverseScript = ActiveAircraft.gameObject.AddComponent<ReverseScript>();
        reverseScript.taxiwayPath = taxiwayPath;
        reverseScript.nextTargetIndex = nextTargetIndex;
        reverseScript.targetSpeed = -10f;

        Manager.instance.showPanelSelector(false, false);
        if (ControlPanels != null)
        {
            for (int i = 0; i < ControlPanels.Length; i++)
            {
                ControlPanels[i].SetActive(false);
            }
        }

        Manager.instance.UIInGame.SetActive(false);

        DefaultCameraView = Master.CameraView;
        Master.CameraView = 0;


        CameraTouch.instance.InteractionEnabled = false;



        ActiveCockpit(false);

        CameraManager.GetCameraBehaviour("ParkingCompleted").SetParams(ParkingCompletedCameraBehaviourParams.CreateInstance("ParkingCompleted", MainCameraComponent, 2f, CameraSmooth, ActiveAircraft, ActiveAircraft.transform, 20f, 2f));
        CameraManager.StartCameraBehaviour("ParkingCompleted");
    }

    /// <summary>
    /// Two stages: move to point 1, and once within 10 of it target point 2 and set the reverse
    /// target speed to 0. When the reverse speed falls below 0.01 the taxi phase begins and
    /// everything start_TAXI_START_GATE changed is undone.
    /// </summary>
    void check_TAXI_START_GATE()
    {
        if (nextTargetIndex == 1)
        {
            float distToPos = Vector3.Distance(taxiwayPath[nextTargetIndex], Level.ActiveLevel.ActiveAircraft.transform.position);
            if (distToPos < 10f)
            {
                selectTaxiwayTarget(nextTargetIndex + 1);
            }
        }
        else if (nextTargetIndex > 1 && reverseScript != null)
        {
            reverseScript.targetSpeed = 0f;
            if (Mathf.Abs(reverseScript.currentSpeed) < 0.01f)
            {
                m_status = Status.TAXI_START;
                if (aiProximityAlerter == null)
                {
                    aiProximityAlerter = new GameObject("AIProximityCollider", typeof(AIProximityAlerter));
                    aiProximityAlerter.transform.SetParent(ActiveAircraft.transform, false);
                }
                ActiveAircraft.Stato = eAereoState.ATERRA;
                taxiwayPathRibbonVisible = true;
                RefreshTaxiwayPath();
                Destroy(reverseScript);
                reverseScript = null;
                CameraManager.StopCameraBehaviour();
                Master.CameraView = DefaultCameraView;

                // In view 0 the camera rig jumps to its child's pose, the child is zeroed, and the
                // view eases in over 2 s.
                if (DefaultCameraView == 0)
                {
                    CameraSmooth.transform.position = CameraSmooth.transform.GetChild(0).transform.position;
                    CameraSmooth.transform.rotation = CameraSmooth.transform.GetChild(0).transform.rotation;
                    CameraSmooth.transform.GetChild(0).transform.localPosition = Vector3.zero;
                    CameraSmooth.transform.GetChild(0).transform.localRotation = Quaternion.identity;
                    CameraSmooth.SmoothIn(2f);
                }

                // Touch camera control comes back except in exams.
                CameraTouch.instance.InteractionEnabled = !RW_Main.Activity.isExam;
                Manager.instance.UIInGame.SetActive(true);

                ActiveCockpit(true);

                ShowUI();

                if (tractor != null)
                {
                    tractor.Completed();
                }

                engineAlertTime = 0f;
                engineAlert1Enabled = false;
                engineAlert2Enabled = false;

                // The start-engines prompt appears only when the TAKEOFF_COMPLETE tutorial is
                // completed and not part of this activity.
                if (!TutorialConfigs.CheckActivityTutorial(RW_Main.Activity, TutorialConfigs.Tutorial.TAKEOFF_COMPLETE) &&
                                    TutorialConfigs.CheckTutorial(TutorialConfigs.Tutorial.TAKEOFF_COMPLETE))
                {
                    TextMessageEntity.Character character = RW_Main.Activity.isExam ? TextMessageEntity.Character.StandardsPilot : TextMessageEntity.Character.CoPilot;
                    TextMessageEntity textMessage = TextMessageEntity.CreateLocalized("msg_turnon_motors", character, false);
                    textMessage.Show();
                }
            }
        }
    }

    /// <summary>
    /// Seconds since the current engine reminder period began; shared by taxi start and parking.
    /// </summary>
    protected float engineAlertTime = 0f;

    /// <summary>
    /// Waits for every engine to run, giving reminders and scoring StatsEngines 1, 0.5 or 0 by the
    /// reminders shown; after that it follows the taxi ribbon to the runway, where the takeoff
    /// phase begins.
    /// </summary>
    void check_TAXI_START()
    {
        if (!taxiStartEnginesStarted)
        {
            engineAlertTime += Time.deltaTime;
            if (!TutorialConfigs.CheckActivityTutorial(RW_Main.Activity, TutorialConfigs.Tutorial.TAKEOFF_COMPLETE))
            {
                TextMessageEntity.Character character = RW_Main.Activity.isExam ? TextMessageEntity.Character.StandardsPilot : TextMessageEntity.Character.CoPilot;
                if (!engineAlert2Enabled && engineAlertTime > engineAlert2)
                {
                    TextMessageEntity textMessage = TextMessageEntity.CreateLocalized("msg_turnon_motors_alert2", character, false);
                    textMessage.Show();
                    engineAlert2Enabled = true;
                }
                else if (!engineAlert1Enabled && engineAlertTime > engineAlert1)
                {
                    TextMessageEntity textMessage = TextMessageEntity.CreateLocalized("msg_turnon_motors_alert1", character, false);
                    textMessage.Show();
                    engineAlert1Enabled = true;
                }
            }

            // Assumed true and reset by the first engine not Started; only a full pass leaves it
            // set.
            taxiStartEnginesStarted = true;

            for (int i = 0; i < ActiveAircraft.goEngineManager.engines.Length; i++)
            {
                if (ActiveAircraft.goEngineManager[i].state != Engine.EngineState.Started)
                {
                    taxiStartEnginesStarted = false;
                    return;
                }
            }

            StatsEngines = engineAlert2Enabled ? 0f : engineAlert1Enabled ? 0.5f : 1f;

            TextMessageEntity.Hide();
            engineAlertTime = 0f;
            engineAlert1Enabled = false;
            engineAlert2Enabled = false;

            if (!RW_Main.Activity.isExam)
            {
                Manager.instance.SkipButton.Show();
            }
        }
        else
        {
            if (taxiwayPathRibbon != null && taxiwayPathRibbon.IsActive)
            {
                if (taxiwayPathRibbon.accomplished)
                {
                    // End of taxi-out: flight target 1 is selected, the ribbon hidden, every
                    // taxiway marker and pin destroyed, and the takeoff check started for the
                    // assigned runway.
                    m_status = Status.INFLIGHT;
                    selectTarget(1);
                    taxiwayPathRibbonVisible = false;
                    RefreshTaxiwayPath();

                    foreach (RW_TaxiwayPointTarget pt in taxiwayPointTargets)
                    {
                        if (pt != null)
                        {
                            if (pt.hudPinTaxiwayPoint != null && pt.hudPinTaxiwayPoint.gameObject != null)
                                Destroy(pt.hudPinTaxiwayPoint.gameObject);

                            if (pt.gameObject != null)
                                Destroy(pt.gameObject);
                        }
                    }
                    RW_ILS currentILS = RW_ILS.AllILSs.FirstOrDefault((RW_ILS a) => { return a.runwayIdent == RW_Main.Flight.AssignedTakeoffRunway; });
                    if (currentILS != null)
                        takeoffAndLandingCheck.StartCheck(TakeoffAndLandingCheck.State.TAKEOFF, currentILS, TAKEOFF_LIMITS);

                    Manager.instance.SkipButton.Hide();
                }
                else if (taxiwayPathRibbon.nextPoint > nextTargetIndex)
                {
                    Debug.Log("CAMBIO TARGET RIBBON " + taxiwayPathRibbon.nextPoint.ToString() + "/" + taxiwayPath.Count.ToString());

                    // Local copy of the ribbon index, hiding the field; the skip button goes
                    // within the last three points.
                    int nextTargetIndex = taxiwayPathRibbon.nextPoint;
                    if (nextTargetIndex >= Mathf.Max(taxiwayPath.Count - 3, 0))
                    {
                        Manager.instance.SkipButton.Hide();
                    }

                    selectTaxiwayTarget(nextTargetIndex);

                    // Past route index 2 the reverse-phase reservation box is removed.
                    if (nextTargetIndex > 2)
                    {
                        DestroyImmediate(taxiwayPointReservation);
                        taxiwayPointReservation = null;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Both ribbons are hidden before the base class shows its game-over handling.
    /// </summary>
    public override void GameOver(string Message)
    {
        taxiwayPathRibbonVisible = false;
        RefreshTaxiwayPath();
        flightPathRibbonVisible = false;
        RefreshFlightPath();

        base.GameOver(Message);
    }

    /// <summary>
    /// Empty hook called from StartMission before base.StartMission; subclasses add their level
    /// steps here.
    /// </summary>
    protected virtual void createLevelSteps()
    {

    }

    /// <summary>
    /// Uses the weather nearest the start point, except in a server tutorial, where dynamic weather
    /// is off and a fixed clear weather is built instead.
    /// </summary>
    protected override void LoadWeatherSet()
    {
        var weatherData = RW_Main.GetNearestWeather(StartLatitude, StartLongitude);

        if (ApplicationContext.current != null && ApplicationContext.current.isServerPlayfabInitialized && ApplicationContext.current.serverPlayFab.isTutorial)
        {
            RW_WeatherSet.DynamicWeather = false;
            weatherData = new RW_Weather(RW_Main.TimeUtc, RW_WeatherType.Clear, RW_CloudType.None, 1500, 0, 0);
        }

        RW_WeatherSet.instance.LoadWeather(weatherData, 0f);
    }

    /// <summary>
    /// Resets replay data, drops traffic flagged Removed and redraws both ribbons for the newly
    /// loaded world.
    /// </summary>
    public override void LoadWorldEnded()
    {
        ResetReplay();

        for (int i = 0; i < OtherAirplanes.Count; i++)
        {
            RW_OtherAirplane otherAirplane = OtherAirplanes[i];
            if (otherAirplane.Removed)
            {

                Destroy(otherAirplane.gameObject);
                OtherAirplanes.RemoveAt(i);
                // Decremented after RemoveAt so the element shifted into slot i is checked too.
                i--;
            }
        }

        RefreshFlightPath();
        RefreshTaxiwayPath();
    }

    /// <summary>
    /// Hides the ribbon unless it is visible and either airport is loaded. Drawing starts one point
    /// before the next target: next index 3 draws from point 2, index 0 from 0.
    /// </summary>
    public void RefreshFlightPath()
    {
        if (flightPathRibbon == null)
        {
            return;
        }
        if (RW_WorldManager.instance.LoadedAirports.Contains(RW_Main.Flight.departureAirport) ||
            RW_WorldManager.instance.LoadedAirports.Contains(RW_Main.Flight.arrivalAirport))
        {
            if (flightPathRibbonVisible)
            {
                List<Vector3> points = new List<Vector3>();
                int startFlightPathIndex = Mathf.Max(RW_Main.Flight.NextFlightPointIndex - 1, 0);
                // First draw after takeoff starts at the aircraft. A managed departure adds a
                // point 2000 ahead, at least 200 above the aircraft, then points from index 1; an
                // unmanaged one adds every point from 0. It is shown with start index -1 and
                // queues the next waypoint message.
                if (startFlightPathIndex == 0 && firstPointAfterTakeoff)
                {
                    firstPointAfterTakeoff = false;
                    points.Add(ActiveAircraft.transform.position);
                    if (RW_Main.Flight.departureAirport.IsManaged)
                    {
                        Vector3 lastTakeoffPoint = ActiveAircraft.transform.TransformPoint(0, 0, 2000);
                        points.Add(new Vector3(lastTakeoffPoint.x, Mathf.Max(lastTakeoffPoint.y, ActiveAircraft.transform.position.y + 200), lastTakeoffPoint.z));

                        for (int i = 1; i < RW_Main.Flight.FlightPath.Count; i++)
                        {
                            RW_FlightPoint nextPoint = RW_Main.Flight.FlightPath[i];
                            Vector3 nextPointPos = RW_WorldManager.instance.WorldPositionFromCoords(nextPoint.Latitude, nextPoint.Longitude, nextPoint.Altitude);
                            points.Add(nextPointPos);
                            // Stops after the first point farther than 120000 from the world
                            // origin, which is kept; this only applies when drawing from index 0.
                            if (startFlightPathIndex == 0 && nextPointPos.magnitude > 120000)
                            {
                                break;
                            }
                        }
                    }
                    else
                    {
                        for (int i = 0; i < RW_Main.Flight.FlightPath.Count; i++)
                        {
                            RW_FlightPoint nextPoint = RW_Main.Flight.FlightPath[i];
                            Vector3 nextPointPos = RW_WorldManager.instance.WorldPositionFromCoords(nextPoint.Latitude, nextPoint.Longitude, nextPoint.Altitude);
                            points.Add(nextPointPos);
                            if (startFlightPathIndex == 0 && nextPointPos.magnitude > 120000)
                            {
                                break;
                            }
                        }
                    }
                    flightPathRibbon.Show(points, -1);
                    ShowNextFlightPointMessage();
                }
                else
                {
                    for (int i = startFlightPathIndex; i < RW_Main.Flight.FlightPath.Count; i++)
                    {
                        RW_FlightPoint nextPoint = RW_Main.Flight.FlightPath[i];
                        Vector3 nextPointPos = RW_WorldManager.instance.WorldPositionFromCoords(nextPoint.Latitude, nextPoint.Longitude, nextPoint.Altitude);
                        points.Add(nextPointPos);
                        if (startFlightPathIndex == 0 && nextPointPos.magnitude > 120000)
                        {
                            break;
                        }
                    }
                    flightPathRibbon.Show(points, startFlightPathIndex);
                }

                return;
            }
        }
        flightPathRibbon.Hide();
    }

    /// <summary>
    /// Shown only in HD terrain mode with the route lifted 1 unit above the ground; showing it also
    /// turns off dynamic speed zoom and raises the camera angle offset, hiding it sets the offset
    /// back to 0.
    /// </summary>
    public void RefreshTaxiwayPath()
    {
        if (taxiwayPathRibbon == null)
        {
            return;
        }

        if (RW_WorldManager.instance.TerrainMode == RW_TerrainMode.HD && taxiwayPathRibbonVisible)
        {
            List<Vector3> correctedPath = new List<Vector3>();
            foreach (Vector3 pathPoint in taxiwayPath)
            {
                correctedPath.Add(new Vector3(pathPoint.x, pathPoint.y + 1, pathPoint.z));
            }
            taxiwayPathRibbon.Show(correctedPath, 0);
            InputManager.ActiveInputManager.DynamicSpeedZoom = false;
            CameraSmooth.AngleYOffset = 0.3f;
        }
        else
        {
            taxiwayPathRibbon.Hide();
            CameraSmooth.AngleYOffset = 0f;
        }
    }

    /// <summary>
    /// Ignored while paused; otherwise pauses and asks for confirmation, resuming on cancel.
    /// </summary>
    public void SkipFlightComplete()
    {
        if (!Master.Paused)
        {
            RAnalytics.DesignEvents("FLIGHT", "SkipView", RW_FlightActivityType.FLIGHT_COMPLETE.ToString(), GAEvents.PlayerLevel, null);
            SetPaused(false, false);
            ApplicationContext.current.ui.ShowPopupContentKey(UIPopupContent.Layout.INFO, "popup_skip_fc_title", "popup_skip_fc_message", "popup_skip_fc_ok", "popup_skip_fc_cancel"
                                                        , SkipFlightCompleteConfirm, SetResumed, true, true);
        }
    }

    /// <summary>
    /// Jumps the clock to shortly before arrival: 60 s plus AddictiveTimeSec before it for a
    /// managed arrival, 200 s otherwise. ActivityGameStartTS moves by the whole seconds skipped,
    /// e.g. 10:00:00 to 10:45:00 adds 2700.
    /// </summary>
    void SkipFlightCompleteConfirm()
    {
        SkippedFlightComplete = true;
        RAnalytics.DesignEvents("FLIGHT", "Skip", RW_FlightActivityType.FLIGHT_COMPLETE.ToString(), GAEvents.PlayerLevel, null);

        Manager.instance.SkipButton.Hide();
        
        DateTime endDate;
        if (RW_Main.Flight.arrivalAirport.IsManaged)
        {
            // ATTERRATO A DESTINAZIONE
            endDate = RW_Main.Flight.arrivalDate.AddSeconds(-(60 + RW_Main.Activity.AddictiveTimeSec));
        }
        else
        {
            endDate = RW_Main.Flight.arrivalDate.AddSeconds(-200);
        }
        RW_Main.Activity.ActivityGameStartTS += Mathf.FloorToInt((float)(endDate - RW_Main.TimeUtc).TotalSeconds);
        RW_Main.UpdateTimeUtc(endDate);

        RW_Main.Flight.RefreshFlightStatus();
        
        ServerPlayFab server = ApplicationContext.current.serverPlayFab;
        if (server != null)
        {
            LicenseData licenseData = RW_Main.Activity.LicenseData;
            // Contract penalty: reference = round(reward × (1 + normalised multiplier)), times
            // RewardMult rounded up, plus a rounded-up share in ±ContRewVariation from a Random
            // seeded by the contract ID's hash. Only the amount above Reward_FC is taken:
            // reference 1000 with Reward_FC 300 removes 700, and a reference at or below it
            // removes nothing.
            float FlightMultNormalized = 1 + server.datasets.GetFlightMultiplierByDifficultyNormalized(RW_Main.Activity.NormalizedDifficulty);

            // Se la missione è di un contratto
            if (RW_Main.Activity.isContractActivity)
            {
                UserContractData contData = server.playerData.userContracts.Find((c) => c.ContractID == RW_Main.Activity.UserSlot.ContractID);
                if(contData != null)
                {
                    ContractDetailData contInfo = server.datasets.GetContractDetail(contData.TemplateID);
                    System.Random rand = new System.Random(contData.ContractID.GetHashCode());

                    int ReferenceValue = Mathf.RoundToInt(licenseData.GetReward(RW_Main.Activity) * FlightMultNormalized);
                    ReferenceValue = Mathf.CeilToInt(ReferenceValue * contInfo.RewardMult);
                    ReferenceValue += Mathf.CeilToInt(ReferenceValue * RandomExtension.Next(rand, -licenseData.ContRewVariation, licenseData.ContRewVariation));

                    SkipFlightCompleteContRewReduction = Mathf.Max(0, ReferenceValue - licenseData.Reward_FC);

                    contData.Reward -= SkipFlightCompleteContRewReduction;                    
                }
            }
        }

        Level.ActiveLevel.StatsFlightPath = 0;
        // The world reloads at the flight's refreshed coordinates; unmanaged arrivals are placed
        // no higher than 3000.
        RW_WorldManager.instance.LoadWorld(RW_Main.Flight.Latitude, RW_Main.Flight.Longitude);

        if (RW_Main.Flight.arrivalAirport.IsManaged)
        {
            ActiveAircraft.SetPositionAndHeading(RW_Main.Flight.Latitude, RW_Main.Flight.Longitude, RW_Main.Flight.altitude, RW_Main.Flight.heading);
        }
        else
        {
            ActiveAircraft.SetPositionAndHeading(RW_Main.Flight.Latitude, RW_Main.Flight.Longitude, Mathf.Min(RW_Main.Flight.altitude, 3000), RW_Main.Flight.heading);
        }
        ActiveAircraft.Velocita = RW_Main.Flight.speed;
        SetResumed();
        ResetCameraDynamic();
    }

    /// <summary>
    /// Ignored while paused; logs which taxi is being viewed by matching the current airport to
    /// departure or arrival, then asks for confirmation.
    /// </summary>
    public void SkipTaxi()
    {
        if (!Master.Paused)
        {
            if (RW_Main.Flight.departureAirport.Ident == RW_Main.Airport.Ident)
            {
                RAnalytics.DesignEvents("FLIGHT", "SkipView", RW_FlightActivityType.TAKEOFF_COMPLETE.ToString(), GAEvents.PlayerLevel, null);
            }
            else if (RW_Main.Flight.arrivalAirport.Ident == RW_Main.Airport.Ident)
            {
                RAnalytics.DesignEvents("FLIGHT", "SkipView", RW_FlightActivityType.LANDING_COMPLETE.ToString(), GAEvents.PlayerLevel, null);
            }
            SetPaused(false, false);
            ApplicationContext.current.ui.ShowPopupContentKey(UIPopupContent.Layout.INFO, "popup_skip_taxi_title", "popup_skip_taxi_message", "popup_skip_taxi_ok", "popup_skip_taxi_cancel"
                                                        , SkipTaxiConfirm, SetResumed, true, true);

        }
    }

    /// <summary>
    /// Moves the aircraft to the third-from-last route point (index 7 of 10, 0 for short routes)
    /// facing the next point, after zeroing throttle and clearing traffic within 200 of that spot.
    /// It ends unconstrained and at rest, with controls back when the 2 s camera ease-in finishes.
    /// </summary>
    void SkipTaxiConfirm()
    {
        SkippedTaxi = true;

        if (RW_Main.Flight.departureAirport.Ident == RW_Main.Airport.Ident)
        {
            RAnalytics.DesignEvents("FLIGHT", "Skip", RW_FlightActivityType.TAKEOFF_COMPLETE.ToString(), GAEvents.PlayerLevel, null);
        }
        else if (RW_Main.Flight.arrivalAirport.Ident == RW_Main.Airport.Ident)
        {
            RAnalytics.DesignEvents("FLIGHT", "Skip", RW_FlightActivityType.LANDING_COMPLETE.ToString(), GAEvents.PlayerLevel, null);
        }

        Manager.instance.SkipButton.Hide();

        Transform throttle = ControlPanels[0].transform.Find("Throttle");
        UISlider s = throttle.GetComponentInChildren<UISlider>();
        s.value = 0f;
        ActiveAircraft.RigidBody.constraints = RigidbodyConstraints.FreezePosition | RigidbodyConstraints.FreezeRotationZ | RigidbodyConstraints.FreezeRotationX;
        float speedMagn = ActiveAircraft.RigidBody.velocity.magnitude;

        int pos1Index = Mathf.Max(taxiwayPath.Count - 3, 0);
        int pos2Index = pos1Index + 1;
        Vector3 newPos = new Vector3(taxiwayPath[pos1Index].x, ActiveAircraft.transform.position.y, taxiwayPath[pos1Index].z);

        // Runs backwards so RemoveAt does not shift unchecked entries into the current slot.
        for (int i = OtherAirplanes.Count - 1; i >= 0; i--)
        {
            RW_OtherAirplane otherAirplane = OtherAirplanes[i];
            if (otherAirplane != null)
            {
                if ((otherAirplane.transform.position - newPos).magnitude < 200)
                {
                    Destroy(otherAirplane.gameObject);
                    OtherAirplanes.RemoveAt(i);
                }
            }
        }

        ActiveAircraft.SetPosition(newPos);
        ActiveAircraft.transform.rotation = Quaternion.LookRotation(taxiwayPath[pos2Index] - taxiwayPath[pos1Index]);

        ActiveAircraft.RigidBody.velocity = ActiveAircraft.transform.forward * speedMagn;
        // The camera group is lifted 100 units so the ease-in below sweeps down to the new
        // position.
        CameraGroup.transform.position += Vector3.up * 100;

        ActiveAircraft.ControlsDisabled = true;

        Action cameraSmoothInCallback = () => { ActiveAircraft.ControlsDisabled = false; };

        CameraSmooth.SmoothIn(2f, cameraSmoothInCallback);

        // Cockpit orientation objects are turned to the new heading.
        CockpitOrientation[] cockpitOrientations = cockpit.GetComponentsInChildren<CockpitOrientation>();
        for(int i = 0; i < cockpitOrientations.Length; i++)
        {
            cockpitOrientations[i].transform.rotation = Level.ActiveLevel.ActiveAircraft.transform.rotation;
        }

        ActiveAircraft.RigidBody.constraints = RigidbodyConstraints.None;
        ActiveAircraft.RigidBody.velocity = Vector3.zero;
        ActiveAircraft.RigidBody.angularVelocity = Vector3.zero;
        // A two-hub flight-complete loses 0.5 of the taxi score per skip; any other skip sets it
        // to 0.
        if(RW_Main.Activity.Type == RW_FlightActivityType.FLIGHT_COMPLETE && RW_Main.Activity.isOnTwoHub)
        {
            StatsTaxiwayPath -= 0.5f;
        }
        else
        {
            StatsTaxiwayPath = 0f;
        }

        SetResumed();
        ResetCameraDynamic();
    }

    /// <summary>
    /// Replay starts with the parking camera and target hidden, no camera behaviour and no running
    /// takeoff or landing check.
    /// </summary>
    public override void InitReplay(float index)
    {
        base.InitReplay(index);
        // HIDE PARKING CAMERA
        ActiveAircraft.parkingCameraScript.gameObject.SetActive(false);
        if (parkTargetScript != null)
            parkTargetScript.gameObject.SetActive(false);

        CameraManager.StopCameraBehaviour();
        if (takeoffAndLandingCheck != null)
            takeoffAndLandingCheck.StopCheck();
    }

    /// <summary>
    /// At the last step, phases still logged as 0 are marked 1 and the completion sequence runs:
    /// UI, cockpit and controls off, and for TAKEOFF, TAKEOFF_COMPLETE and LANDING the
    /// LevelCompleted camera.
    /// </summary>
    public override void NextStep()
    {
        if (CurrentStepIndex < Steps.Count - 1)
        {
            SetStep(CurrentStepIndex + 1);
        }
        else
        {
            // Keys are collected first because a Dictionary cannot be changed while foreach
            // enumerates it.
            List<int> toFill = new List<int>();
            foreach (KeyValuePair<int, int> kvp in phaseLog)
            {
                if (kvp.Value == 0)
                    toFill.Add(kvp.Key);
            }

            foreach (int i in toFill)
            {
                phaseLog.Remove(i);
                phaseLog.Add(i, 1);
            }

            CurrentStep = null;
            Manager.instance.showPanelSelector(false, false);
            CurrentPanelIndex = 0;

            for (int i = 0; i < ControlPanels.Length; i++)
            {
                ControlPanels[i].SetActive(false);
            }

            Manager.instance.UIInGame.SetActive(false);

            ActiveCockpit(false);
            ActiveAircraft.ControlsDisabled = true;
            CameraSmooth.enabled = false;

            switch (RW_Main.Activity.Type)
            {
                case RW_FlightActivityType.TAKEOFF:
                case RW_FlightActivityType.TAKEOFF_COMPLETE:
                case RW_FlightActivityType.LANDING:
                    CameraManager.GetCameraBehaviour("LevelCompleted").SetParams(LevelCompletedCameraBehaviourParams.CreateInstance("LevelCompleted", MainCameraComponent, 2.0f, CameraSmooth, ActiveAircraft));
                    CameraManager.StartCameraBehaviour("LevelCompleted");
                    break;
            }
        }
    }

    /// <summary>
    /// Rebuilds the path to a landing runway: a managed airport uses its first active landing
    /// runway, any other uses RW_Main.Airport's runtime ILS. pathPointsForRunway holds ILS-frame
    /// offsets: x and z place each E point, y sets its height above the threshold. Returns true
    /// with an ILS, false for a direct vector to the airport.
    /// </summary>
    protected bool RecalculatePathForLanding(RW_Airport airport, List<Vector3> pathPointsForRunway)
    {
        bool calibratePathOnRunway = true;
        RW_ILS currentILS;

        if (airport.IsManaged)
        {
            string newLandingRunway = airport.AirportDetail.ActiveLandingRunwayList.First();
            currentILS = RW_ILS.AllILSs.Find(r => r.runwayIdent == newLandingRunway);
        }
        else
            currentILS = RW_Main.Airport.GetruntimeILS();

        for (int i = 0; i < Manager.instance.ContainerHUDFlightPoint.childCount; i++)
        {
            GameObject child = Manager.instance.ContainerHUDFlightPoint.GetChild(i).gameObject;
            HudPinFlightPoint cScript = child.GetComponent<HudPinFlightPoint>();
            if (cScript != null)
            {
                RW_WorldManager.instance.RemoveElement(cScript.Ident.text);
                Destroy(child);
            }
        }

        RW_Main.Flight.FlightPath.Clear();

        RW_FlightPoint startPoint = new RW_FlightPoint(RW_WorldManager.instance.CurrentCoord);
        startPoint.Altitude = ActiveAircraft.transform.position.y;
        startPoint.IsProcedure = true;
        RW_Main.Flight.FlightPath.Add(startPoint);

        if(currentILS != null)
        {
            for (int flightPathIndex = 0; flightPathIndex < pathPointsForRunway.Count; flightPathIndex++)
            {
                Vector3 pathPoint = pathPointsForRunway[flightPathIndex];
                // The 500 passed to TransformPoint only affects the projected position; the
                // altitude comes from pathPoint.y.
                startPoint = new RW_FlightPoint(RW_WorldManager.instance.CoordsFromWorldPosition(currentILS.transform.TransformPoint(pathPoint.x, 500, pathPoint.z)));
                startPoint.Altitude = currentILS.transform.position.y + pathPoint.y;
                startPoint.Ident = "E" + (flightPathIndex + 1).ToString();
                startPoint.IsProcedure = true;
                startPoint.Airport = airport;
                RW_Main.Flight.FlightPath.Add(startPoint);
            }
          

            startPoint = new RW_FlightPoint(RW_WorldManager.instance.CoordsFromWorldPosition(currentILS.transform.position));
            startPoint.Altitude = currentILS.transform.position.y;
            startPoint.Airport = airport;
            startPoint.IsProcedure = true;
            startPoint.Type = "Y";
            startPoint.Ident = "RW" + currentILS.runwayIdent;
            RW_Main.Flight.FlightPath.Add(startPoint);

            calibratePathOnRunway = true;
        }
        else
        {
            // Perform  a vector landing
            startPoint = new RW_FlightPoint((RW_Waypoint)airport);
            // Vector landing: one type Y point at the airport at field elevation.
            startPoint.Altitude = airport.Elevation;
            startPoint.Airport = airport;
            startPoint.IsProcedure = true;
            startPoint.Type = "Y";
            startPoint.Ident = airport.Ident;
            RW_Main.Flight.FlightPath.Add(startPoint);
            calibratePathOnRunway = false;
        }

        for (int i = 0; i < RW_Main.Flight.FlightPath.Count; i++)
        {
            float fp_heading = 0f;
            if (i == 0)
            {
                fp_heading = 0f;
            }
            else
            {
                fp_heading = RW_Coordinate.TargetHeading(RW_Main.Flight.FlightPath[i - 1], RW_Main.Flight.FlightPath[i]);
            }

            RW_FlightPoint flightPoint = RW_Main.Flight.FlightPath[i];

            GameObject fpTarget =
                  RW_WorldManager.instance.AddAirElement(
                        flightPoint, flightPoint.Altitude, flightPoint.Ident, "rworld/prefabs/FlightPointTarget");

            fpTarget.transform.eulerAngles = new Vector3(0f, fp_heading, 0f);

            RW_FlightPointTarget fpTargetScript = fpTarget.GetComponent<RW_FlightPointTarget>();
            fpTargetScript.Initialize(flightPoint, i);
        }

        RW_Main.Flight.NextFlightPointIndex = 1;
        NextFlightPointIndex = 1;
        // Index 0 is the current position, so the first real target is 1.
        selectTarget(1);

        return calibratePathOnRunway;
    }
    /// <summary>
    /// Retries the final approach build; it returns at once if already built or not yet possible.
    /// </summary>
    public override void TerrainSDChanged()
    {
        GenerateFinalLandingPath();
    }

    /// <summary>
    /// Both ribbons are hidden before the win summary appears.
    /// </summary>
    public override void ShowWinSummary()
    {
        flightPathRibbonVisible = false;
        RefreshFlightPath();
        taxiwayPathRibbonVisible = false;
        RefreshTaxiwayPath();
        base.ShowWinSummary();
    }

    /// <summary>
    /// Both ribbons are hidden before the game-over summary appears.
    /// </summary>
    public override void ShowGameOverSummary()
    {
        flightPathRibbonVisible = false;
        RefreshFlightPath();
        taxiwayPathRibbonVisible = false;
        RefreshTaxiwayPath();
        base.ShowGameOverSummary();
    }
}
