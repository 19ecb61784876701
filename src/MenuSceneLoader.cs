/*
 * Prepares the menu scene when it starts. It resets time scale and the airport, rebuilds the
 * flight list from the loaded flights, syncs the time with the server, instantiates the context
 * references and opens the home page. On a tutorial run not yet in progress, it also shows the
 * tutorial UI. When the tutorial ends, it marks it completed and calls InitPilot, whose success
 * callback restarts the application. The component then disables itself.
 */
using UnityEngine;
using System.Linq;
using System;

public class MenuSceneLoader : MonoBehaviour
{
	static private Action aqa;
	void Start()
	{
		Time.timeScale = 1f;
		RW_Main.Airport = null;
		RW_Main.Flights = RW_Main.LoadedFlights.Values.ToList();
		RW_Main.UpdateTimeUtc(ApplicationContext.current.serverPlayFab.ServerDateTime);

		GameObject ContextObject = Instantiate(Resources.Load("UI/AppContextReferences")) as GameObject;
		ApplicationContext.current.SetContextReferences(ContextObject);

		UIManager ui = ApplicationContext.current.ui;
		ui.HideAndUnloadAllContents();
		ui.LoadContentForCurrentPageFromPrefab<HomeContent>("HomeContent", ApplicationContext.current, false);
		ui.HideFullScreenActivityIndicator();

		// The isTutorialInProgress flag set just below keeps a later load of this scene from
		// opening the tutorial a second time.
		if (ApplicationContext.current.serverPlayFab.isTutorial && !ApplicationContext.current.isTutorialInProgress)
		{
			RConsole.Log("Loading tutorial UI", DebugTags.DEBUG_UI);
			ApplicationContext.current.isTutorialInProgress = true;
			TutorialContent tutorialContent = ui.LoadContentExtraFromPrefab<TutorialContent>("TutorialContent", ApplicationContext.current);
			tutorialContent.TutorialEnd += delegate
			{
				ApplicationContext.current.serverPlayFab.isTutorialCompleted = true;
				// The first call after the tutorial makes the player's account; the new pilot then
				// starts over from the loading page.
				ApplicationContext.current.serverPlayFab.playerUtilsAPI.InitPilot(delegate { ApplicationContext.current.Restart(); }, null);
			};

			tutorialContent.Show();
		}

		this.enabled = false;
	}
}
