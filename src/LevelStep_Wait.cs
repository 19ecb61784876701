using UnityEngine;

/// <summary>
/// A pause in the script: done once the given seconds of game time have passed since the step
/// started. Game time stops while the level is paused, so the wait stops too.
/// </summary>
public class LevelStep_Wait : LevelStep
{
	private float seconds;

	public LevelStep_Wait(float _seconds)
		: base(null)
	{
		seconds = _seconds;
	}

	public override bool isAccomplished()
	{
		// initTime stays float.MaxValue until Init, so the step never ends before it starts.
		return Time.time > initTime + seconds;
	}
}
