/*
 * A challenge step that records, in Result, the sink rate at the moment the aircraft enters the
 * ATERRA state. It completes when the aircraft stops or reaches the gate.
 */
using UnityEngine;

public class LevelStep_SoftLanding : LevelStep_Challenge
{
    private eAereoState previousState;

    public override void Init()
    {
        base.Init();
        this.previousState = this.aircraft.Stato;
    }

    public override void Update()
    {
        // Only the frame of the transition counts, because previousState is updated on every
        // Update.
        if(previousState != eAereoState.ATERRA && aircraft.Stato == eAereoState.ATERRA)
        {
            // Vertical speed is negated and clamped to 0 to 5000, so climbing values count as 0.
            var currentVerticalSpeedRounded = Mathf.Clamp( - StateManager.ActiveStateManager.VerticalSpeed, 0f, 5000f /*5k max*/);
            if(currentVerticalSpeedRounded > Result)
            {
                Result = currentVerticalSpeedRounded;
                OnResultSettled.InvokeSafe();
            }
        }

        previousState = aircraft.Stato;

        if (aircraft.Stato == eAereoState.ATTERRATOFERMO || aircraft.Stato == eAereoState.ATTERRATOGATE)
        {
            IsCompleted = true;
        }

        base.Update();
    }

    public override bool isAccomplished()
    {
        return IsCompleted;
    }
}
