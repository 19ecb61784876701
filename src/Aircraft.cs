using UnityEngine;
using System;

/// <summary>
/// The player's aircraft and its flight model. Each physics step it reads the controls (the
/// InputManager's tilt, or the keyboard and joystick axes, or the autopilot), the engines' power
/// and the wind, works out thrust, drag and lift from the flight parameters of AircraftBase, moves
/// the Rigidbody and the transform, keeps Velocita, Velocity, Accel and Altitude current and moves
/// Stato through ground, take-off, flight, approach, landing and stop. Each frame it drives the
/// render hooks (tail, airbrakes, reversers), the flaps, the gear and the sounds.
///
/// Units: Velocita in m/s, Altitude in metres above the ground under the wheels, forces in the units
/// of MaxPowerCorrected (the thrust at full power), lift in m/s². The ground is the terrain under the
/// aircraft when a terrain raycast hits it; otherwise the height where the aircraft was last put
/// standing (the runway it starts from), else the level airport's elevation, else sea level.
/// </summary>
public class Aircraft : AircraftBase
{
  /// <summary>
  /// The state in which the aircraft is flying normally.
  /// </summary>
  public static class StateEnum
  {
    public const eAereoState OK = eAereoState.INVOLO;
  }

  public static class AIRCRAFT_STATES
  {
    public const eAereoState AIRCRAFT_STATE_READY = eAereoState.INVOLO;
  }

  /// <summary>
  /// Wind in m/s, pointing where the wind blows from (see Level.UpdateWindSetting).
  /// </summary>
  [System.NonSerialized]
  public Vector3 wind = Vector3.zero;
  /// <summary>
  /// Seconds between two gusts, and their strength.
  /// </summary>
  [System.NonSerialized]
  public float rafficaDuration = 0.5f;
  [System.NonSerialized]
  public float rafficaStrength = 0.02f;
  /// <summary>
  /// Current gust push, sideways (X) and vertical (Y); the cameras shake with it.
  /// </summary>
  [System.NonSerialized]
  public float effettoRafficaX = 0f;
  [System.NonSerialized]
  public float effettoRafficaY = 0f;

  // Degrees of device tilt that give a full stick deflection.
  protected const float TILT_RANGE = 30f;
  // On the ground the nose rises at most this much before the tail touches.
  protected const float MAX_GROUND_PITCH = 12f;
  protected const float MAX_PITCH = 85f;
  // With the auto stabilization (AsmOn) the attitude stays within these angles.
  protected const float ASM_MAX_BANK = 35f;
  protected const float ASM_MAX_PITCH_UP = 25f;
  protected const float ASM_MAX_PITCH_DOWN = 20f;
  // The ailerons roll the aircraft this many times faster than the elevator pitches it.
  protected const float ROLL_RATE_FACTOR = 2f;
  // Height (m) above which a take-off becomes normal flight, and the approach band.
  protected const float TAKEOFF_HEIGHT = 50f;
  protected const float APPROACH_HEIGHT = 100f;
  protected const float GO_AROUND_HEIGHT = 150f;
  // Vertical air resistance of the falling aircraft (1/s); a lift deficit of g gives ~25 m/s sink.
  protected const float SINK_DAMPING = 0.4f;
  // Deceleration of the wheel brakes at full brake (m/s²), times FattorePotenzaFreni.
  protected const float BRAKE_DECELERATION = 3f;
  // Below this speed (m/s) the aircraft counts as stopped.
  protected const float STOP_SPEED = 0.5f;
  // MaxPower is the aircraft's relative power, whatever its Rigidbody weighs: full thrust without
  // drag accelerates it at this share of g.
  protected const float THRUST_TO_WEIGHT = 0.3f;
  // Touching down banked or nose down beyond these angles breaks the aircraft.
  protected const float MAX_TOUCHDOWN_BANK = 30f;
  protected const float MAX_TOUCHDOWN_NOSE_DOWN = 10f;
  protected const float NEAR_STALL_FACTOR = 1.1f;
  protected const float FLAPS_SPEED = 5f;

  protected bool m_initialised = false;
  protected bool m_placed = false;
  protected bool m_onGround = false;
  protected bool m_hasFlown = false;
  protected float m_groundY = 0f;
  protected bool m_groundKnown = false;
  protected Vector3 m_pathDir = Vector3.forward;
  protected float m_sinkSpeed = 0f;
  protected Vector3 m_windDrift = Vector3.zero;
  protected Vector3 m_lastSetVelocity = Vector3.zero;
  protected float m_lastVelocita = 0f;
  protected float m_pitch = 0f;
  protected float m_bank = 0f;
  protected float m_heading = 0f;
  protected float m_aoa = 0f;
  protected float m_groundTime = 0f;
  protected float m_stopTime = 0f;
  protected float m_gustTimeLeft = 0f;
  protected float m_gustTargetX = 0f;
  protected float m_gustTargetY = 0f;
  protected Vector3 m_lastVelocity = Vector3.zero;
  protected float m_flapsAngle = 0f;
  protected Quaternion[] m_flapsRest;
  protected GameObject m_cockpitModel;
  protected eGearState m_cockpitGearState = eGearState.UNLOCK;
  protected bool m_audioStopped = false;

