/*
 * Drives a chase camera that follows Target on each physics step. It eases yaw and height toward a
 * point behind and above the target, and looks ahead along the target's forward axis by a distance
 * that grows with aircraft speed. It also adds a wind-gust offset. The first child carries a user
 * orbit, driven by SetPanAngle or by automatic spin while rotating, and eases back to rest after
 * input stops. SmoothIn records the current position relative to Target and blends from there to
 * the computed chase position, then fires an optional callback.
 */
using System;
using UnityEngine;

public class CameraSmooth : MonoBehaviour
{
    public Transform Target;
    /// <summary>
    /// Added to the vertical orbit term in FixedUpdate, so a nonzero value keeps the orbit child
    /// tilted even with no pan input.
    /// </summary>
    [HideInInspector]
    public float AngleYOffset;

    private float AngleX = 0f;
    private float AngleY = 0f;

    /// <summary>
    /// Smoothed roll in degrees, eased toward the target's z Euler angle and applied as roll on the
    /// look rotation.
    /// </summary>
    private float b;

    /// <summary>
    /// While true, SetPanAngle is ignored and FixedUpdate advances AngleX by itself, giving a slow
    /// automatic orbit.
    /// </summary>
    public bool rotating;

    public float distance = 10.0f;
    public float height = 4.0f;
    public float heightDamping = 3.0f;
    public float rotationDamping = 2.0f;

    private Transform cameraObject;
    private float currentDistance = 10.0f;
    public float Pause = 1.0f;
    /// <summary>
    /// Seconds the orbit child keeps easing back to rest once pan input and gusts are all zero.
    /// </summary>
    public float TimeBack = 3.0F;
    /// <summary>
    /// Countdown for TimeBack. A negative value makes the next zero-input step snap the child to
    /// rest and set this to 0; at exactly 0 nothing happens until input resets it to TimeBack.
    /// </summary>
    private float timeBack = -1f;

    private Action OnSmoothInEnded;

    /// <summary>
    /// Normalized progress of the SmoothIn blend lives in translationElapsedTime01, where 1 means
    /// no blend is running. localTraslation is the start point in Target's local space.
    /// </summary>
    private float translationTime = 1f;
    private Vector3 localTraslation = Vector3.zero;
    private float translationElapsedTime01 = 1f;

    /// <summary>
    /// Gust offsets currently applied, eased toward the aircraft's gust values.
    /// </summary>
    private float currentRafficaX;
    private float currentRafficaY;

    /// <summary>
    /// Smoothed orbit angles in degrees applied to the camera child around the target.
    /// </summary>
    private float currentX;
    private float currentY;

    /// <summary>
    /// Extra height above the trailing point, reset to height and eased back to it after orbiting.
    /// </summary>
    private float runningHeight;
    /// <summary>
    /// Smoothed rate at which camera height follows its wanted height.
    /// </summary>
    private float heightDampingFactor;

    private void Awake()
    {
        // Child 0 is the orbiting camera object; ToggleRotation also resets child 1.
        cameraObject = transform.GetChild(0);
        if (cameraObject == null)
        {
            Debug.LogError("CameraSmooth, cameraObject is null at awake");
        }
    }

    private void Start()
    {
        currentDistance = distance;
        runningHeight = height;
    }

    public void SmoothIn(float _translationTime)
    {
        SmoothIn(_translationTime, null);
    }

    /// <summary>
    /// The callback is stored after the blend starts and is invoked and cleared by FixedUpdate on
    /// the first step where the blend has finished.
    /// </summary>
    public void SmoothIn(float _translationTime, Action onSmoothInEnded)
    {
        InternalSmoothIn(_translationTime);
        OnSmoothInEnded = onSmoothInEnded;
    }

    private void InternalSmoothIn(float _translationTime)
    {
        Debug.Log(transform.position.y);

        translationTime = _translationTime;
        // Keeping the start point in Target's local space makes it move with the aircraft, so the
        // blend does not begin from a spot left behind.
        localTraslation = Target.InverseTransformPoint(transform.position);
        translationElapsedTime01 = 0f;

        Debug.Log(localTraslation);
    }

