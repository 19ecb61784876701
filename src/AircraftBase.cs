/*
 * Drives an aircraft's visible and audible state in Unity: control surfaces, spoilers and thrust
 * reversers follow input fields, landing gear is raised, lowered and repaired through legacy
 * Animation clips, and a collision puts the aircraft into its exploded state. Awake caches the
 * wheel colliders, suspension settings and trail renderers, and derives the drag coefficient from
 * power and top speed. Start then places the rigidbody's centre of mass and poses the gear to
 * match LandingGearState. Public fields such as Stato, AsseH, AsseV, RudderValue and AirBrake are
 * shared state that the rendering methods read on each call. A pause handler pauses or stops the
 * audio sources and remembers which ones to resume.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class AircraftBase : ReplayObject
{
  public float simulateSteeringForce = 0.01f;
  public AnimationCurve steeringCurve;
  public bool ForceInputMobile;
  [System.NonSerialized]
  public bool ControlsDisabled = false;
  [System.NonSerialized]
  public eGearState LandingGearState;
  [System.NonSerialized]
  public eGearState WingsState;
  public float AltitudeUpdateInterval = 0.2f;

  [HeaderAttribute("Flight Parameter")]
  public float MaxPower = 1000f;
  [System.NonSerialized]
  public float limitAsseV = 0;
  public float MaxSpeed = 300f;
  [System.NonSerialized]
  public float CoefficienteAerodinamica = 3f;
  [System.NonSerialized]
  public float CoefficienteAerodinamicaFlaps = 1.0f;
  public float CoefficientePortanzaFlap = 0f;
  public float CoefficienteAerodinamicaCarrello = 100.0f;
  public float CoefficienteAerodinamicoFreni = 150.0f;
  public float PerditaPortanzaFreni = 12.0f;
  public bool ExponentialThrottle = false;

  public float fattoreAerodinamicoTerra = 0.2f;
  [System.NonSerialized]
  public float fattoreAerodinamicoTerreno = 1.0f;

  public float FattoreInerzialeVelocita = 5f;
  public float FattorePortanzaProporzionale = 0.4f;
  public float BasePortanzaVolo = 9.81f;
  public float BasePortanzaTerra = 9.7f;
  public float InfluenzaAngoloNellaPortanzaVolo = 0.1f;
  public float InfluenzaAngoloNellaPortanzaTerra = 0.1f;
  public float StableFlightFactor = 1.77f;
  [System.NonSerialized]
  public float StableFlight = 500f;
  public float AltTang = 10000f;
  [System.NonSerialized]
  public float MaxLandingSpeed = 200f;
  public float MaxTaxiSpeed = 100f;
  public float MaxWaterLandingSpeed = 50f;
  public float MaxVerticalLandingSpeed = 20f;
  public float TakeOffTorque = 40000f;
  public float FattorePotenzaFreni = 1.0f;

  [Tooltip("Definisce la potenza degli inversori")]
  public float PotenzaInversori = 0.2f;

  public bool Vertical = false;

  public Material[] MainMaterialsNoNormalMAP;
  [System.NonSerialized]
  public float VSClean = 0;
  [System.NonSerialized]
  public float VLO = 0;
  [System.NonSerialized]
  public float VR = 0;
  [System.NonSerialized]
  public float VRef = 0;
  [System.NonSerialized]
  public float MaxPowerCorrected = 0;
  [System.NonSerialized]
  public float RudderValue = 0;
  [System.NonSerialized]
  public float FuelMoveValue = 0;
  [System.NonSerialized]
  public bool DefuelLeft = false;
  [System.NonSerialized]
  public bool DefuelRight = false;
  [System.NonSerialized]
  public bool ApuOn = false;
  [System.NonSerialized]
  public bool AntiIceOn = false;
  [System.NonSerialized]
  public float IceAccumFactor = 0.0f;
  [System.NonSerialized]
  public Dictionary<int, Collider> AircraftOverList = new Dictionary<int, Collider>();
  [System.NonSerialized]
  public Collider AircraftOver;
  [System.NonSerialized]
  public float FuelLeft = 0f;
  [System.NonSerialized]
  public float Flaps = 0;
  /// <summary>
  /// Starts at -1, so it never equals any target index (0 to 4) that SetFlaps can set.
  /// </summary>
  protected int currenFlapsPositionIndex = -1;
  protected int targetFlapsPositionIndex = 0;
  protected string lastFlapsAnimationName = null;
  [System.NonSerialized]
  public bool flapsIsMoving = false;
  [System.NonSerialized]
  public int WireNumber;
  [System.NonSerialized]
  public string CollisionName = string.Empty;
  [System.NonSerialized]
  public string AtterratoIn = string.Empty;
  [System.NonSerialized]
  public string LandedOnRunway = string.Empty;
  [System.NonSerialized]
  public float Altitude = 0;
  [System.NonSerialized]
  public eAereoState Stato;
  [System.NonSerialized]
  public Vector3 Velocity;
  [System.NonSerialized]
  public Vector3 Accel;
  [System.NonSerialized]
  public float Velocita = 0;
  [System.NonSerialized]
  public float AirBrake = 0;
  [System.NonSerialized]
  public float GearBrake;
  [System.NonSerialized]
  public bool LandingGearVisible;
  [System.NonSerialized]
  public int wheelTouches;
  /// <summary>
  /// Starts at 0.3 seconds and is not changed anywhere in this class.
  /// </summary>
  protected float wheelTouchesTimeLeft = 0.3f;
  [System.NonSerialized]
  public float AsseH = 0;
  [System.NonSerialized]
  public float AsseV = 0;
  [System.NonSerialized]
  public float WingsAngle = 0;
  /// <summary>
  /// Default before SetFlaps first runs. After that it is always VSClean times the band factor.
  /// </summary>
  [System.NonSerialized]
  public float StallSpeed = 75f;
  [System.NonSerialized]
  public bool Stallo = false;
  [System.NonSerialized]
  public bool AsmOn = true; //Auto Stabilization Mode

  [System.NonSerialized]
  public float inputVertical = 0f;
  [System.NonSerialized]
  public float inputHorizontal = 0f;
  protected bool Agganciato = false;
  protected float Resistenza = 0f;
  protected float Portanza = 0f;
  protected float Accelerazione;
  protected bool TonneauDx = false;
  protected bool TonneauSx = false;
  protected bool Loop = false;
  protected float LoopAngle;
  protected float TonneauAngle;
  protected float altitudeTimeLeft = 0f;
  protected Vector3 lastPosition;
  protected float stalloTime = 0.0f;
  protected float timeGearLeft = 5f;
  /// <summary>
  /// Starts at 1.7 seconds and is not changed anywhere in this class.
  /// </summary>
  protected float timeStopLeft = 1.7f;
  protected float aileronLeftAngle = 0;
  protected float aileronRightAngle = 0;
  protected bool hookEnabled;
  protected float TimeTrailReset = -1f;
  [HideInInspector]
  public ReplayCameraDynamicTarget replayCameraDynamicTarget = new ReplayCameraDynamicTarget();
  public DamagesManager damageManager = new DamagesManager();
  public float HeightFromTerrainAtStart = 4f;

  public float EsplosoTime = 0f;

  public GameObject goWheelFront;
  public GameObject goWheelFrontLight; // luce sull'omonima ruota
  public GameObject goWheelBack;
  public GameObject goWheelLeft;
  public GameObject goWheelRight;

  public bool hasFourLandingGear = false;
  public GameObject[] goWheelAux;

  [System.NonSerialized]
  public WheelCollider wheelFront;
  protected WheelCollider wheelLeft;
  protected WheelCollider wheelRight;
  protected WheelCollider wheelBack;
  public Wheel wheelFrontScript;
  public Wheel wheelLeftScript;
  public Wheel wheelRightScript;
  protected Wheel wheelBackScript;
  protected Vector3 wheelFrontPosition;
  protected Vector3 wheelBackPosition;

  /// <summary>
  /// These four springs hold copies of each wheel collider's suspension, filled in Awake. The back
  /// spring is filled only when hasFourLandingGear is true.
  /// </summary>
  protected JointSpring wheelFrontSpring;
  protected JointSpring wheelBackSpring;
  protected JointSpring wheelLeftSpring;
  protected JointSpring wheelRightSpring;

  public GameObject goWingDxTrailRenderer;
  public GameObject goWingSxTrailRenderer;
  protected Vector3 wingDxTrailPosition;
  protected Vector3 wingSxTrailPosition;
  protected Vector3 wingDxTrailTargetOffset;
  protected Vector3 wingSxTrailTargetOffset;

  protected TrailRenderer wingDxTrailRenderer;
  protected TrailRenderer wingSxTrailRenderer;

  [HeaderAttribute("Mesh Object")]
  public GameObject goModel;
  public GameObject[] goExternalTanks;
  public GameObject goAileronLeft;
  public GameObject goAileronRight;
  public GameObject goRudder;
  public GameObject goRudderb;
  public GameObject goRudderV;
  public GameObject goRudderVb;
  public GameObject[] goSpoilersx;
  public GameObject[] goSpoilersxm;
  public GameObject[] goSpoilersy;
  public GameObject[] goSpoilersym;
  public GameObject goHook;
  public List<GameObject> goRefuels;
  public GameObject[] goFlaps;
  public GameObject[] goSlats;
  public GameObject goWingSx;
  public GameObject goWingDx;
  public GameObject goWheelMeshFront;

  /// <summary>
  /// Suspension distances captured in Awake. The back value stays zero unless hasFourLandingGear is
  /// true.
  /// </summary>
  protected float wheelFrontSuspensionDistance;
  protected float wheelLeftSuspensionDistance;
  protected float wheelRightSuspensionDistance;
  protected float wheelBackSuspensionDistance;

  public GameObject goAudioCrash;
  public GameObject goAudioTurbina;
  public GameObject goAudioGear;
  public GameObject goAudioFlap_Start;
  public GameObject goAudioFlap_Loop;
  public GameObject goAudioFlap_End;
  public AudioSource audioWind;
  public GameObject[] goLandingMeshesOn;
  public GameObject[] goLandingMeshesOff;

  [HeaderAttribute("Parking")]
  public Transform[] doorTargets;
  public ParkingCameraScript parkingCameraScript;

  [HeaderAttribute("Other")]
  public EnginesManager goEngineManager;
  public FuelManager fuelManager;
  public WeatherManager weatherManager;

  /// <summary>
  /// Set when the game pauses: true if that source was playing, so that unpausing restarts only
  /// those sources.
  /// </summary>
  protected bool audioGearPlaying = false;
  protected bool audioCrashPlaying = false;
  protected bool audioFlaps_Start_Playing = false;
  protected bool audioFlaps_Loop_Playing = false;
  protected bool audioFlaps_End_Playing = false;

  [HideInInspector]
  public bool OptionA = false;
  [HideInInspector]
  public bool OptionB = false;
  [HideInInspector]
  public float OptionAState;
  [HideInInspector]
  public float OptionBState;

  [HideInInspector]
  public bool fuseSkidding = false;

  /// <summary>
  /// Holds the delegate subscribed in Awake, so OnDestroy can remove the same subscription.
  /// </summary>
  private EventHandler pauseChangedHandler;

  //inversori positivi
  public Transform[] InversorsPositive;
  //inversori negativi
  public Transform[] InversorsNegative;
  protected float inversori = 0f;
  /// <summary>
  /// One easing value per engine. Four slots limit RenderInversor to four engines, and each engine
  /// drives two entries in each inversor array.
  /// </summary>
  protected float[] inversorLerpingState = new float[4];

  public Rigidbody RigidBody;

  public AudioSource goAudioRepairGear;

  #region Collision

  [HideInInspector]
  public Vector3 collisionPosition;
  [HideInInspector]
  public Vector3 collisionRotation;
  [HideInInspector]
  public Vector3 collisionVelocity;
  [HideInInspector]
  public string collisionName;

  #endregion

  [Tooltip("Elenca quali sono i pannelli personalizzati dell'aereo, in questo modo si possono avere uno stesso prefab per le parti comuni e ridurre le doppie manutenzioni.\n\nEsempio: 13 significa che i pannelli 1 e 3 saranno personalizzati")]
  public string customControlPanels = string.Empty;

  /// <summary>
  /// Checks whether the digit text of i appears anywhere in customControlPanels. With "13", panels
  /// 1 and 3 return true and panel 2 returns false.
  /// </summary>
  public bool isControlPanelCustomized (int i)
  {
    return customControlPanels.Contains(i.ToString());
  }

  [HeaderAttribute("Fuel Parameters")]
  public float InitialFuel = 10000f;
  public float FuelBurnFactor = 30f;

  [HeaderAttribute("Render Parameters")]
  public float BurnsLenght = 1.6f;

  [HeaderAttribute("Camera Parameter")]
  public float CameraDistance = 10f;
  public float CameraHeight = 4f;
  public float CameraHeightDumping = 0.85f;
  public float CameraVelocityHeightDumping = 1f;
  public float CameraForwardDumping = 6f;
  public Vector3 CameraRotationDistance = new Vector3(30f, 25f, 65f);

  [HeaderAttribute("Controls Parameters")]
  public float SensibilitaBase = 7.3f;
  public float SensibilitaProporzionaleVelocita = 0.9589041f;
  public float SpeedFactorH = 1f;
  public float SpeedFactorV = 1f;
  public float warningSpeed = 600f;
  public float limitSpeed = 670f;

  public int AutopilotMaxSpeed = 500;
  [System.NonSerialized]
  public AircraftAutopilot AutoPilot = new AircraftAutopilot();

  public float groundWarningSpeed = 40f;
  public float groundLimitSpeed = 100f;

  protected virtual void RenderInversor()
  {
    // The loop count comes from the active level's aircraft, while the states are read from this
    // object's own goEngineManager.
    for (int i = 0; i < Level.ActiveLevel.ActiveAircraft.goEngineManager.engines.Length; i++)
    {
      float thisInversor = inversori;
      // An engine that is not running always eases its reversers back to zero, whatever value
      // SetInversori stored.
      if (goEngineManager.engines[i].CurrentEngineState != Engine.EngineState.Started)
      {
        thisInversor = 0;
      }

      if (thisInversor != inversorLerpingState[i])
      {
        // Eases by a factor of Time.deltaTime each frame. With a target of 1 from 0 and a
        // deltaTime of 0.02, the state becomes 0.02, which gives ±0.48 degrees.
        inversorLerpingState[i] = Mathf.Lerp(inversorLerpingState[i], thisInversor, Time.deltaTime);
        // Snaps to the target once within 0.01. Otherwise the lerp would approach it forever and
        // the inequality above would never stop the updates.
        if (Mathf.Abs(thisInversor - inversorLerpingState[i]) < 0.01)
        {
          inversorLerpingState[i] = thisInversor;
        }

        // Engine i owns transforms i*2 and i*2+1 in both arrays. The negative and positive sets
        // open by up to -24 and +24 degrees.
        for (int t = 0; t < 2; t++)
        {
          InversorsNegative[i * 2 + t].localEulerAngles = Vector3.right * -24f * inversorLerpingState[i];
          InversorsPositive[i * 2 + t].localEulerAngles = Vector3.right * 24f * inversorLerpingState[i];
        }
      }
    }
  }

  /// <summary>
  /// The value is kept only while canUseInversor is true; otherwise it resets to 0. A value stored
  /// earlier is not cleared here when the state later changes.
  /// </summary>
  public virtual void SetInversori(float value)
  {
    if (canUseInversor())
    {
      inversori = value;
    }
    else
    {
      inversori = 0;
    }
  }

  public virtual bool canUseInversor()
  {
    // True for the ground and landed states listed here. In INVOLO or any other state, reversers
    // are refused.
    return Stato == eAereoState.ATERRA ||
    Stato == eAereoState.ATTERRAGGIO ||
    Stato == eAereoState.ATTERRATO ||
    Stato == eAereoState.ATTERRATOFERMO ||
    Stato == eAereoState.ATTERRATOGATE;
  }

  protected virtual void SetTail()
  {
    float rudderAngle;
    // Default rudder deflection is 15 degrees per unit of RudderValue. Off the INVOLO state it is
    // replaced by the horizontal axis below.
    rudderAngle = -RudderValue * 15f;

    if (Stato == eAereoState.INVOLO)
    {
      // In flight the ailerons deflect in opposite directions by 30 degrees per unit of AsseH.
      // AsseH = 0.5 gives -15 on the left and +15 on the right, and both are negated again when
      // written to x.
      aileronLeftAngle = -AsseH * 30f;
      aileronRightAngle = AsseH * 30f;
    }
    else
    {
      aileronLeftAngle = 0;
      aileronRightAngle = 0;
      // On the ground the ailerons are held level and AsseH steers the rudder instead, at 15
      // degrees per unit.
      rudderAngle = -AsseH * 15f;
    }

    goAileronLeft.transform.localEulerAngles = new Vector3(-aileronLeftAngle, goAileronLeft.transform.localEulerAngles.y, goAileronLeft.transform.localEulerAngles.z);
    goAileronRight.transform.localEulerAngles = new Vector3(-aileronRightAngle, goAileronRight.transform.localEulerAngles.y, goAileronRight.transform.localEulerAngles.z);
    goRudder.transform.localEulerAngles = new Vector3(goRudder.transform.localEulerAngles.x, rudderAngle, goRudder.transform.localEulerAngles.z);
    // Both elevator objects get the same pitch, 20 degrees per unit of AsseV. Only the x angle is
    // replaced, so the y and z angles set in the model stay unchanged.
    goRudderV.transform.localEulerAngles = new Vector3(AsseV * 20, goRudderV.transform.localEulerAngles.y, goRudderV.transform.localEulerAngles.z);
    goRudderVb.transform.localEulerAngles = new Vector3(AsseV * 20, goRudderVb.transform.localEulerAngles.y, goRudderVb.transform.localEulerAngles.z);
  }

  protected virtual void SetAirbrake()
  {
    // The four spoiler groups differ only in axis (x or y) and sign, so mirrored panels open
    // symmetrically. The target is AirBrake * 40 degrees.
    foreach (GameObject go in goSpoilersx)
    {
      // LerpAngle handles the 0/360 wrap that localEulerAngles reports. A factor of deltaTime * 2
      // moves each frame a fixed fraction of the remaining gap, so panels ease in and never snap.
      go.transform.localEulerAngles = new Vector3(Mathf.LerpAngle(go.transform.localEulerAngles.x, -AirBrake * 40f, Time.deltaTime * 2), go.transform.localEulerAngles.y, go.transform.localEulerAngles.z);
    }

    foreach (GameObject go in goSpoilersxm)
    {
      go.transform.localEulerAngles = new Vector3(Mathf.LerpAngle(go.transform.localEulerAngles.x, AirBrake * 40f, Time.deltaTime * 2), go.transform.localEulerAngles.y, go.transform.localEulerAngles.z);
    }

    foreach (GameObject go in goSpoilersy)
    {
      go.transform.localEulerAngles = new Vector3(go.transform.localEulerAngles.x, Mathf.LerpAngle(go.transform.localEulerAngles.y, -AirBrake * 40f, Time.deltaTime * 2), go.transform.localEulerAngles.z);
    }

    foreach (GameObject go in goSpoilersym)
    {
      go.transform.localEulerAngles = new Vector3(go.transform.localEulerAngles.x, Mathf.LerpAngle(go.transform.localEulerAngles.y, AirBrake * 40f, Time.deltaTime * 2), go.transform.localEulerAngles.z);
    }
  }

  protected virtual void Awake()
  {
    // Example: MaxPower 1000 gives MaxPowerCorrected 1850. With MaxSpeed 300 the line below gives
    // 1850 / (300 * 300 * 0.2) = 1850 / 18000, about 0.103.
    MaxPowerCorrected = MaxPower * 1.85f;

    CoefficienteAerodinamica = MaxPowerCorrected / (MaxSpeed * MaxSpeed * 0.2f);

    wheelFront = goWheelFront.GetComponent<WheelCollider>();
    wheelLeft = goWheelLeft.GetComponent<WheelCollider>();
    wheelRight = goWheelRight.GetComponent<WheelCollider>();

    // Local positions are captured before anything moves the wheel or trail objects, so they
    // record the authored layout.
    wheelFrontPosition = wheelFront.transform.localPosition;
    wheelFrontScript = wheelFront.GetComponent<Wheel>();
    wheelLeftScript = wheelLeft.GetComponent<Wheel>();
    wheelRightScript = wheelRight.GetComponent<Wheel>();

    // Each spring is copied field by field from the collider's suspension, so these fields keep
    // the starting values even if the colliders' suspension is later changed.
    wheelFrontSpring = new JointSpring();
    wheelFrontSpring.damper = wheelFront.suspensionSpring.damper;
    wheelFrontSpring.targetPosition = wheelFront.suspensionSpring.targetPosition;
    wheelFrontSpring.spring = wheelFront.suspensionSpring.spring;

    wheelLeftSpring = new JointSpring();
    wheelLeftSpring.damper = wheelLeft.suspensionSpring.damper;
    wheelLeftSpring.targetPosition = wheelLeft.suspensionSpring.targetPosition;
    wheelLeftSpring.spring = wheelLeft.suspensionSpring.spring;

    wheelRightSpring = new JointSpring();
    wheelRightSpring.damper = wheelRight.suspensionSpring.damper;
    wheelRightSpring.targetPosition = wheelRight.suspensionSpring.targetPosition;
    wheelRightSpring.spring = wheelRight.suspensionSpring.spring;

    wheelFrontSuspensionDistance = wheelFront.suspensionDistance;
    wheelLeftSuspensionDistance = wheelLeft.suspensionDistance;
    wheelRightSuspensionDistance = wheelRight.suspensionDistance;

    //4 carrelli?
    if (hasFourLandingGear)
    {
      // The back wheel is looked up only for four-gear aircraft. Every later use of wheelBack or
      // wheelBackScript is guarded by hasFourLandingGear.
      wheelBack = goWheelBack.GetComponent<WheelCollider>();
      wheelBackPosition = wheelBack.transform.localPosition;
      wheelBackScript = wheelBack.GetComponent<Wheel>();
      wheelBackSpring = new JointSpring();
      wheelBackSpring.damper = wheelBack.suspensionSpring.damper;
      wheelBackSpring.targetPosition = wheelBack.suspensionSpring.targetPosition;
      wheelBackSpring.spring = wheelBack.suspensionSpring.spring;

      wheelBackSuspensionDistance = wheelBack.suspensionDistance;
    }

    wingDxTrailRenderer = goWingDxTrailRenderer.GetComponent<TrailRenderer>();
    wingDxTrailPosition = goWingDxTrailRenderer.transform.localPosition;
    wingSxTrailRenderer = goWingSxTrailRenderer.GetComponent<TrailRenderer>();
    wingSxTrailPosition = goWingSxTrailRenderer.transform.localPosition;

    pauseChangedHandler = new EventHandler(OnPausedChanged);
    // Subscribes to a static event, so the handler must be removed in OnDestroy to stop a
    // destroyed aircraft from receiving pause changes.
    Master.PausedChanged += pauseChangedHandler;
  }

  void OnDestroy()
  {
    Master.PausedChanged -= pauseChangedHandler;
  }

  protected virtual void OnPausedChanged(object sender, EventArgs e)
  {
    // Without a turbine audio source, both pausing and resuming are skipped entirely.
    if (goAudioTurbina == null || goAudioTurbina.GetComponent<AudioSource>() == null)
      return;

    if (Master.Paused)
    {
      // Turbine and wind are stopped, not paused, so on resume they restart from the beginning.
      // The gear, crash and flap sources are paused after their playing state is recorded.
      goAudioTurbina.GetComponent<AudioSource>().Stop();
      audioWind.Stop();
      audioGearPlaying = goAudioGear.GetComponent<AudioSource>().isPlaying;
      audioCrashPlaying = goAudioCrash.GetComponent<AudioSource>().isPlaying;
      goAudioGear.GetComponent<AudioSource>().Pause();
      goAudioCrash.GetComponent<AudioSource>().Pause();

      audioFlaps_Start_Playing = goAudioFlap_Start.GetComponent<AudioSource>().isPlaying;
      audioFlaps_End_Playing = goAudioFlap_End.GetComponent<AudioSource>().isPlaying;
      audioFlaps_Loop_Playing = goAudioFlap_Loop.GetComponent<AudioSource>().isPlaying;
      goAudioFlap_Start.GetComponent<AudioSource>().Pause();
      goAudioFlap_End.GetComponent<AudioSource>().Pause();
      goAudioFlap_Loop.GetComponent<AudioSource>().Pause();
    }
    else
    {
      // Engine, wind and flap sounds come back only if the aircraft has not exploded. Gear and
      // crash sounds resume in any state, so a crash sound that was playing continues.
      if (Stato != eAereoState.ESPLOSO)
      {
        goAudioTurbina.GetComponent<AudioSource>().Play();
        audioWind.Play();
        if (audioFlaps_Start_Playing)
          goAudioFlap_Start.GetComponent<AudioSource>().Play();
        if (audioFlaps_End_Playing)
          goAudioFlap_End.GetComponent<AudioSource>().Play();
        if (audioFlaps_Loop_Playing)
          goAudioFlap_Loop.GetComponent<AudioSource>().Play();
      }

      if (audioGearPlaying)
      {
        goAudioGear.GetComponent<AudioSource>().Play();
      }

      if (audioCrashPlaying)
      {
        goAudioCrash.GetComponent<AudioSource>().Play();
      }
    }
  }

  protected override void Start()
  {
    // Fetched before base.Start so the rigidbody reference is already set when the base class
    // starts.
    RigidBody = GetComponent<Rigidbody>();

    base.Start();


    if (ForceInputMobile)
    {
      Master.IsMobile = true;
      Master.InputKeyboard = false;
    }

    // Replay is forced off here, so the !Master.Replay block below always runs during Start.
    Master.Replay = false;
    FuelLeft = InitialFuel;

    lastPosition = transform.position;

    // posiziono il centro di massa secondo un transform
    RigidBody.centerOfMass = GameObject.Find("centerofmass").transform.localPosition;

    // setto lo stato delle animazioni a quello pre pilotaggio
    if (!Master.Replay)
    {
      switch (LandingGearState)
      {
        case eGearState.TODOWN:
        case eGearState.DOWN:
          if (goWheelFrontLight != null)
            goWheelFrontLight.SetActive(true);
          ShowLandingGears();
          goModel.GetComponent<Animation>()["gear_f"].clip.SampleAnimation(goModel, 0);
          goModel.GetComponent<Animation>()["gear_c"].clip.SampleAnimation(goModel, 0);
          goModel.GetComponent<Animation>()["gear_r"].clip.SampleAnimation(goModel, 0);
          goModel.GetComponent<Animation>()["gear_l"].clip.SampleAnimation(goModel, 0);
          break;

        case eGearState.UP:
        case eGearState.TOUP:
          if (goWheelFrontLight != null)
            goWheelFrontLight.SetActive(false);
          goModel.GetComponent<Animation>()["gear_f"].clip.SampleAnimation(goModel, goModel.GetComponent<Animation>()["gear_f"].clip.length);
          goModel.GetComponent<Animation>()["gear_c"].clip.SampleAnimation(goModel, goModel.GetComponent<Animation>()["gear_c"].clip.length);
          goModel.GetComponent<Animation>()["gear_r"].clip.SampleAnimation(goModel, goModel.GetComponent<Animation>()["gear_r"].clip.length);
          goModel.GetComponent<Animation>()["gear_l"].clip.SampleAnimation(goModel, goModel.GetComponent<Animation>()["gear_l"].clip.length);
          // Hidden only after the retracted pose has been sampled, so the meshes are already in
          // place when switched.
          HideLandingGears();
          break;
      }
    }

    // Example: a mass of 10000 gives 150000, or 1200000 when not in simulation mode.
    float explosionForce = RigidBody.mass * 15f;
    if (!Master.SimulationMode)
      explosionForce *= 8f;
    goEngineManager.SetExplosionForce(explosionForce);


  }

  /// <summary>
  /// Sets the state at once with no animation or sound. Unlike GearUp, it does not change wheel or
  /// mesh visibility.
  /// </summary>
  public void GearDown()
  {
    if (goWheelFrontLight != null)
      goWheelFrontLight.SetActive(true);

    LandingGearState = eGearState.DOWN;
  }

  public void GearUp()
  {
    if (goWheelFrontLight != null)
      goWheelFrontLight.SetActive(false);
    HideLandingGears();
    LandingGearState = eGearState.UP;
  }

  /// <summary>
  /// Indexed by the numeric value of DamagesManager.GearInvolved, so this order must match that
  /// enum's values.
  /// </summary>
  private string[] gearAnimationName = { "gear_f", "gear_r", "gear_l", "gear_c" };

  public virtual void TryRepairGear(DamagesManager.GearInvolved gearInvolved)
  {
    // Runs only when the gear is damaged, the request names the damaged gear, and the gear is
    // DOWN. UNLOCK, set below, makes any further call return here until the coroutine puts it back
    // to DOWN.
    if (!damageManager.gear.isCurrentyDamaged || gearInvolved != damageManager.gearInvolved || LandingGearState != eGearState.DOWN)
      return;

    LandingGearState = eGearState.UNLOCK;
    StartCoroutine(TryRepairGearAnimation());
  }

  public virtual void ReplayRepairGearAnimation()
  {
    // Rebuilds the repair animation without rolling for success again. If the damage is still
    // present, the attempt failed and "_attemp" is shown; otherwise "_recover" is shown.
    goAudioRepairGear.GetComponent<AudioSource>().Play();

    string animation = gearAnimationName[(int)damageManager.gearInvolved];
    animation += (damageManager.gear.isCurrentyDamaged) ? "_attemp" : "_recover";

    Animation animationComponent = goModel.GetComponent<Animation>();

    AnimationState animationState;

    if (damageManager.gear.isCurrentyDamaged)
    {
      animationState = animationComponent[animation];
      animationState.clip.SampleAnimation(goModel, 0);
      animationState.speed = 2f;
      animationComponent.Blend(animation);
    }

    // In both cases the clip is queued to play backwards from its end (normalizedTime 1, speed
    // -1). After a failed attempt it plays the forward clip first and then reverses it.
    animationState = animationComponent.CrossFadeQueued(animation);
    animationState.clip.SampleAnimation(goModel, animationState.clip.length);
    animationState.normalizedTime = 1;
    animationState.speed = -1;
  }

  public virtual IEnumerator TryRepairGearAnimation()
  {

    goAudioRepairGear.GetComponent<AudioSource>().Play();

    // Success is decided once, before any animation, and that result chooses both the clip and the
    // final state.
    bool repairWillSuccess = damageManager.gear.RepairWillSuccess();
    string animation = gearAnimationName[(int)damageManager.gearInvolved];
    animation += (repairWillSuccess) ? "_recover" : "_attemp";

    Animation animationComponent = goModel.GetComponent<Animation>();

    if (!repairWillSuccess)
    {
      AnimationState animationState = animationComponent[animation];
      animationState.clip.SampleAnimation(goModel, 0);
      animationState.speed = 2f;
      animationComponent.Blend(animation);

      // A failed attempt plays "_attemp" forward at double speed, then waits the clip length plus
      // 0.1 seconds before the reverse pass.
      yield return new WaitForSeconds(animationState.length + .1f);
    }

    //ripiego

    AnimationState animationState2 = animationComponent[animation];
    animationState2.clip.SampleAnimation(goModel, animationState2.clip.length);
    animationState2.normalizedTime = 1;
    // The same clip then plays backwards from its last frame, returning the gear to its start
    // pose.
    animationState2.speed = -1;
    animationComponent.Blend(animation);

    // Waits for the rest of a 3-second window after the reverse pass starts. With a 1-second clip
    // that is 3 - 1 - 0.1 = 1.9 seconds.
    yield return new WaitForSeconds(3f - animationState2.length - .1f);



    if (repairWillSuccess)
    {
      // Clearing the damage before ShowLandingGears lets that call reactivate the repaired wheel
      // and hide its pad.
      damageManager.gear.isCurrentyDamaged = false;
      ShowLandingGears();
    }

    // Returned to DOWN in both cases, which allows a new attempt if the repair failed.
    LandingGearState = eGearState.DOWN;
  }

  public virtual void HideLandingGears()
  {
    LandingGearVisible = false;

    // Turns off all wheels, including the back one on four-gear aircraft, and all pads, whatever
    // the damage state.
    wheelFrontScript.SetWheelActive(false);
    wheelLeftScript.SetWheelActive(false);
    wheelRightScript.SetWheelActive(false);

    if (hasFourLandingGear)
      wheelBackScript.SetWheelActive(false);

    if (wheelLeftScript.Pad != null)
      wheelLeftScript.Pad.SetActive(false);
    if (wheelRightScript.Pad != null)
      wheelRightScript.Pad.SetActive(false);
    if (wheelFrontScript.Pad != null)
      wheelFrontScript.Pad.SetActive(false);

    foreach (GameObject g in goLandingMeshesOn)
    {
      g.SetActive(false);
    }

    foreach (GameObject g in goLandingMeshesOn)
    {
      g.SetActive(false);
      // Meshes and lights in goLandingMeshesOn are switched off, and the goLandingMeshesOff set is
      // shown instead, so each set is visible only in its own gear state.
      MeshHelper.HideMesh(g.transform);
      foreach (Light l in g.GetComponentsInChildren<Light>())
      {
        l.enabled = false;
      }
    }


    foreach (GameObject g in goLandingMeshesOff)
    {
      MeshHelper.ShowMesh(g.transform);
    }
  }

  public virtual void ShowLandingGears()
  {
    LandingGearVisible = true;
    // A wheel is activated unless it is the damaged one. The damaged wheel has its Wheel script
    // disabled and is not activated, so it does not act as a wheel, and its pad is shown below.
    if (!damageManager.gear.isCurrentyDamaged || damageManager.gearInvolved != DamagesManager.GearInvolved.Front)
    {
      wheelFrontScript.SetWheelActive(true);
      wheelFrontScript.enabled = true;
    }
    else
    {
      wheelFrontScript.enabled = false;
    }

    if (!damageManager.gear.isCurrentyDamaged || damageManager.gearInvolved != DamagesManager.GearInvolved.Left)
    {
      wheelLeftScript.SetWheelActive(true);
      wheelLeftScript.enabled = true;
    }
    else
    {
      wheelLeftScript.enabled = false;
    }

    if (!damageManager.gear.isCurrentyDamaged || damageManager.gearInvolved != DamagesManager.GearInvolved.Right)
    {
      wheelRightScript.SetWheelActive(true);
      wheelRightScript.enabled = true;
    }
    else
    {
      wheelRightScript.enabled = false;
    }

    if (hasFourLandingGear)
      wheelBackScript.SetWheelActive(true);

    // Only the pad of the damaged gear is turned on. With no damage, all pads are hidden.
    if (damageManager.gear.isCurrentyDamaged)
    {
      if (damageManager.gearInvolved == DamagesManager.GearInvolved.Left)
      {
        if (wheelLeftScript.Pad != null)
          wheelLeftScript.Pad.SetActive(true);
      }
      if (damageManager.gearInvolved == DamagesManager.GearInvolved.Right)
      {
        if (wheelRightScript.Pad != null)
          wheelRightScript.Pad.SetActive(true);
      }
      if (damageManager.gearInvolved == DamagesManager.GearInvolved.Front)
      {
        if (wheelFrontScript.Pad != null)
          wheelFrontScript.Pad.SetActive(true);
      }
    }
    else
    {
      if (wheelLeftScript.Pad != null)
        wheelLeftScript.Pad.SetActive(false);
      if (wheelRightScript.Pad != null)
        wheelRightScript.Pad.SetActive(false);
      if (wheelFrontScript.Pad != null)
        wheelFrontScript.Pad.SetActive(false);
    }





    foreach (GameObject g in goLandingMeshesOn)
    {
      g.SetActive(true);
    }
    foreach (GameObject g in goLandingMeshesOn)
    {
      MeshHelper.ShowMesh(g.transform);
      foreach (Light l in g.GetComponentsInChildren<Light>())
      {
        // At quality level 0, the landing-gear lights stay off even when the gear is shown.
        if (QualitySettings.GetQualityLevel() == 0)
          l.enabled = false;
        else
          l.enabled = true;
      }
    }
    foreach (GameObject g in goLandingMeshesOff)
    {
      MeshHelper.HideMesh(g.transform);
    }




  }

  public virtual void Collisione(String colliderName)
  {
    // Snapshot of the pose and speed at impact, stored in public fields for other code to read.
    collisionPosition = transform.localPosition;
    collisionRotation = transform.localEulerAngles;
    collisionVelocity = Velocity;
    collisionName = colliderName;

    Debug.Log("Collisione con:" + colliderName);
    CollisionName = colliderName;

    // spegnimento cockpit e aggiornamento livello
    if (!Master.Replay)
    {
      // Only in live play: the in-game UI and cockpit are shut down, the view is reset to 0,
      // controls are disabled and an 8-second end timer is started.
      Manager.instance.UIInGame.SetActive(false);
      Level.ActiveLevel.CurrentPanelIndex = 0;
      if (Level.ActiveLevel.ControlPanels != null && Level.ActiveLevel.ControlPanels.Length > 0)
        Level.ActiveLevel.ControlPanels[0].SetActive(false);
      Level.ActiveLevel.SetView(0);
      Level.ActiveLevel.InnerCockpitCamera.SetActive(false);
      Level.ActiveLevel.ActiveCockpit(false);
      Level.ActiveLevel.endtimeLeft = 8f;
      ControlsDisabled = true;
    }

    // rimozione ruote
    if (hasFourLandingGear) wheelBackScript.Break();

    // All wheels are broken on impact, the back one only for four-gear aircraft.
    wheelRightScript.Break();
    wheelLeftScript.Break();
    wheelFrontScript.Break();

    // spegnimento sound
    goAudioTurbina.GetComponent<AudioSource>().Stop();
    audioWind.Stop();
    goAudioGear.GetComponent<AudioSource>().Stop();
    goAudioFlap_Loop.GetComponent<AudioSource>().Stop();
    goAudioFlap_End.GetComponent<AudioSource>().Stop();
    goAudioFlap_Start.GetComponent<AudioSource>().Stop();
    fuelManager.fuelMoveAudio.Stop();
    Stallo = false;

    // Damping is raised so the wreck slows down, and the wing trails stop.
    RigidBody.drag = 0.4f;
    RigidBody.angularDrag = 0.5f;
    wingDxTrailRenderer.enabled = false;
    wingSxTrailRenderer.enabled = false;

    goAudioCrash.GetComponent<AudioSource>().Play();

    Vector3 vel = Velocity;
    Debug.Log("!!!!!!Impact Velocity = " + vel.magnitude + " - " + this.transform.localPosition + " - " + this.transform.localEulerAngles);

    // traking camera
    Level.ActiveLevel.CameraGroup.GetComponentInChildren<RotateAR2>().target = this.transform;


    // A fast impact (over 100) or no collider in AircraftOver makes the body kinematic and puts it
    // to sleep. The end timer is then cut to 3 seconds, even in replay where the 8-second timer
    // was not set.
    if (collisionVelocity.magnitude > 100 || AircraftOver == null)
    {
      RigidBody.isKinematic = true;
      RigidBody.Sleep();
      Level.ActiveLevel.endtimeLeft = 3f;
    }

    // stato esploso
    Stato = eAereoState.ESPLOSO;
    EsplosoTime = Time.time;
  }

  public void setPotenza(float engine1, float engine2, float engine3, float engine4)
  {
    // The four arguments are packed so that engine i receives argument i. Only as many values are
    // used as the engine manager has engines.
    float[] requestPower = new float[] { engine1, engine2, engine3, engine4 };
    for (int i = 0; i < goEngineManager.engines.Length; i++)
    {
      goEngineManager[i].requestPower = requestPower[i];
    }
  }

  public virtual bool RefuelEnabled
  {
    get
    {
      return refuelEnabled;
    }

    set
    {
      refuelEnabled = value;
      // Null entries are skipped. For each object the renderer is toggled, and the collider is
      // toggled only if one exists.
      foreach (GameObject g in goRefuels)
      {
        if (g != null)
        {
          g.GetComponent<Renderer>().enabled = refuelEnabled;
          if (g.GetComponent<Collider>() != null)
            g.GetComponent<Collider>().enabled = refuelEnabled;
        }
      }
    }
  }

  public void SetFlaps(float Value)
  {
    Flaps = Value;

    // check flaps positions
    if (Value < 5f)
    {
      targetFlapsPositionIndex = 0;
      StallSpeed = VSClean;
      CoefficienteAerodinamicaFlaps = 1.0f;
      CoefficientePortanzaFlap = 0;
      StableFlight = StallSpeed * StableFlightFactor;
    }
    else if (Value >= 5f && Value < 12.5f)
    {
      targetFlapsPositionIndex = 1;
      StallSpeed = VSClean * 0.90f;
      CoefficienteAerodinamicaFlaps = 1.1f;
      CoefficientePortanzaFlap = 0.5f;
      StableFlight = StallSpeed * StableFlightFactor;

    }
    else if (Value >= 12.5f && Value < 20f)
    {
      targetFlapsPositionIndex = 2;
      StallSpeed = VSClean * 0.85f;
      CoefficienteAerodinamicaFlaps = 1.2f;
      CoefficientePortanzaFlap = 0.1f;
      StableFlight = StallSpeed * StableFlightFactor;

    }
    else if (Value >= 20f && Value < 32.5f)
    {
      targetFlapsPositionIndex = 3;
      StallSpeed = VSClean * 0.8f;
      CoefficienteAerodinamicaFlaps = 1.4f;
      CoefficientePortanzaFlap = 0.15f;
      StableFlight = StallSpeed * StableFlightFactor;

    }
    else if (Value > 32.5f)
    {
      targetFlapsPositionIndex = 4;
      StallSpeed = VSClean * 0.75f;
      CoefficienteAerodinamicaFlaps = 1.6f;
      CoefficientePortanzaFlap = 0.2f;
      StableFlight = StallSpeed * StableFlightFactor;

    }
  }

  public virtual void SetWings(float Value)
  {
    // set animation value
    WingsAngle = Value;

    // DX
    if (goWingDx != null)
    {
      // The right wing turns by -WingsAngle and the left by +WingsAngle around y, so the wings
      // move as mirror images. Missing wing objects are skipped.
      goWingDx.transform.localEulerAngles = new Vector3(goWingDx.transform.localEulerAngles.x, -WingsAngle, goWingDx.transform.localEulerAngles.z);
    }
    // SX
    if (goWingSx != null)
    {
      goWingSx.transform.localEulerAngles = new Vector3(goWingSx.transform.localEulerAngles.x, WingsAngle, goWingSx.transform.localEulerAngles.z);
    }
  }
  public void SetLandingGearDown()
  {
    string frontAnim = "gear_f";
    string backAnim = "gear_r";
    string leftAnim = "gear_l";
    string centerAnim = "gear_c";

    // Only the damaged gear uses its "_broke" clip. Here Right damage changes the clip stored in
    // backAnim (gear_r), and the centre clip is never replaced.
    if (damageManager.gear.isCurrentyDamaged)
    {
      if (damageManager.gearInvolved == DamagesManager.GearInvolved.Front) frontAnim += "_broke";
      if (damageManager.gearInvolved == DamagesManager.GearInvolved.Right) backAnim += "_broke";
      if (damageManager.gearInvolved == DamagesManager.GearInvolved.Left) leftAnim += "_broke";
    }

    Debug.Log("SetLandingGearDown:" + frontAnim + ", " + backAnim + ", " + leftAnim + ", " + centerAnim + ", ");

    // Gear is made visible first, so the wheels show while the clips play.
    ShowLandingGears();

    goAudioGear.GetComponent<AudioSource>().Play();

    // Each clip is sampled at its end, the retracted pose, and then played backwards from
    // normalizedTime 1 at speed -1, so the gear swings down.
    goModel.GetComponent<Animation>()[frontAnim].clip.SampleAnimation(goModel, goModel.GetComponent<Animation>()[frontAnim].clip.length);
    goModel.GetComponent<Animation>()[centerAnim].clip.SampleAnimation(goModel, goModel.GetComponent<Animation>()[centerAnim].clip.length);
    goModel.GetComponent<Animation>()[backAnim].clip.SampleAnimation(goModel, goModel.GetComponent<Animation>()[backAnim].clip.length);
    goModel.GetComponent<Animation>()[leftAnim].clip.SampleAnimation(goModel, goModel.GetComponent<Animation>()[leftAnim].clip.length);

    goModel.GetComponent<Animation>()[frontAnim].normalizedTime = 1f;
    goModel.GetComponent<Animation>()[frontAnim].speed = -1f;
    goModel.GetComponent<Animation>().Blend(frontAnim);
    goModel.GetComponent<Animation>()[centerAnim].normalizedTime = 1f;
    goModel.GetComponent<Animation>()[centerAnim].speed = -1f;
    goModel.GetComponent<Animation>().Blend(centerAnim);
    goModel.GetComponent<Animation>()[leftAnim].normalizedTime = 1f;
    goModel.GetComponent<Animation>()[leftAnim].speed = -1f;
    goModel.GetComponent<Animation>().Blend(leftAnim);
    goModel.GetComponent<Animation>()[backAnim].normalizedTime = 1f;
    goModel.GetComponent<Animation>()[backAnim].speed = -1f;
    goModel.GetComponent<Animation>().Blend(backAnim);

    LandingGearState = eGearState.TODOWN;
    timeGearLeft = 12f;
  }

  public void SetLandingGearUp()
  {
    Debug.Log("SetLandingGearUp");
    if (goWheelFrontLight != null)
      goWheelFrontLight.SetActive(false);

    goAudioGear.GetComponent<AudioSource>().Play();

    string anim;
    AnimationState animState = null;

    // Each gear clip plays forward from time 0 (extended) toward retracted. The damaged gear uses
    // its "_broke" variant; for the centre clip the check is against Back.
    if (!damageManager.gear.isCurrentyDamaged || damageManager.gearInvolved != DamagesManager.GearInvolved.Front)
      anim = "gear_f";
    else
      anim = "gear_f_broke";

    animState = goModel.GetComponent<Animation>()[anim];
    animState.clip.SampleAnimation(goModel, 0f);
    animState.normalizedTime = 0f;
    animState.speed = 1f;
    goModel.GetComponent<Animation>().Blend(animState.name);

    if (!damageManager.gear.isCurrentyDamaged || damageManager.gearInvolved != DamagesManager.GearInvolved.Back)
      anim = "gear_c";
    else
      anim = "gear_c_broke";

    animState = goModel.GetComponent<Animation>()[anim];
    animState.clip.SampleAnimation(goModel, 0f);
    animState.normalizedTime = 0f;
    animState.speed = 1f;

    goModel.GetComponent<Animation>().Blend(animState.name);

    if (!damageManager.gear.isCurrentyDamaged || damageManager.gearInvolved != DamagesManager.GearInvolved.Left)
      anim = "gear_l";
    else
      anim = "gear_l_broke";

    animState = goModel.GetComponent<Animation>()[anim];
    animState.clip.SampleAnimation(goModel, 0f);
    animState.normalizedTime = 0f;
    animState.speed = 1f;

    goModel.GetComponent<Animation>().Blend(animState.name);

    if (!damageManager.gear.isCurrentyDamaged || damageManager.gearInvolved != DamagesManager.GearInvolved.Right)
      anim = "gear_r";
    else
      anim = "gear_r_broke";

    animState = goModel.GetComponent<Animation>()[anim];
    animState.clip.SampleAnimation(goModel, 0f);
    animState.normalizedTime = 0f;
    animState.speed = 1f;

    goModel.GetComponent<Animation>().Blend(animState.name);

    // The meshes stay visible here, since this method does not call HideLandingGears, which hides
    // them; GearUp does call it.
    LandingGearState = eGearState.TOUP;
    timeGearLeft = 12f;
  }

  public virtual void AnimWingsDown()
  {
    // Only the state changes here; no transform or animation is touched.
    WingsState = eGearState.DOWN;
  }

  public virtual void AnimWingsUp()
  {
    WingsState = eGearState.UP;
  }

  private bool refuelEnabled;

  public virtual void PrepareRefueling(bool enabled)
  {
    // Goes through the property so the renderers and colliders of the refuel objects are updated
    // together with the flag.
    RefuelEnabled = enabled;
  }

  public virtual void SetVertical(bool Vertical)
  {


  }
}