  #region Placement

  public void SetPosition(Vector3 position)
  {
    transform.position = position;
    lastPosition = position;
    m_placed = true;
  }

  public void SetPosition(float latitude, float longitude, float altitude)
  {
    SetPosition(RW_WorldManager.instance.WorldPositionFromCoords(latitude, longitude, altitude));
  }

  public void SetPositionAndHeading(float latitude, float longitude, float altitude, float heading)
  {
    SetPosition(latitude, longitude, altitude);
    transform.eulerAngles = new Vector3(0f, heading, 0f);
    ResetStartEulerAngles();
  }

  /// <summary>
  /// Takes the transform's angles as the new attitude, with controls and turning at rest.
  /// </summary>
  public void ResetStartEulerAngles()
  {
    ReadAttitude();
    AsseH = 0;
    AsseV = 0;
    m_pathDir = transform.forward;
    if (RigidBody != null)
      RigidBody.angularVelocity = Vector3.zero;
    m_placed = true;
  }

  /// <summary>
  /// Settles the aircraft where a level put it: standing on the ground when it is slower than its
  /// stall speed, flying otherwise.
  /// </summary>
  protected virtual void Place(Rigidbody body)
  {
    Vector3 position = transform.position;
    float speed = Velocita;
    if (body != null && body.velocity.magnitude > speed)
      speed = body.velocity.magnitude;
    Velocita = speed;
    ReadAttitude();

    bool standing = speed < GetStallSpeed();
    float terrain;
    if (RaycastTerrain(position, out terrain))
    {
      m_groundY = terrain;
    }
    else if (standing)
    {
      m_groundY = position.y - HeightFromTerrainAtStart;
    }
    else if (!m_groundKnown)
    {
      m_groundY = RW_Main.Airport != null ? RW_Main.Airport.Elevation : 0f;
      m_groundY = Mathf.Min(m_groundY, position.y - HeightFromTerrainAtStart);
    }
    m_groundKnown = true;

    m_onGround = position.y <= m_groundY + HeightFromTerrainAtStart + 0.01f;
    m_sinkSpeed = 0f;
    m_windDrift = Vector3.zero;
    m_stopTime = 0f;
    if (m_onGround)
    {
      position.y = m_groundY + HeightFromTerrainAtStart;
      transform.position = position;
      m_bank = 0f;
      m_pitch = Mathf.Clamp(m_pitch, 0f, MAX_GROUND_PITCH);
      ApplyAttitude();
      m_pathDir = HorizontalForward();
      if (!IsGroundState(Stato) && Stato != eAereoState.ESPLOSO)
      {
        Stato = eAereoState.ATERRA;
        m_hasFlown = false;
        m_groundTime = 0f;
      }
    }
    else
    {
      m_pathDir = transform.forward;
      if (IsGroundState(Stato))
        Stato = eAereoState.INVOLO;
    }

    m_lastSetVelocity = m_pathDir * Velocita;
    if (body != null)
    {
      body.velocity = m_lastSetVelocity;
      body.angularVelocity = Vector3.zero;
    }
    m_lastVelocita = Velocita;
    lastPosition = position;
    m_lastVelocity = m_lastSetVelocity;
    Velocity = m_lastSetVelocity;
    Accel = Vector3.zero;
    Altitude = Mathf.Max(0f, position.y - m_groundY - HeightFromTerrainAtStart);
    m_placed = false;
    m_initialised = true;
  }

  #endregion

  #region Flight model

