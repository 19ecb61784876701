// Stand-in for Unity's UnityEngine.Input, Touch, TouchPhase and KeyCode (engine module): there is no screen,
// keyboard, mouse or accelerometer, so Input reports the state that the host (the example or a test) sets
// between frames: keys, buttons and mouse buttons held (a press counts as "down" in the next frame and its
// release as "up"), axes, the tilt (acceleration), the mouse position and the touches. Nothing is held
// after EngineHost.Reset. The virtual buttons and axes are those of the project's input settings
// (ProjectSettings/InputManager.json beside the program: each axis's name and its positive / negative keys,
// by KeyCode name): a button is held while the host holds it or one of its keys; an axis reads the value
// the host gives it, else +1 / -1 while its positive / negative key is held. It is a stand-in written from
// the game's calls, not the engine's code.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
		Canceled = 4
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	// The keys the game names, with Unity's numbers (key bindings are saved as these numbers).
	public enum KeyCode
	{
		None = 0,
		Tab = 9,
		Return = 13,
		Pause = 19,
		Escape = 27,
		Space = 32,
		Plus = 43,
		Minus = 45,
		Alpha0 = 48,
		Alpha1 = 49,
		Alpha2 = 50,
		Alpha3 = 51,
		Alpha4 = 52,
		Alpha5 = 53,
		Alpha6 = 54,
		Alpha7 = 55,
		Alpha8 = 56,
		Alpha9 = 57,
		A = 97,
		B = 98,
		D = 100,
		E = 101,
		F = 102,
		G = 103,
		H = 104,
		I = 105,
		J = 106,
		K = 107,
		L = 108,
		N = 110,
		O = 111,
		Q = 113,
		R = 114,
		S = 115,
		T = 116,
		U = 117,
		V = 118,
		W = 119,
		Y = 121,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276
	}

	public static class Input
	{
		public static bool simulateMouseWithTouches = true;

		// What is held, and the frame in which each press or release is seen as new.
		static readonly Dictionary<string, bool> s_held = new Dictionary<string, bool>();
		static readonly Dictionary<string, int> s_changedFrame = new Dictionary<string, int>();
		static readonly Dictionary<string, float> s_axes = new Dictionary<string, float>();
		static Touch[] s_touches = new Touch[0];

		public static Touch[] touches { get { return (Touch[])s_touches.Clone(); } set { s_touches = value ?? new Touch[0]; } }
		public static int touchCount { get { return s_touches.Length; } }
		public static Vector3 mousePosition { get; set; }
		public static Vector3 acceleration { get; set; }

		/// <summary>Back to nothing held, no axis moved, no tilt and no touch.</summary>
		internal static void Reset()
		{
			s_held.Clear();
			s_changedFrame.Clear();
			s_axes.Clear();
			s_touches = new Touch[0];
			mousePosition = acceleration = Vector3.zero;
		}

		/// <summary>Holds or releases a key from the next frame on.</summary>
		public static void SetKey(KeyCode key, bool held) { Set("key:" + (int)key, held); }
		/// <summary>Holds or releases a virtual button (a joystick button) from the next frame on.</summary>
		public static void SetButton(string buttonName, bool held) { Set("button:" + buttonName, held); }
		/// <summary>Holds or releases a mouse button from the next frame on.</summary>
		public static void SetMouseButton(int button, bool held) { Set("mouse:" + button, held); }
		/// <summary>Moves a virtual axis (-1..1).</summary>
		public static void SetAxis(string axisName, float value) { s_axes[axisName ?? ""] = Mathf.Clamp(value, -1f, 1f); }

		static void Set(string name, bool held)
		{
			if (Held(name) == held) return;
			s_held[name] = held;
			s_changedFrame[name] = Time.frameCount + 1;
		}

		static bool Held(string name)
		{
			bool held;
			return s_held.TryGetValue(name, out held) && held;
		}

		static bool Changed(string name, bool toHeld)
		{
			int frame;
			return Held(name) == toHeld && s_changedFrame.TryGetValue(name, out frame) && frame == Time.frameCount;
		}

		// The project's virtual axes: name -> positive keys, negative keys.
		static Dictionary<string, KeyValuePair<List<KeyCode>, List<KeyCode>>> s_settings;

		static KeyValuePair<List<KeyCode>, List<KeyCode>> Axis(string name)
		{
			if (s_settings == null)
			{
				s_settings = new Dictionary<string, KeyValuePair<List<KeyCode>, List<KeyCode>>>();
				string file = Path.Combine(AppContext.BaseDirectory, "ProjectSettings", "InputManager.json");
				if (File.Exists(file))
					foreach (JObject a in (JArray)JObject.Parse(File.ReadAllText(file))["axes"])
						s_settings[(string)a["name"]] = new KeyValuePair<List<KeyCode>, List<KeyCode>>(
							Keys(a, "positiveButton", "altPositiveButton"), Keys(a, "negativeButton", "altNegativeButton"));
			}
			KeyValuePair<List<KeyCode>, List<KeyCode>> axis;
			s_settings.TryGetValue(name ?? "", out axis);
			return axis;
		}

		static List<KeyCode> Keys(JObject a, params string[] fields)
		{
			List<KeyCode> keys = new List<KeyCode>();
			KeyCode k;
			foreach (string f in fields)
				if (a[f] != null && Enum.TryParse((string)a[f], out k)) keys.Add(k);
			return keys;
		}

		static bool AnyKey(List<KeyCode> keys, Func<KeyCode, bool> test)
		{
			if (keys != null)
				foreach (KeyCode k in keys)
					if (test(k)) return true;
			return false;
		}

		public static float GetAxis(string axisName)
		{
			float value;
			if (s_axes.TryGetValue(axisName ?? "", out value)) return value;
			KeyValuePair<List<KeyCode>, List<KeyCode>> axis = Axis(axisName);
			return (AnyKey(axis.Key, GetKey) ? 1f : 0f) - (AnyKey(axis.Value, GetKey) ? 1f : 0f);
		}

		public static bool GetButton(string buttonName) { return Held("button:" + buttonName) || AnyKey(Axis(buttonName).Key, GetKey); }
		public static bool GetButtonDown(string buttonName) { return Changed("button:" + buttonName, true) || AnyKey(Axis(buttonName).Key, GetKeyDown); }
		public static bool GetButtonUp(string buttonName) { return Changed("button:" + buttonName, false) || AnyKey(Axis(buttonName).Key, GetKeyUp); }
		public static bool GetKey(KeyCode key) { return Held("key:" + (int)key); }
		public static bool GetKeyDown(KeyCode key) { return Changed("key:" + (int)key, true); }
		public static bool GetKeyUp(KeyCode key) { return Changed("key:" + (int)key, false); }
		public static bool GetMouseButtonDown(int button) { return Changed("mouse:" + button, true); }
		public static bool GetMouseButtonUp(int button) { return Changed("mouse:" + button, false); }
	}
}
