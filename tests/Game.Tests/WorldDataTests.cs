using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The world the game loads at the start: airports, aircraft, flights and their weather.</summary>
	public class WorldDataTests
	{
		internal static string DownloadsFolder()
		{
			DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory);
			while (!File.Exists(Path.Combine(dir.FullName, "Game.sln")))
			{
				dir = dir.Parent;
			}
			return Path.Combine(dir.FullName, "example", "downloads");
		}

		/// <summary>Runs RW_Main's loading as InitContent starts it, with the downloads folder in place of the web.</summary>
		private static void LoadWorld()
		{
			TestEngine.Reset();
			Environment.SetEnvironmentVariable("GAME_DOWNLOADS", DownloadsFolder());
			bool? success = null;
			Action ok = () => success = true;
			Action failed = () => success = false;
			RW_Main.InitializationSuccess += ok;
			RW_Main.InitializationFailed += failed;
			try
			{
				RW_Main.InitAsync();
				// The flights are parsed on a worker thread: frames go on until it reports.
				DateTime end = DateTime.UtcNow.AddSeconds(30);
				while (success == null && DateTime.UtcNow < end)
				{
					EngineHost.Step();
					System.Threading.Thread.Sleep(1);
				}
			}
			finally
			{
				RW_Main.InitializationSuccess -= ok;
				RW_Main.InitializationFailed -= failed;
				Environment.SetEnvironmentVariable("GAME_DOWNLOADS", null);
			}
			Assert.True(success, "RW_Main's loading did not succeed");
		}

		[Fact]
		public void StartLoadsAirportsAircraftAndFlights()
		{
			LoadWorld();

			Assert.Equal("FCO", RW_Main.GetAirport("LIRF").IataCode);
			foreach (string id in new[] { "CRJ9", "E140", "E170", "E190", "A320", "A340", "A350", "B747", "B757", "B767", "B787", "BM80", "BM90" })
			{
				Assert.NotNull(RW_Main.AircraftStaticData.GetAircraftDataFromID(id));
			}
			Assert.NotEmpty(RW_Main.Flights);
			Assert.All(RW_Main.Flights, f => Assert.True(f.arrivalTerminalDate > RW_Main.TimeUtc));
			RW_Flight flight = RW_Main.Flights[0];
			Assert.NotEqual(flight.departureAirport, flight.arrivalAirport);
		}

		[Fact]
		public void AirportWeatherIsReadFromItsMetar()
		{
			LoadWorld();
			RW_Airport fiumicino = RW_Main.GetAirport("LIRF");
			PlayerPrefs.SetString("airportmetars",
				"LIRF 121250Z 25012G22KT 200V280 0800 +TSRA BKN015CB 18/15 Q1009\n" +
				"LIML not a report");
			RW_Main.LoadWeathers();

			RW_Weather weather = RW_Main.GetNearestWeather(fiumicino.Latitude, fiumicino.Longitude);
			Assert.Equal("LIRF", weather.Ident);
			Assert.Equal(250f, weather.WindDirection);
			Assert.Equal(12f * Conversions.KtsToMpsRatio, weather.Wind, 2);
			Assert.Equal(10f * Conversions.KtsToMpsRatio, weather.WindVariation, 2);
			Assert.Equal(40f, weather.WindDirectionVariation);
			Assert.Equal(800f, weather.Visibility);
			Assert.Equal(RW_WeatherType.Storm, weather.WeatherType);
			Assert.Equal(RW_CloudType.Broken, weather.CloudType);
			Assert.Equal(1500f * Conversions.FeetToMeters + fiumicino.Elevation, weather.CloudsBase, 0);
			Assert.Equal(18f, weather.Temperature);
			Assert.Equal(1009f, weather.Pressure);

			// A line that is no report is skipped: Milan Linate gets no parsed weather of its own.
			Assert.DoesNotContain(RW_Main.Weathers, w => w.Ident == "LIML");
			Assert.Single(RW_Main.Weathers);
		}
	}
}
