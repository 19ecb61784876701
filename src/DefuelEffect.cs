using UnityEngine;

/// <summary>
/// Defuel effect controller.
/// One instance of it attaches to each Trail of Fuel.
/// </summary>
public class DefuelEffect : MonoBehaviour {
    public float TrailMaxSize = 7f;

    public DefuelEffectState state;
    /// <summary>
    /// currentPos is a 0..1 ramp that drives both volume and trail width. At 0.5 the volume is 0.5
    /// and the width is 3.5 when TrailMaxSize is 7.
    /// </summary>
    private float currentPos = 0;

    public bool defuel;
    private TrailRenderer trail;
    private float ExipiryDefuelNotification = -99.0f;

    void Awake() {
        trail = GetComponent<TrailRenderer>();
        trail.endWidth = currentPos * TrailMaxSize;
        trail.enabled = false;
        state = DefuelEffectState.Off;
        currentPos = 0;
        GetComponent<AudioSource>().volume = 0.0f;
        defuel = false;

        // Stays disabled until Defuel() enables it, and disables itself again when fully faded
        // out.
        enabled = false; //desable updates until needed
    }

    /// <summary>
    /// Used only for player aircraft
    /// </summary>
    void LateUpdate() {
        // During replays DefuelReplay drives the effect instead.
        if (Master.Replay) {
            return;
        }

        if (defuel) {
            if (state == DefuelEffectState.Off) {
                trail.enabled = true;
                currentPos = 0;
                GetComponent<AudioSource>().volume = 0.0f;
                GetComponent<AudioSource>().Play();
                state = DefuelEffectState.Moving;
            }

            // At 0.5 per second, the ramp goes from zero to full in 2 seconds, and fades at the
            // same rate.
            currentPos = Mathf.Clamp01(currentPos + Time.deltaTime * 0.5f);
            GetComponent<AudioSource>().volume = currentPos;
            trail.endWidth = currentPos * TrailMaxSize;

            // Clamp01 returns exactly 1 at the top, so this equality is reached.
            if (currentPos == 1.0f) {
                state = DefuelEffectState.On;
            }
        }
        else {
            currentPos = Mathf.Clamp01(currentPos - Time.deltaTime * 0.5f);
            GetComponent<AudioSource>().volume = currentPos;
            trail.endWidth = currentPos * TrailMaxSize;

            if (currentPos == 0) {
                state = DefuelEffectState.Off;
                GetComponent<AudioSource>().volume = 0.0f;
                trail.endWidth = 0;
                GetComponent<AudioSource>().Stop();
                enabled = false; //disable updates
            }
        }

        //Avoids notifications being sent too often (at each frame when "refueling")
        if (Time.time > ExipiryDefuelNotification) {
            // Unless Defuel() is called again within 0.25 s, the fade-out begins on the next
            // frame.
            defuel = false;
        }
    }

    /// <summary>
    /// Used only for player aircraft
    /// It is called by Refueler script.
    /// </summary>
    public float Defuel() {
        defuel = true;
        enabled = true; //enable updates

        //Avoids notifications being sent too often (at each frame)
        ExipiryDefuelNotification = Time.time + 0.25f;

        // The current ramp level lets the caller follow the fade-in.
        return currentPos;
    }

    /// <summary>
    /// Used only for ai aircraft
    /// </summary>
    public void DefuelReplay(bool defuel) {
        // The replay path ramps at 1 per second, twice as fast, and never changes state or
        // enabled.
        if (defuel && !GetComponent<AudioSource>().isPlaying) {
            GetComponent<AudioSource>().Play();
        }
        if (!defuel && GetComponent<AudioSource>().isPlaying) {
            GetComponent<AudioSource>().Stop();
        }
        if (defuel && currentPos < 1.0f) {
            currentPos = Mathf.Clamp01(currentPos + Time.deltaTime);
            GetComponent<AudioSource>().volume = currentPos;
            trail.endWidth = currentPos * TrailMaxSize;
        }
        if (!defuel && currentPos > 0.0f) {
            currentPos = Mathf.Clamp01(currentPos - Time.deltaTime);
            GetComponent<AudioSource>().volume = currentPos;
            trail.endWidth = currentPos * TrailMaxSize;
        }
    }

    /// <summary>
    /// Defuel state
    /// </summary>
    public enum DefuelEffectState {
        Off,
        Moving,
        On
    }
}
