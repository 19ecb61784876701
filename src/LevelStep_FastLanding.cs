using UnityEngine;

public class LevelStep_FastLanding : LevelStep_Challenge
{
    private float startTime;

    public LevelStep_FastLanding()
        : base()
    {
    }

    /// <summary>
    /// Initialize this instance of the class.
    /// </summary>
    public override void Init()
    {
        base.Init();
        startTime = Time.time;
    }

    /// <summary>
    /// Update this instance of the class.
    /// </summary>
    public override void Update()
    {
        // Rewritten with the elapsed time on every Update, including after completion.
        Result = Time.time - startTime;
        // Stopping on the runway or at the gate both end the challenge.
        if (aircraft.Stato == eAereoState.ATTERRATOFERMO || aircraft.Stato == eAereoState.ATTERRATOGATE)
        {
            IsCompleted = true;
            OnResultSettled.InvokeSafe();
        }

        base.Update();
    }

    /// <summary>
    /// This method checks if the steps is accomplished.
    /// </summary>
    /// <returns> True if the step is accomplished. </returns>
    public override bool isAccomplished()
    {
        return IsCompleted;
    }
}
