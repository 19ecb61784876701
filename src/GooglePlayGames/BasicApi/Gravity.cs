namespace GooglePlayGames.BasicApi
{
	// <summary>
	// On Android, this represents the gravity / position for popups.
	// Examples include popups for achievements and location tutorials.
	// <para>
	// This is ignored on iOS as the notification location on iOS is fixed.
	// </para>
	// </summary>
	public enum Gravity {

		// <summary>
		// Position notifications on the top of the screen.
		// </summary>
		TOP = 48, 
		// <summary>
		// Position notifications on the bottom of the screen.
		// </summary>
		BOTTOM = 80,
		// <summary>
		// Position notifications on the left of the screen.
		// </summary>
		LEFT = 3,
		// <summary>
		// Position notifications on the right of the screen.
		// </summary>
		RIGHT = 5,
		// <summary>
		// Position notifications horizontally in the middle of the screen.
		// </summary>
		CENTER_HORIZONTAL = 1,
	}
}
