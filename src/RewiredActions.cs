/*
 * Gives code named integer ids for input actions, and each ActionIdFieldInfo attribute attaches
 * the action's category and friendly name. The numbers must match the action ids defined in the
 * Rewired input configuration. They are neither contiguous nor in declaration order, so no id can
 * be inferred from its position in this list.
 */
using Rewired.Dev;

/// <summary>
/// Every action sits in the Default category. Ids 4, 10, 22, 23 and 27 are not used here, and the
/// highest id is 34.
/// </summary>
public static class RewiredActions
{
	[ActionIdFieldInfo(categoryName = "Default", friendlyName = "Move Horizontal")]
	public const int Move_Horizontal = 0;

	[ActionIdFieldInfo(categoryName = "Default", friendlyName = "Move Vertical")]
	public const int Move_Vertical = 1;

	/// <summary>
	/// The friendly name covers OK, Start and Select, but the constant is named only Start.
	/// </summary>
	[ActionIdFieldInfo(categoryName = "Default", friendlyName = "Ok Start Select")]
	public const int Start = 2;

	[ActionIdFieldInfo(categoryName = "Default", friendlyName = "Back")]
	public const int Back = 3;

	[ActionIdFieldInfo(categoryName = "Default", friendlyName = "Look Horizontal")]
	public const int Look_Horizontal = 8;

	[ActionIdFieldInfo(categoryName = "Default", friendlyName = "Look Vertical")]
	public const int Look_Vertical = 9;

	/// <summary>
	/// Id 5 is declared after 8 and 9, and id 4 is left unused between Back and this action.
	/// </summary>
	[ActionIdFieldInfo(categoryName = "Default", friendlyName = "Reset View")]
	public const int Reset_View = 5;

	[ActionIdFieldInfo(categoryName = "Default", friendlyName = "Rudder")]
	public const int Rudder = 11;

	/// <summary>
	/// The digital brake has the highest id, 34, while the analog Brake uses 12.
	/// </summary>
	[ActionIdFieldInfo(categoryName = "Default", friendlyName = "Brake Digital")]
	public const int Brake_Digital = 34;

	[ActionIdFieldInfo(categoryName = "Default", friendlyName = "Brake")]
	public const int Brake = 12;

	[ActionIdFieldInfo(categoryName = "Default", friendlyName = "Flaps Analog Control")]
	public const int Flaps = 13;

	/// <summary>
	/// The digital flap ids are 26 for up and 28 for down, skipping 27.
	/// </summary>
	[ActionIdFieldInfo(categoryName = "Default", friendlyName = "Flap Digital Up")]
	public const int Flap_Digital_Up = 26;

	[ActionIdFieldInfo(categoryName = "Default", friendlyName = "Flap Digital Down")]
	public const int Flap_Digital_Down = 28;

	/// <summary>
	/// The digital throttle ids run in reverse: up is 30 and down is 29.
	/// </summary>
	[ActionIdFieldInfo(categoryName = "Default", friendlyName = "Throttle Digital Up")]
	public const int Throttle_Digital_Up = 30;

	[ActionIdFieldInfo(categoryName = "Default", friendlyName = "Throttle Digital Down")]
	public const int Throttle_Digital_Down = 29;

	[ActionIdFieldInfo(categoryName = "Default", friendlyName = "Throttle Analog Control")]
	public const int Throttle = 14;

	[ActionIdFieldInfo(categoryName = "Default", friendlyName = "Landing Gear Up Down")]
	public const int Gear = 15;

	[ActionIdFieldInfo(categoryName = "Default", friendlyName = "Menu Left Right")]
	public const int Menu_Horizontal = 6;

	[ActionIdFieldInfo(categoryName = "Default", friendlyName = "Menu Up Down")]
	public const int Menu_Vertical = 7;

	[ActionIdFieldInfo(categoryName = "Default", friendlyName = "Smoke On Off")]
	public const int Smoke = 16;

	[ActionIdFieldInfo(categoryName = "Default", friendlyName = "Show Map")]
	public const int Map = 17;

	[ActionIdFieldInfo(categoryName = "Default", friendlyName = "Change View")]
	public const int View = 18;

	[ActionIdFieldInfo(categoryName = "Default", friendlyName = "Pause Menu")]
	public const int Pause = 19;

	/// <summary>
	/// The friendly name says Stop Recording, but the constant is only Stop.
	/// </summary>
	[ActionIdFieldInfo(categoryName = "Default", friendlyName = "Stop Recording")]
	public const int Stop = 20;

	/// <summary>
	/// Time and Weather use ids 21 and 24, leaving 22 and 23 unused.
	/// </summary>
	[ActionIdFieldInfo(categoryName = "Default", friendlyName = "Change Time")]
	public const int Time = 21;

	[ActionIdFieldInfo(categoryName = "Default", friendlyName = "Change Weather")]
	public const int Weather = 24;

	[ActionIdFieldInfo(categoryName = "Default", friendlyName = "Use Rocket")]
	public const int Rocket = 25;

	/// <summary>
	/// Mode ids run consecutively from 31 to 33 for Easy, Medium and Sim.
	/// </summary>
	[ActionIdFieldInfo(categoryName = "Default", friendlyName = "Mode Easy")]
	public const int Mode_Easy = 31;

	[ActionIdFieldInfo(categoryName = "Default", friendlyName = "Mode Medium")]
	public const int Mode_Medium = 32;

	[ActionIdFieldInfo(categoryName = "Default", friendlyName = "Mode Sim")]
	public const int Mode_Sim = 33;
}
