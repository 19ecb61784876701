/// <summary>
/// Cockpit control panels. The values are the panel indexes the levels switch to.
/// </summary>
public static class RW_ControlManager
{
	public enum PanelsType
	{
		/// <summary>Main panel: throttle, brakes and gear.</summary>
		DEFAULT = 0,
		/// <summary>Overhead panel: engine switches, starters and fire switches.</summary>
		HIGH = 1,
		/// <summary>Full panel with flaps.</summary>
		FULL = 2
	}
}
