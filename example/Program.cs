// The start: does the engine's part of starting the game. The game's own code does the rest.
// Usage: dotnet run --project example [-- frames]   (frames: how many frames to run at most; default 600)
using System;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		int frames = 600;
		if (args.Length > 0 && !int.TryParse(args[0], out frames))
		{
			Console.Error.WriteLine("usage: Example [frames]");
			return 2;
		}
		EngineHost.Reset();
		RegisterScenes();
		new GameObject("GameInitializer", typeof(GameInitializer));
		int run = EngineHost.Run(frames);
		Console.WriteLine("[example] " + run + " frames run, scene " + EngineHost.ActiveSceneName + (EngineHost.QuitRequested ? ", the game quit" : ""));
		return 0;
	}

	/// <summary>Tells the engine stand-in which of the game's components sit at the root of each scene the code
	/// loads. Call it after EngineHost.Reset.</summary>
	public static void RegisterScenes()
	{
		EngineHost.RegisterScene("mainMenu", delegate
		{
			new GameObject("MenuSceneLoader", typeof(MenuSceneLoader));
			new GameObject("Map", typeof(RW_FlightManager), typeof(MapManager));
			new GameObject("Hangar", typeof(HangarManager));
		});
	}
}
