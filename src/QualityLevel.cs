using System;

/// <summary>
/// One quality preset offered in the settings: the engine quality index it sets and the game's own
/// settings that go with it.
/// </summary>
[Serializable]
public class QualityLevel
{
    public string QualityName = string.Empty;
    public int QualitySettingsIndex;
    public float ParticleLevel;
    public bool CockpitRain;
    public string CloudResource = string.Empty;
    public bool ForceMemoryRelease;
    public float OtherAircraftDistanceFromAirportLimit;
    public float TimeScaleMultiplier;
    public bool UseDayCycleOnMapShader;

    public QualityLevel()
    {
    }

    public QualityLevel(string qualityName, int qualitySettingsIndex, float particleLevel, bool cockpitRain, string cloudResource,
                        bool forceMemoryRelease, float otherAircraftDistanceFromAirportLimit, float timeScaleMultiplier, bool useDayCycleOnMapShader)
    {
        QualityName = qualityName;
        QualitySettingsIndex = qualitySettingsIndex;
        ParticleLevel = particleLevel;
        CockpitRain = cockpitRain;
        CloudResource = cloudResource;
        ForceMemoryRelease = forceMemoryRelease;
        OtherAircraftDistanceFromAirportLimit = otherAircraftDistanceFromAirportLimit;
        TimeScaleMultiplier = timeScaleMultiplier;
        UseDayCycleOnMapShader = useDayCycleOnMapShader;
    }

    public override string ToString()
    {
        return QualityName;
    }
}
