// Stand-in for the GameAnalytics SDK's GameAnalyticsSDK.Setup.Settings (analytics service): the
// settings asset holding one game key and secret key per platform; it keeps what it was given.
// Stand-in, not the vendor's code.
using System.Collections.Generic;
using UnityEngine;

namespace GameAnalyticsSDK.Setup
{
	public class Settings : ScriptableObject
	{
		public List<RuntimePlatform> Platforms = new List<RuntimePlatform>();

		[SerializeField]
		private List<string> gameKey = new List<string>();
		[SerializeField]
		private List<string> secretKey = new List<string>();

		/// <summary>The key for the platform at that index; empty when none is set.</summary>
		public string GetGameKey(int index)
		{
			return index >= 0 && index < gameKey.Count ? gameKey[index] : string.Empty;
		}

		public string GetSecretKey(int index)
		{
			return index >= 0 && index < secretKey.Count ? secretKey[index] : string.Empty;
		}
	}
}