  protected virtual void FixedUpdate()
  {
    if (Master.Replay)
      return;

    float dt = Time.deltaTime;
    if (dt <= 0f)
      return;

    Rigidbody body = RigidBody != null ? RigidBody : GetComponent<Rigidbody>();

    if (!m_initialised || m_placed)
      Place(body);

    Vector3 position = transform.position;
    UpdateGround(position, dt);
    float wheelsHeight = m_groundY + HeightFromTerrainAtStart;

    // A wreck, or a body a level holds still, is not flown: the wreck only lies on the ground.
    if (Stato == eAereoState.ESPLOSO || (body != null && body.isKinematic))
    {
      if (Stato == eAereoState.ESPLOSO && position.y < m_groundY)
      {
        position.y = m_groundY;
        transform.position = position;
        if (body != null && !body.isKinematic)
          body.velocity = Vector3.zero;
      }
      if (body != null)
        Velocita = body.velocity.magnitude;
      m_lastSetVelocity = body != null ? body.velocity : Vector3.zero;
      m_lastVelocita = Velocita;
      UpdateTelemetry(position, dt);
      return;
    }

    AbsorbExternalChanges(body);
    ReadAttitude();
    UpdateGusts(dt);

    // Touch down.
    if (!m_onGround && position.y <= wheelsHeight)
    {
      if (!TouchDown())
        return;
      position.y = wheelsHeight;
      transform.position = position;
    }

    float pitchInput;
    float rollInput;
    ReadControls(out pitchInput, out rollInput);
    inputVertical = pitchInput;
    inputHorizontal = rollInput;
    AsseV = Approach(AsseV, pitchInput, dt * 4f);
    AsseH = Approach(AsseH, rollInput, dt * 4f);

    float g = Physics.gravity.magnitude;
    float stallSpeed = GetStallSpeed();
    float stableSpeed = stallSpeed * (StableFlightFactor > 1f ? StableFlightFactor : 1.77f);
    Vector3 flatForward = HorizontalForward();
    // The wind points where it blows from, so facing into it adds to the airspeed.
    float headWind = Vector3.Dot(wind, flatForward);
    float airSpeed = Mathf.Max(0f, m_onGround ? Velocita + headWind : Velocita);
    float s = stableSpeed > 0f ? airSpeed / stableSpeed : 0f;
    float authority = Mathf.Clamp01(s * s);

    // Thrust, drag and acceleration along the path.
    float enginePower = goEngineManager != null ? goEngineManager.TotalPower : 0f;
    float maxThrust = MaxPowerCorrected > 0f ? MaxPowerCorrected : MaxPower * 1.85f;
    float thrust = maxThrust * enginePower * (1f - inversori) * AltitudeFactor(position.y);
    if (inversori > 0f && m_onGround && goEngineManager != null && goEngineManager.hasPower())
      thrust -= maxThrust * PotenzaInversori * inversori;

    float dragFactor = CoefficienteAerodinamicaFlaps * (1f + AirBrake * CoefficienteAerodinamicoFreni / 100f);
    if (LandingGearVisible || LandingGearState != eGearState.UP)
      dragFactor += CoefficienteAerodinamicaFlaps * CoefficienteAerodinamicaCarrello / 100f;
    Resistenza = CoefficienteAerodinamica * airSpeed * airSpeed * 0.2f * dragFactor;

    float mass = Mathf.Max(maxThrust, 1f) / (THRUST_TO_WEIGHT * g);

    Accelerazione = (thrust - Resistenza) / mass - g * m_pathDir.y;
    if (m_onGround && Velocita > 0f)
    {
      float rolling = fattoreAerodinamicoTerra * fattoreAerodinamicoTerreno;
      if (!damageManager.brake.isCurrentyDamaged)
        rolling += GearBrake * FattorePotenzaFreni * BRAKE_DECELERATION;
      Accelerazione -= rolling;
    }
    // On the ground nothing rolls it backwards: at rest it only starts when the thrust wins.
    Velocita = Mathf.Max(0f, Velocita + Accelerazione * dt);

    // Lift.
    float flapLift = 1f + CoefficientePortanzaFlap;
    float brakeLoss = Mathf.Clamp01(1f - AirBrake * PerditaPortanzaFreni / 100f);
    float iceLoss = (damageManager.IceCondition && !AntiIceOn) ? 1f - IceAccumFactor * (1f - damageManager.IceConditionFactor) : 1f;
    if (damageManager.IceCondition && !AntiIceOn)
      IceAccumFactor = Mathf.Clamp01(IceAccumFactor + dt / 60f);
    else
      IceAccumFactor = Mathf.Clamp01(IceAccumFactor - dt / 30f);

    if (m_onGround)
    {
      Portanza = BasePortanzaTerra * s * s * (1f + InfluenzaAngoloNellaPortanzaTerra * Mathf.Max(0f, m_pitch)) * flapLift * brakeLoss * iceLoss;
      m_aoa = m_pitch;
      Stallo = false;
      stalloTime = 0f;
    }
    else
    {
      Vector3 airVelocity = m_pathDir * Velocita + Vector3.up * m_sinkSpeed;
      m_aoa = 0f;
      if (airVelocity.sqrMagnitude > 0.01f)
        m_aoa = Mathf.Clamp(-Vector3.SignedAngle(airVelocity, transform.forward, transform.right), -10f, 25f);
      float speedLift = s < 1f ? s * s : 1f + FattorePortanzaProporzionale * (s * s - 1f);
      Portanza = BasePortanzaVolo * speedLift * (1f + InfluenzaAngoloNellaPortanzaVolo * m_aoa) * flapLift * brakeLoss * iceLoss * AltitudeFactor(position.y);

      // Stall below the stall speed, recovered a little above it.
      if (Velocita < stallSpeed)
        Stallo = true;
      else if (Velocita > stallSpeed * 1.05f)
        Stallo = false;
      if (Stallo)
      {
        stalloTime += dt;
        Portanza *= 0.3f;
      }
      else
      {
        stalloTime = 0f;
      }
    }

    // Attitude.
    float p = Mathf.Clamp01(SensibilitaProporzionaleVelocita);
    float sensitivity = SensibilitaBase * ((1f - p) + p * Mathf.Min(s, 1.5f));
    if (damageManager.control.isCurrentyDamaged)
      sensitivity *= 0.5f;

    if (m_onGround)
    {
      // The elevator lifts the nose only with enough air on it; released, the nose wheel comes down.
      if (AsseV > 0f)
        m_pitch += AsseV * SensibilitaBase * SpeedFactorV * authority * dt;
      else
        m_pitch += (AsseV * SensibilitaBase * SpeedFactorV - 3f) * dt;
      m_pitch = Mathf.Clamp(m_pitch, 0f, MAX_GROUND_PITCH);
      m_bank = 0f;

      float steer = Mathf.Clamp(AsseH + RudderValue, -1f, 1f);
      float steerRate = (steeringCurve != null && steeringCurve.length > 0) ? steeringCurve.Evaluate(Velocita) : 30f / (1f + Velocita / 10f);
      m_heading += steer * steerRate * Mathf.Clamp01(Velocita) * dt;
    }
    else if (Stallo)
    {
      // A stalled aircraft drops its nose and the controls answer little.
      m_pitch = Approach(m_pitch, -15f, 10f * dt) + AsseV * sensitivity * 0.2f * dt;
      m_bank += AsseH * sensitivity * SpeedFactorH * 0.2f * dt;
    }
    else
    {
      bool asm = AsmOn && !damageManager.asm.isCurrentyDamaged;
      // Near the stall the auto stabilization no longer lets the nose rise, and lowers it.
      if (asm && AsseV > 0f && Velocita < GetNearToStallSpeed())
        m_pitch -= 2f * dt;
      else
        m_pitch += AsseV * sensitivity * SpeedFactorV * dt;
      float rollRate = sensitivity * SpeedFactorH * ROLL_RATE_FACTOR;
      if (damageManager.turn.isCurrentyDamaged)
        rollRate *= 0.5f;
      m_bank += AsseH * rollRate * dt;
      m_bank += effettoRafficaX * rafficaStrength * 5f * dt;

      if (asm)
      {
        if (Mathf.Abs(AsseH) < 0.05f)
          m_bank = Approach(m_bank, 0f, rollRate * 0.5f * dt);
        m_bank = Mathf.Clamp(m_bank, -ASM_MAX_BANK, ASM_MAX_BANK);
        m_pitch = Mathf.Clamp(m_pitch, -ASM_MAX_PITCH_DOWN, ASM_MAX_PITCH_UP);
      }
    }
    // Some missions keep the nose low (limitAsseV is the lowest euler X, e.g. 352 = 8 degrees up).
    if (limitAsseV > 270f && limitAsseV < 360f)
      m_pitch = Mathf.Min(m_pitch, 360f - limitAsseV);
    m_pitch = Mathf.Clamp(m_pitch, -MAX_PITCH, MAX_PITCH);
    m_bank = Mathf.DeltaAngle(0f, m_bank);

    if (!m_onGround)
    {
      // A banked aircraft turns; the rudder yaws it a little more.
      float turnSpeed = Mathf.Max(Velocita, 30f);
      float turnRate = g * Mathf.Tan(Mathf.Clamp(m_bank, -80f, 80f) * Mathf.Deg2Rad) / turnSpeed * Mathf.Rad2Deg;
      m_heading += (turnRate + RudderValue * 3f) * dt;
    }
    m_heading = Mathf.Repeat(m_heading, 360f);
    ApplyAttitude();

    // Lift off.
    if (m_onGround && Portanza > g)
    {
      m_onGround = false;
      m_hasFlown = false;
      m_sinkSpeed = 0f;
      wheelTouches = 0;
      if (Stato != eAereoState.ATTERRATOGATE && Stato != eAereoState.PARCHEGGIATO)
        Stato = eAereoState.DECOLLO;
    }

    // Path and vertical speed.
    if (m_onGround)
    {
      m_pathDir = HorizontalForward();
      m_sinkSpeed = 0f;
      m_windDrift = Vector3.zero;
    }
    else
    {
      float align = Mathf.Clamp01(dt * FattoreInerzialeVelocita * authority * (Stallo ? 0.1f : 1f));
      m_pathDir = Vector3.Slerp(m_pathDir, transform.forward, align).normalized;
      m_sinkSpeed += (Portanza * Mathf.Cos(m_bank * Mathf.Deg2Rad) - g) * dt;
      m_sinkSpeed += effettoRafficaY * rafficaStrength * 2f * dt;
      m_sinkSpeed -= m_sinkSpeed * SINK_DAMPING * dt;
      // Extra lift only takes back a sink; the climb itself comes from the nose.
      m_sinkSpeed = Mathf.Min(m_sinkSpeed, 0f);
      // The air mass carries the aircraft: it moves away from where the wind blows from.
      m_windDrift = Vector3.Lerp(m_windDrift, -wind, Mathf.Clamp01(dt * FattoreInerzialeVelocita));
    }

    Vector3 velocity = m_pathDir * Velocita + Vector3.up * m_sinkSpeed + m_windDrift;
    if (m_onGround)
    {
      velocity.y = 0f;
      position.y = wheelsHeight;
      transform.position = position;
      wheelTouches = hasFourLandingGear ? 4 : 3;
    }
    MoveBody(body, velocity, dt);

    UpdateFlightState(dt);
    AutoPilotPower();
    UpdateTelemetry(position, dt);
    m_lastVelocita = Velocita;
  }

