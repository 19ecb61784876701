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

	/// <summary>The first scene: a new GameObject carrying GameInitializer, the class the engine starts.</summary>
	public static GameObject StartGame()
	{
		return new GameObject("GameInitializer", typeof(GameInitializer));
	}

	/// <summary>Tells the engine stand-in which of the game's components sit at the root of each scene the code
	/// loads, as the code finds them. Call it after EngineHost.Reset.</summary>
	public static void RegisterScenes()
	{
		// The menu: MenuSceneLoader opens the home page; the map and the hangar are found by name.
		EngineHost.RegisterScene("mainMenu", delegate
		{
			new GameObject("MenuSceneLoader", typeof(MenuSceneLoader));
			new GameObject("Map", typeof(RW_FlightManager), typeof(MapManager));
			new GameObject("Hangar", typeof(HangarManager));
		});

		// The flight: found by name ("Manager", "LevelCache", "GUI", "MainCamera", "CameraGroup") and through
		// Manager.instance and LevelCache.instance.
		EngineHost.RegisterScene("level1", delegate
		{
			new GameObject("Manager", typeof(Manager));
			new GameObject("LevelCache", typeof(LevelCache));
			new GameObject("GUI", typeof(AudioRadio));
			new GameObject("MainCamera", typeof(Camera));
			new GameObject("CameraGroup", typeof(CameraTouch), typeof(CameraSmooth));
		});

		// The 3D airport, loaded over the map: its Manager runs in airport mode (no mission).
		EngineHost.RegisterScene("airport", delegate
		{
			GameObject manager = new GameObject("Manager");
			manager.SetActive(false);
			manager.AddComponent<Manager>().AirportMode = true;
			manager.SetActive(true);
			new GameObject("CameraAirport", typeof(Camera), typeof(CameraAirport));
		});
	}
}
