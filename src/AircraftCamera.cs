/*
 * Camera mounts that the level's main camera is parented to. AircraftCamera.Init attaches the main
 * camera at the mount's origin and sets its field of view and near clip. Update then shakes the
 * mount around its starting angles, with a strength scaled by the aircraft's speed, for as long as
 * the camera remains a child. AircraftCameraDynamic instead parents the camera to a holder. The
 * holder orbits a point placed ahead of the active aircraft and is kept above terrain by a
 * downward raycast. Reset picks a new point every 8 to 24 seconds, and the zoom narrows as the
 * aircraft gets farther away.
 */
using UnityEngine;

public class AircraftCamera : MonoBehaviour
{
    public float FieldOfView = 60f;

    protected Vector3 startPosition;
    protected Vector3 startAngle;
    public float range = 8F;
    public float velocity = 0.2f;
    public float ratio = 300;

    /// <summary>
    /// The starting Euler angles captured in Awake. The shake in Update jitters around these.
    /// </summary>
    protected float ax, ay, az;
    private void Awake()
    {
        startPosition = transform.localPosition;
        startAngle = transform.localEulerAngles;
        ax = startAngle.x;
        ay = startAngle.y;
        az = startAngle.z;
    }

    /// <summary>
    /// Update does nothing while the mount has no children, and this method is what makes the main
    /// camera a child, so it must run first.
    /// </summary>
    public virtual void Init()
    {
        Level.ActiveLevel.MainCameraComponent.nearClipPlane = 1;
        Level.ActiveLevel.MainCameraComponent.fieldOfView = FieldOfView;
        Level.ActiveLevel.MainCamera.transform.parent = transform;
        Level.ActiveLevel.MainCamera.transform.localPosition = Vector3.zero;
        Level.ActiveLevel.MainCamera.transform.localEulerAngles = Vector3.zero;
    }

    public virtual void Update()
    {
        if (transform.childCount == 0) return;
        // The position is reset to its start every frame, so only the rotation shakes.
        transform.localPosition = startPosition;
        // The shake rate is the aircraft's speed divided by ratio. At speed 150 with ratio 300 the
        // lerp factor is 0.5 per second, so faster flight shakes harder. This overwrites the
        // public velocity field every frame.
        float vel = Level.ActiveLevel.ActiveAircraft.GetComponent<Rigidbody>().velocity.magnitude / ratio;
        velocity = vel;
        // Each axis moves part of the way toward a random target within plus or minus range
        // degrees of its start angle. LerpAngle takes the short way around 0/360.
        float x = Mathf.LerpAngle(transform.localEulerAngles.x, ax + UnityEngine.Random.Range(-range, range), velocity*Time.deltaTime);
        float y = Mathf.LerpAngle(transform.localEulerAngles.y, ay + UnityEngine.Random.Range(-range, range), velocity * Time.deltaTime);
        float z = Mathf.LerpAngle(transform.localEulerAngles.z, az + UnityEngine.Random.Range(-range, range), velocity * Time.deltaTime);
        transform.localEulerAngles = new Vector3(x,y,z);

    }

}

/// <summary>
/// A replay-style camera that circles a point ahead of the aircraft and looks at it. Reset
/// reschedules itself through Invoke for as long as the holder contains the main camera.
/// </summary>
public class AircraftCameraDynamic : AircraftCamera
{
    public float InitialFieldOfView = 60;
    private float currentFieldOfView;

    public Transform CameraHolder;
    private Vector3 initialPosition;
    private float angle;
    private float angleStart;
    private Transform lastTarget;

    public bool Zoom = true;

    private float speed = 5;
    private float direction = 1;
    private float distance = 250f;
    private float view = 15;

    /// <summary>
    /// Passed as the layer mask to both raycasts, so only those layers count as ground.
    /// </summary>
    private int layermask = 40960;

    public override void Init()
    {
        Level.ActiveLevel.MainCameraComponent.fieldOfView = InitialFieldOfView;
        Level.ActiveLevel.MainCamera.transform.parent = CameraHolder;
        Level.ActiveLevel.MainCamera.transform.localPosition = Vector3.zero;
        Level.ActiveLevel.MainCamera.transform.localEulerAngles = Vector3.zero;
        currentFieldOfView = InitialFieldOfView;
        // Drops any Reset left pending from an earlier Init before Reset schedules a new one.
        CancelInvoke();
        Reset();
    }

