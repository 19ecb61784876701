/*
 * Scripts an aircraft's approach and records it as a replay object. While it has not crashed and
 * no replay is running, FixedUpdate places the body along two animation curves relative to
 * parentReference over TimeToLand seconds. It then hands the body to physics with a forward speed
 * of 60. Collisions faster than 60 start smoke and sound, and contacts spawn ground particles.
 * Replay frames store the pose and whether the smoke was playing.
 */
using UnityEngine;

public class ObjectFrameAircraftSimulate : ObjectFrame
{
    /// <summary>
    /// Whether the smoke particle system was playing when the frame was recorded.
    /// </summary>
    public bool fumo = false;
    public ObjectFrameAircraftSimulate() : base()
    {

    }

}

public class AircraftSimulate : ReplayObject
{
    public float targetH = 1000;
    public float targetD = 5000;
    public float portanza = 6;

    public float TimeToLand = 90;

    public AnimationCurve Discesa, Posizione;

    /// <summary>
    /// The child named "emitter". It must exist, because Awake reads its component directly.
    /// </summary>
    ParticleSystem terrianParticle;
    bool crashed = false;
    public Transform parentReference;
    private void Awake()
    {
        terrianParticle = transform.Find("emitter").GetComponent<ParticleSystem>();
        Debug.Log("AircraftSimulate Awake !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
        // Kinematic, so physics does not fight the scripted placement before the release.
        GetComponent<Rigidbody>().isKinematic = true;
    }

    float StartTime;
    protected override void Start()
    {
        
        StartTime = Time.time;
        base.Start();
    }

    private void FixedUpdate()
    {
        if (!crashed && !Master.Replay)
        {
            // Runs from 0 to 1 over TimeToLand seconds after Start. For example, 45 seconds into a
            // 90-second approach gives 0.5.
            float t = Mathf.Clamp01((Time.time - StartTime) / TimeToLand);
            
            float rollHeightMod = Discesa.Evaluate(t);
            float distanceMod = Posizione.Evaluate(t);
            // A pitch offset proportional to how far the height is from targetH, clamped to plus
            // or minus 10 degrees. At y 1500 with targetH 1000 it is 5.
            float pitchModberato = Mathf.Clamp((transform.position.y - targetH) / targetH,-1,1) * 10f;
            // Zero until t reaches 0.9, then ramps to 10 at t equal to 1. It drives a sideways
            // drift of up to 30 units and the yaw and roll during the last tenth of the approach.
            float rollMod = Mathf.Clamp01((t - 0.9f) / 0.1f) * 10f;

            // In parentReference's local space, the curves give the height as a fraction of
            // targetH and the distance behind as a fraction of targetD.
            transform.position = parentReference.TransformPoint(new Vector3(-rollMod * 3.0f, rollHeightMod * targetH, -distanceMod * targetD));
            transform.localEulerAngles = parentReference.eulerAngles + new Vector3(pitchModberato, rollMod, -rollMod);
            // Clamp01 returns exactly 1 once TimeToLand has passed, so the release happens once
            // and crashed then stops the scripting.
            if (t == 1)
            {
                Debug.Log("GO!!!!!!!!!!!!!!!!!!!!!!!!!!");
                crashed = true;
                GetComponent<Rigidbody>().isKinematic = false;
                GetComponent<Rigidbody>().velocity = transform.forward * 60;
            }
        }

    }

    public override void InitReplay(ObjectFrame Frame)
    {
        // Expects frames produced by RecordReplayFrame, because the cast result is used without a
        // check.
        ObjectFrameAircraftSimulate Frame_Speed = Frame as ObjectFrameAircraftSimulate;
        GetComponent<Rigidbody>().isKinematic = true;
        // Touches the particle system only when its state differs from the frame, so an emission
        // that is already running is not restarted.
        if (Frame_Speed.fumo != GetComponent<ParticleSystem>().isPlaying)
        {
            if (!Frame_Speed.fumo)
            {
                GetComponent<ParticleSystem>().Clear();
                GetComponent<ParticleSystem>().Stop();
            }else
            {
                GetComponent<ParticleSystem>().Play();
            }
        }
        GetComponent<AudioSource>().Stop();
        base.InitReplay(Frame);
    }

    public override void SetReplayFrame(ObjectFrame Frame)
    {
        base.SetReplayFrame(Frame);
        ObjectFrameAircraftSimulate Frame_Speed = Frame as ObjectFrameAircraftSimulate;
        if (Frame_Speed.fumo != GetComponent<ParticleSystem>().isPlaying)
        {
            if (!Frame_Speed.fumo)
            {
                GetComponent<ParticleSystem>().Stop();
            }
            else
            {
                GetComponent<ParticleSystem>().Play();
            }
        }
    }

    public override ObjectFrame RecordReplayFrame()
    {
        // Saves the world pose along with the smoke state.
        return new ObjectFrameAircraftSimulate() { Position = transform.position, EulerAngles = transform.eulerAngles, fumo = GetComponent<ParticleSystem>().isPlaying };
    }

    private void OnCollisionStay(Collision collision)
    {
        // Forwarding sustained contact to the enter handler makes ground particles emit on every
        // physics step of contact.
        OnCollisionEnter(collision);
    }
    private void OnCollisionEnter(Collision collision)
    {
        float speed = collision.relativeVelocity.magnitude;
        // Smoke and sound start once, only above a relative speed of 60 and only while the smoke
        // is not already playing.
        if (speed > 60 && GetComponent<ParticleSystem>() && !GetComponent<ParticleSystem>().isPlaying)
        {
            GetComponent<ParticleSystem>().Play();
            GetComponent<AudioSource>().Play();
        }

        // Ground particles are emitted only at quality indices above 1.
        if(QualityController.Instance.Quality.CurrentQualityLevel.QualitySettingsIndex > 1)
            foreach (ContactPoint c in collision.contacts)
            {
                terrianParticle.transform.position = c.point;
                // The size is the speed times 1.15 in live play or 0.25 in replay, capped at 20,
                // then multiplied by 6. A contact at speed 10 gives 69 live and 15 in replay.
                terrianParticle.startSize = Mathf.Clamp(speed * (Master.Replay ? 0.25f : 1.15f),0f, 20f)*6f;
                terrianParticle.Emit(1);
            }
    }
}
