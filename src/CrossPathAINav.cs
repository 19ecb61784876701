/*
 * Spawns one randomly chosen flight's aircraft at the first waypoint of a cross path, stands it
 * still, and drives it along the waypoints once the player's aircraft enters its trigger. After
 * that the status stays STARTED. FixedUpdate steers toward the next waypoint and advances the
 * index within a tolerance. It raises OnAircraftOnCrossPoint once on leaving the second waypoint
 * and OnAircraftEnd once at the last. Forward and back colliders detect other aircraft; touching
 * them pauses the aircraft for four to five seconds through Invoke. With no flights it stays in
 * NO_FLIGHT, and every entry point then returns early.
 */
using System;
using UnityEngine;

public class CrossPathAINav : MonoBehaviour
{
    enum Status { NO_FLIGHT = 0, IDLE, STARTED };

    public AnimationCurve m_speedWhileRotating;
    public float
        m_speed = 20,
        m_acceleration = 2,
        m_angularspeed = 0.6f;

    private float m_pathTol = 20;

    public CrossPath m_crossPath;

    public Action<CrossPathAINav> OnAircraftStart;
    public Action<CrossPathAINav> OnAircraftEnd;
    public Action<CrossPathAINav> OnAircraftOnCrossPoint;

    private bool m_crossPointCbkCalled;

    private Status m_status;

    private int m_pathNextIndex;
    private float m_aircraftCurrentSpeed;
    private Vector3 m_aircraftDir;

    private BoxCollider  m_forwardCollider, m_backCollider;
    private Collider m_rootCollider;

    public Transform AircraftTransform { get; private set; }

