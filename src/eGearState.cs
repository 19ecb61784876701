/// <summary>
/// UP is 0 and the default; UNLOCK is 4; NULL, last, marks a state not known yet.
/// </summary>
public enum eGearState
{
	UP,
	TODOWN,
	DOWN,
	TOUP,	
	UNLOCK,
	NULL
}
