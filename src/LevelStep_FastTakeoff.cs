using UnityEngine;

/// <summary>
/// This class describes a challenge, in which the player must
/// take-off and reach <paramref name="_targetFeetAltitude"/> as fast as possible.
/// </summary>
public class LevelStep_FastTakeoff : LevelStep_Challenge
{
    private float startY;
    private bool started;
    private float startTime;
    private float targetFeetAltitude;
    /// <summary>
    /// Initializes a new instance of the <see cref="LevelStep_FastTakeoff"/> class.
    /// </summary>
    /// <param name="_targetFeetAltitude">The target altitude in feet from the take off to reach.</param>
    public LevelStep_FastTakeoff(float _targetFeetAltitude)
		:base()
	{
        targetFeetAltitude = _targetFeetAltitude;
	}

    /// <summary>
    /// Initialize this instance of the class.
    /// </summary>
    public override void Init()
	{
        base.Init();
        // Zeroed so that the timer below starts only once the aircraft actually moves.
        StateManager.ActiveStateManager.Speed = 0;
    }

    /// <summary>
    /// Update this instance of the class.
    /// </summary>
    public override void Update()
	{

		// The clock, the start height and the flown distance are set once, at the first Update
		// with speed above 1.
		if (!started && StateManager.ActiveStateManager.Speed > 1) {
			startY = StateManager.ActiveStateManager.AircraftPosition.y;
			StateManager.ActiveStateManager.distanceFlied = 0;
			startTime = Time.time;
			started = true;
		}

		if (started) {
			Result = Time.time - startTime;
			// Needs INVOLO as well as the climb, so height gained on the ground does not count.
			if (aircraft.Stato == eAereoState.INVOLO && StateManager.ActiveStateManager.AircraftPosition.y - startY >= targetFeetAltitude * Conversions.FeetToMeters) {
				IsCompleted = true;
			}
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
