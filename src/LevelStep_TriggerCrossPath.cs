using UnityEngine;

/// <summary>
/// Done once a crossing aircraft starts across the taxiway (CrossPathManager.OnAircraftStart).
/// The level may poll it before the step runs, so it listens from the first check on.
/// </summary>
public class LevelStep_TriggerCrossPath : LevelStep
{
	private CrossPathManager crossPathManager;
	private bool triggered;

	public LevelStep_TriggerCrossPath()
		: base(null)
	{
	}

	public override bool isAccomplished()
	{
		if (crossPathManager == null)
		{
			crossPathManager = Object.FindObjectOfType<CrossPathManager>();
			if (crossPathManager != null)
				crossPathManager.OnAircraftStart += OnAircraftStart;
		}
		return triggered;
	}

	private void OnAircraftStart(CrossPathAINav crossPathAi)
	{
		triggered = true;
		// Only the first crossing counts.
		crossPathManager.OnAircraftStart -= OnAircraftStart;
	}
}
