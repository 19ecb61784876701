/*
 * Makes this object follow the active aircraft's rotation with smoothing during play. In camera
 * mode it also shifts its first child away from its rest position in proportion to the aircraft's
 * acceleration in local axes. It turns child particle systems on or off whenever RainFollow's
 * raining state changes, provided the current quality level enables cockpit rain.
 */
using UnityEngine;

public class CockpitOrientation : MonoBehaviour
{
    public bool IsCamera;

    public Transform Target;

    /// <summary>
    /// Rest local position of child 0, captured in Start; the acceleration sway is added on top of
    /// it.
    /// </summary>
    private Vector3 initPos = Vector3.zero;
    public float SmoothFactor1 = 10f;
    public float SmoothFactor2 = 20f;

    public float SmoothFactor3 = 30f;

    private bool isRaining;
    private ParticleSystem[] emitters;

    public void Start()
    {
        // Start needs an active level and aircraft.
        Target = Level.ActiveLevel.ActiveAircraft.transform;
        initPos = transform.GetChild(0).localPosition;

        emitters = GetComponentsInChildren<ParticleSystem>(true);
    }
    public void OnEnable()
    {
        if (Level.ActiveLevel != null)
        {
            // Snaps to the aircraft's rotation on enable so the smoothing does not swing in from a
            // stale orientation.
            transform.rotation = Level.ActiveLevel.ActiveAircraft.transform.rotation;
        }
    }

    private void FixedUpdate()
    {
        if (Master.GameState == eGameState.PLAYING)
        {
            // Turns Accel into the aircraft's local axes. Divided by 1500, a local acceleration of
            // 15 shifts the child by 0.01.
            Vector3 incrocioForce = Level.ActiveLevel.ActiveAircraft.transform.InverseTransformPoint(Level.ActiveLevel.ActiveAircraft.transform.position + Level.ActiveLevel.ActiveAircraft.Accel);

            if (IsCamera)
            {
                transform.rotation = Quaternion.Lerp(transform.rotation, Target.transform.rotation, SmoothFactor3 * Time.deltaTime);
                transform.GetChild(0).localPosition = Vector3.Lerp(transform.GetChild(0).localPosition, initPos + (incrocioForce / 1500f), SmoothFactor1 * Time.deltaTime);
            }
            else
            {
                transform.rotation = Quaternion.Lerp(transform.rotation, Target.transform.rotation, SmoothFactor2 * Time.deltaTime);
            }

            if(RainFollow.instance != null && QualityController.Instance.Quality.CurrentQualityLevel.CockpitRain)
            {
                // Emitters are touched only when the rain state flips, so Play is not restarted
                // every step.
                if(RainFollow.instance.IsRaining != isRaining)
                {
                    isRaining = RainFollow.instance.IsRaining;

                    if(isRaining == true)
                    {
                        foreach(ParticleSystem em in emitters)
                        {
                            Debug.Log("RainFollow.instance.IsRaining:" + RainFollow.instance.IsRaining+ " - isRaining:" + isRaining);

                            em.enableEmission = true;
                            em.Play();
                        }
                    }
                    else
                    {
                        foreach (ParticleSystem em in emitters)
                        {
                            // Turning emission off lets particles already emitted live out their
                            // lifetime.
                            em.enableEmission = false;

                        }
                    }
                }
            }
        }
    }
}
