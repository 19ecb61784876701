// The start: does the engine's part of starting the game. The game's own code does the rest.
// Usage: dotnet run --project example [-- frames]   (the most frames to run; 600 when not given)
using System;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		int frames = 600;
		if (args.Length > 1 || (args.Length == 1 && (!int.TryParse(args[0], out frames) || frames < 0)))
		{
			Console.Error.WriteLine("usage: dotnet run --project example [-- frames]");
			return 2;
		}
		EngineHost.Reset();
		RegisterScenes();
		StartGame();
		int run = EngineHost.Run(frames);
		Console.WriteLine("[example] " + run + " frames run; scene " + EngineHost.ActiveSceneName + (EngineHost.QuitRequested ? "; the game quit" : ""));
		return 0;
	}

	/// <summary>The first scene: a new GameObject carrying GameInitializer, the class the engine starts, and the
	/// METAR refresh, which may finish before the world data is loaded (RW_RemoteMeteo).</summary>
	public static GameObject StartGame()
	{
		new GameObject("RW_RemoteMeteo", typeof(RW_RemoteMeteo));
		return new GameObject("GameInitializer", typeof(GameInitializer));
	}

	/// <summary>Tells the engine stand-in which of the game's components sit at the root of each scene the code
	/// loads, as the code finds them. Call it after EngineHost.Reset.</summary>
	public static void RegisterScenes()
	{
		// The values only a scene or a prefab holds: the activity indicators' prefabs (UI/<name>) and their
		// names, the leaderboard's row counts, the colour sliders' range (whole values 0..255).
		Placement.SetValues<UIManager>("m_fullscreenActivityIndicatorPrefabName", "FullscreenActivityIndicator", "m_activityIndicatorPrefabName", "ActivityIndicator");
		Placement.RegisterPrefab("UI/FullscreenActivityIndicator", true, new[] { typeof(UIActivityIndicator) });
		Placement.RegisterPrefab("UI/ActivityIndicator", true, new[] { typeof(UIActivityIndicator) });
		// The airport's list of contracts and flights is a UI page: its cells and their parts lie under UI transforms;
		// a cell is as high as a detail cell when collapsed (156).
		Placement.RegisterPrefab("UI/FlightsContent", true, new[] { typeof(RectTransform), typeof(FlightsContent) });
		Placement.SetValues<EnhancedUI.EnhancedScroller.EnhancedScrollerCellView>("cellDefaultHeight", 156f);
		Placement.SetValues<LeaderboardContent>("m_topCount", 10, "m_aroundPlayerCount", 5);
		foreach (string slider in new[] { "m_redColorSlider", "m_greenColorSlider", "m_blueColorSlider" })
			Placement.SetValues<AirlineSettingsContent>(slider + ".minValue", 0f, slider + ".maxValue", 255f, slider + ".wholeNumbers", true);
		// A UI animator (the debrief's reward, the top bar's level-up, ...) tells its scheduler, a quarter second after it
		// starts, that the scheduler's next group may start; a dialogue's lines wait for the player's tap instead.
		Placement.SetValues<UIMonoAnimator>("m_schedulingTimeSecs", 0.25f);
		Placement.SetValues<DialoguesContent>("m_leftDialogueAnimation.m_schedulingTimeSecs", -1f, "m_rightDialogueAnimation.m_schedulingTimeSecs", -1f);

		// The hangar aircraft's camera shot (Menu_aircrafts/<ID>_Menu): it also plays while the livery is edited, for
		// some seconds, before the shots loop.
		Placement.SetValues<CameraAnimationDatas>("m_cameraAnimationDatas.0.m_editTargetEnabled", true, "m_cameraAnimationDatas.0.m_duration", 10f);

		// The radio chatter the flight's GUI plays on its comm source (a blank sound: the art is not here).
		Placement.SetValues<AudioRadio>("commAudioSource.clip", new AudioClip { name = "RadioComm" });

		// The level prefabs (Manager.Awake), saved inactive: a live flight's carries Level_Live; an exam's and a
		// challenge's get their level class added, and carry the ribbons and the check the Manager hands it.
		Placement.RegisterPrefab("Levels/Live", false, new[] { typeof(Level_Live) });
		Placement.RegisterPrefab("Levels/Mission", false, new Type[0], typeof(TaxiwayPathRibbon), typeof(FlightPathRibbon), typeof(TakeoffAndLandingCheck));
		Placement.RegisterPrefab("Levels/Challenge", false, new Type[0], typeof(FlightPathRibbon));

		// The menu: MenuSceneLoader opens the home page; the map and the hangar are found by name; the map's
		// zoom and flights take its move and pins (MapZoom.mapMove, MapManager.mapMove, RW_FlightManager.mapManager),
		// all three its one camera (refCamera); its pins sit under UI transforms (PinsHolder as RectTransform).
		EngineHost.RegisterScene("mainMenu", delegate
		{
			new GameObject("GameGlobalInstantiator", typeof(GameGlobalInstantiator));
			new GameObject("MenuSceneLoader", typeof(MenuSceneLoader));
			new GameObject("MapCamera", typeof(Camera)).GetComponent<Camera>().orthographic = true;
			new GameObject("Map", typeof(RectTransform), typeof(MapMove), typeof(MapZoom), typeof(MapManager), typeof(RW_FlightManager));
			// The hangar holds its camera, whose one fade effect both the hangar and the camera's shot player use.
			GameObject hangarCamera = new GameObject("HangarCamera", typeof(Camera), typeof(FadeCameraEffect), typeof(CameraAnimationPlayer));
			hangarCamera.transform.SetParent(new GameObject("Hangar", typeof(HangarManager)).transform, false);
		});

		// The flight: found by name ("LevelCache", "GUI", "MainCamera", "CameraGroup", "Manager"), by type and
		// through the singletons. Manager comes last: its Awake starts the level, whose Awake finds the rest.
		EngineHost.RegisterScene("level1", delegate
		{
			new GameObject("InputManager", typeof(InputManager));
			new GameObject("LevelCache", typeof(LevelCache));
			new GameObject("RW_WeatherSet", typeof(RW_WeatherSet));
			new GameObject("TOD_Sky", typeof(TOD_Sky));
			new GameObject("RW_SkyDome", typeof(RW_SkyDome));
			new GameObject("RW_WorldManager", typeof(RW_WorldManager));
			new GameObject("RW_NavigationManager", typeof(RW_NavigationManager));
			new GameObject("RW_FlightManagerInGame", typeof(RW_FlightManagerInGame));
			new GameObject("StateManager", typeof(StateManager));
			new GameObject("TaxiwayManager", typeof(TaxiwayManager));
			new GameObject("RoadSigns", typeof(RoadSigns));
			new GameObject("GUI_Alarm_Manager", typeof(GUI_Alarm_Manager));
			new GameObject("MapInGame", typeof(MapInGame));
			new GameObject("GUI", typeof(AudioSource), typeof(AudioRadio));
			// CameraSmooth moves its first child, the main camera, which carries the camera effects.
			GameObject cameraGroup = new GameObject("CameraGroup");
			GameObject mainCamera = new GameObject("MainCamera", typeof(Camera), typeof(FadeCameraEffect), typeof(GameOverCameraEffect));
			mainCamera.tag = "MainCamera";
			mainCamera.transform.SetParent(cameraGroup.transform, false);
			foreach (Type t in new[] { typeof(CameraTouch), typeof(CameraSmooth), typeof(CameraManager), typeof(RotateAR2) }) cameraGroup.AddComponent(t);
			// The Manager prefab (Menu/Manager): its AirplaneControls hold the cockpit's panel selectors.
			EngineHost.PlacePrefab("Menu/Manager");
		});

		// The 3D airport, loaded over the map: its Manager runs in airport mode (no mission); the scene's start
		// loads the world around the selected airport (weather, sky, world) and starts the camera orbiting it.
		EngineHost.RegisterScene("airport", delegate
		{
			GameObject manager = new GameObject("Manager");
			manager.SetActive(false);
			manager.AddComponent<Manager>().AirportMode = true;
			manager.SetActive(true);
			new GameObject("RW_WeatherSet", typeof(RW_WeatherSet));
			new GameObject("TOD_Sky", typeof(TOD_Sky));
			new GameObject("RW_SkyDome", typeof(RW_SkyDome));
			new GameObject("RW_WorldManager", typeof(RW_WorldManager));
			new GameObject("CameraAirport", typeof(Camera), typeof(CameraAirport), typeof(AirportSceneLoader));
		});
	}
}
