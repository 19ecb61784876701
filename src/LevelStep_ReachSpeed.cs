/*
 * A step passes when the aircraft speed crosses a target from a chosen side, allowing a margin of
 * tollerance. When asked to slow down with evidence enabled, Init highlights the brake and
 * throttle controls of the current panel, and StopTutorial removes those highlights.
 */
using UnityEngine;

public class LevelStep_ReachSpeed : LevelStep
{
    bool initialized;
    bool increaseToReach;
    /// <summary>
    /// Records whether a constructor fixed the direction. When it did not, Init picks the direction
    /// from the current speed.
    /// </summary>
    bool increaseToReachOnConstructor;
    float targetSpeed;

    /// <summary>
    /// Margin that lets the step pass slightly early. Example: with a target of 100, climbing
    /// passes above 98 and slowing passes below 102.
    /// </summary>
    float tollerance = 2;
    string brakeVerb = "brake";
    /// <summary>
    /// The constructor only allows this when slowing down is required.
    /// </summary>
    bool speedAndBrakeEvidence = false;

    SingleControlManager brakeControl;
    SingleControlManager inversoriControl;

    public LevelStep_ReachSpeed(TextMessageEntity _message, float _speed)
    : base(_message)
    {
        targetSpeed = _speed;
    }

    public LevelStep_ReachSpeed(TextMessageEntity _message, float _speed, bool _increaseToReach)
    : base(_message)
    {
        targetSpeed = _speed;
        increaseToReach = _increaseToReach;
        increaseToReachOnConstructor = true;
    }

    public LevelStep_ReachSpeed(TextMessageEntity _message, float _speed, bool _increaseToReach,
        bool _speedAndBrakeEvidence)
    : base(_message)
    {
        targetSpeed = _speed;
        increaseToReach = _increaseToReach;
        increaseToReachOnConstructor = true;
        this.speedAndBrakeEvidence = _speedAndBrakeEvidence && !increaseToReach;
    }

    public LevelStep_ReachSpeed(TextMessageEntity _message, float _speed,
                                string _tutorialControlName, string _tutorialVerb)
        : base(_message, _tutorialControlName, _tutorialVerb, null)
    {
        targetSpeed = _speed;
    }

    public LevelStep_ReachSpeed(TextMessageEntity _message, float _speed, bool _increaseToReach,
                                string _tutorialControlName, string _tutorialVerb)
        : base(_message, _tutorialControlName, _tutorialVerb, null)
    {
        targetSpeed = _speed;
        increaseToReach = _increaseToReach;
        increaseToReachOnConstructor = true;
    }

    public override void Init()
    {
        base.Init();
        if (!increaseToReachOnConstructor)
        {
            increaseToReach = StateManager.ActiveStateManager.Speed < targetSpeed;
        }
        initialized = true;
        if (speedAndBrakeEvidence)
        {
            if (!increaseToReach)
            {
                // Each panel index has its own control names. Panel 1 has no brake control, panel
                // 2 uses the "down" verb for its brake, and any other index, such as 3, highlights
                // nothing.
                switch (Level.ActiveLevel.CurrentPanelIndex)
                {
                    case 0:
                        brakeControl = Manager.instance.getControl("0_Gear_And_AirBrakeBR");
                        inversoriControl = Manager.instance.getControl("0_Throttle");
                        break;
                    case 1:
                        inversoriControl = Manager.instance.getControl("1_Engine1");
                        break;
                    case 2:
                        brakeControl = Manager.instance.getControl("2_SimpleBrakeBR");
                        brakeVerb = "down";
                        inversoriControl = Manager.instance.getControl("2_Throttle");
                        break;
                    case 4:
                        brakeControl = Manager.instance.getControl("4_Gear_And_AirBrakeBR");
                        inversoriControl = Manager.instance.getControl("4_Throttle");
                        break;
                    case 5:
                        brakeControl = Manager.instance.getControl("5_Gear_And_AirBrakeBR");
                        inversoriControl = Manager.instance.getControl("5_Throttle");
                        break;
                }

                // The null checks cover panels that did not assign one of the controls.
                if (brakeControl != null)
                    brakeControl.Evidence(brakeVerb);
                if (inversoriControl != null)
                    inversoriControl.Evidence("down");
            }
        }

    }

    public override bool isAccomplished()
    {
        if (initialized)
        {
            // Both tests are strict, against target - tollerance when climbing and target +
            // tollerance when slowing.
            if (increaseToReach)
            {
                return StateManager.ActiveStateManager.Speed > targetSpeed - tollerance;
            }
            else
            {
                return StateManager.ActiveStateManager.Speed < targetSpeed + tollerance;
            }
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Also clears the control highlights set in Init, in addition to the base tutorial.
    /// </summary>
    protected override void StopTutorial()
    {
        base.StopTutorial();
        if (brakeControl != null)
            brakeControl.StopEvidence();
        if (inversoriControl != null)
            inversoriControl.StopEvidence();
    }
}
