/*
 * Five level steps decide, each time isAccomplished is polled, whether the aircraft has met an
 * altitude, autopilot or navigation-target condition. Init fixes each target once from the current
 * StateManager altitude or heading. The delta, in-time and autopilot steps also round the altitude
 * target, write it into the message text, hand it to RW_NavigationManager as a custom altitude
 * target and hide the flight path ribbon; they clear that target again when they pass. Those three
 * steps count timeLeft down by Time.deltaTime and call GameOver once it drops below zero.
 */
using System;
using UnityEngine;

public class LevelStep_ReachAltitude : LevelStep
{
    /// <summary>
    /// Set in Init to true when the aircraft starts below the target. It decides whether success
    /// means climbing to at least the target or descending to at most it.
    /// </summary>
    bool increaseToReach;
    float targetAltitude;
    /// <summary>
    /// Guards isAccomplished so the step cannot pass before Init has chosen a direction.
    /// </summary>
    bool initialized;

    public LevelStep_ReachAltitude(TextMessageEntity _message, float _altitude)
    : base(_message)
    {
        targetAltitude = _altitude;
    }

    public LevelStep_ReachAltitude(TextMessageEntity _message, float _altitude,
        string _tutorialControlName, string _tutorialVerb,
        TextMessagePool _solicitMessagesPool)
        : base(_message, _tutorialControlName, _tutorialVerb, _solicitMessagesPool)
    {
        targetAltitude = _altitude;
    }

    public LevelStep_ReachAltitude(TextMessageEntity _message, float _altitude,
        string _tutorialControlName, string _tutorialVerb)
        : base(_message, _tutorialControlName, _tutorialVerb)
    {
        targetAltitude = _altitude;
    }

    public override void Init()
    {
        base.Init();
        // Example: at altitude 800 with target 1000, increaseToReach is true and the step passes
        // at 1000 or above. Starting exactly at the target gives false, so the "<=" test passes on
        // the first poll.
        this.increaseToReach = StateManager.ActiveStateManager.Altitude < targetAltitude;
        this.initialized = true;
    }
    public override bool isAccomplished()
    {
        if (initialized)
        {
            if (increaseToReach)
            {
                return StateManager.ActiveStateManager.Altitude >= targetAltitude;
            }
            else
            {
                return StateManager.ActiveStateManager.Altitude <= targetAltitude;
            }
        }
        else
        {
            // Before Init runs, the step never completes.
            return false;
        }
    }
}

public class LevelStep_ReachAltitudeDelta : LevelStep
{
    float altitudeDelta;
    float targetAltitude;
    bool increaseToReach;
    bool initialized;

    /// <summary>
    /// Half-width of the success window around targetAltitude. The comparison is strict, so a
    /// difference of exactly 20 does not pass.
    /// </summary>
    float tollerance = 20;

    /// <summary>
    /// The default is always overwritten by the constructor's _maxtime.
    /// </summary>
    float timeLeft = 10;

    public LevelStep_ReachAltitudeDelta(TextMessageEntity _message, float _altitudeDelta, float _maxtime)
        : this(_message, _altitudeDelta, _maxtime, null) { }

    public LevelStep_ReachAltitudeDelta(TextMessageEntity _message, float _altitudeDelta, float _maxtime, TextMessagePool messagePool)
    : base(_message, messagePool, null, null)
    {
        altitudeDelta = _altitudeDelta;
        timeLeft = _maxtime;
    }