    /// <summary>
    /// Clears orbit angles and snaps child 0 back to its parent's origin. currentDistance and the
    /// blend state are left as they are.
    /// </summary>
    public void Reset()
    {
        AngleX = 0f;
        AngleY = 0f;

        currentX = 0f;
        currentY = 0f;

        if (transform.childCount > 0)
        {
            cameraObject = transform.GetChild(0);
            cameraObject.localPosition = Vector3.zero;
            cameraObject.localRotation = Quaternion.identity;
        }

        runningHeight = height;
    }

    /// <summary>
    /// Pan input is ignored while the automatic orbit is running.
    /// </summary>
    public void SetPanAngle(Vector2 PanAngle)
    {
        if (!rotating)
        {
            AngleX = PanAngle.x;
            AngleY = PanAngle.y;
        }
    }

    /// <summary>
    /// Both branches clear orbit state and children 0 and 1. Entering rotation pulls the camera out
    /// to a fixed distance of 60. Leaving restores distance and blends back over one second.
    /// </summary>
    public void ToggleRotation()
    {
        rotating = !rotating;
        if (rotating)
        {
            AngleX = 0f;
            AngleY = 0f;

            currentX = 0f;
            currentY = 0f;

            cameraObject.localPosition = Vector3.zero;
            transform.GetChild(1).localPosition = Vector3.zero;

            cameraObject.localRotation = Quaternion.identity;
            transform.GetChild(1).localRotation = Quaternion.identity;
            runningHeight = height;
            currentDistance = 60;
        }
        else
        {
            AngleX = 0f;
            AngleY = 0f;

            currentX = 0f;
            currentY = 0f;

            cameraObject.localPosition = Vector3.zero;
            transform.GetChild(1).localPosition = Vector3.zero;

            cameraObject.localRotation = Quaternion.identity;
            transform.GetChild(1).localRotation = Quaternion.identity;
            runningHeight = height;
            currentDistance = distance;

            InternalSmoothIn(1.0f);
        }
    }

