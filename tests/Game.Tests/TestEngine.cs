using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	/// <summary>Starts each test from an empty engine whose data folder is a new temporary folder.</summary>
	public static class TestEngine
	{
		public static void Reset()
		{
			string path = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(path);
			Environment.SetEnvironmentVariable("GAME_DATA_PATH", path);
			EngineHost.Reset();
		}
	}
}
