using System;
using UnityEngine;

/// <summary>
/// Reads game-pad and keyboard bindings by name. A name is either one of the input manager's
/// axes or buttons, or a key name (a KeyCode such as "Space" or "JoystickButton0").
/// </summary>
public static class JoypadBridge
{
	public static float GetAxis(string axisName)
	{
		if (string.IsNullOrEmpty(axisName))
			return 0f;
		return Input.GetAxis(axisName);
	}

	public static bool GetButton(string buttonName)
	{
		if (string.IsNullOrEmpty(buttonName))
			return false;
		KeyCode key;
		if (TryGetKeyCode(buttonName, out key))
			return Input.GetKey(key);
		return Input.GetButton(buttonName);
	}

	/// <summary>
	/// Name of the key bound to the given binding, for the on-screen help; the binding itself when
	/// it is not a key.
	/// </summary>
	public static string getKeyCodeOf(string buttonName)
	{
		KeyCode key;
		if (TryGetKeyCode(buttonName, out key))
			return key.ToString();
		return buttonName;
	}

	private static bool TryGetKeyCode(string name, out KeyCode key)
	{
		key = default(KeyCode);
		if (string.IsNullOrEmpty(name))
			return false;
		return Enum.TryParse<KeyCode>(name.Replace(" ", string.Empty), true, out key) && Enum.IsDefined(typeof(KeyCode), key);
	}
}
