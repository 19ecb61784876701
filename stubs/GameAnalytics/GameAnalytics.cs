// Stand-in for the GameAnalytics SDK's GameAnalyticsSDK.GameAnalytics (analytics service): accepts
// the custom dimensions and events and logs them; nothing is sent. Stand-in, not the vendor's code.
// The GA* enums it takes are the SDK's own files kept in src/GameAnalyticsSDK/GAEnums.cs.
using UnityEngine;

namespace GameAnalyticsSDK
{
	public static class GameAnalytics
	{
		private static Setup.Settings s_settings;

		/// <summary>The settings asset (Resources/GameAnalytics/Settings), or empty settings when there is none.</summary>
		public static Setup.Settings SettingsGA
		{
			get
			{
				if (s_settings == null)
				{
					s_settings = Resources.Load<Setup.Settings>("GameAnalytics/Settings");
					if (s_settings == null)
					{
						s_settings = ScriptableObject.CreateInstance<Setup.Settings>();
					}
				}
				return s_settings;
			}
		}

		/// <summary>null clears the dimension.</summary>
		public static void SetCustomDimension01(string customDimension)
		{
			Debug.Log("GameAnalytics: custom dimension 01 = " + (customDimension ?? "(none)"));
		}

		public static void SetCustomDimension02(string customDimension)
		{
			Debug.Log("GameAnalytics: custom dimension 02 = " + (customDimension ?? "(none)"));
		}

		public static void NewDesignEvent(string eventName)
		{
			Debug.Log("GameAnalytics: design event " + eventName);
		}

		public static void NewResourceEvent(GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId)
		{
			Debug.Log("GameAnalytics: resource event " + flowType + " " + amount + " " + currency + " (" + itemType + ":" + itemId + ")");
		}
	}
}
