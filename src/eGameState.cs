/// <summary>
/// Game states; MENU at zero is the default, and INTRO is last at four.
/// </summary>
public enum eGameState
{
	MENU,
	PLAYING,
	WIN,
	GAMEOVER,
	INTRO
}
