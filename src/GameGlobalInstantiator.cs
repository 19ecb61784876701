/*
 * On each Awake, logs to Answers whether the GameAnalytics keys for Android match the literal
 * placeholder strings. The first instance also creates the global resource objects, and later
 * instances skip that step.
 */
using UnityEngine;
using UnityEngine.UI;
using Fabric.Answers;
using GameAnalyticsSDK;
using GameAnalyticsSDK.Setup;

public class GameGlobalInstantiator : MonoBehaviour {
		/// <summary>
		/// Static, so the guard holds for the whole application run, across scene loads and extra
		/// instances.
		/// </summary>
		private static bool alreadyInstantiate = false;

		private void Awake(){
				CheckBuildConfiguration();

				#region instanziazione globale di elementi

				if (!alreadyInstantiate)
				{
						// Both prefabs are loaded from a Resources folder by name.
						Instantiate(Resources.Load("GameGlobal"));
						Instantiate(Resources.Load("JoystickControl"));

						alreadyInstantiate = true;
				}
				#endregion
		}
		
		private void CheckBuildConfiguration()
		{
				// The platform checked is always Android, whatever device runs the game.
				RuntimePlatform currentRuntimePlatform = RuntimePlatform.Android;
				
				GameAnalyticsSDK.Setup.Settings gameAnalyticsSettings = GameAnalytics.SettingsGA;
				
				int settingsIndex = 0;
				// Leaves settingsIndex at the first Android entry, or at Count when there is none.
				for (; settingsIndex < gameAnalyticsSettings.Platforms.Count; settingsIndex++)
				{
						if (gameAnalyticsSettings.Platforms[settingsIndex] == currentRuntimePlatform)
						{
								break;
						}
				}
				
				// The status reads "OK" when the stored key equals the literal placeholder, and
				// "WRONG" for any other value.
				string gameKeyStatus = gameAnalyticsSettings.GetGameKey(settingsIndex) == "YOUR_GAME_KEY" ? "GAME KEY OK" : "GAME KEY WRONG";
				string secretKeyStatus = gameAnalyticsSettings.GetSecretKey(settingsIndex) == "YOUR_SECRET_KEY" ? "SECRET KEY OK" : "SECRET KEY WRONG";
				
				
				// Each status is sent as a custom Answers event name prefixed with the app
				// version, with no attributes.
				Answers.LogCustom(Application.version+" Game Key: "+gameKeyStatus, null);
				Answers.LogCustom(Application.version+" Secret Key: "+secretKeyStatus, null);
				
		}
}
