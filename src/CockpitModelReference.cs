/*
 * Holds the cockpit's animated model and glass-rain particles. On cockpit activation it passes the
 * model to the active aircraft for alignment. Each UpdateEvery call starts or stops the rain to
 * match the current weather.
 */
using UnityEngine;

public class CockpitModelReference : UpdateEveryBase {

    public GameObject animatedModel;
    public ParticleSystem GlassRain;

    void Awake() {
        // Without a rain particle system the component disables itself, so UpdateEvery never
        // reaches a missing GlassRain.
        if (!GlassRain) {
            base.enabled = false;
        }
    }

    void CockpitActivation() {
        Level.ActiveLevel.ActiveAircraft.alignCockpitAnimation(animatedModel);
    }

    protected override void UpdateEvery() {

        if (RW_WeatherSet.instance.isRaining()) {
            if (!GlassRain.isPlaying) {
                GlassRain.Play();
            }
        }
        else {
            if (GlassRain.isPlaying) {
                GlassRain.Stop();
            }
        }
    }
}
