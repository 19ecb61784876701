using UnityEngine;

/// <summary>
/// This class create a level step that check the autopilot vertical speed or the altitude of the target.
/// </summary>
public class LevelStep_Autopilot_VS : LevelStep
{
    #region PRIVATE_FIELDS
    // target altitude, the step end when the altitude
    // is reached.
    private float targetAlt;

    /// <summary>
    /// Vertical speed the autopilot must be set to when needRaise is false; it counts as matched
    /// within 0.01.
    /// </summary>
    private float targetVS;
    private bool forTakeoff; // is a takeoff step, the altitude must be greater

    private bool needRaise; // if the altitude to reach must be greater than the altitude

    /// <summary>
    /// Seconds gathered while the autopilot VS target matches targetVS. It is reset in Init and
    /// whenever autopilot VS mode is off.
    /// </summary>
    private float setCorrectFor;
    #endregion PRIVATE_FIELDS

    #region PUBLIC_CLASSES

    /// <summary>
    /// Initializes a new instance of the <see cref="LevelStep_Autopilot_VS"/> class.
    /// </summary>
    /// <param name="_message">The message to be presented to the player.</param>
    /// <param name="_targetAlt">The step las until this alt is reached.</param>
    /// <param name="_targetVS">The vertical speed to be set on the autopilot.</param>
    /// <param name="_needRaise">If false the autopilot vertical speed is checked instead of the altitude.</param>
    /// <param name="_forTakeoff">If true the target alt must be lower than the current one.</param>
    /// <param name="_tutorialControlName"> The tutorial control. </param>
    /// <param name="_tutorialVerb">The tuotiral Action.</param>
    public LevelStep_Autopilot_VS(TextMessageEntity _message, float _targetAlt, float _targetVS, bool _needRaise, bool _forTakeoff, string _tutorialControlName, string _tutorialVerb)
        : base(_message, _tutorialControlName, _tutorialVerb)
    {
        targetAlt = _targetAlt;
        forTakeoff = _forTakeoff;
        needRaise = _needRaise;
        targetVS = _targetVS;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="LevelStep_Autopilot_VS"/> class.
    /// </summary>
    /// <param name="_message">The message to be presented to the player.</param>
    /// <param name="_targetAlt">The step las until this alt is reached.</param>
    /// <param name="_targetVS">The vertical speed to be set on the autopilot.</param>
    /// <param name="_needRaise">If false the autopilot vertical speed is checked instead of the altitude.</param>
    /// <param name="_forTakeoff">If true the target alt must be lower than the current one.</param>
    public LevelStep_Autopilot_VS(TextMessageEntity _message, float _targetAlt, float _targetVS, bool _needRaise, bool _forTakeoff)
        : base(_message)
    {
        targetAlt = _targetAlt;
        forTakeoff = _forTakeoff;
        needRaise = _needRaise;
        targetVS = _targetVS;
    }

    /// <summary>
    /// Initialize this instance of the class.
    /// </summary>
    public override void Init()
    {
        base.Init();
        // Cleared so that a restarted step must hold the setting for a fresh second.
        setCorrectFor = 0;
    }

    /// <summary>
    /// This method checks if the steps is accomplished.
    /// </summary>
    /// <returns> True if the step is accomplished. </returns>
    public override bool isAccomplished()
    {
        if (InputManager.ActiveInputManager.isAutoPilot_VS_On)
        {
            if (!needRaise)
            {
                // Time builds up only on matching frames and is not cleared on a mismatch, so
                // short matches add together; e.g. two 0.6 s matches complete the step.
                if (Mathf.Abs(Level.ActiveLevel.ActiveAircraft.AutoPilot.vsTarget - targetVS) < 0.01f)
                {
                    setCorrectFor += Time.deltaTime;
                }
                return setCorrectFor > 1.0f;
            }

            // With forTakeoff the step ends once altitude rises above targetAlt; otherwise it ends
            // once altitude drops below it.
            if (forTakeoff)
            {
                return StateManager.ActiveStateManager.Altitude > targetAlt;
            }
            else
            {
                return StateManager.ActiveStateManager.Altitude < targetAlt;
            }
        }
        // Leaving autopilot VS mode discards the time gathered so far.
        setCorrectFor = 0;
        return false;
    }
    #endregion PUBLIC_CLASSES
}
