/*
 * A step passes when the distance reported by RW_NavigationManager's NavigationState crosses
 * meterDistanceToReach. The direction comes either from the constructor, when it receives
 * _increaseToReach, or from Init, when it does not.
 */
using UnityEngine;

public class LevelStep_ReachNextFlightPointDistance : LevelStep
{

    bool increaseToReach;
    private float meterDistanceToReach = 1000;
    /// <summary>
    /// True only when the constructor fixed the direction. This keeps Init from overriding it.
    /// </summary>
    bool initOnCtor;

    public LevelStep_ReachNextFlightPointDistance(TextMessageEntity _message, float _meterDistanceToReach)
        : this(_message, _meterDistanceToReach, null, null, null) { }

    public LevelStep_ReachNextFlightPointDistance(TextMessageEntity _message, float _meterDistanceToReach, bool _increaseToReach)
        : this(_message, _meterDistanceToReach, _increaseToReach, null, null, null) { }

    public LevelStep_ReachNextFlightPointDistance(TextMessageEntity _message, float _meterDistanceToReach, string _tutorialControlName, string _tutorialVerb, TextMessagePool _solicit)
                : base(_message, _tutorialControlName, _tutorialVerb, _solicit)
    {
        meterDistanceToReach = _meterDistanceToReach;
    }

    public LevelStep_ReachNextFlightPointDistance(TextMessageEntity _message, float _meterDistanceToReach, bool _increaseToReach, string _tutorialControlName, string _tutorialVerb, TextMessagePool _solicit)
                : base(_message, _tutorialControlName, _tutorialVerb, _solicit)
    {
        meterDistanceToReach = _meterDistanceToReach;
        increaseToReach = _increaseToReach;
        initOnCtor = true;
    }



    public override void Init()
    {
        base.Init();
        if (!initOnCtor)
            this.increaseToReach = RW_NavigationManager.instance.NavigationState.Distance < meterDistanceToReach;
    }


    public override bool isAccomplished()
    {
        if (increaseToReach)
        {
            // Both comparisons include the threshold itself.
            return RW_NavigationManager.instance.NavigationState.Distance >= meterDistanceToReach;
        }
        else
        {
            return RW_NavigationManager.instance.NavigationState.Distance <= meterDistanceToReach;
        }
    }
}
