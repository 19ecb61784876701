namespace AnimationOrTween
{
	/// <summary>
	/// In case if the tweener has been disabled -- determines what to do.
	/// </summary>

	public enum EnableCondition
	{
		/// <summary>
		/// Do nothing and keep the tweener disabled.
		/// </summary>

		DoNothing = 0,

		/// <summary>
		/// Enable the tweener and play it from the specified direction.
		/// </summary>

		EnableThenPlay = 1,
	}
}