    private void FixedUpdate()
    {
        // Skips the whole step when there is no level, aircraft or target.
        if (Level.ActiveLevel == null || Level.ActiveLevel.ActiveAircraft == null || Target == null)
            return;

        Aircraft activeAircraft = Level.ActiveLevel.ActiveAircraft;

        #region Inclina camera
        // LerpAngle handles the 0/360 wrap, so a roll going from 359 to 1 eases across 0 instead
        // of spinning back.
        b = Mathf.LerpAngle(b, Target.transform.eulerAngles.z, Time.deltaTime * 4f);
        #endregion

        #region Dumping da velocita
        // Recomputed every step, overwriting the inspector value. With Velocita 100 or more it is
        // 1× CameraVelocityHeightDumping. At 70 it is (1 + 3)× that factor. Below 70 the bonus is
        // clamped at 3.
        heightDamping = (1f + Mathf.Min(3f, Mathf.Max(0f, (100f - activeAircraft.Velocita) / 10f))) * activeAircraft.CameraVelocityHeightDumping;
        #endregion

        float wantedRotationAngle = Target.transform.eulerAngles.y;
        // Takes the y of a point distance × CameraHeightDumping behind the target along its
        // forward axis, then adds runningHeight.
        float wantedHeight = (Target.transform.position - Target.transform.forward * distance * activeAircraft.CameraHeightDumping).y + runningHeight;

        float currentRotationAngle = transform.eulerAngles.y;
        float currentHeight = transform.position.y;

        currentRotationAngle = Mathf.LerpAngle(currentRotationAngle, wantedRotationAngle, rotationDamping * Time.deltaTime);

        // In normal flight the height rate eases toward heightDamping plus speed/330 ×
        // CameraForwardDumping. For a vertical aircraft it eases slowly toward 20.
        if (!Level.ActiveLevel.ActiveAircraft.Vertical)
        {
            heightDampingFactor = Mathf.Lerp(heightDampingFactor, heightDamping + (Level.ActiveLevel.ActiveAircraft.Velocita / 330.0f) * activeAircraft.CameraForwardDumping, Time.deltaTime * 5f);
        }
        else
        {
            heightDampingFactor = Mathf.Lerp(heightDampingFactor, 20f, Time.deltaTime);
        }

        currentHeight = Mathf.Lerp(currentHeight, wantedHeight, heightDampingFactor * Time.deltaTime);

        Quaternion currentRotation = Quaternion.Euler(0, currentRotationAngle, 0);

        var xAngle = activeAircraft.transform.eulerAngles.x;
        var zAngle = activeAircraft.transform.eulerAngles.z;

        // Maps 0..360 to -180..180, so 350 becomes -10 for the clamped tilt terms used later.
        if (xAngle > 180) xAngle -= 360;
        if (zAngle > 180) zAngle -= 360;

        Vector3 targetPosition = Target.transform.position;
        // Places the camera currentDistance behind the target along the smoothed yaw only, then
        // replaces its height with the damped height.
        targetPosition -= currentRotation * Vector3.forward * currentDistance;
        targetPosition = new Vector3(targetPosition.x, currentHeight, targetPosition.z);

        transform.position = targetPosition;

        // The SmoothIn blend advances by deltaTime/translationTime. At translationTime 2 with a
        // 0.02 s step it takes 100 steps. A translationTime of 0 gives an infinite step, which
        // Clamp01 turns into an immediate finish. Quintic ease-out covers most of the distance
        // early.
        if (translationElapsedTime01 < 1f)
        {
            translationElapsedTime01 = Mathf.Clamp01(translationElapsedTime01 + Time.deltaTime / translationTime);
            float evaluation = Easing.EaseOut(translationElapsedTime01, EasingType.Quintic);

            transform.position = Vector3.Lerp(Target.TransformPoint(localTraslation), targetPosition, evaluation);
        }

        //Limited Look Ahead

        float velHorizontal = Mathf.Max(15, (Level.ActiveLevel.ActiveAircraft.Velocita * 2) - 60);
        // Look-ahead distance is max(15, 2v − 60): speed 20 gives 15, speed 100 gives 140 units
        // ahead of the target.
        Vector3 LookAhead = Target.transform.position + (Target.transform.forward * velHorizontal);

        // Eases toward facing the look-ahead point with roll b added, at a rate of 3 × deltaTime.
        transform.rotation = Quaternion.Lerp(
            transform.rotation,
            Quaternion.LookRotation(LookAhead - transform.position) * Quaternion.Euler(0, 0, b),
            3 * Time.deltaTime);

        if (rotating)
        {
            AngleY = 0;
            AngleX += Time.deltaTime / 5f;
        }

        #region Effetto raffica
        // Eases toward the aircraft gust/500 at a rate randomly raised by up to WindForce/15. For
        // example, WindForce 30 makes the rate factor vary between 1 and 3 each step.
        currentRafficaX = Mathf.Lerp(currentRafficaX, Level.ActiveLevel.ActiveAircraft.effettoRafficaX / 500f, Time.deltaTime * 2f * (1f + UnityEngine.Random.Range(0f, Level.ActiveLevel.WindForce / 30f * 2f)));
        currentRafficaY = Mathf.Lerp(currentRafficaY, Level.ActiveLevel.ActiveAircraft.effettoRafficaY / 500f, Time.deltaTime * 2f * (1f + UnityEngine.Random.Range(0f, Level.ActiveLevel.WindForce / 30f * 2f)));
        
        // The gust is a world-space x/y shift applied after the rotation, so it jolts position
        // without turning the view.
        transform.position += new Vector3(currentRafficaX, currentRafficaY, 0);
        #endregion

        // The orbit is driven only once no SmoothIn blend is running.
        if (translationElapsedTime01 >= 1f)
        {
            // Combines pan, gust and a small roll term. A zAngle of 20 adds 0.02, and any roll
            // beyond ±50 degrees is clamped to ±0.05.
            float x = AngleX + currentRafficaX + Mathf.Clamp(zAngle * 0.001f, -0.05f, 0.05f);
            float y = AngleYOffset + AngleY + currentRafficaY + Mathf.Clamp(xAngle * 0.001f, -0.05f, 0.05f);

            // Exact zero needs every term to be zero, including gust and attitude; any nonzero
            // term restarts the TimeBack countdown below.
            if (x == 0f && y == 0f)
            {
                if (timeBack < 0f)
                {
                    timeBack = 0f;

                    cameraObject.localPosition = Vector3.zero;
                    cameraObject.localRotation = Quaternion.identity;
                    runningHeight = height;
                }
                else if (timeBack > 0f)
                {
                    timeBack -= Time.deltaTime;

                    currentX = 0f;
                    currentY = 0f;

                    cameraObject.localPosition = Vector3.Lerp(cameraObject.localPosition, Vector3.zero, Time.deltaTime * 3f);
                    cameraObject.localRotation = Quaternion.Lerp(cameraObject.localRotation, Quaternion.identity, Time.deltaTime * 3f);

                    runningHeight = Mathf.Lerp(runningHeight, height, Time.deltaTime * 3f);
                }
            }
            else
            {
                timeBack = TimeBack;

                // Scales x to up to 180 degrees of yaw and y to 20 degrees of pitch; AngleX 0.5
                // gives a target currentX of 90.
                currentX = Mathf.Lerp(currentX, x * 180f, Time.deltaTime * 3f);
                currentY = Mathf.Lerp(currentY, y * 20f, Time.deltaTime * 3f);

                // The child is reset each step and then rotated from rest. The pivot is the
                // target's position predicted one step ahead, pitching about the aircraft's right
                // axis and yawing about the camera's up axis.
                cameraObject.localPosition = Vector3.zero;
                cameraObject.localRotation = Quaternion.identity;
                cameraObject.RotateAround(Target.position + Level.ActiveLevel.ActiveAircraft.Velocity * Time.deltaTime, Level.ActiveLevel.ActiveAircraft.transform.right, currentY);
                cameraObject.RotateAround(Target.position + Level.ActiveLevel.ActiveAircraft.Velocity * Time.deltaTime, transform.up, -currentX);
            }

            // Fires on the first finished step after SmoothIn, and clearing it keeps it from
            // firing again.
            OnSmoothInEnded.InvokeSafe();
            OnSmoothInEnded = null;
        }

        // Ground clearance runs only when both angles are nonzero. It casts down from distance
        // above the child, 200 units long with the fixed layer mask, and lifts the child to stay
        // at least 1 unit above the hit.
        if (AngleX != 0 && AngleY != 0)
        {
            Ray downRay = new Ray(new Vector3(cameraObject.position.x, cameraObject.position.y + distance, cameraObject.position.z), -Vector3.up);
            RaycastHit downHit = new RaycastHit();

            if (Physics.Raycast(downRay, out downHit, 200f, 40960))
            {
                if (downHit.point.y + 1f > cameraObject.position.y)
                    cameraObject.position = new Vector3(cameraObject.position.x, downHit.point.y + 1f, cameraObject.position.z);
            }
        }
    }

    /// <summary>
    /// Seeds Unity's random state from the clock and picks a whole-degree angle from -30 to 29,
    /// since the integer Range excludes its max. The camera is placed 1000 units behind and 50
    /// above in Target's local space, swung sideways by that angle, and then faces the aircraft. An
    /// angle of 0 puts it at local (0, 50, -1000).
    /// </summary>
    public void ApplyStartCameraPosition()
    {
        Aircraft activeAircraft = Level.ActiveLevel.ActiveAircraft;

        UnityEngine.Random.InitState((int)System.DateTime.Now.Ticks);
        float a = UnityEngine.Random.Range(-30, 30) * Mathf.Deg2Rad;
        transform.position = Target.transform.TransformPoint(new Vector3(Mathf.Sin(a) * 1000, 50, -Mathf.Cos(a) * 1000));
        transform.rotation = Quaternion.LookRotation(activeAircraft.transform.position - transform.position);
    }
}
