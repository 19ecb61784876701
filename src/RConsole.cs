using UnityEngine;

/// <summary>
/// Tagged logger: each line goes to UnityEngine.Debug.Log, prefixed with its DebugTags tag so
/// the output of one subsystem can be told apart.
/// </summary>
public static class RConsole
{
	public static void Log(string message, DebugTags tag)
	{
		Debug.Log("[" + tag + "] " + message);
	}
}