    public override void Init()
    {
        // The one-time guard keeps a repeated Init from adding the delta again to the new altitude
        // and from formatting message.text a second time.
        if (!initialized)
        {
            targetAltitude = StateManager.ActiveStateManager.Altitude + altitudeDelta;
            // The target is converted by MapUtils.meterToFeetDivision and rounded to the nearest
            // hundred, then converted back. Example: if target / divisor is 1234, it becomes
            // 12.34, rounds to 12, gives 1200, and the target becomes 1200 * divisor. The message
            // shows 1200, while isAccomplished compares in the original unit.
            float metersRoutedToRound = Mathf.Round((targetAltitude / MapUtils.meterToFeetDivision) / 100) * 100;
            targetAltitude = metersRoutedToRound * MapUtils.meterToFeetDivision;
            increaseToReach = StateManager.ActiveStateManager.Altitude < targetAltitude;

            if (message != null)
                message.text = string.Format(message.text, RW_Main.Flight.flightNumber, metersRoutedToRound);

            RW_NavigationManager.instance.customAltitudeTarget = true;
            RW_NavigationManager.instance.NavigationState.targetAltitude = targetAltitude;
            // The cast result is used without a null check, so this step expects the active level
            // to be a Level_LiveBase.
            var ll = Level.ActiveLevel as Level_LiveBase;
            ll.flightPathRibbonVisible = false;
            ll.RefreshFlightPath();
            initialized = true;
        }
        // base.Init runs on every call, after the one-time setup.
        base.Init();
    }
    public override bool isAccomplished()
    {

        // The countdown is charged once per poll. After GameOver the method still goes on to test
        // the altitude.
        timeLeft -= Time.deltaTime;
        if (timeLeft < 0)
            Level.ActiveLevel.GameOver(Localization.Get("mission_fail_altitudefail"));


        if (increaseToReach)
        {

            // Both climbing and descending use the same two-sided window. Reaching it clears the
            // custom navigation target before reporting success.
            if (Mathf.Abs(StateManager.ActiveStateManager.Altitude - targetAltitude) < tollerance)
            {
                RW_NavigationManager.instance.customAltitudeTarget = false;
                RW_NavigationManager.instance.NavigationState.targetAltitude = 0;
                return true;
            }
        }
        else
        {

            if (Mathf.Abs(StateManager.ActiveStateManager.Altitude - targetAltitude) < tollerance)
            {
                RW_NavigationManager.instance.customAltitudeTarget = false;
                RW_NavigationManager.instance.NavigationState.targetAltitude = 0;
                return true;
            }

        }
        return false;
    }
}

public class LevelStep_ReachAltitudeInTime : LevelStep
{
    float targetAltitude;
    bool initialized;
    /// <summary>
    /// The default of 30 is replaced only by the constructor that takes _tollerance.
    /// </summary>
    float tollerance = 30;
    float timeLeft = 10;
    public LevelStep_ReachAltitudeInTime(TextMessageEntity _message, float _altitude, float _maxtime)
        : this(_message, _altitude, _maxtime, null) { }

    public LevelStep_ReachAltitudeInTime(TextMessageEntity _message, float _altitude, float _maxtime, TextMessagePool messagePool)
    : base(_message, messagePool, null, null)
    {
        targetAltitude = _altitude;
        timeLeft = _maxtime;
    }

    public LevelStep_ReachAltitudeInTime(TextMessageEntity _message, float _altitude, float _maxtime, float _tollerance, TextMessagePool messagePool)
    : base(_message, messagePool, null, null)
    {
        targetAltitude = _altitude;
        timeLeft = _maxtime;
        tollerance = _tollerance;
    }

    public override void Init()
    {
        if (!initialized)
        {
            // Here the target is an absolute altitude, rounded the same way as in the delta step.
            // No direction is recorded, so any approach into the window counts.
            float metersRoutedToRound = Mathf.Round((targetAltitude / MapUtils.meterToFeetDivision) / 100) * 100;
            targetAltitude = metersRoutedToRound * MapUtils.meterToFeetDivision;

            if (message != null)
                message.text = StringExt.Format(message.text, RW_Main.Flight.flightNumber, metersRoutedToRound);

            RW_NavigationManager.instance.customAltitudeTarget = true;
            RW_NavigationManager.instance.NavigationState.targetAltitude = targetAltitude;
            var ll = Level.ActiveLevel as Level_LiveBase;
            ll.flightPathRibbonVisible = false;
            ll.RefreshFlightPath();
            initialized = true;
        }
        base.Init();
    }
    public override bool isAccomplished()
    {

        timeLeft -= Time.deltaTime;
        if (timeLeft < 0)
            Level.ActiveLevel.GameOver(Localization.Get("mission_fail_altitudefail"));

        // Example: with a rounded target of 3000 and a tolerance of 30, the step passes for
        // altitudes strictly between 2970 and 3030.
        if (Mathf.Abs(StateManager.ActiveStateManager.Altitude - targetAltitude) < tollerance)
        {
            RW_NavigationManager.instance.customAltitudeTarget = false;
            RW_NavigationManager.instance.NavigationState.targetAltitude = 0;
            return true;
        }

        return false;
    }
}