    void Start()
    {
        this.enabled = false;
        m_status = Status.NO_FLIGHT;
        // Without flights no aircraft is created, so the collider fields stay unset; the NO_FLIGHT
        // checks elsewhere keep them from being used.
        if (RW_Main.Flights.Count == 0) return;
        m_status = Status.IDLE;
        int index = UnityEngine.Random.Range(0, RW_Main.Flights.Count);
        RW_Flight flight = RW_Main.Flights.GetAt(index);
        string providerResource = string.Format("rworld/airplanes/{0}", flight.AircraftID);
        UnityEngine.Object providerGameObject = Resources.Load(providerResource);
        // The path needs at least two positions, because index 1 is read below to set the initial
        // heading.
        GameObject aircraftInstance = Instantiate(providerGameObject, m_crossPath.m_positions[0], Quaternion.identity, transform) as GameObject;
        RW_OtherAirplane aircraftRootComponent = aircraftInstance.GetComponent<RW_OtherAirplane>();

        aircraftRootComponent.AirplaneModel.SetActive(true);
        aircraftRootComponent.AirplaneShadow.SetActive(true);
        aircraftRootComponent.AirplaneGears.SetActive(true);
        m_rootCollider = aircraftRootComponent.GetComponent<Collider>();
        m_rootCollider.enabled = false;

        aircraftRootComponent.AirplaneColliders.SetActive(true);
        for (int i = 0; i < aircraftRootComponent.AirplaneColliders.transform.childCount; i++)
        {
            // The tag marks these colliders so the proximity alerter ignores them.
            aircraftRootComponent.AirplaneColliders.transform.GetChild(i).tag = "CrossPathAircraft";
        }

        AircraftAgent aircraftAgent = aircraftInstance.GetComponent<AircraftAgent>();
        aircraftAgent.FwCollider.SetActive(true);
        aircraftAgent.BkCollider.SetActive(true);
        m_forwardCollider = aircraftAgent.FwCollider.GetComponent<BoxCollider>();
        m_backCollider    = aircraftAgent.BkCollider.GetComponent<BoxCollider>();
        // Both agent colliders and the root collider stay off until StartNav, so the idle aircraft
        // doesn't block or trigger anything.
        m_forwardCollider.enabled = false;
        m_backCollider.enabled    = false;

        AircraftTransform = aircraftRootComponent.transform;
        Vector3 dir = (m_crossPath.m_positions[1] - m_crossPath.m_positions[0]).normalized ;
        AircraftTransform.forward = dir;


        MeshRenderer[] renderers = aircraftInstance.GetComponentsInChildren<MeshRenderer>(true);
        foreach(MeshRenderer r in renderers)
        {
            Material[] mats = r.materials;
            foreach (Material m in mats)
            {
                // Materials are matched by substring, and one test's match skips the rest; a
                // material whose name contains none keeps its own color.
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

    void FixedUpdate()
    {
        if (m_status == Status.NO_FLIGHT) {
            return;
        }
        if (m_pathNextIndex > -1)
        {
            // The index reaches 2 once the aircraft is within tolerance of positions[1]; the flag,
            // reset in StartNav, keeps this to one call per run.
            if(m_pathNextIndex == 2 && OnAircraftOnCrossPoint != null && !m_crossPointCbkCalled)
            {
                OnAircraftOnCrossPoint(this);
                m_crossPointCbkCalled = true;
            }

            m_aircraftDir = m_crossPath.m_positions[m_pathNextIndex] - AircraftTransform.position;
            // With m_pathTol 20, a waypoint counts as reached within 20 units, and steering
            // targets the next one from there.
            if (Vector3.Distance(AircraftTransform.position, m_crossPath.m_positions[m_pathNextIndex]) <= m_pathTol)
            {
                if (m_pathNextIndex < m_crossPath.m_positions.Count - 1)
                    m_pathNextIndex++;
                else
                {
                    m_pathNextIndex = -1;
                    m_aircraftCurrentSpeed = 0f;

                    m_forwardCollider.enabled = false;
                    m_backCollider.enabled    = false;

                    if (OnAircraftEnd != null)
                    {
                        OnAircraftEnd(this);
                        // Clearing the delegate after invoking it makes the end callback one-shot,
                        // and it drops any subscribers.
                        OnAircraftEnd = null;
                    }

                    this.enabled = false;
                }
            }
        }

        // Rotation and speed
        float vAng = m_angularspeed * Time.deltaTime;

        Vector3 nextDir = Vector3.RotateTowards(AircraftTransform.forward, m_aircraftDir, vAng, 0.0f);

        // This is twice the turn rate of this step in radians per second. With m_angularspeed 0.6
        // and a full-limit turn, the angle is 0.6·dt rad, giving 1.2; flying straight gives 0.
        float vAng2 = Vector3.Angle(AircraftTransform.forward, nextDir) * Mathf.Deg2Rad / Time.deltaTime * 2f;

        AircraftTransform.rotation = Quaternion.LookRotation(nextDir);

        // The curve maps that turn rate to a fraction of m_speed, so the aircraft slows in sharp
        // turns.
        float speedPct = m_speedWhileRotating.Evaluate(vAng2);

        // Speed moves toward the target by m_acceleration·dt per step without clamping, so it can
        // pass the target by at most one step. With 2 and dt 0.02, that step is 0.04.
        if (m_aircraftCurrentSpeed < m_speed * speedPct)
        {
            m_aircraftCurrentSpeed += m_acceleration * Time.deltaTime;
        }else if (m_aircraftCurrentSpeed > m_speed * speedPct)
        {
            m_aircraftCurrentSpeed -= m_acceleration * Time.deltaTime;
        }

        AircraftTransform.Translate(0f, 0f, m_aircraftCurrentSpeed * Time.deltaTime, Space.Self);
    }

    void StartNav()
    {
        if (m_status == Status.NO_FLIGHT) return;
        this.enabled = true;
        m_forwardCollider.enabled = true;
        m_backCollider.enabled    = true;
        m_crossPointCbkCalled     = false;
        m_rootCollider.enabled    = true;
    }

    void OnTriggerEnter(Collider other)
    {
        if (m_status == Status.NO_FLIGHT) return;

        // Only the first entry by the player's aircraft layer while IDLE starts navigation; after
        // that, entries are treated as traffic contacts.
        if (m_status == Status.IDLE && other.gameObject.layer == (int)StaticConf.ColliderLayers.aereoLayer)
        {
            StartNav();
            m_status = Status.STARTED;
            if (OnAircraftStart != null)
            {
                OnAircraftStart(this);
            }
        }
        else
        {
            AircraftAgentFwCollider colliderInfo = other.gameObject.GetComponent<AircraftAgentFwCollider>();

            if (colliderInfo != null)
            {
                // Against another navigator's forward collider, only the object with the lower
                // instance ID pauses, so the two can't both stop on this check.
                if (gameObject.GetInstanceID() < colliderInfo.agent.gameObject.GetInstanceID())
                {
                    PauseNav();
                }
            }
            else if (other.name == "BkCollider" || other.name == "FwCollider")
            {
                PauseNav();
            }
        }
    }

    public void PauseNav()
    {
        if (m_status == Status.NO_FLIGHT) return;
        m_aircraftCurrentSpeed = 0;

        m_forwardCollider.enabled = false;
        m_backCollider.enabled = false;

        // random wait time so AIs don't collide at the same time with the same speed
        Invoke("ResumeNav", 4f + UnityEngine.Random.value);
    }

    public void ResumeNav()
    {
        if (m_status == Status.NO_FLIGHT) return;
        // Resuming sets full speed at once and re-enables only the forward collider; the back
        // collider stays off.
        m_aircraftCurrentSpeed = m_speed;

        m_forwardCollider.enabled = true;
    }

    public void Stop()
    {
        // This clears the cross-point callback even in NO_FLIGHT, so it can't fire later.
        OnAircraftOnCrossPoint = null;

        if (m_status == Status.NO_FLIGHT) return;
        m_pathNextIndex = -1;
        m_aircraftCurrentSpeed = 0f;

        m_forwardCollider.enabled = false;
        m_backCollider.enabled = false;

        m_rootCollider.enabled = false;
        this.enabled = false;
    }
}
