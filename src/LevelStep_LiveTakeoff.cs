/// <summary>
/// Takeoff step for a live flight. Once the aircraft is INVOLO with Velocita above 50 and altitude
/// above minAltitude, it shows and refreshes the flight path ribbon and clears LockedGate and the
/// speed label. It then shows a localized tower departure message naming airline, flight number and
/// SID or Vector, and completes. Until then, the game ends if every engine is Broken or Fired. Init
/// must run first to cache the aircraft and engines.
/// </summary>
public class LevelStep_LiveTakeoff : LevelStep
{
    private Aircraft activeAircraft;
    private Engine[] engines;

    public float minAltitude = 200;

	public LevelStep_LiveTakeoff()
	{
	}
	
	public override void Init()
	{
		base.Init();
        this.activeAircraft = Level.ActiveLevel.ActiveAircraft;
        this.engines = Level.ActiveLevel.ActiveAircraft.goEngineManager.engines;
    }

	public override bool isAccomplished()
	{
        if (activeAircraft.Stato == eAereoState.INVOLO && activeAircraft.Velocita > 50f && StateManager.ActiveStateManager.Altitude > minAltitude)
        {
            Level_LiveBase live = Level.ActiveLevel as Level_LiveBase;
            if (live != null)
            {
                live.flightPathRibbonVisible = true;
                live.RefreshFlightPath();

                live.LockedGate = null;
            }

            RW_NavigationManager.instance.NavigationState.CSpeedLabel = string.Empty;

            string txtKey = "com_departure";
            string txt = string.Format(Localization.Get(txtKey), RW_Main.Flight.airlineData.Name, RW_Main.Flight.flightNumber);

            txt += (RW_Main.Flight.Sid != null ? " SID " + RW_Main.Flight.Sid.Name : " Vector");

            TextMessageEntity message = TextMessageEntity.CreateLocalized(txt, TextMessageEntity.Character.Tower, TextMessageEntity.MessageUrgency.Moderate, 6f, true);
            message.Show();

            return true;
        }

        // The flag starts true, so the AND stays true only when each engine is Broken or Fired; an
        // empty engine array also counts as all broken.
        bool allMotorsBroken = true;
        for (int i = 0; i < engines.Length; i++)
        {
            allMotorsBroken = allMotorsBroken && (engines[i].state == Engine.EngineState.Broken || engines[i].state == Engine.EngineState.Fired);
        }

        if (allMotorsBroken)
        {
            Level.ActiveLevel.GameOver();
        }

        return false;
	}
}
