/// <summary>
/// Sets the fuel quantity of the left or right tank, whichever was given, to zero when the step
/// initializes. The step carries no message and does not override isAccomplished.
/// </summary>
public class LevelStep_RemoveFuel : LevelStep
{
    FuelManager.TankPosition tank;
    public LevelStep_RemoveFuel(FuelManager.TankPosition _tankPosition)
        : base(null)
    {
        tank = _tankPosition;
    }

    public override void Init()
    {
        base.Init();
        if (tank == FuelManager.TankPosition.Left)
        {
            Level.ActiveLevel.ActiveAircraft.fuelManager.leftQuantity = 0;
        }
        if (tank == FuelManager.TankPosition.Right)
        {
            Level.ActiveLevel.ActiveAircraft.fuelManager.rightQuantity = 0;
        }
    }
}
