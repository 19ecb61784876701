namespace UTNotifications
{
	/// <summary>
	/// Helper class to deserialize arrays and other types of JSONs
	/// </summary>
	public static class JSON
	{
		/// <summary>
		/// Only forwards to JSONNode.Parse; this wrapper adds no checks of its own.
		/// </summary>
		public static JSONNode Parse( string aJSON )
		{
			return JSONNode.Parse( aJSON );
		}
	}
}
