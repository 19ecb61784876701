/*
 * A takeoff step that passes once the aircraft is flying in the INVOLO state, faster than 10,
 * above minAltitude, and past a minimum distance flown since the step began.
 */
using UnityEngine;

public class LevelStep_TakeOff : LevelStep
{
    public float Distance;
    public float minAltitude;

    public LevelStep_TakeOff(TextMessageEntity _message, float _distance = 0f)
    : base(_message, null, null)
    {

        Distance = _distance;
        // This constructor alone defaults the minimum altitude to 200.
        minAltitude = 200;
    }

    public LevelStep_TakeOff(TextMessageEntity _message, float _distance, float _minAltitude)
    : base(_message)
    {

        Distance = _distance;
        minAltitude = _minAltitude;
    }

    public LevelStep_TakeOff(TextMessageEntity _message, float _distance, float _minAltitude,
        string _tutorialControl, string _tutorialVerb)
        : base(_message, _tutorialControl, _tutorialVerb, null)
    {
        Distance = _distance;
        minAltitude = _minAltitude;
    }

    public LevelStep_TakeOff(TextMessageEntity _message, float _distance, float _minAltitude,
                            string _tutorialControl, string _tutorialVerb, TextMessagePool p)
                                : base(_message, _tutorialControl, _tutorialVerb, p)
    {
        Distance = _distance;
        minAltitude = _minAltitude;
    }

    public override void Init()
    {
        // Resetting distanceFlied makes Distance count from the start of this step, not from
        // earlier flight.
        StateManager.ActiveStateManager.distanceFlied = 0;
        base.Init();
    }

    public override bool isAccomplished()
    {
        // All four conditions are strict comparisons.
        if (Level.ActiveLevel.ActiveAircraft.Stato == eAereoState.INVOLO && Level.ActiveLevel.ActiveAircraft.Velocita > 10 && StateManager.ActiveStateManager.Altitude > minAltitude && StateManager.ActiveStateManager.distanceFlied > Distance)
        {
            // On success, the step also clears the navigation speed label.
            RW_NavigationManager.instance.NavigationState.CSpeedLabel = string.Empty;
            return true;
        }
        return false;
    }
}