  /// <summary>
  /// Speed or velocity set from outside since the last step (a level placing the aircraft, a
  /// downdraft or an explosion pushing the body) become part of the flight.
  /// </summary>
  protected virtual void AbsorbExternalChanges(Rigidbody body)
  {
    if (body == null)
      return;
    Vector3 change = body.velocity - m_lastSetVelocity;
    if (change.sqrMagnitude < 0.0001f)
      return;
    float along = Vector3.Dot(change, m_pathDir);
    if (Velocita == m_lastVelocita)
      Velocita = Mathf.Max(0f, Velocita + along);
    if (!m_onGround)
      m_sinkSpeed += change.y - along * m_pathDir.y;
    else if (change.y > 0f)
      m_sinkSpeed = 0f;
  }

  protected virtual bool TouchDown()
  {
    float verticalSpeed = m_lastSetVelocity.y;
    bool landing = Stato == eAereoState.INVOLO || Stato == eAereoState.ATTERRAGGIO;
    bool gearDown = LandingGearState == eGearState.DOWN;
    if (!gearDown || -verticalSpeed > MaxVerticalLandingSpeed || Mathf.Abs(m_bank) > MAX_TOUCHDOWN_BANK || m_pitch < -MAX_TOUCHDOWN_NOSE_DOWN || (landing && Velocita > MaxLandingSpeed * 1.5f))
    {
      Collisione("Terrain");
      return false;
    }

    m_onGround = true;
    m_sinkSpeed = 0f;
    m_groundTime = 0f;
    m_stopTime = 0f;
    m_bank = 0f;
    m_pitch = Mathf.Clamp(m_pitch, 0f, MAX_GROUND_PITCH);
    ApplyAttitude();
    m_pathDir = HorizontalForward();
    wheelTouches = hasFourLandingGear ? 4 : 3;
    if (landing)
    {
      m_hasFlown = true;
      FindLandingPlace();
    }
    if (Stato != eAereoState.ATTERRATOGATE && Stato != eAereoState.PARCHEGGIATO)
      Stato = eAereoState.ATERRA;
    return true;
  }

