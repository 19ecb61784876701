using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>Starting an engine from the cockpit's switch and start button, its gauges, and fuel.</summary>
	public class EngineStartTests
	{
		Aircraft aircraft;
		Engine engine;
		SingleControlManager_Switch engineSwitch;
		SingleControlManager_Button startButton;
		UILabel n1Label, oilLabel, tempLabel;

		[Fact]
		public void StartButtonStartsTheEngineAndAnEmptyTankStopsIt()
		{
			BuildCockpit();
			Assert.Equal(Engine.EngineState.Off, engine.CurrentEngineState);
			Assert.Equal("---", n1Label.text);

			engineSwitch.OnClick();
			startButton.OnPress(true);
			EngineHost.Step(1);
			Assert.Equal(Engine.EngineState.Starting, engine.CurrentEngineState);
			EngineHost.Step(66);
			Assert.InRange(engine.currentN1, 0.35f, 0.55f);
			startButton.OnPress(false);
			EngineHost.Step(1);
			Assert.Equal(Engine.EngineState.Started, engine.CurrentEngineState);

			// Settled at idle: N1 0.40 of 321, oil 0.6 / 2 of 32, temperature 0.35 + 0.45 * 0.4 of 900.
			EngineHost.Step(180);
			Assert.Equal(Engine.EngineState.Started, engine.CurrentEngineState);
			Assert.Equal("128", n1Label.text);
			Assert.Equal("9.6", oilLabel.text);
			Assert.InRange(int.Parse(tempLabel.text), 470, 480);

			aircraft.fuelManager.SetInitialQuantity(0f, 0f);
			EngineHost.Step(30);
			Assert.Equal(Engine.EngineState.EmptyFuel, engine.CurrentEngineState);
			Assert.Equal(0f, engine.currentPower);
			Assert.Equal("NF", n1Label.text);
		}

		[Fact]
		public void ReleasingTheStarterTooEarlyFailsTheStart()
		{
			BuildCockpit();
			engineSwitch.OnClick();
			startButton.OnPress(true);
			EngineHost.Step(30);
			startButton.OnPress(false);
			EngineHost.Step(15);

			Assert.Equal(Engine.EngineState.Off, engine.CurrentEngineState);
			Assert.Equal(Engine.EngineStartFailure.ToFast, engine.LastEngineStartFailure);
			Assert.Equal("---", n1Label.text);
		}

		// A cold aircraft on the runway, and the cockpit's switch, start button and gauge labels of its engine.
		void BuildCockpit()
		{
			aircraft = AircraftFlightTests.PlaceAircraftAsLevelDoes(Engine.EngineState.Off);
			engine = aircraft.goEngineManager[0];
			GameObject switchObject = Control("EngineSwitch");
			engineSwitch = switchObject.AddComponent<SingleControlManager_Switch>();
			switchObject.AddComponent<GUI_EngineSwitch>().engineIndex = 0;
			GameObject buttonObject = Control("EngineStart");
			startButton = buttonObject.AddComponent<SingleControlManager_Button>();
			buttonObject.AddComponent<GUI_EngineStartButton>().engineIndex = 0;
			// Scene data: the controls are laid out by hand (the stand-in's placeholders would make each one its
			// own layout reference).
			engineSwitch.manageSizeAndPos = startButton.manageSizeAndPos = false;
			switchObject.SetActive(true);
			buttonObject.SetActive(true);
			n1Label = Gauge<GUI_Engine_PSI_Label>();
			oilLabel = Gauge<GUI_Engine_Oil_Label>();
			tempLabel = Gauge<GUI_Engine_Temp_Label>();
			// The switch takes a click once a quarter second has passed.
			EngineHost.Step(10);
		}

		// An inactive control object with the two widgets its SingleControlManager shows.
		static GameObject Control(string name)
		{
			GameObject go = new GameObject(name);
			go.SetActive(false);
			foreach (string part in new[] { "Background", "Checkmark" })
				new GameObject(part).AddComponent<UISprite>().transform.parent = go.transform;
			return go;
		}

		static UILabel Gauge<T>() where T : GUI_Engine_Label
		{
			GameObject go = new GameObject(typeof(T).Name);
			go.SetActive(false);
			UILabel label = go.AddComponent<UILabel>();
			go.AddComponent<T>().engineIndex = 0;
			go.SetActive(true);
			return label;
		}
	}
}