/// <summary>
/// Passes when autopilot ALT is on, its value equals the rounded target exactly, and the aircraft
/// is within 50. Altitude, heading and speed are checked only when their inputs are above -1.
/// </summary>
public class LevelStep_ReachAutopilot : LevelStep
{
    /// <summary>
    /// A value of -1 or lower disables the altitude target. headingDelta and targetSpeed use the
    /// same -1 convention.
    /// </summary>
    float altitudeDelta;
    float headingDelta;
    bool initialized;

    const int AutopilotPanelIndex = 3;
    /// <summary>
    /// True while the player is not on the panel at AutopilotPanelIndex. The first poll after the
    /// player switches stops the tutorial.
    /// </summary>
    bool needChangePanel;

    public LevelStep_ReachAutopilot(TextMessageEntity _message, float _altitudeDelta, float _headingDelta, float _speed, float _maxtime)
        : this(_message, _altitudeDelta, _headingDelta, _speed, _maxtime, null) { }

    float timeLeft = 10;

    public float targetSpeed { get; private set; }

    public LevelStep_ReachAutopilot(TextMessageEntity _message, float _altitudeDelta, float _headingDelta, float _speed, float _maxtime, TextMessagePool messagePool)
    : base(_message, messagePool, null, null)
    {
        altitudeDelta = _altitudeDelta;
        headingDelta = _headingDelta;
        targetSpeed = _speed;
        timeLeft = _maxtime;
    }
    public float targetAltitude { get; private set; }
    public float targetHeading { get; private set; }
    public override void Init()
    {
        if (!initialized)
        {
            // This stays -1 when the altitude target is disabled, and that -1 is what the message
            // shows.
            float metersRouted = -1;
            if (altitudeDelta > -1)
            {
                targetAltitude = StateManager.ActiveStateManager.Altitude + altitudeDelta;
                metersRouted = Mathf.Round((targetAltitude / MapUtils.meterToFeetDivision) / 100) * 100;
                targetAltitude = metersRouted * MapUtils.meterToFeetDivision;
            }
            else
                targetAltitude = -1;
            if (headingDelta > -1)
            {
                // The integer Random.Range(-2, 2) yields -2 to 1. Mathf.Sign maps -2 and -1 to -1,
                // and 0 and 1 to +1, so a left or right turn is equally likely. The size of the
                // turn lies between half of headingDelta and all of it.
                float realHeadingDeltaDegree = Mathf.Sign(UnityEngine.Random.Range(-2, 2)) * UnityEngine.Random.Range(headingDelta / 2, headingDelta);
                // Rounding to whole degrees lets the exact HDG comparison below succeed. Example:
                // a heading of 350 plus a turn of 30 gives 380, which Mathf.Repeat wraps to 20.
                targetHeading = Mathf.Repeat(Mathf.Round(StateManager.ActiveStateManager.AircraftEulerAngles.y + realHeadingDeltaDegree), 360);
            }
            else
                targetHeading = -1;
            if (message != null)
                message.text = StringExt.Format(message.text, RW_Main.Flight.flightNumber, metersRouted, targetHeading, targetSpeed);

            RW_NavigationManager.instance.customAltitudeTarget = true;
            RW_NavigationManager.instance.NavigationState.targetAltitude = targetAltitude;
            var ll = Level.ActiveLevel as Level_LiveBase;
            ll.flightPathRibbonVisible = false;
            ll.RefreshFlightPath();
            initialized = true;
        }
        base.Init();

        // Re-evaluated on every Init. Off the target panel, the tutorial points at the "SwitchL"
        // control; on it, the tutorial is stopped and its fields are cleared.
        needChangePanel = Level.ActiveLevel.CurrentPanelIndex != AutopilotPanelIndex;
        if (needChangePanel)
        {
            tutorialControlName = "SwitchL";
            tutorialVerb = "Tut" + 0;
        }
        else
        {
            StopTutorial();
            tutorialControlName = string.Empty;
            tutorialVerb = string.Empty;
        }
    }


