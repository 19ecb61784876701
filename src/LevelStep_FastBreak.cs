using UnityEngine;

/// <summary>
/// This class describes a step, in which the player must
/// use the speed-brake and the inverse-trust and, in less then
/// 13 seconds, slow down without sinking 3000 ft below the starting altitude.
/// </summary>
public class LevelStep_FastBreak : LevelStep
{
    private const float TARGET_TIME = 13f;
    /// <summary>
    /// In the log's units (Speed / 0.514444) this is 300.
    /// </summary>
    private const float TARGET_SPEED = 154.33319f;
    /// <summary>
    /// In the log's units (divided by 0.3048) this is 3000. The aircraft must not sink this far
    /// below startAlt.
    /// </summary>
    private const float TARGET_ALT = 914.4f;

    private float startAlt;
    private float startBreak;

    /// <summary>
    /// Initializes a new instance of the <see cref="LevelStep_FastBreak"/> class.
    /// </summary>
    /// <param name="_message">A key for the <see cref="LevelStep._message"/>.</param>

    public LevelStep_FastBreak(TextMessageEntity _message)
		:base(_message) 
	{
		
	}

    /// <summary>
    /// Initialize this instance of the class.
    /// </summary>
    public override void Init()
    {
        base.Init();
        // Zero means the timer has not started. The run begins on the first check with both
        // reversers and airbrake engaged.
        startBreak = 0;
    }

    /// <summary>
    /// This method checks if the steps is accomplished.
    /// </summary>
    /// <returns> True if the step is accomplished. </returns>
    public override bool isAccomplished()
    {
        if (startBreak == 0)
        {
            if (InputManager.ActiveInputManager.Inversori > 0.0f &&
                InputManager.ActiveInputManager.Airbrake > 0.0f)
            {
                startAlt = StateManager.ActiveStateManager.AircraftPosition.y;
                startBreak = Time.time;
                Debug.Log("START!:" + StateManager.ActiveStateManager.Speed);
            }
        }
        else
        {
            Debug.Log(string.Format("CHECK! {0:0} {1:0} {2:0}", Time.time - startBreak, StateManager.ActiveStateManager.Speed / 0.514444f, (StateManager.ActiveStateManager.AircraftPosition.y - startAlt) / 0.3048f));
            // All three conditions must hold at once. After TARGET_TIME has passed this can no
            // longer succeed until Init clears startBreak.
            if (Time.time - startBreak < TARGET_TIME && StateManager.ActiveStateManager.Speed < TARGET_SPEED && startAlt - StateManager.ActiveStateManager.AircraftPosition.y < TARGET_ALT)
            {
                return true;
            }
        }
        return false;
    }
}