  /// <summary>
  /// Moves Stato on: take-off climbs into flight, flight with the gear down near the ground is
  /// the approach, a landing slows to taxi speed and then stops. Gate and parking states belong to
  /// the level.
  /// </summary>
  protected virtual void UpdateFlightState(float dt)
  {
    if (m_onGround)
    {
      m_groundTime += dt;
      switch (Stato)
      {
        case eAereoState.ATERRA:
          if (m_hasFlown && m_groundTime >= wheelTouchesTimeLeft && Velocita < MaxTaxiSpeed)
            Stato = eAereoState.ATTERRATO;
          break;
        case eAereoState.ATTERRATO:
          if (Velocita < STOP_SPEED)
          {
            m_stopTime += dt;
            if (m_stopTime >= timeStopLeft)
              Stato = eAereoState.ATTERRATOFERMO;
          }
          else
          {
            m_stopTime = 0f;
          }
          break;
        case eAereoState.ATTERRATOFERMO:
          if (Velocita > STOP_SPEED * 2f)
          {
            m_stopTime = 0f;
            Stato = eAereoState.ATTERRATO;
          }
          break;
      }
    }
    else
    {
      float verticalSpeed = Velocity.y;
      switch (Stato)
      {
        case eAereoState.DECOLLO:
          if (Altitude > TAKEOFF_HEIGHT)
            Stato = eAereoState.INVOLO;
          break;
        case eAereoState.INVOLO:
          if (LandingGearState == eGearState.DOWN && Altitude < APPROACH_HEIGHT && verticalSpeed < -0.5f)
            Stato = eAereoState.ATTERRAGGIO;
          break;
        case eAereoState.ATTERRAGGIO:
          if (LandingGearState != eGearState.DOWN || Altitude > GO_AROUND_HEIGHT)
            Stato = eAereoState.INVOLO;
          break;
      }
    }
  }

  protected virtual void MoveBody(Rigidbody body, Vector3 velocity, float dt)
  {
    m_lastSetVelocity = velocity;
    if (body != null)
    {
      body.velocity = velocity;
      body.angularVelocity = Vector3.zero;
      // The lift above already holds the weight, so the engine's gravity is taken back out.
      if (body.useGravity)
        body.AddForce(-Physics.gravity, ForceMode.Acceleration);
    }
    else
    {
      transform.position += velocity * dt;
    }
  }

  protected virtual void UpdateTelemetry(Vector3 position, float dt)
  {
    Velocity = (position - lastPosition) / dt;
    Accel = (Velocity - m_lastVelocity) / dt;
    m_lastVelocity = Velocity;
    lastPosition = position;
    Altitude = Mathf.Max(0f, position.y - m_groundY - HeightFromTerrainAtStart);
  }

  protected virtual void UpdateGround(Vector3 position, float dt)
  {
    altitudeTimeLeft -= dt;
    if (altitudeTimeLeft > 0f)
      return;
    altitudeTimeLeft = AltitudeUpdateInterval;
    float terrain;
    if (RaycastTerrain(position, out terrain))
      m_groundY = terrain;
  }

  protected bool RaycastTerrain(Vector3 position, out float height)
  {
    RaycastHit hit;
    if (Physics.Raycast(new Ray(position + Vector3.up * 1000f, Vector3.down), out hit, 30000f, 1 << RW_World.TerrainLayer))
    {
      height = hit.point.y;
      return true;
    }
    height = 0f;
    return false;
  }