    public override bool isAccomplished()
    {
        if (needChangePanel && Level.ActiveLevel.CurrentPanelIndex == AutopilotPanelIndex)
        {
            StopTutorial();
            needChangePanel = false;
        }

        timeLeft -= Time.deltaTime;
        if (timeLeft < 0)
            Level.ActiveLevel.GameOver(Localization.Get("mission_fail_autopilotfail"));

        // The altitude condition holds outright when disabled. Otherwise ALT must be on, its value
        // must equal targetAltitude exactly, and the aircraft must be within 50 of it.
        if (!(altitudeDelta > -1) || (InputManager.ActiveInputManager.isAutoPilot_ALT_On
            && InputManager.ActiveInputManager.autoPilot_ALT_Value == targetAltitude
            && Mathf.Abs(StateManager.ActiveStateManager.Altitude - targetAltitude) <= 50))
        {
            if (headingDelta > -1)
            {
                // Mathf.DeltaAngle handles wrap-around. For example, an aircraft at 359 and a
                // target of 1 differ by 2 degrees, which is within the allowed 5.
                if (!InputManager.ActiveInputManager.isAutoPilot_HDG_On || InputManager.ActiveInputManager.autoPilot_HDG_Value != targetHeading || Mathf.Abs(Mathf.DeltaAngle(StateManager.ActiveStateManager.AircraftEulerAngles.y, targetHeading)) > 5)
                {
                    return false;
                }
            }

            if (targetSpeed > -1)
            {
                // The speed target is multiplied by MapUtils.meterToKnotDivision. The autopilot
                // SPD value must lie within 1 of the result, and the actual speed within 10.
                if (!InputManager.ActiveInputManager.isAutoPilot_SPD_On || Mathf.Abs(InputManager.ActiveInputManager.autoPilot_SPD_Value - (targetSpeed * MapUtils.meterToKnotDivision)) > 1 || Mathf.Abs(StateManager.ActiveStateManager.Speed - (targetSpeed * MapUtils.meterToKnotDivision)) > 10)
                {
                    return false;
                }
            }
            // The custom altitude target is cleared only after every enabled check has passed.
            RW_NavigationManager.instance.customAltitudeTarget = false;
            RW_NavigationManager.instance.NavigationState.targetAltitude = 0;
            return true;
        }

        return false;
    }
}

public class LevelStep_ReachIdealAltitude : LevelStep
{
    /// <summary>
    /// Half-width of the window around the navigation target altitude. It is replaced by any
    /// constructor that takes _tolerance.
    /// </summary>
    float tolerance = 10;

    public LevelStep_ReachIdealAltitude(TextMessageEntity _message)
    : base(_message)
    {
    }

    public LevelStep_ReachIdealAltitude(TextMessageEntity _message, float _tolerance)
    : base(_message)
    {
        this.tolerance = _tolerance;
    }

    public LevelStep_ReachIdealAltitude(TextMessageEntity _message,
        string _tutorialControlName, string _tutorialVerb,
        TextMessagePool _solicitMessagesPool)
        : base(_message, _tutorialControlName, _tutorialVerb, _solicitMessagesPool)
    {
    }

    public LevelStep_ReachIdealAltitude(TextMessageEntity _message, float _tolerance,
        string _tutorialControlName, string _tutorialVerb,
        TextMessagePool _solicitMessagesPool)
        : base(_message, _tutorialControlName, _tutorialVerb, _solicitMessagesPool)
    {
        this.tolerance = _tolerance;
    }

    public LevelStep_ReachIdealAltitude(TextMessageEntity _message,
                                        string _tutorialControlName, string _tutorialVerb)
        : base(_message, _tutorialControlName, _tutorialVerb)
    {
    }

    public LevelStep_ReachIdealAltitude(TextMessageEntity _message, float _tolerance,
                                        string _tutorialControlName, string _tutorialVerb)
        : base(_message, _tutorialControlName, _tutorialVerb)
    {
        this.tolerance = _tolerance;
    }


    public override bool isAccomplished()
    {
        // Reads the target from NavigationState, so the step follows whatever target is current
        // while it is polled, not a value captured at Init.
        return Mathf.Abs(StateManager.ActiveStateManager.Altitude - RW_NavigationManager.instance.NavigationState.targetAltitude) < tolerance;
    }
}
