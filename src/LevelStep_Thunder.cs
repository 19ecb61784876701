/*
 * A step that plays the thunder clip and flickers the scene ambient light for about one second,
 * then restores the colour saved in Init.
 */
using System;
using UnityEngine;

public class LevelStep_Thunder : LevelStep
{

    Color originalAmbientColor;
    public LevelStep_Thunder() : base(null)
    {
        audioClipName = "thunder";
        delayFromAudioClip = 0;
    }
    public override void Init()
    {
        base.Init();
        originalAmbientColor = RenderSettings.ambientLight;
    }
    public override bool isAccomplished()
    {
        // initTime equal to float.MaxValue means the step's start time has not been set yet, so
        // the step waits.
        if (initTime == float.MaxValue)
            return false;
        if (Time.time - initTime > 1)
        {
            RenderSettings.ambientLight = originalAmbientColor;
            return true;
        }

        float flashValue = UnityEngine.Random.Range(0f, 1f);
        // Each channel is set to 1 - flashValue, giving a random grey level on every poll.
        RenderSettings.ambientLight = Color.white - new Color(flashValue, flashValue, flashValue);
        return false;
    }
}