  /// <summary>
  /// Names the airport and runway of a landing: the nearest loaded airport and ILS, else the
  /// level's airport.
  /// </summary>
  protected virtual void FindLandingPlace()
  {
    float best = 10000f;
    RW_ILS nearestILS = null;
    foreach (RW_ILS ils in RW_ILS.AllILSs)
    {
      if (ils == null)
        continue;
      float distance = Vector3.Distance(ils.transform.position, transform.position);
      if (distance < best)
      {
        best = distance;
        nearestILS = ils;
      }
    }
    if (nearestILS != null)
      LandedOnRunway = nearestILS.runwayIdent;

    AtterratoIn = RW_Main.Airport != null ? RW_Main.Airport.Ident : string.Empty;
    RW_WorldManager world = RW_WorldManager.instance;
    if (world != null && world.LoadedAirports.Count > 0)
    {
      RW_Coordinate here = world.CoordsFromWorldPosition(transform.position);
      best = 10000f;
      foreach (RW_Airport airport in world.LoadedAirports)
      {
        float distance = (RW_Coordinate)airport - here;
        if (distance < best)
        {
          best = distance;
          AtterratoIn = airport.Ident;
        }
      }
    }
  }

  #endregion

  #region Controls

  /// <summary>
  /// The pilot's stick: keyboard or joystick axes on computers, the device tilt the InputManager
  /// measures on phones (tilting toward you pitches up), or the autopilot while it flies.
  /// </summary>
  protected virtual void ReadControls(out float pitch, out float roll)
  {
    pitch = 0f;
    roll = 0f;
    if (ControlsDisabled)
      return;

    if (Master.InputKeyboard)
    {
      pitch = JoypadBridge.GetAxis("Vertical");
      roll = JoypadBridge.GetAxis("Horizontal");
    }
    // Without keyboard input the tilt counts; on a computer it reads 0 once calibrated.
    InputManager input = InputManager.ActiveInputManager;
    if (input != null && pitch == 0f && roll == 0f)
    {
      pitch = Mathf.Clamp(-input.Pitch / TILT_RANGE, -1f, 1f);
      roll = Mathf.Clamp(-input.Yaw / TILT_RANGE, -1f, 1f);
    }

    if (!m_onGround && AutoPilot != null)
    {
      if (AutoPilot.altOn || AutoPilot.vsOn)
      {
        float targetVS = AutoPilot.vsOn ? AutoPilot.vsTarget : 0f;
        if (AutoPilot.altOn)
        {
          float limit = AutoPilot.vsOn ? Mathf.Abs(AutoPilot.vsTarget) : 10f;
          targetVS = Mathf.Clamp((AutoPilot.altTarget * Conversions.FeetToMeters - Altitude) * 0.1f, -limit, limit);
        }
        float targetPitch = Mathf.Asin(Mathf.Clamp(targetVS / Mathf.Max(Velocita, 30f), -0.5f, 0.5f)) * Mathf.Rad2Deg;
        pitch = Mathf.Clamp((targetPitch - m_pitch) / 10f + (targetVS - Velocity.y) * 0.02f, -1f, 1f);
      }
      if (AutoPilot.hdgOn)
      {
        float targetBank = Mathf.Clamp(Mathf.DeltaAngle(m_heading, AutoPilot.hdgTarget), -25f, 25f);
        roll = Mathf.Clamp((targetBank - m_bank) / 15f, -1f, 1f);
      }
    }
  }

  /// <summary>
  /// The autopilot's speed mode moves the engines' power toward the target speed.
  /// </summary>
  protected virtual void AutoPilotPower()
  {
    if (m_onGround || AutoPilot == null || !AutoPilot.spdOn || goEngineManager == null || goEngineManager.engines.Length == 0)
      return;
    float power = goEngineManager.engines[0].requestPower;
    power = Mathf.Clamp01(power + (AutoPilot.spdTarget - Velocita) * 0.02f * Time.deltaTime);
    setPotenza(power, power, power, power);
  }

  #endregion

  #region Frame

  protected virtual void Update()
  {
    float dt = Time.deltaTime;

    if (!Master.Replay && dt > 0f)
    {
      // The gear takes timeGearLeft seconds to move.
      if (LandingGearState == eGearState.TODOWN || LandingGearState == eGearState.TOUP)
      {
        timeGearLeft -= dt;
        if (timeGearLeft <= 0f)
        {
          if (LandingGearState == eGearState.TODOWN)
            GearDown();
          else
            GearUp();
        }
      }
      // The dump valves and the transfer pump the cockpit sets.
      if (fuelManager != null)
      {
        fuelManager.Defuel(DefuelLeft, DefuelRight);
        fuelManager.FuelMove(FuelMoveValue);
      }
    }

    UpdateFlaps(dt);
    UpdateAudio();
    if (m_cockpitModel != null && m_cockpitGearState != LandingGearState)
      alignCockpitAnimation(m_cockpitModel);

    bool airborne = !m_onGround && Stato != eAereoState.ESPLOSO;
    if (wingDxTrailRenderer != null)
      wingDxTrailRenderer.enabled = airborne && m_aoa > 8f;
    if (wingSxTrailRenderer != null)
      wingSxTrailRenderer.enabled = airborne && m_aoa > 8f;

    SetTail();
    SetAirbrake();
    if (Level.ActiveLevel != null && Level.ActiveLevel.ActiveAircraft != null && goEngineManager != null)
      RenderInversor();
  }

