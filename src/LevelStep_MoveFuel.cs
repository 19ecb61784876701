/*
 * Completes when the chosen tank's fuel ratio crosses a target level, in whichever direction Init
 * finds it must move. The 4_MoveFuel control is highlighted with the verb down for the left tank
 * and up otherwise.
 */
using UnityEngine;

public class LevelStep_MoveFuel : LevelStep
{
	private FuelManager.TankPosition tankPosition;

	private float currentLevel;

	private bool increaseToReach;

	private float targetLevel;

	public LevelStep_MoveFuel(TextMessageEntity _message, FuelManager.TankPosition _tankPosition, float level)
        : base(_message)
	{
		this.tankPosition = _tankPosition;
		this.targetLevel = level;
		tutorialControlName = "4_MoveFuel";
		tutorialVerb = _tankPosition == FuelManager.TankPosition.Left ? "down" : "up";
	}
	
	public override void Init()
    {
		base.Init();
		this.currentLevel = Level.ActiveLevel.ActiveAircraft.fuelManager.getTankRatio(this.tankPosition);
		// Example: ratio 0.3 and target 0.5 set increaseToReach, so the step ends at 0.5 or above.
		// A ratio already equal to the target picks the decreasing test and ends on the first
		// check.
		this.increaseToReach = (this.targetLevel > this.currentLevel);
	}
	
	public override bool isAccomplished()
	{
		this.currentLevel = Level.ActiveLevel.ActiveAircraft.fuelManager.getTankRatio(this.tankPosition);
		if (this.increaseToReach)
        {
			return this.currentLevel >= this.targetLevel;
		}
		return this.currentLevel <= this.targetLevel;
	}
}
