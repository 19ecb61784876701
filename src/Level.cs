/*
 * Runs a single flight mission. Awake loads the weather for the start coordinates and spawns the
 * aircraft, shadow, cockpit and camera rig from the activity's aircraft model. It places the
 * aircraft at the Start pose and leaves time frozen. StartMission then builds the control panels,
 * enters step 0, unfreezes time and calls InitMission. Each PLAYING frame, Update advances
 * CurrentStep; SetStep and NextStep chain the steps and keep phaseLog, a countdown after the last
 * step leads to Win, and an exploded aircraft leads through the GameOver camera behaviour to
 * GameOver. Pausing, view changes and panel changes all end in setCameraRect, and other code
 * reaches the running instance through the static ActiveLevel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using System.Globalization;

/// <summary>
/// Base mission behaviour: the many empty or trivially returning virtual members are hooks that
/// mission subclasses override, while the non-virtual members hold the shared mechanics.
/// </summary>
public class Level : MonoBehaviour {
	/// <summary>
	/// Ordered mission script, indexed directly by SetStep and NextStep; isStallInProgress can
	/// insert two extra steps into it while the mission runs, which shifts the indexes of every
	/// later step.
	/// </summary>
	public List<LevelStep> Steps= new List<LevelStep>();


	/// <summary>
	/// Awake hands this value and the right one to fuelManager.SetInitialQuantity, so they must be
	/// set before Awake runs to take effect.
	/// </summary>
	public float leftFuelStartQuantity = 0.1f;
	public float rightFuelStartQuantity = 0.1f;
	public bool AutoFlapsTakeOff { get; protected set; }
    public bool AutoFlapsLanding { get; protected set; }
	
	/// <summary>
	/// Fraction of the screen height that Panel mode gives to the control panel. With the phone
	/// value of 0.38 the 3D viewport starts at y 0.38 with height 0.62, and the touch box starts
	/// 0.05 higher.
	/// </summary>
	[NonSerialized]
	public float CameraPhoneHeight = 0.38f;
	[NonSerialized]
	public float CameraTabletHeight = 0.3134f;    
	[NonSerialized]
	public string EndMessage=string.Empty;
	[NonSerialized]
	public float TempAtSeaLevel=30;

	/// <summary>
	/// Awake places the aircraft at this position and yaw. setForFly and setOverTakeoffTag
	/// overwrite X and Z, and setOverTakeoffTag also overwrites Y.
	/// </summary>
	public float StartX;
	public float StartY;
	public float StartZ;
	public float StartRotationY;

    public float StartSpeed;
    public float StartPotenza;

    public Engine.EngineState StartEngineState;
	
    public float StartFlap;
	
    public eGearState StartCarrello;
    [NonSerialized]
    public RW_Aircraft AircraftModel;
    float _StatsFlightPath = 1f;
    /// <summary>
    /// Each mission score is clamped to 0..1 on every write, so callers may assign raw ratios.
    /// FlightPath, Comfort and TaxiwayPath start at 1, the others start at 0, and GameOver sets all
    /// six to 0.
    /// </summary>
    public float StatsFlightPath
    {
        get { return _StatsFlightPath; }
        set { _StatsFlightPath = Mathf.Clamp01(value); }
    }
    float _StatsComfort = 1f;
    public float StatsComfort
    {
        get { return _StatsComfort; }
        set { _StatsComfort = Mathf.Clamp01(value); }
    }
    float _StatsLanding;
    public float StatsLanding
    {
        get { return _StatsLanding; }
        set { _StatsLanding = Mathf.Clamp01(value);  }
    }   
    float _StatsTaxiwayPath = 1f;
    public float StatsTaxiwayPath
    {
        get { return _StatsTaxiwayPath; }
        set { _StatsTaxiwayPath = Mathf.Clamp01(value); }
    }
    float _StatsGate;
    public float StatsGate
    {
        get { return _StatsGate; }
        set { _StatsGate = Mathf.Clamp01(value);  }
    }
    float _StatsEngines;
    public float StatsEngines
    {
        get { return _StatsEngines; }
        set { _StatsEngines = Mathf.Clamp01(value); }
    }
    [NonSerialized]
    public float WindForce;
    [NonSerialized]
    public float WindWorldDirection;
    public bool DamageEmergency { get; set; }
    public bool SkippedTaxi { get; set; }
    public bool SkippedFlightComplete { get; set; }
    public int SkipFlightCompleteContRewReduction { get; set; }
    [NonSerialized]
	public bool AutoGearBreak;
    [NonSerialized]
    public bool Started;
	[NonSerialized]
	public static Level ActiveLevel;
	[NonSerialized]
	public bool MapMode;
	[NonSerialized]
	public Aircraft ActiveAircraft;
    [NonSerialized]
	public bool Recording;

	[NonSerialized]
	public GameObject ActiveCarrier;
    [NonSerialized]
    public GameObject CameraGroup;
    [NonSerialized]
    public CameraSmooth CameraSmooth;
    [NonSerialized]
    public CameraManager CameraManager;
    [NonSerialized]
    public FadeCameraEffect FadeCameraEffect;
    [NonSerialized]
    public GameOverCameraEffect GameOverCameraEffect;
    [NonSerialized]
    public GameObject MainCamera;
	[NonSerialized]
	public Camera MainCameraComponent;
	[NonSerialized]
	public GameObject CockpitCamera;
	[NonSerialized]
	public Camera CockpitCameraComponent;
	[NonSerialized]
	public GameObject InnerCockpitCamera;
	[NonSerialized]
	public Camera InnerCockpitCameraComponent;	
	[NonSerialized]
	public GameObject Shadow;
	[NonSerialized]
	public GameObject AircraftLights;
	[NonSerialized]
	public float LevelTime;
	[NonSerialized]
	public float FlightTime;
	[NonSerialized]
	public int BestSavedTime=0;
	[NonSerialized]
	public LevelStep CurrentStep;
	[NonSerialized]
	public GameObject Gui;
	/// <summary>
	/// Index into Steps of CurrentStep, written by SetStep. DisplayCurrentstepMessage compares it
	/// against a saved copy to detect that the step changed during a delay.
	/// </summary>
	[NonSerialized]
	public int CurrentStepIndex;
	/// <summary>
	/// Cycles from 0 to additionalCameras.Count + 2 through NextCameraView. The default branch of
	/// SetView reads this field rather than its own argument, so it must already hold the view
	/// number.
	/// </summary>
	[NonSerialized]
	public int CameraView;
	/// <summary>
	/// Last view applied by SetView; Win and GameOver check it for 1 to move the camera rig out of
	/// the cockpit first.
	/// </summary>
	[NonSerialized]
	public int currentView;
	[NonSerialized]
	public GameObject cockpit;
	
	/// <summary>
	/// Awake reads these coordinates for the weather, the sea-level temperature and the world load.
	/// A value set after Awake therefore changes none of those; SetupForAirport writes them.
	/// </summary>
	[NonSerialized]
	public float StartLatitude = 45.3957f;
	[NonSerialized]
	public float StartLongitude = 10.8885f;
	
	/// <summary>
	/// Always the airport's own coordinates from SetupForAirport, even when the flight starts
	/// elsewhere through its startFrom argument.
	/// </summary>
	[NonSerialized]
	public float MapStartLatitude = 45.3957f;
	[NonSerialized]
	public float MapStartLongitude = 10.8885f;
	[NonSerialized]
	public Camera currentMainCamera;	

	[NonSerialized]
	public List<RW_OtherAirplane> OtherAirplanes = new List<RW_OtherAirplane>();

    [NonSerialized]
    public float MapZoom = 0.05f;
	
	/// <summary>
	/// Filled in Awake from the aircraft's child AircraftCamera components. Views from 3 upward map
	/// to entry view minus 3, so three of them give views 3, 4 and 5.
	/// </summary>
	protected List<AircraftCamera> additionalCameras = new List<AircraftCamera>();

    // other airport airplanes objects replay list.
    [NonSerialized]
	public List<GameObject> ReplayObjectList = new List<GameObject>();

    [NonSerialized]
    public List<RW_AdditionalLevelObject> worldAdditionalObjects = new List<RW_AdditionalLevelObject>();

    /// <summary>
    /// Seconds that Update waits after CurrentStep becomes null before it calls Win, counted in
    /// scaled time while PLAYING.
    /// </summary>
    public float endtimeLeft = 3;
    /// <summary>
    /// A value of -1 keeps the view already stored in Master.CameraView when InitMission runs; any
    /// other value replaces it there.
    /// </summary>
    protected int startView = -1;
    /// <summary>
    /// Keys are "{panelIndex}_{objectName}" for panel controls, the bare prefab name for tutorials,
    /// and "SwitchR" or "SwitchL". Dictionary.Add throws ArgumentException on a repeated key, so
    /// two controls with the same name in one panel, or a second InstantiateControls call, would
    /// fail.
    /// </summary>
    public  Dictionary<string, SingleControlManager> SingleControls = new Dictionary<string, SingleControlManager>();

    [NonSerialized]
    public Transform MissionReferencePoint;
    [NonSerialized]
    public Transform WeatherReferencePoint;
    /// <summary>
    /// Becomes true once LevelTime passes 1 second. Until then OnApplicationPause does not open the
    /// pause screen.
    /// </summary>
    private bool loadingCompleted = false;
    /// <summary>
    /// Static, found by object name in Awake. It provides the cached shadow, the instruments and
    /// the pre-installed control panels.
    /// </summary>
    public static LevelCache levelCache;

    [HideInInspector]
    public GameObject[] ControlPanels;
    [HideInInspector]
    public SingleControlManager_Selector SwitchR;
    [HideInInspector]
    public SingleControlManager_Selector SwitchL;
    private int currentPanelIndex;    
    /// <summary>
    /// setCameraRect picks the mode from its pause flag and currentPanelIndex, then derives the
    /// viewport, touch margins and base zoom from it.
    /// </summary>
    protected enum CameraRectMode { SimpleControl,Panel,FullScreen, Map, Pause }
    protected CameraRectMode cameraRectMode;

    // to be defined in child class
    [HideInInspector]
	public Rect cameraMapLcdRect = new Rect(0,0,0,0);
	
	/// <summary>
	/// Touch-driven orbit of the external camera. setCameraRect sets its bounding box, and SetView
	/// enables it only for external views.
	/// </summary>
	[HideInInspector]
	public CameraTouch touchCamera;
    [HideInInspector]
    public CameraCockpitTouch cockpitTouch;

    /// <summary>
    /// Created on first use by isStallInProgress. Both steps carry PHASESTALLPROCEDURE as their
    /// phase, which is how that method tells when the recovery is under way.
    /// </summary>
    LevelStep_Stall stepStall;
    LevelStep stepStallOk;
    const int PHASESTALLPROCEDURE = 989898;
    public GameObject cockpitInstrument { get; private set; }

    protected List<string> phaseDescriptions = new List<string>();
    /// <summary>
    /// Maps a phase ID to 0 while that phase is the open one and to 1 once it is closed. Entering a
    /// new phase closes every open one, and NextStep at the end and GameOver close all of them.
    /// </summary>
    protected Dictionary<int, int> phaseLog = new Dictionary<int, int>();

    /// <summary>
    /// Static events raised by ShowWinSummary and ShowGameOverSummary. Their subscribers stay
    /// attached across level instances until they unsubscribe.
    /// </summary>
    public static event Action OnMissionSuccess;
    public static event Action OnMissionFail;

    /// <summary>
    /// Force the win of the level. To be used just for debug purpose
    /// </summary>
    private bool forceWin = false;

	/// <summary>
	/// Set the pause of the application, right now it's used to reset touch on ios when the controller goes to sleep.
	/// </summary>
	/// <param name="pause">If set to <c>true</c> pause.</param>
	void OnApplicationPause(bool pause)
	{
		// During a replay only time is frozen or resumed. Otherwise the pause screen opens when
		// Unity reports pause as false, that is when the app becomes active again, but only once
		// loading is done and if the game is not already paused.
		if (Master.Replay)
		{
			Time.timeScale = pause ? 0 : 1;
		}
		else
		{
			if (!Master.Paused && loadingCompleted && !pause)
			{
				Debug.Log("Application Pause");
				SetPaused(true);
			}
		}
	}    

	/// <summary>
	/// Freezes scaled time and turns off camera touch. The camera viewport takes Pause mode only
	/// when the UI is hidden; otherwise it follows the current panel. The briefing's resume button
	/// calls back into ActiveLevel.SetResumed.
	/// </summary>
	public virtual void SetPaused(bool showPauseContent = true, bool disableUI = true)
	{
		AppUtils.ScreenSleepSystem();
		BackgroundMusicManager.Pause();

		Master.Paused = true;
		Time.timeScale = 0;
		Manager.instance.UIInGame.SetActive(!disableUI);
		CameraTouch.instance.InteractionEnabled = false;
		setCameraRect(disableUI);

        if (showPauseContent)
        {
            BriefingContent briefing = ApplicationContext.current.ui.GetOrLoadContentForCurrentPageFromPrefab<BriefingContent>("BriefingContent", ApplicationContext.current);
			briefing.InitForPause(ActiveLevel.SetResumed);

            briefing.ShowImmediately();
		}
	}

	/// <summary>
	/// Reverses SetPaused. The in-game UI comes back unless the level is a Level_LiveBase that is
	/// in its end parking animation or in status TAXI_START_GATE.
	/// </summary>
	public virtual void SetResumed()
	{
		AppUtils.ScreenSleepNever();

		BackgroundMusicManager.Resume();
		Master.Paused = false;		
		Time.timeScale = 1;
		setCameraRect(false);
		
		Level_LiveBase levelLiveBase = ActiveLevel as Level_LiveBase;
		
		if(levelLiveBase == null || (!levelLiveBase.endParkingAnimation && 
		levelLiveBase.AircraftStatus != Level_LiveBase.Status.TAXI_START_GATE)) {
			Manager.instance.UIInGame.SetActive(true);
		}
		
		CameraTouch.instance.InteractionEnabled = true;
	}
    	
	public virtual bool CanAutoPilot() {
		return true;
	}

	/// <summary>
	/// Updates the wind setting.
	/// </summary>
	/// <param name="Wind">Wind.</param>
	/// <param name="Direction">Direction.</param>
	public void UpdateWindSetting(float Wind, float Direction)
	{
		// Derives gust settings from wind strength. For example, wind 12 gives a rafficaDuration
		// of 0.5 + 12/6 = 2.5 and a rafficaStrength of 0.01 to 0.02 plus 12/200, so 0.07 to 0.08.
		UpdateWindSetting (Wind, Direction, 0.5f + Wind / 6f, UnityEngine.Random.Range (0.01f, 0.02f) + Wind / 200f);
	}

	/// <summary>
	/// We can change the rafficaStrength and the rafficaDuration, to simulate more or less wind using this function.
	/// </summary>
	/// <param name="Wind">Wind.</param>
	/// <param name="Direction">Direction.</param>
	/// <param name="rafficaDuration">Rafficadruation.</param>
	/// <param name="rafficaStrength">Rafficastrength.</param>
	public void UpdateWindSetting(float Wind, float Direction, float rafficaDuration, float rafficaStrength)
    {
		// The force and direction are stored even when no aircraft exists yet. Awake calls this
		// after ActiveAircraft is assigned, so the vector and gust values reach the aircraft.
		WindForce = Wind;
		WindWorldDirection = Direction;

		// Outside exams, once PlayFab is initialized, a player without the "turbulence" skill gets
		// fixed mild gusts, whatever values were passed in.
		if (RW_Main.Activity != null && !RW_Main.Activity.isExam && 
			ApplicationContext.current.isServerPlayfabInitialized && 
			!ApplicationContext.current.serverPlayFab.playerData.IsSkillAvailable ("turbulence")) {

			rafficaDuration = 0.5f;
			rafficaStrength = 0.02f;
		}

        if (ActiveAircraft != null)
        {
            // The direction in degrees is measured from +Z toward +X. For example, 90 degrees with
            // force 10 gives (10, 0, about 0).
            ActiveAircraft.wind = new Vector3(Mathf.Sin(WindWorldDirection * Mathf.Deg2Rad) * WindForce, 0, Mathf.Cos(WindWorldDirection * Mathf.Deg2Rad) * WindForce);
			ActiveAircraft.rafficaDuration = rafficaDuration;
			ActiveAircraft.rafficaStrength = rafficaStrength;
        }
    }
    protected virtual void LoadWeatherSet()
    {
        // Uses the weather entry nearest to the start coordinates, so StartLatitude and
        // StartLongitude must be final before Awake calls this.
        RW_Weather weather = RW_Main.GetNearestWeather(StartLatitude, StartLongitude);
        RW_WeatherSet.instance.LoadWeather(weather, 0f);
    }

    public void NextCameraView()
    {
        // Cycles 0, 1, 2, then one view per additional camera, and wraps to 0; with two extra
        // cameras the sequence is 0 to 4. Only the cockpit view 1 sets Master.CameraView to 1,
        // which is the value ActiveCockpit tests.
        if (Master.GameState == eGameState.PLAYING && !Master.Replay && !Master.Paused)
        {
            if (CameraView == additionalCameras.Count + 2)
                CameraView = 0;
            else
                CameraView++;
			
            if (CameraView == 1)
            {
                Master.CameraView = 1;
            }
            else
            {
                Master.CameraView = 0;
            }

            SetView(CameraView);
            ActiveCockpit(true);
        }
    }

    // Use this for initialization
    protected virtual void Awake()
    {
        // The order matters here. Weather must load before the wind and the aircraft
        // weatherManager read it, and the aircraft must exist before the cameras, shadow and
        // cockpit refer to it. Time is frozen at the end and stays frozen until StartMission.
        InputManager.ActiveInputManager.SetCalibration();

        QualityController qualityController = QualityController.Instance;
        if (!qualityController.Initialized)
            qualityController.Init();
        // Starts paused in the INTRO state. Update does nothing until StartMission and InitMission
        // switch to PLAYING.
        Master.Paused = true;
        Master.GameState = eGameState.INTRO;

        Resources.UnloadUnusedAssets();

        ActiveLevel = this;

        // Awake needs a scene object named "LevelCache"; GameObject.Find returns null when there
        // is none, and GetComponent would then throw.
        levelCache = GameObject.Find ("LevelCache").GetComponent<LevelCache> ();

        if (GameObject.Find("Manager") == null)
        {
            GameObject Manager = (GameObject)Instantiate(Resources.Load("Menu/Manager"));
            Manager.name = "Manager";
        }       
		
		AppUtils.ScreenSleepNever();


        LoadWeatherSet();

        TempAtSeaLevel = 30 - Mathf.Abs(StartLatitude * 0.35f);

        Gui = GameObject.Find("GUI");
        MainCamera = GameObject.Find("MainCamera");
        MainCameraComponent = MainCamera.GetComponent<Camera>();

		MainCameraComponent.nearClipPlane = 1f;

        shadowDistance = 120;

		AircraftModel = RW_Main.Activity.Flight.Aircraft;
		
		GameObject tmpAircraft = (GameObject)Instantiate(BundleCache.LoadFromResourcesOrBundle("aircrafts", StringExt.Format("{0}_Aircraft", AircraftModel.ID), "scene6resources"));

		tmpAircraft.transform.parent=null;
	    tmpAircraft.SetActive(true);
		
        ActiveAircraft = tmpAircraft.GetComponent<Aircraft>();
		ActiveAircraft.VSClean=AircraftModel.VSClean;
		ActiveAircraft.VLO=AircraftModel.VLO;
		ActiveAircraft.VR=AircraftModel.takeoffSpeed;
		ActiveAircraft.VRef=AircraftModel.landingSpeed;
		ActiveAircraft.StallSpeed=AircraftModel.VSClean;
		// The margin is the larger of 15 and 20 % of the landing speed: 140 gives 168, and 60
		// gives 75.
		ActiveAircraft.MaxLandingSpeed=AircraftModel.landingSpeed+Mathf.Max(15,AircraftModel.landingSpeed*0.2f);
        // Divides tank capacity by the time needed to fly the maximum range at maximum speed, so a
        // full tank lasts exactly that long. For example, capacity 10000 with 3000 km at 250 gives
        // 10000 / 12000, about 0.83.
        ActiveAircraft.fuelManager.consumeFactor = ActiveAircraft.fuelManager.FuelCapacity / ((AircraftModel.rangeMaxKm * 1000) / AircraftModel.maxSpeed);

        UpdateWindSetting(RW_WeatherSet.instance.currentWeather.Wind, RW_WeatherSet.instance.currentWeather.WindDirection);

		ActiveAircraft.fuelManager.SetInitialQuantity (leftFuelStartQuantity,rightFuelStartQuantity);
		ActiveAircraft.weatherManager.initFromWheaterTemplate(RW_WeatherSet.instance.currentWeather.WeatherTemplate);

		// Collected once here. SetView and NextCameraView depend on this list's count and order.
		foreach(AircraftCamera camera in ActiveAircraft.GetComponentsInChildren<AircraftCamera>()) {
			additionalCameras.Add(camera);
        }

        Shadow = levelCache.GetInstance(StringExt.Format("Shadow{0}", AircraftModel.ID), StringExt.Format("aircrafts/{0}_Shadow", AircraftModel.ID));
        Shadow.SetActive(true);
		
        cockpit = (GameObject)Instantiate(BundleCache.LoadFromResourcesOrBundle("aircrafts", StringExt.Format("{0}_Cockpit", AircraftModel.cockpitID), "scene6resources"), Gui.transform);

		InnerCockpitCamera = Master.FindGO(cockpit ,"innercockpitcamera");
        
		InnerCockpitCameraComponent = InnerCockpitCamera.GetComponent<Camera>();
        cockpitTouch=InnerCockpitCamera.GetComponent<CameraCockpitTouch>();

		// The instrument rig is spawned 300 units along -X, moved under the cockpit's parent and
		// pushed 20 units forward. It stays hidden until ActiveCockpit shows it for view 1.
		cockpitInstrument = levelCache.GetInstance(AircraftModel.cockpitInstrumentName, StringExt.Format("aircrafts/{0}", AircraftModel.cockpitInstrumentName), -Vector3.right * 300, Quaternion.identity);
		cockpitInstrument.transform.parent = cockpit.transform.parent;
		cockpitInstrument.transform.Translate(Vector3.forward * 20);
		cockpitInstrument.SetActive(false);

        CameraGroup = GameObject.Find("CameraGroup");
        CameraSmooth = CameraGroup.GetComponentInChildren<CameraSmooth>(true);
        CameraSmooth.Target = ActiveAircraft.transform;
        CameraSmooth.distance = ActiveAircraft.CameraDistance;
        CameraSmooth.height = ActiveAircraft.CameraHeight;
        touchCamera=CameraGroup.GetComponent<CameraTouch>();

        CameraManager = CameraGroup.GetComponentInChildren<CameraManager>();

        FadeCameraEffect = CameraGroup.GetComponentInChildren<FadeCameraEffect>();
        GameOverCameraEffect = CameraGroup.GetComponentInChildren<GameOverCameraEffect>();

        // Behaviours are registered by name. Update later fetches "GameOver" by that exact string,
        // so a renamed behaviour would not be found.
        CameraManager.AddCameraBehaviour(new ParkingCompletedCameraBehaviour("ParkingCompleted"));
        CameraManager.AddCameraBehaviour(new LevelCompletedCameraBehaviour("LevelCompleted"));
        CameraManager.AddCameraBehaviour(new GameOverCameraBehaviour("GameOver"));
        
        CockpitCamera = Master.FindGO(tmpAircraft, "CockpitCamera");
        
        CockpitCameraComponent = CockpitCamera.GetComponent<Camera>();
        
		InputManager.ActiveInputManager.OffsetPitch = PlayerPrefs.GetFloat("OffsetPitch", -55);
        // The pose is applied before ResetStartEulerAngles, so the aircraft records the yaw
        // StartRotationY as its starting attitude.
        ActiveAircraft.SetPosition(new Vector3(StartX, StartY, StartZ));
		ActiveAircraft.transform.eulerAngles = new Vector3(0, StartRotationY, 0);
		ActiveAircraft.ResetStartEulerAngles();
        ActiveAircraft.Velocita = StartSpeed;
		ActiveAircraft.Stato=eAereoState.INVOLO;
		ActiveAircraft.LandingGearState = StartCarrello;

        InputManager.ActiveInputManager.InitializeInputGUI((int)StartCarrello, StartPotenza, StartEngineState, StartFlap);
		
		SetView(0);
		Time.timeScale = 0;
		
		// The world load starts last, once aircraft and cameras exist; LoadWorldEnded is the hook
		// subclasses override for the later completion.
		RW_WorldManager.instance.LoadWorld(StartLatitude, StartLongitude);
    }


    /// <summary>
    /// Returns the ILS with the lowest runwayOrder at the named airport. An airport without any
    /// RW_ILS child makes ToArray()[0] throw IndexOutOfRangeException.
    /// </summary>
    public GameObject getTakeOffTag(string airportName)
    {
        GameObject airport = GameObject.Find(airportName);
        if (airport == null)
        {
            Debug.Log("Airport " + airportName + " not found!");
        }

        RW_ILS[] ILSs = airport.GetComponentsInChildren<RW_ILS>();

        return ILSs.OrderBy(a => a.runwayOrder).ToArray()[0].gameObject;
    }

    /// <summary>
    /// The overloads fill in defaults: no ILS, 8000 units, no reversal, altitude 0, and direction
    /// -1, which means use the ILS heading alone.
    /// </summary>
    public void setForFly()
    {
        setForFly(null, 8000, false, 0f, -1f);
    }

    public void setForFly(Transform ILS, float distanceFromILS)
    {
        setForFly(ILS, distanceFromILS, false, 0f, -1f);
    }

    public void setForFly(Transform ILS, float distanceFromILS, bool inverseDirection)
    {
        setForFly(ILS, distanceFromILS, inverseDirection, 0f, -1f);
    }

    public void setForFly(Transform ILS, float distanceFromILS, bool inverseDirection, float altitude)
    {
        setForFly(ILS, distanceFromILS, inverseDirection, altitude, -1f);
    }

    public void setForFly(Transform ILS, float distanceFromILS, bool inverseDirection, float altitude, float direction)
    {
        // Without an ILS only X and Z are recomputed from the start coordinates; StartY, rotation
        // and velocity are left as they were.
        if(ILS == null)
        {
            Vector3 pos = RW_WorldManager.instance.WorldPositionFromCoords(StartLatitude, StartLongitude);
            StartX = pos.x;
            StartZ = pos.z;
            ActiveAircraft.SetPosition(new Vector3(StartX, StartY, StartZ));
        }
        else
        {
            // The aircraft is placed distanceFromILS along the ILS forward axis and faces back
            // toward it, because 180 is added unless inverseDirection is set. For example, an ILS
            // yaw of 90 puts it 8000 units along +X with heading 270.
            ActiveAircraft.SetPosition(ILS.position + ILS.forward * distanceFromILS + Vector3.up * altitude);
            // The value -1 is the marker for no extra heading offset, so an offset of exactly -1
            // degrees cannot be requested.
            if (direction == -1f)
            {
                ActiveAircraft.transform.eulerAngles = Vector3.up * (ILS.eulerAngles.y + (inverseDirection ? 0f : 180f));
            }
            else {
                ActiveAircraft.transform.eulerAngles = Vector3.up * (direction + ILS.eulerAngles.y + (inverseDirection ? 0f : 180f));
            }
            // Gives the aircraft StartSpeed along its new nose direction so it starts already
            // flying.
            ActiveAircraft.GetComponent<Rigidbody>().velocity = ActiveAircraft.transform.forward * StartSpeed;
        }
    }

    public void setOverTakeoffTag(string airportName) {

        GameObject to = getTakeOffTag(airportName);

        //take position of ILS start
        Vector3 pos = to.transform.position;
        StartX = pos.x;
        StartZ = pos.z;

        // calculated StartY to be at the same heigth as terrain
        StartY = 3000f;
        // Casts down from height 15000 across 20000 units, reaching y -5000, against layer 15
        // only. When nothing is hit, the 3000 default set just above stays as the height.
        Ray ray = new Ray(new Vector3(StartX, 15000f, StartZ), Vector3.down);
        RaycastHit hitInfo;
        int layerMask = 1 << 15;
        if (Physics.Raycast(ray, out hitInfo, 20000, layerMask))
        {
            Debug.Log("Positioning aircraft over " + hitInfo.collider.gameObject.name, hitInfo.collider.gameObject);
            StartY = hitInfo.point.y + ActiveAircraft.HeightFromTerrainAtStart;
        }
        ActiveAircraft.SetPosition(new Vector3(StartX, StartY, StartZ));
        ActiveAircraft.transform.eulerAngles = to.transform.eulerAngles;

    }

    public RW_Airport SetupForAirport(string scenarioName, string ident) {
        return SetupForAirport(scenarioName, ident, 0 ,null);
    }

    /// <summary>
    /// The airport's coordinates always become the map origin. The start point is the airport too
    /// unless startFrom gives "lat,lon" in invariant culture, for example "45.40,10.89".
    /// </summary>
    public RW_Airport SetupForAirport(string scenarioName, string ident,float startAngle,string startFrom) {
		RW_Airport airport = RW_Main.GetAirport(ident);

		if (airport == null)
			Debug.LogError ("Aeroporto " + ident + " non trovato!");

		MapStartLatitude = airport.Latitude;
		MapStartLongitude = airport.Longitude;

        if (startFrom == null)
        {
            StartLatitude = airport.Latitude;
            StartLongitude = airport.Longitude;
        }
        else
        {
            // A string without a comma throws IndexOutOfRangeException at latLon[1], and
            // non-numeric parts make float.Parse throw FormatException.
            string[] latLon = startFrom.Split(',');
            StartLatitude = float.Parse(latLon[0], CultureInfo.InvariantCulture);
            StartLongitude = float.Parse(latLon[1], CultureInfo.InvariantCulture);
        }

		StartRotationY = startAngle;

        return airport;
	}
	
    public virtual void InitMission()
    {
        RenderSettings.fog = true;

		// Puts the camera rig 50 units above the aircraft along its up axis, then smooths in over
		// 2 units while controls are locked; the callback unlocks them.
		CameraGroup.transform.position = ActiveAircraft.transform.position + ActiveAircraft.transform.up * 50;
        CameraGroup.transform.rotation = ActiveAircraft.transform.rotation;
		CameraSmooth.ApplyStartCameraPosition();
        CameraSmooth.enabled = true;
        ActiveAircraft.ControlsDisabled = true;
        CameraSmooth.SmoothIn(2, delegate() { ActiveAircraft.ControlsDisabled = false; });

        if (startView != -1)
        {
            Master.CameraView = startView;
        }
        SetView(Master.CameraView);
        CameraView = Master.CameraView;
        ActiveCockpit(true);

        Master.GameState = eGameState.PLAYING;
        InputManager.ActiveInputManager.Flaps = StartFlap;
	}
	
	// Use this for initialization
	protected virtual void Start() {
		// Start runs before StartMission. Fog and CameraSmooth are switched off here until
		// InitMission turns them back on.
		BackgroundMusicManager.FadeToMusic(6);	 
		
		// At the lowest quality level every Light under objects tagged "LandingLights" is
		// disabled.
		if(QualitySettings.GetQualityLevel() == 0){
			foreach(GameObject L1 in GameObject.FindGameObjectsWithTag("LandingLights")){
				foreach(Light L2 in L1.GetComponentsInChildren<Light>()){
					L2.enabled = false;
				}
			}
		}
		
		InputManager.ActiveInputManager.Potenza = StartPotenza;
		
		
        CameraSmooth.enabled = false;
        RenderSettings.fog = false;
        setCameraRect(false);
	}

	
	public virtual void StartMission() {
		BackgroundMusicManager.Stop();
		Master.Paused=false;
		
		// Panels and SingleControls are built before step 0 starts, so its Init already finds the
		// controls. InitMission runs last, after time scale returns to 1.
		InstantiateControls();
		SetView(0);
		SetStep(0);
		Time.timeScale = 1;
		Started = true;
		InitMission();
        if (QualityController.Instance.Quality.CurrentQualityLevel.ForceMemoryRelease)
        {
            Resources.UnloadUnusedAssets();
        }
    }
	
	protected GameObject InstantiateControlPanel(int index, bool active)
	{
		string panelID = StringExt.Format ("Controls_Panel{0}", index);
		string panelPath = StringExt.Format ("AircraftPanels/Shared/Controls_Panel{0}", index);

		// An aircraft-specific panel replaces the shared one. A pre-installed shared copy is
		// destroyed, and the key and resource path switch to the aircraft ID.
		if (ActiveAircraft.isControlPanelCustomized (index)) {
			GameObject panelOld = levelCache.GetPreInstalledControls (panelID);
			if(panelOld != null) Destroy(panelOld);
			panelID = StringExt.Format ("Controls_Panel{0}_{1}", AircraftModel.ID,index);
			panelPath =  StringExt.Format ("AircraftPanels/{0}/Controls_Panel{1}", AircraftModel.ID, index);
		}

		GameObject panel=levelCache.GetPreInstalledControls(panelID);

		if(panel==null){
			// When nothing is pre-installed, a copy of the prefab is added under AirplaneControls
			// and the temporary copy is destroyed.
			GameObject prefab=levelCache.GetCopy(panelID,panelPath);
            panel = NGUITools.AddChild(Manager.instance.AirplaneControls, prefab);
			Destroy(prefab);
		}
        // Activating the panel before it is hidden again lets its children's Awake run even for
        // panels that start hidden.
        panel.SetActive(true);

        foreach (SingleControlManager manager in panel.GetComponentsInChildren<SingleControlManager>(true))
        {
            string key = StringExt.Format("{0}_{1}", index, manager.gameObject.name);
            SingleControls.Add(key, manager);
        }

        panel.SetActive(active);


        // The renaming gives every panel the shared name whether it came from the shared or the
        // customized prefab.
        panel.name = StringExt.Format("Controls_Panel{0}", index);
		return panel;
	}

	protected GameObject InstantiateTutorial(string name)
	{
		// Tutorials are stored in SingleControls under their bare name and start hidden until a
		// step or showGenericInfoEvidence shows them.
		GameObject panel=levelCache.GetPreInstalledControls(name);

		if (panel == null) {
			GameObject prefab = (GameObject)Instantiate(Resources.Load(StringExt.Format("Tutorials/{0}", name)));
			panel = NGUITools.AddChild (Manager.instance.AirplaneControls, prefab);
			Destroy (prefab);	
		}

		SingleControls.Add(name, panel.GetComponent<SingleControlManager> ());

		panel.SetActive(false);
		panel.name = name;
		return panel;
	}
	
    protected virtual void InstantiateControls() {

        // Six panels, with only panel 0 visible. SwitchR and SwitchL must exist as children of
        // AirplaneControls.
        ControlPanels=new GameObject[6];
        ControlPanels[0] = InstantiateControlPanel(0, true);
        ControlPanels[1] = InstantiateControlPanel(1, false);
        ControlPanels[2] = InstantiateControlPanel(2, false);
        ControlPanels[3] = InstantiateControlPanel(3, false);
        ControlPanels[4] = InstantiateControlPanel(4, false);
        ControlPanels[5] = InstantiateControlPanel(5, false);
		
        genericInfoEvidence = InstantiateTutorial("Tutorial_GenericInfo").GetComponent<SingleControlManager>();
        currentPanelIndex = 0;
        SingleControls.Add("SwitchR", SwitchR = Manager.instance.AirplaneControls.transform.Find("SwitchR").GetComponent<SingleControlManager_Selector>());
        SingleControls.Add("SwitchL", SwitchL = Manager.instance.AirplaneControls.transform.Find("SwitchL").GetComponent<SingleControlManager_Selector>());
    }

    public int CurrentPanelIndex
    {
        get { return currentPanelIndex; }
        set {
            // Nothing happens when the value is unchanged. The value must lie within 0..5, because
            // ControlPanels[value] is indexed without a bounds check.
            if (currentPanelIndex != value && ControlPanels != null && currentPanelIndex < ControlPanels.Length)
            {
                releaseControl(currentPanelIndex);

                if (ControlPanels[currentPanelIndex] != null)
                {
                    ControlPanels[currentPanelIndex].SetActive(false);
                }

                if (ControlPanels[value] != null)
                {
                    ControlPanels[value].SetActive(true);
                }

                // Panel 3 is the one that starts the in-game map and disables the skip button;
                // setCameraRect also gives it the Map viewport.
                if (value == 3)
                {
                    MapInGame.instance.initializeMap(true);
                }

                Manager.instance.GUIMessage.SetSkipButtonEnabled(value != 3);

                currentPanelIndex = value;
                OnPanelSelect(currentPanelIndex);
                setCameraRect(false);

                if (SwitchL != null && SwitchR != null)
                {
                    // SwitchR shows panels 0 to 2 and SwitchL shows panels 3 to 5 with the index
                    // shifted down by 3; -99 clears the other switch. For example, value 4 gives
                    // SwitchR -99 and SwitchL 1.
                    if (currentPanelIndex < 3)
                    {
                        SwitchL.SelectedIndex = -99;
                        SwitchR.SelectedIndex = CurrentPanelIndex;
                    }
                    else {
                        SwitchR.SelectedIndex = -99;
                        SwitchL.SelectedIndex = CurrentPanelIndex - 3;
                    }
                }
            }
        }
    }

    protected virtual void OnPanelSelect(int panelIndex) {
    }

    private void releaseControl(int currentPanelIndex)
    {
        // Inputs held on the panel being left are released. Potenza is zeroed only when Inversori
        // is above 0, and every engine's manual starter is switched off.
        if (InputManager.ActiveInputManager.Inversori > 0)
        {
            InputManager.ActiveInputManager.Potenza = 0;
            InputManager.ActiveInputManager.Inversori = 0;
        }
        InputManager.ActiveInputManager.Airbrake = 0;
        InputManager.ActiveInputManager.moveFuelValue = 0;
        InputManager.ActiveInputManager.RudderValue = 0;
        InputManager.ActiveInputManager.setDefuelLeft(false);
        InputManager.ActiveInputManager.setDefuelRight(false);
        for (int i = 0; i < ActiveLevel.ActiveAircraft.goEngineManager.engines.Length; ++i)
        {
            InputManager.ActiveInputManager.setEngineManualStarter(i, false);
        }
    }
	
	
	[NonSerialized]
	public float shadowDistance=120;

	public void SetCamerasOverNGUI()
	{
		// A camera with higher depth renders later and therefore draws on top. These values put
		// the 3D cameras above the NGUI layer, and SetCamerasUnderNGUI restores lower ones.
		MainCameraComponent.depth = 90;
		CockpitCameraComponent.depth = 100;
		InnerCockpitCameraComponent.depth = 100;
	}
	
	public void SetCamerasUnderNGUI()
	{
		if(MainCamera != null)
			MainCameraComponent.depth = -1;

		if(CockpitCamera != null)
        	CockpitCameraComponent.depth = 0;
    
		if (InnerCockpitCamera != null) {
			InnerCockpitCameraComponent.depth = 18;
		}
	}

    public void setCameraRect(bool forPause)
    {
        float LeftRightMargin = 0.2f;
        float UpDownMargin = 0.2f;


        Rect tmpViewRect = new Rect(0, 0, 1f, 1f);
        // Pause takes priority; after it, panel 3 selects Map, panel 0 selects SimpleControl and
        // any other panel selects Panel.
        if (forPause)
        {
            cameraRectMode = CameraRectMode.Pause;
        }
        else if (currentPanelIndex == 3)
        {
            cameraRectMode = CameraRectMode.Map;
        }
        else if (currentPanelIndex == 0)
        {
            cameraRectMode = CameraRectMode.SimpleControl;
        }
        else
        {
            cameraRectMode = CameraRectMode.Panel;
        }

        if (cameraRectMode == CameraRectMode.SimpleControl)
        {
            tmpViewRect = new Rect(0, 0, 1f, 1f);
            LeftRightMargin = 0.2f;
            UpDownMargin = 0.15f;
            InputManager.ActiveInputManager.BaseZoom = 48f;
            InputManager.ActiveInputManager.BaseZoomCockpit = 60f;
        }
        else if (cameraRectMode == CameraRectMode.Panel)
        {
            if (Master.IsTablet)
            {
                tmpViewRect = new Rect(0, CameraTabletHeight, 1f, 1f - CameraTabletHeight);
                LeftRightMargin = 0.15f;
                UpDownMargin = CameraTabletHeight + 0.05f;
            }
            else
            {
                tmpViewRect = new Rect(0, CameraPhoneHeight, 1f, 1f - CameraPhoneHeight);
                LeftRightMargin = 0.15f;
                UpDownMargin = CameraPhoneHeight + 0.05f;
            }
            InputManager.ActiveInputManager.BaseZoom = 34f;
            InputManager.ActiveInputManager.BaseZoomCockpit = 50f;
        }
        else if (cameraRectMode == CameraRectMode.FullScreen)
        {
            tmpViewRect = new Rect(0, 0, 1f, 1f);
            LeftRightMargin = 0.15f; 
			UpDownMargin = 0;
            InputManager.ActiveInputManager.BaseZoom = 48f;
            InputManager.ActiveInputManager.BaseZoomCockpit = 60f;
        }
        else if (cameraRectMode == CameraRectMode.Map)
        {
            tmpViewRect = cameraMapLcdRect;
            LeftRightMargin = 1f;
			UpDownMargin = 0;
            InputManager.ActiveInputManager.BaseZoom = 48f;
            InputManager.ActiveInputManager.BaseZoomCockpit = 60f;
        }
        else if (cameraRectMode == CameraRectMode.Pause)
        {
            tmpViewRect = new Rect(0, 0, 1f, 1f);
            LeftRightMargin = 0.2f; 
			UpDownMargin = 0;
            InputManager.ActiveInputManager.BaseZoom = 48f;
            InputManager.ActiveInputManager.BaseZoomCockpit = 60f;
        }
        else
        {
            Debug.LogError("Unknow camera mode!");
        }

        // The touch box in pixels is built from the margins. In phone Panel mode (LR 0.15, UD
        // 0.43) it starts at 0.15W, 0.43H with size 0.7W by 0.42H; the extra 0.15 trims the top.
        float width = 1 - (LeftRightMargin * 2);
        float height = 1 - UpDownMargin - 0.15f; // corrected for portait view;
        touchCamera.rectBoundingBox = new Rect(LeftRightMargin * Screen.width, UpDownMargin * Screen.height, width * Screen.width, height * Screen.height);
        // Touch boxes are updated before the camera checks below, so they change even when a
        // camera is missing.
        cockpitTouch.rectBoundingBox=cockpitTouch.rectBoundingBox1= touchCamera.rectBoundingBox;

		// Unity's overloaded == makes this true for a destroyed component, which still lets code
		// run through a stale reference.
		if (this == null) {
			Debug.LogError ("Level setCameraRect Error: called setCameraRect over a destroyed Level component!");
			return;
		}
		if(MainCameraComponent == null){
			Debug.LogError("Level setCameraRect Error: MainCameraComponent is null!");
			return;
		}
		if(CockpitCameraComponent == null){
			Debug.LogError("Level setCameraRect Error: CockpitCameraComponent is null!");
			return;
		}
		if(InnerCockpitCameraComponent == null){
			Debug.LogError("Level setCameraRect Error: InnerCockpitCameraComponent is null!");			
			return;
		}
		
        MainCameraComponent.rect = tmpViewRect;
        CockpitCameraComponent.rect = tmpViewRect;
        InnerCockpitCameraComponent.rect = tmpViewRect;
    }
	
	public virtual bool canSelectControlPanel(int index)
    {
        return true;
    }

    public static GameObject FindGO(GameObject Container, string Name)
	{
		// GetComponentsInChildren without true skips inactive objects but includes Container
		// itself. The first match in hierarchy order wins, and the result is null if there is
		// none.
		foreach( Transform t in Container.GetComponentsInChildren<Transform>())
		{
			if (t.gameObject.name == Name)
				return t.gameObject;
		}
		return null;
	}

    public void SetView(int view)
    {

        // Every switch resets the input view first and finishes with setCameraRect, so the
        // viewport always matches the current panel.
        InputManager.ActiveInputManager.ResetView(true);
	
		switch(view) {
			
		case 0:
			// External chase view: the main camera is reattached at the rig origin with touch
			// orbit and full shadow distance.
			MainCameraComponent.nearClipPlane = 1f;
            QualitySettings.shadowDistance = shadowDistance;
            MainCamera.transform.parent = CameraGroup.transform;
            MainCamera.transform.localPosition = Vector3.zero;
            MainCamera.transform.localEulerAngles = Vector3.zero;
            touchCamera.enabled = true;
            CockpitCamera.SetActive(false);
			
            	MainCamera.SetActive(true);
			
            	Shadow.SetActive(true);
			
            currentMainCamera = MainCameraComponent;
			break;
			
		case 1:
			// Cockpit view: shadows are cut to 3 units and the aircraft shadow is hidden.
			// CockpitOrientation.OnEnable is called directly, and CockpitActivation is sent
			// without requiring a receiver.
			QualitySettings.shadowDistance = 3;
            touchCamera.enabled = false;
            MainCamera.SetActive(false);

            	CockpitCamera.SetActive(true);
			

            CockpitCamera.GetComponentInChildren<Camera>().fieldOfView = 60.0f;

            	Shadow.SetActive(false);

            foreach (CockpitOrientation co in cockpit.GetComponentsInChildren<CockpitOrientation>())
            {
                co.OnEnable();
            }
            cockpit.gameObject.SendMessage("CockpitActivation", SendMessageOptions.DontRequireReceiver);
			
            currentMainCamera = CockpitCameraComponent;
			break;

		case 2:
			
            QualitySettings.shadowDistance = shadowDistance;
            touchCamera.enabled = false;
            MainCamera.SetActive(false);
            // Cockpit camera with its local rotation reset, full shadow distance and no cockpit
            // overlay activation.
            CockpitCamera.transform.localEulerAngles = Vector3.zero;
			
			
            CockpitCamera.SetActive(true);
			
			CockpitCamera.GetComponentInChildren<Camera>().fieldOfView = 60f;
            Shadow.SetActive(false);
            currentMainCamera = CockpitCameraComponent;
			break;
			
		default:
					
            QualitySettings.shadowDistance = shadowDistance;
            touchCamera.enabled = true;	
            CockpitCamera.SetActive(false);
            MainCamera.SetActive(true);
            Shadow.SetActive(true);

            // The index comes from CameraView, not from view. Calling SetView with 3 or more while
            // CameraView is below 3 would index before the list start.
            additionalCameras[CameraView - 3].Init();
			
            currentMainCamera = MainCameraComponent;
			break;
		}
		
		setCameraRect(false);
        currentView = view;
	}
	
	public void ResetCameraDynamic() {
		AircraftCameraDynamic camDyn=ActiveAircraft.GetComponentInChildren<AircraftCameraDynamic>();
		if(camDyn!=null)
			camDyn.Reset();
	}
	
	public Camera getActiveCamera() {
		// The main camera counts only when it is active and enabled; otherwise the cockpit camera
		// is returned even if it is inactive too.
		if(MainCameraComponent.isActiveAndEnabled){
			return MainCameraComponent;
		}
		else
			return CockpitCameraComponent;
	}

    public virtual void ActiveCockpit(bool enabled)
    {
        // The overlay shows only when it is requested and the stored view is the cockpit one.
        bool active = enabled && Master.CameraView == 1;
		cockpit.SetActive (active);
		cockpitInstrument.SetActive(active);
    }

    public virtual void NextStep()
    {		
        // Past the last step the mission enters its ending. CurrentStep becomes null, which lets
        // Update run the endtimeLeft countdown toward Win.
        if (CurrentStepIndex < Steps.Count - 1)
        {
            SetStep(CurrentStepIndex + 1);
        }
        else
        {
            List<int> toRep=new List<int>();
            // Keys are collected first because changing a Dictionary while enumerating it throws
            // InvalidOperationException.
            foreach(var cur in phaseLog){
                if(cur.Value==0)
                    toRep.Add(cur.Key);
            }
            foreach(var cur in toRep){
                phaseLog.Remove(cur);
                phaseLog.Add(cur,1);
            }
            
            CurrentStep = null;
            // tolgo tutto dallo schermo e mostro solo sfondo
			Manager.instance.UIInGame.SetActive(false);
            // The setter switches panels only when the index differs. Panel 0 is then hidden
            // explicitly, so nothing stays on screen.
            CurrentPanelIndex = 0;
            ControlPanels[0].SetActive(false);
            SetView(0);
			InnerCockpitCamera.SetActive(false);
			ActiveCockpit(false);
			
            ActiveAircraft.ControlsDisabled = true;
            // Hands the camera rig to RotateAR2 around the aircraft while controls stay locked.
            CameraGroup.GetComponentInChildren<RotateAR2>().target = ActiveAircraft.transform;
            CameraGroup.GetComponentInChildren<RotateAR2>().enabled = true;
            CameraSmooth.enabled = false;
        }
    }
    public virtual void ifCanSkipCurrentMessage()
    {
        if (CurrentStep != null)
            CurrentStep.skipIfCan();
    }

    private string phaseDescription(int p)
    {
        string retValue = StringExt.Format("{0:00}", p);
        if (phaseDescriptions.Count > p)
        {
            retValue += "_" + phaseDescriptions[p];
        }
        return retValue;
    }

    public virtual void SetStep(int StepIndex)
    {
        CurrentStepIndex = StepIndex;
        // StepIndex must lie within Steps; List indexing throws ArgumentOutOfRangeException
        // otherwise.
        LevelStep ls = Steps[StepIndex];
        if (ls.message != null)
        {
            // The previous message is stopped only when both the old and new steps carry one, so a
            // step without a message keeps the old one on screen.
            if (CurrentStep != null && CurrentStep.message != null)
            {
                // se target non ha messaggio, aspetto a cancellare l'altro
                Manager.instance.GUIMessage.Stop();
            }
        }
        CurrentStep = ls;
        // Only the first step of a new phase closes the open ones and opens its own phase; later
        // steps of the same phase leave phaseLog untouched.
        if (!phaseLog.ContainsKey(CurrentStep.levelPhaseID))
        {
            List<int> toRep=new List<int>();
            foreach(var cur in phaseLog){
                if(cur.Value==0)
                    toRep.Add(cur.Key);
            }
            foreach(var cur in toRep){
                phaseLog.Remove(cur);
                phaseLog.Add(cur,1);
            }
            phaseLog.Add(CurrentStep.levelPhaseID, 0);
        }
        CurrentStep.Init();
        // A step already met at Init is skipped through NextStep. A run of such steps recurses
        // once per step and can reach the ending directly.
        if (!CurrentStep.isAccomplished())
        {
            CurrentStep.DisplayStartMessage();
        }
        else
        {
            // sono passato senza toccare niente 
            // salto step processing e vado avanti
            NextStep();
        }
    }
    protected bool isStallInProgress()
    {
        if (stepStall == null)
        {
			stepStall = LevelStep_Stall.getWithDefaultMessages ();
            TextMessageEntity.Character character = RW_Main.Activity.isExam ? TextMessageEntity.Character.Examiner : TextMessageEntity.Character.Instructor;
            stepStallOk = new LevelStep(TextMessageEntity.CreateLocalized("msg_mss_stall_ok", character));
            stepStallOk.levelPhaseID = stepStall.levelPhaseID = PHASESTALLPROCEDURE;
        }
        // non sono l'halt
        if (CurrentStep != stepStall && !stepStall.isAccomplished())
        {
            // For example, with Steps [A, B, C] and B current, the list becomes [A, Stall,
            // StallOk, B, C] and step 1 starts. B is reached again once both inserted steps
            // finish.
            int insertIndex = Steps.IndexOf(CurrentStep);
            CurrentStep.Stop();
            Steps.Insert(insertIndex, stepStall);
            Steps.Insert(insertIndex + 1, stepStallOk);
            // ora metto lo stallstep come prossimo
            SetStep(insertIndex);
            return true;
        }
        // Returns true while either inserted step is current, because both share the stall phase
        // ID.
        return CurrentStep.levelPhaseID == PHASESTALLPROCEDURE;
    }

    // al posto della semplice invoca, viene fatta partire la coroutine che invochera
    public void StartDisplayCurrentstepMessage(float startDelay, string audioclipName,float delayFromAudioClip, TextMessageEntity message, SingleControlManager tutorialControl, string tutorialVerb)
    {
        // The delays use WaitForSecondsRealtime, so they keep counting while time scale is 0.
        StartCoroutine(DisplayCurrentstepMessage(startDelay, audioclipName, delayFromAudioClip, message, tutorialControl, tutorialVerb));
    }
    public IEnumerator DisplayCurrentstepMessage(float startDelay, string audioClipName, float delayFromAudioClip, TextMessageEntity message, SingleControlManager tutorialControl, string tutorialVerb)
    {
        // do not remove this var. it causes a strange problem 
        int currentStepIndex = CurrentStepIndex;
		yield return new WaitForSecondsRealtime(startDelay);
        if (currentStepIndex == CurrentStepIndex && Master.GameState == eGameState.PLAYING)
        {
           
            if (!string.IsNullOrEmpty(audioClipName))
            {
                Gui.GetComponentInChildren<AudioRadio>().AddAudioMessage(audioClipName);
            }
            if (message != null || tutorialControl != null)
            {
                yield return new WaitForSecondsRealtime(delayFromAudioClip);
                // After the audio delay only the step is checked again, not the game state.
                if (currentStepIndex == CurrentStepIndex)
                {
                    if (message != null)
                        message.Show();
                    if (tutorialControl != null)
                    {
                        tutorialControl.gameObject.SetActive(true);
                        if (!string.IsNullOrEmpty(tutorialVerb))
                            tutorialControl.Evidence(tutorialVerb);
                    }
                }
            }
        }
    }

	private SingleControlManager genericInfoEvidence;
	public void showGenericInfoEvidence(string evidence)
	{
		// genericInfoEvidence is assigned in InstantiateControls, so this call needs StartMission
		// to have run.
		genericInfoEvidence.gameObject.SetActive(true);
		genericInfoEvidence.Evidence(evidence);
	}

    public virtual void Win()
    {
        // release memory
        if (QualityController.Instance.Quality.CurrentQualityLevel.ForceMemoryRelease)
        {
            Resources.UnloadUnusedAssets();
        }

        Debug.Log("Win");

        BackgroundMusicManager.FadeToMusic(1);
        // close possible open SMASH sound
        ActiveAircraft.StopAudio();		
		
        // Only the first call switches to WIN and builds the ending. Repeat calls only repeat the
        // music change and the audio stop.
        if (Master.GameState != eGameState.WIN)
        {
            Master.GameState = eGameState.WIN;
            Master.Paused = true;

            ActiveCockpit(false);

            // In cockpit view the rig is first moved 10 units above the aircraft so the external
            // view starts next to it.
            if (currentView == 1)
            {
                CameraGroup.transform.position = ActiveAircraft.transform.position + ActiveAircraft.transform.up * 10;
                CameraGroup.transform.rotation = ActiveAircraft.transform.rotation;
            }

            SetView(0);
            
            touchCamera.enabled = false;
            CameraSmooth.enabled = false;
            CameraGroup.GetComponent<RotateAR2>().enabled = true;
            InputManager.ActiveInputManager.ResetView(true);
			
			// Only the main and cockpit cameras return to full screen here; the inner cockpit
			// camera keeps its rect.
			resetCameraRect();
			ShowWinSummary();
        }
    }

    public virtual void ShowWinSummary()
    {
        // The check is on the exact type, so Level_M000 skips the summary screen, while its
        // subclasses still show it; the success event fires in every case.
        if (GetType() != typeof(Level_M000)) { 
            MissionEndContent content = ApplicationContext.current.ui.GetOrLoadContentForCurrentPageFromPrefab<MissionEndContent>("MissionEndContent");
            content.InitAsCompleted();
            content.Show(UIContent.QueuePushMode.DEFAULT);
        }
        ActionExtension.InvokeSafe(OnMissionSuccess);
    }

    public void GameOver()
    {
        GameOver(Localization.Get("mission_fail_collision"));
    }

    public void resetCameraRect(){
		  MainCameraComponent.rect = new Rect (0f, 0f, 1f, 1f);
		  CockpitCameraComponent.rect = new Rect (0f, 0f, 1f, 1f);
	}

    private MissionTimer missionTimer;
    float timeOutOfMission = 0;
    public bool timerEnabled=false;
    public void ActivateTimer(float time)
    {
        // The MissionTimer object under AirplaneControls is looked up once and cached for later
        // calls.
        if (missionTimer == null)
        {
            var missionTimerObject = Manager.instance.AirplaneControls.transform.Find("MissionTimer").gameObject;
            missionTimer = missionTimerObject.GetComponent<MissionTimer>();
        }
        missionTimer.missionTime = time;
        missionTimer.gameObject.SetActive(true);
        timerEnabled = true;
    }
    public float GetMissionTimerTime()
    {
        var ret = 0f;
        // Returns 0 while the timer is off or was never created, so callers cannot tell an idle
        // timer from one at 0.
        if (missionTimer != null && timerEnabled)
        {
            ret = missionTimer.missionTime;
        }
        return ret;
    }

    public void DisableTimer()
    {
        if (missionTimer != null)
        {
            missionTimer.gameObject.SetActive(false);
            timerEnabled = false;
        }
    }

    public virtual void MissionTimeOut()
    {
        GameOver(Localization.Get("mission_fail_time"));
    }

    public virtual void GameOver(string Message)
    {


        // Phases are closed before the state guard, so even a repeated call leaves every phase
        // marked 1.
        List<int> toRep = new List<int>();
        foreach (var cur in phaseLog)
        {
            if (cur.Value == 0)
                toRep.Add(cur.Key);
        }
        foreach (var cur in toRep)
        {
            phaseLog.Remove(cur);
            phaseLog.Add(cur, 1);
        }

		// release memory
		if(QualityController.Instance.Quality.CurrentQualityLevel.ForceMemoryRelease)
		{
			Resources.UnloadUnusedAssets();
		}
		
        Debug.Log("Level.GameOver");

        BackgroundMusicManager.FadeToMusic(2);

        // close possible open SMASH sound
        ActiveAircraft.StopAudio();

        // Only the first call enters GAMEOVER. The state is set after the camera and message
        // cleanup, and EndMessage is stored before ShowGameOverSummary reads it.
        if (Master.GameState != eGameState.GAMEOVER)
        {
            Debug.Log("ENTER GAMEOVER");
            Master.Paused = true;

            ActiveCockpit(false);

            if (currentView == 1)
            {
                CameraGroup.transform.position = ActiveAircraft.transform.position + ActiveAircraft.transform.up * 10;
                CameraGroup.transform.rotation = ActiveAircraft.transform.rotation;
            }

            SetView(0);
            CameraGroup.GetComponent<CameraSmooth>().enabled = false;

            InputManager.ActiveInputManager.ResetView(true);

            Manager.instance.GUIMessage.Stop();

            Master.GameState = eGameState.GAMEOVER;
				
			
			// All six scores are zeroed through their clamping setters, so a failed mission
			// reports no score.
			StatsFlightPath = 0;
			StatsComfort = 0;
			
			StatsLanding = 0;
			StatsTaxiwayPath = 0;
			StatsGate = 0;
			StatsEngines = 0;
			
            touchCamera.enabled = false;

            if (ActiveAircraft.parkingCameraScript.enabled)
            {
                ActiveAircraft.parkingCameraScript.enabled = false;
            }

            EndMessage = Message;
			resetCameraRect();
           ShowGameOverSummary();
        }
    }

    public virtual void ShowGameOverSummary()
    {
        if (GetType() != typeof(Level_M000))
        {
            MissionEndContent content = ApplicationContext.current.ui.GetOrLoadContentForCurrentPageFromPrefab<MissionEndContent>("MissionEndContent");
            content.InitAsFailed(EndMessage);
            content.Show(UIContent.QueuePushMode.DEFAULT);
        }
        ActionExtension.InvokeSafe(OnMissionFail);
    }

    public void DebugForceWin()
    {
    }
    
    // Update is called once per frame
    protected virtual void Update() {
        // LevelTime grows only while PLAYING and in scaled time, so loadingCompleted waits for one
        // second of actual play.
        if(LevelTime > 1) {
            loadingCompleted = true;
        }
		
		if (Master.GameState == eGameState.PLAYING) {
			
            if (AutoGearBreak)
            {
                if (ActiveAircraft.Stato == eAereoState.ATERRA || ActiveAircraft.Stato == eAereoState.ATTERRATO)
                {
                    if (RW_FlightActivityEnum.IsLanding(RW_Main.Activity.Type))
                    {
                        InputManager.ActiveInputManager.Airbrake = 1;
                    }
                }
            }

            // conto il tempo di volo se non esploso
            
            if (ActiveAircraft.Stato == eAereoState.INVOLO && !Master.Replay)
                FlightTime += Time.deltaTime;

            LevelTime += Time.deltaTime;
            
			// controllo i casi di gameover disastrosi ----
			if(ActiveAircraft.Stato == eAereoState.ESPLOSO) {
				// Comparing against the active behaviour makes the GameOver sequence start only
				// once per explosion. Its OnEnd handler later calls GameOver() with the collision
				// message.
				if(CameraManager.GetCameraBehaviour("GameOver") != CameraManager.activeCameraBehaviour) {
					CameraSmooth cameraSmooth = CameraSmooth;
					cameraSmooth.enabled = false;
					
					GameOverCameraBehaviourParams gameOverParams = null;
					
					// A non-kinematic body, one still moving under physics, gets the long
					// sequence; a kinematic one gets the short sequence. The parameter asset
					// loaded from Resources is shared, so its fields are overwritten each time.
					if(!ActiveAircraft.RigidBody.isKinematic) {
						gameOverParams = Resources.Load("CameraBehaviourParams/GameOverLongCameraBehaviourParams") as GameOverCameraBehaviourParams;
					}
					else {
						gameOverParams = Resources.Load("CameraBehaviourParams/GameOverShortCameraBehaviourParams") as GameOverCameraBehaviourParams;
					}
						
					gameOverParams.camera = CameraGroup.transform.GetComponentInChildren<Camera>(true);
					gameOverParams.cameraSmooth = cameraSmooth;
					gameOverParams.aircraft = ActiveLevel.ActiveAircraft;
					gameOverParams.fadeCameraEffect = FadeCameraEffect;
					gameOverParams.gameOverCameraEffect = GameOverCameraEffect;
					
					CameraManager.GetCameraBehaviour("GameOver").SetParams(gameOverParams);
                    CameraManager.GetCameraBehaviour("GameOver").OnEnd += delegate(int id) { GameOver(); };
					CameraManager.StartCameraBehaviour("GameOver");
				}
			}	// tutto regolare chiudo normalmente
			else {
                if (CurrentStep == null)
                {
                    // The countdown runs only after NextStep has cleared CurrentStep. Win moves
                    // the state away from PLAYING, so this branch stops after one call.
                    endtimeLeft -= Time.deltaTime;
                    if (endtimeLeft <= 0)
                    {
						Win();
					}
				} else {
					CurrentStep.Update();
				}
			}
		}
	}

    /// <summary>
    /// Empty default hooks for camera, terrain, world loading and replay; the base class does
    /// nothing for any of them.
    /// </summary>
    public virtual void ResetCameraCinema()
    {

    }
	public virtual void TerrainSDChanged()
	{
	}
    public virtual void LoadWorldEnded()
    {
    }

    public virtual void ResetReplay()
    {
    }

    public virtual void InitReplay(float index)
    {
    }
    
    public virtual void StartReplay()
    {
    }
    
    public virtual void StopReplay()
    {
    }
    
    public virtual void PauseReplay()
    {
    }

    public virtual void PlayPauseReplay()
    {
    }

    public virtual void SetReplayCamera(int Index)
    {
    }

    public virtual void NextReplayCamera()
    {
    }

    /// <summary>
    /// The base class reports no achievements.
    /// </summary>
    public virtual bool CheckAchievements() {
        return false;
    }

    public virtual void ClearReplayParticles()
    {
    }
	
	private static Func<RW_ILS,int> bbf;

	protected GameObject AddGameObjectOnRunway(string runwayIdent, float distanceFromStartRunway)
    {
        // The defaults are an angle of 45 degrees and defaultPrefabName.
        return AddGameObjectOnRunway(runwayIdent, distanceFromStartRunway, defaultAngle, defaultPrefabName);
    }

    protected GameObject AddGameObjectOnRunway(string runwayIdent, float distanceFromStartRunway, float angleFromRunway)
    {
        return AddGameObjectOnRunway(runwayIdent, distanceFromStartRunway, angleFromRunway, defaultPrefabName);
    }

    private const string defaultPrefabName = "rworld/airplanes/A380";
    private const float defaultAngle = 45f;

    protected GameObject AddGameObjectOnRunway(string runwayIdent, float distanceFromStartRunway, float angleFromRunway, string prefabName)
    {
        RW_ILS startRunwayIls = RW_ILS.AllILSs.Find(i => i.runwayIdent == runwayIdent);
        // On error an empty new GameObject is returned instead of null, so callers always receive
        // an object, which is also added to the scene.
        if (RW_ILS.AllILSs == null || RW_ILS.AllILSs.Count==0)
        {
            Debug.LogError("No airport ILS loaded");
            return new GameObject();
        }
        if (startRunwayIls == null)
        {
            Debug.LogError("Try add Gamobject on runway not exist in current airport!");
            return new GameObject();            
        }

        // A prefab name that does not load falls back to defaultPrefabName.
        GameObject originalGo = Resources.Load(prefabName) as GameObject;
        if (originalGo == null)
            originalGo = Resources.Load(defaultPrefabName) as GameObject;
        GameObject go = (GameObject)UnityEngine.GameObject.Instantiate(originalGo);

        RW_OtherAirplane otherAirplane = go.GetComponent<RW_OtherAirplane>();
        if (otherAirplane != null)
        {
            // Instances that carry RW_OtherAirplane get their model, shadow and colliders switched
            // on.
            otherAirplane.AirplaneModel.SetActive(true);
            otherAirplane.AirplaneShadow.SetActive(true);
            otherAirplane.GetComponent<Collider>().enabled = true;
            otherAirplane.AirplaneColliders.SetActive(true);
        }

		// The object is placed distanceFromStartRunway along the ILS forward axis and keeps the
		// ILS pitch and roll, with angleFromRunway added to its yaw.
		go.transform.position = startRunwayIls.transform.position + startRunwayIls.transform.forward * distanceFromStartRunway;
		go.transform.eulerAngles = new Vector3(startRunwayIls.transform.eulerAngles.x, startRunwayIls.transform.eulerAngles.y + angleFromRunway, startRunwayIls.transform.eulerAngles.z);
        
        return go;
    }	
	
	protected void StartCabinSmoke(){
		GameObject smokePar=Instantiate(Resources.Load("Prefabs/ParticleSmoke")) as GameObject;
		smokePar.SetActive(false);
		if(smokePar!=null){
			// The front wheel light object is switched on and used as the anchor. The particles
			// are turned 180 degrees and raised 4 times the light's local height. SetParent keeps
			// the world position, so the smoke then stays put under the aircraft root.
			ActiveAircraft.goWheelFrontLight.SetActive(true);
			smokePar.transform.SetParent(ActiveAircraft.goWheelFrontLight.transform);
			smokePar.transform.localPosition=Vector3.zero;
			smokePar.transform.localEulerAngles=Vector3.up*180;
			smokePar.transform.Translate(Vector3.up*ActiveAircraft.goWheelFrontLight.transform.localPosition.y*4);
			smokePar.transform.SetParent(ActiveAircraft.transform);
			smokePar.SetActive(true);
			var ps=smokePar.GetComponent<ParticleSystem>();
			if(ps!=null)
				ps.Play();
		}		
	}
}