  protected virtual void UpdateFlaps(float dt)
  {
    float target = Flaps;
    bool wasMoving = flapsIsMoving;
    m_flapsAngle = Approach(m_flapsAngle, target, FLAPS_SPEED * dt);
    flapsIsMoving = Mathf.Abs(m_flapsAngle - target) > 0.01f;
    if (!flapsIsMoving)
      currenFlapsPositionIndex = targetFlapsPositionIndex;

    if (goFlaps != null)
    {
      if (m_flapsRest == null || m_flapsRest.Length != goFlaps.Length)
      {
        m_flapsRest = new Quaternion[goFlaps.Length];
        for (int i = 0; i < goFlaps.Length; i++)
          m_flapsRest[i] = goFlaps[i] != null ? goFlaps[i].transform.localRotation : Quaternion.identity;
      }
      for (int i = 0; i < goFlaps.Length; i++)
      {
        if (goFlaps[i] != null)
          goFlaps[i].transform.localRotation = m_flapsRest[i] * Quaternion.Euler(m_flapsAngle, 0f, 0f);
      }
    }

    if (flapsIsMoving != wasMoving && !m_audioStopped)
    {
      if (flapsIsMoving)
      {
        PlayAudio(goAudioFlap_Start);
        PlayAudio(goAudioFlap_Loop);
      }
      else
      {
        StopAudio(goAudioFlap_Loop);
        PlayAudio(goAudioFlap_End);
      }
    }
  }

  protected virtual void UpdateAudio()
  {
    if (goAudioTurbina != null)
    {
      AudioSource turbine = goAudioTurbina.GetComponent<AudioSource>();
      if (turbine != null)
      {
        float power = goEngineManager != null ? goEngineManager.TotalPower : 0f;
        turbine.volume = goEngineManager != null && goEngineManager.hasPower() ? 0.4f + 0.6f * power : 0f;
        turbine.pitch = 0.8f + 0.4f * power;
      }
    }
    if (audioWind != null)
      audioWind.volume = Mathf.Clamp01(Velocita / Mathf.Max(MaxSpeed, 1f));
  }

  /// <summary>
  /// Silences the aircraft at the end of a level.
  /// </summary>
  public void StopAudio()
  {
    m_audioStopped = true;
    StopAudio(goAudioTurbina);
    StopAudio(goAudioGear);
    StopAudio(goAudioFlap_Start);
    StopAudio(goAudioFlap_Loop);
    StopAudio(goAudioFlap_End);
    if (audioWind != null)
      audioWind.Stop();
  }

  /// <summary>
  /// The replay's pause stops the engine and wind sounds; playing it starts them again.
  /// </summary>
  public void ReplayPauseChanged(bool paused)
  {
    AudioSource turbine = goAudioTurbina != null ? goAudioTurbina.GetComponent<AudioSource>() : null;
    if (paused || Stato == eAereoState.ESPLOSO)
    {
      if (turbine != null)
        turbine.Pause();
      if (audioWind != null)
        audioWind.Pause();
    }
    else
    {
      if (turbine != null && !turbine.isPlaying)
        turbine.Play();
      if (audioWind != null && !audioWind.isPlaying)
        audioWind.Play();
    }
  }

  /// <summary>
  /// The cockpit's animated model shows the gear where the aircraft has it.
  /// </summary>
  public void alignCockpitAnimation(GameObject animatedModel)
  {
    m_cockpitModel = animatedModel;
    m_cockpitGearState = LandingGearState;
    if (animatedModel == null)
      return;
    Animation animation = animatedModel.GetComponent<Animation>();
    if (animation == null)
      return;
    bool down = LandingGearState == eGearState.DOWN || LandingGearState == eGearState.TODOWN || LandingGearState == eGearState.UNLOCK;
    foreach (string clip in new string[] { "gear_f", "gear_c", "gear_r", "gear_l" })
    {
      AnimationState state = animation[clip];
      if (state != null && state.clip != null)
        state.clip.SampleAnimation(animatedModel, down ? 0f : state.clip.length);
    }
  }

  /// <summary>
  /// A speed a little above the stall speed, where the low-speed warnings start.
  /// </summary>
  public float GetNearToStallSpeed()
  {
    return GetStallSpeed() * NEAR_STALL_FACTOR;
  }

  #endregion

  #region Replay

