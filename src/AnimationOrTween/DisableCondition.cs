namespace AnimationOrTween
{
	/// <summary>
	/// Determines whether the tweener gets disabled after playing.
	/// </summary>

	public enum DisableCondition
	{
		/// <summary>
		/// Do not disable the tweener.
		/// </summary>

		DoNotDisable = 0,

		/// <summary>
		/// Disable after a reverse tween to beginning.
		/// </summary>

		DisableAfterReverse = -1,

		/// <summary>
		/// Disable after a tween to end.
		/// </summary>

		DisableAfterForward = 1,
	}
}
