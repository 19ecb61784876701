/// <summary>
/// Holds the script until the world has loaded the airport with the given ident (it is among
/// RW_WorldManager's loaded airports), so the steps after it can use its runways.
/// </summary>
public class LevelStep_WaitForAirportLoaded : LevelStep
{
	private string airportIdent;

	public LevelStep_WaitForAirportLoaded(string _airportIdent)
		: base(null)
	{
		airportIdent = _airportIdent;
	}

	public override bool isAccomplished()
	{
		if (RW_WorldManager.instance == null)
			return false;
		return RW_WorldManager.instance.LoadedAirports.Exists(a => a != null && a.Ident == airportIdent);
	}
}