  public override ObjectFrame RecordReplayFrame()
  {
    ObjectFrameAircraft frame = NewReplayFrame<ObjectFrameAircraft>();
    frame.StatoAereo = Stato;
    frame.AsseH = AsseH;
    frame.AsseV = AsseV;
    frame.Potenza = goEngineManager != null ? goEngineManager.TotalPower : 0f;
    frame.Airbrake = AirBrake;
    if (Level.ActiveLevel != null && Level.ActiveLevel.CameraGroup != null)
    {
      frame.CameraGroupPosition = Level.ActiveLevel.CameraGroup.transform.position;
      frame.CameraGroupEulerAngles = Level.ActiveLevel.CameraGroup.transform.eulerAngles;
    }
    frame.GearState = LandingGearState;
    frame.Flaps = Flaps;
    frame.inversori = inversori;
    frame.rudder = RudderValue;
    frame.brokenRudder = damageManager.rudder.isCurrentyDamaged;
    frame.Velocity = Velocity;
    frame.Altitude = Altitude;
    frame.GearBroken = damageManager.gear.isCurrentyDamaged;
    frame.OptionA = OptionA;
    frame.OptionB = OptionB;
    frame.OptionAState = OptionAState;
    frame.OptionBState = OptionBState;
    frame.defuelLeft = DefuelLeft;
    frame.defuelRight = DefuelRight;
    return frame;
  }

  public override void InitReplay(ObjectFrame Frame)
  {
    if (RigidBody != null)
      RigidBody.isKinematic = true;
    base.InitReplay(Frame);
  }

  public override void SetReplayFrame(ObjectFrame Frame)
  {
    base.SetReplayFrame(Frame);
    ObjectFrameAircraft frame = Frame as ObjectFrameAircraft;
    if (frame == null)
      return;
    Stato = frame.StatoAereo;
    AsseH = frame.AsseH;
    AsseV = frame.AsseV;
    AirBrake = frame.Airbrake;
    LandingGearState = frame.GearState;
    if (frame.Flaps != Flaps)
      SetFlaps(frame.Flaps);
    inversori = frame.inversori;
    RudderValue = frame.rudder;
    Velocity = frame.Velocity;
    Velocita = frame.Velocity.magnitude;
    Altitude = frame.Altitude;
    OptionA = frame.OptionA;
    OptionB = frame.OptionB;
    OptionAState = frame.OptionAState;
    OptionBState = frame.OptionBState;
    DefuelLeft = frame.defuelLeft;
    DefuelRight = frame.defuelRight;
  }

  #endregion

  #region Helpers

  /// <summary>
  /// The stall speed the level and the flaps set; without one, a quarter of the top speed.
  /// </summary>
  protected float GetStallSpeed()
  {
    return StallSpeed > 1f ? StallSpeed : MaxSpeed * 0.25f;
  }

  /// <summary>
  /// Above AltTang the air gets thin: lift and thrust fade out over another quarter of it.
  /// </summary>
  protected float AltitudeFactor(float height)
  {
    if (AltTang <= 0f || height <= AltTang)
      return 1f;
    return Mathf.Clamp01(1f - (height - AltTang) / (AltTang * 0.25f));
  }

  protected static bool IsGroundState(eAereoState state)
  {
    return state == eAereoState.ATERRA ||
    state == eAereoState.ATTERRATO ||
    state == eAereoState.ATTERRATOFERMO ||
    state == eAereoState.ATTERRATOGATE ||
    state == eAereoState.PARCHEGGIATO;
  }

  protected void ReadAttitude()
  {
    Vector3 angles = transform.eulerAngles;
    m_pitch = -Mathf.DeltaAngle(0f, angles.x);
    m_heading = angles.y;
    m_bank = -Mathf.DeltaAngle(0f, angles.z);
  }

  protected void ApplyAttitude()
  {
    transform.rotation = Quaternion.Euler(-m_pitch, m_heading, -m_bank);
  }

  protected Vector3 HorizontalForward()
  {
    Vector3 forward = Quaternion.Euler(0f, m_heading, 0f) * Vector3.forward;
    return forward.normalized;
  }

  protected void UpdateGusts(float dt)
  {
    m_gustTimeLeft -= dt;
    if (m_gustTimeLeft <= 0f)
    {
      m_gustTimeLeft = Mathf.Max(rafficaDuration, 0.1f);
      // No gusts on the ground; aloft they grow with the strength Level sets from the wind.
      float amplitude = m_onGround ? 0f : rafficaStrength * 100f;
      m_gustTargetX = UnityEngine.Random.Range(-amplitude, amplitude);
      m_gustTargetY = UnityEngine.Random.Range(-amplitude, amplitude);
    }
    float blend = Mathf.Clamp01(dt / Mathf.Max(rafficaDuration, 0.1f));
    effettoRafficaX = Mathf.Lerp(effettoRafficaX, m_gustTargetX, blend);
    effettoRafficaY = Mathf.Lerp(effettoRafficaY, m_gustTargetY, blend);
  }

  protected static float Approach(float current, float target, float maxDelta)
  {
    if (Mathf.Abs(target - current) <= maxDelta)
      return target;
    return current + Mathf.Sign(target - current) * maxDelta;
  }

  protected static void PlayAudio(GameObject go)
  {
    if (go == null)
      return;
    AudioSource source = go.GetComponent<AudioSource>();
    if (source != null)
      source.Play();
  }

  protected static void StopAudio(GameObject go)
  {
    if (go == null)
      return;
    AudioSource source = go.GetComponent<AudioSource>();
    if (source != null)
      source.Stop();
  }

  #endregion
}
