/// <summary>
/// UP is 0 and the default; UNLOCK is last, value 4.
/// </summary>
public enum eGearState
{
	UP,
	TODOWN,
	DOWN,
	TOUP,	
	UNLOCK
}
