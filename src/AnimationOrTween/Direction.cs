namespace AnimationOrTween
{
	/// <summary>
	/// Direction in which a tween is played.
	/// </summary>

	public enum Direction
	{
		/// <summary>
		/// Play the tween in reverse direction.
		/// </summary>

		Reverse = -1,

		/// <summary>
		/// Toggle tween direction based on the current tween play state.
		/// </summary>

		Toggle = 0,

		/// <summary>
		/// Play the forward direction.
		/// </summary>

		Forward = 1,
	}
}
