using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The flight model takes an aircraft placed by a level off the runway and up.</summary>
	public class AircraftFlightTests
	{
		[Fact]
		public void FullPowerAndPitchUpTakesOffAndClimbs()
		{
			Aircraft aircraft = PlaceAircraftAsLevelDoes(Engine.EngineState.Started);
			InputManager.ActiveInputManager.Potenza = 1;
			InputManager.ActiveInputManager.Pitch = -30;

			EngineHost.Step(1);
			Assert.Equal(eAereoState.ATERRA, aircraft.Stato);
			Assert.Equal(0f, aircraft.Altitude);

			float speedOnGround = 0f;
			for (int frame = 0; frame < 1500 && aircraft.Stato == eAereoState.ATERRA; frame++)
			{
				speedOnGround = aircraft.Velocita;
				EngineHost.Step(1);
			}
			Assert.Equal(eAereoState.DECOLLO, aircraft.Stato);
			Assert.True(speedOnGround > aircraft.StallSpeed, "lift-off at " + speedOnGround + " m/s, stall speed " + aircraft.StallSpeed);

			for (int frame = 0; frame < 300 && aircraft.Stato == eAereoState.DECOLLO; frame++)
				EngineHost.Step(1);
			Assert.Equal(eAereoState.INVOLO, aircraft.Stato);
			float altitude = aircraft.Altitude;
			EngineHost.Step(30);
			Assert.True(aircraft.Altitude > altitude + 5f, "altitude " + aircraft.Altitude + " after " + altitude);
			Assert.Equal(eAereoState.INVOLO, aircraft.Stato);
		}

		// The scene objects the aircraft and the input read, then the aircraft as Level.Awake loads and places it,
		// its engines in the level's start state. EngineStartTests uses it too.
		internal static Aircraft PlaceAircraftAsLevelDoes(Engine.EngineState engineState)
		{
			TestEngine.Reset();
			Master.InputKeyboard = false;
			Master.Replay = false;
			Master.GameState = eGameState.INTRO;
			new GameObject("centerofmass");
			new GameObject("InputManager").AddComponent<InputManager>();

			GameObject go = new GameObject("CRJ9_Aircraft");
			go.SetActive(false);
			go.AddComponent<Rigidbody>();
			Aircraft aircraft = go.AddComponent<Aircraft_CRJ9>();
			foreach (GameObject wheel in new[] { aircraft.goWheelFront, aircraft.goWheelLeft, aircraft.goWheelRight })
			{
				wheel.AddComponent<WheelCollider>();
				wheel.AddComponent<Wheel>();
			}
			aircraft.goWingDxTrailRenderer.AddComponent<TrailRenderer>();
			aircraft.goWingSxTrailRenderer.AddComponent<TrailRenderer>();
			aircraft.goModel.AddComponent<Animation>();
			foreach (DefuelEffect dump in new[] { aircraft.fuelManager.leftDefuel, aircraft.fuelManager.rightDefuel })
			{
				dump.gameObject.AddComponent<TrailRenderer>();
				dump.gameObject.AddComponent<AudioSource>();
			}
			go.SetActive(true);

			// Level.Awake: the level becomes the active one and holds the aircraft it loaded (the level object
			// itself stays inactive: its scene is not written).
			GameObject levelObject = new GameObject("Level");
			levelObject.SetActive(false);
			Level.ActiveLevel = levelObject.AddComponent<Level>();
			Level.ActiveLevel.ActiveAircraft = aircraft;
			RW_Aircraft model = ((RW_AircraftStaticData)Resources.Load("rworld/data/aircraftstaticdata")).GetAircraftDataFromID("CRJ9");
			aircraft.VR = model.takeoffSpeed;
			aircraft.StallSpeed = model.VSClean;

			aircraft.SetPosition(new Vector3(100f, 4f, 200f));
			aircraft.transform.eulerAngles = new Vector3(0f, 90f, 0f);
			aircraft.ResetStartEulerAngles();
			aircraft.Velocita = 0f;
			aircraft.Stato = eAereoState.INVOLO;
			aircraft.LandingGearState = eGearState.DOWN;
			InputManager.ActiveInputManager.InitializeInputGUI((int)eGearState.DOWN, 0f, engineState, 0f);
			return aircraft;
		}
	}
}