    public void Reset()
    {
        // Runs only while the holder contains the main camera. Otherwise it neither moves the
        // point nor reschedules itself, so the cycle stops until Init is called again.
        if (CameraHolder.childCount > 0)
        {
            // The int overload excludes the maximum, so time is a whole number from 8 to 24. It
            // serves both as the delay before the next Reset and as a distance factor.
            float time = UnityEngine.Random.Range(8, 25);
            // Places the orbit centre ahead of the aircraft by about the distance it will cover
            // before the next Reset. For time 10, factor 0.8 and speed 150, the centre lies 1200
            // units along the aircraft's forward axis. Speed is clamped at 200 to bound that
            // distance.
            initialPosition = this.transform.position + Level.ActiveLevel.ActiveAircraft.transform.forward * time * UnityEngine.Random.Range(0.7f, 1f) * Mathf.Clamp(Level.ActiveLevel.ActiveAircraft.Velocity.magnitude, 0f, 200f);
            // Casts down from height 10000 over 15000 units to find the ground under the point.
            Ray ray = new Ray(new Vector3(initialPosition.x, 10000, initialPosition.z), Vector3.down);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit,15000, layermask))
            {
                // Keeps the point at least 100 above any ground hit and never below 50. With
                // ground at 300 and the point at 250, y becomes 400.
                if (hit.point.y + 100 > initialPosition.y)
                {
                    initialPosition = new Vector3(initialPosition.x, Mathf.Max(50,hit.point.y + 100), initialPosition.z);
                }else
                {
                    initialPosition = new Vector3(initialPosition.x, Mathf.Max(50, initialPosition.y), initialPosition.z);
                }
            }else
            {
                initialPosition = new Vector3(initialPosition.x, Mathf.Max(50, initialPosition.y), initialPosition.z);
            }
            // The base field of view for the zoom in LateUpdate, a whole number from 30 to 59.
            currentFieldOfView = UnityEngine.Random.Range(30, 60);
            angleStart = Mathf.Deg2Rad * UnityEngine.Random.Range(0, 360);
            angle = 0;
            CancelInvoke();
            // Invoking by name schedules this same method again, which makes the cycle repeat.
            Invoke("Reset", time);
            // Picks a new orbit: 2 to 9 degrees per second, a direction flipped with an even
            // chance, a radius of 100 to 199, and a field-of-view offset of 1 to 3.
            speed = UnityEngine.Random.Range(2, 10);
            if (UnityEngine.Random.value > 0.5f) direction *= -1;
            distance = UnityEngine.Random.Range(100, 200);
            view = UnityEngine.Random.Range(1, 4);
            Level.ActiveLevel.ClearReplayParticles();
        }
    }

    Vector3 position = Vector3.zero;
    private void LateUpdate()
    {
        if (CameraHolder.childCount == 0) return;
        if (Level.ActiveLevel != null && Level.ActiveLevel.ActiveAircraft != null)
        {
            Level.ActiveLevel.MainCamera.transform.localPosition = Vector3.zero;
            Level.ActiveLevel.MainCamera.transform.localEulerAngles = Vector3.zero;
            // Accumulates radians. With speed 5 the holder moves 5 degrees per second around
            // initialPosition, starting at angleStart.
            angle += Mathf.Deg2Rad * Time.deltaTime * speed * direction;
            position = initialPosition + new Vector3(distance * Mathf.Sin(angleStart + angle), 0, distance * Mathf.Cos(angleStart + angle));

            // Applies the same terrain and minimum-height clamp as Reset, this time to each
            // frame's orbit position.
            Ray ray = new Ray(new Vector3(position.x, 10000, position.z), Vector3.down);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, 15000, layermask))
            {
                if (hit.point.y + 100 > position.y)
                {
                    position = new Vector3(position.x, Mathf.Max(50, hit.point.y + 100), position.z);
                }
                else
                {
                    position = new Vector3(position.x, Mathf.Max(50, position.y), position.z);
                }
            }
            else
            {
                position = new Vector3(position.x, Mathf.Max(50, position.y), position.z);
            }

            CameraHolder.position = position;
            CameraHolder.LookAt(Level.ActiveLevel.ActiveAircraft.transform.position);

            // Because Zoom is assigned true just before the test, the block below runs every
            // frame.
            Zoom = true;
            if (Zoom)
            {
                // The distance to the aircraft is capped at 1000 and divided by 1000, then eased
                // with a cubic ease-out. At distance 0 this gives view plus currentFieldOfView,
                // and at 1000 or more it gives just view. The result is clamped to 5..60. With
                // view 2, base 40 and distance 1000, the result is 2.
                float adept = Mathf.Clamp(
                    view + currentFieldOfView - currentFieldOfView * Easing.EaseOut(Mathf.Min(Vector3.Distance(CameraHolder.position, Level.ActiveLevel.ActiveAircraft.transform.position), 1000) / 1000, EasingType.Cubic)
                    , 5, 60);
                // Player zoom input widens or narrows the view by 70 percent of adept per unit of
                // Zoom, and the result is clamped to 2..120.
                Level.ActiveLevel.MainCameraComponent.fieldOfView = Mathf.Clamp(adept + InputManager.ActiveInputManager.Zoom * adept * 0.7f, 2, 120);
                // The near clip grows from 2 at a distance of 100 or less to 32 at 1000 or more.
                Level.ActiveLevel.MainCameraComponent.nearClipPlane = 2f + 30f * Mathf.InverseLerp(100f, 1000f, Vector3.Distance(CameraHolder.position, Level.ActiveLevel.ActiveAircraft.transform.position));
            }
        }
    }

}
