using System;

/// <summary>
/// This class is a base class for the steps produced by challenges.
/// </summary>
public abstract class LevelStep_Challenge : LevelStep
{
    /// <summary>
    /// This is the value assigned to <see cref="Result"/> to signal the fact that the result is invalid.
    /// </summary>
    public const float INVALID_RESULT = -1;

    #region PROTECTED_FIELDS
    /// <summary>
    /// Cached in Init so that Update reads the aircraft that was active when the step started.
    /// </summary>
    protected Aircraft aircraft;
    #endregion PROTECTED_FIELDS

    #region PUBLIC_PROPERTIES

    /// <summary>
    /// Gets a value indicating whether this <see cref="LevelStep_Challenge"/> is completed.
    /// </summary>
    /// <value><c>true</c> if completed; otherwise, <c>false</c>.</value>
    public bool IsCompleted { get; protected set; }

    #endregion PUBLIC_PROPERTIES

    #region PROPERTIES
    /// <summary>
    /// Holds INVALID_RESULT until a subclass settles a value. LevelStep_CheckChallenge treats that
    /// value as a loss.
    /// </summary>
    public float Result
    {
        get { return result; }
        set { result = value; }
    }
    #endregion PROPERTIES

    #region PRIVATE_FIELDS
    private float result = INVALID_RESULT;
    #endregion PRIVATE_FIELDS

    #region EVENTS
    /// <summary>
    /// Occurs when the result of the challenge has been settled.
    /// </summary>
    public Action OnResultSettled;
    #endregion EVENTS

    #region PUBLIC_METHODS

    /// <summary>
    /// Initialize this instance of the class.
    /// </summary>
    public override void Init()
    {
        // Taken each time the step starts, so a restarted challenge picks up whichever aircraft is
        // then active.
        aircraft = Level.ActiveLevel.ActiveAircraft;
    }
    #endregion PUBLIC_METHODS

    #region CONSTRUCTORS

    protected LevelStep_Challenge()
        :base()
    {

    }
    #endregion CONSTRUCTORS
}
