/*
 * Gives any GameObject the indented hierarchy dump of its transform by delegating to it.
 */
using UnityEngine;

public static class GameObjectExtensions {

	public static string GetHierarchy(this GameObject gameObject) {
		return gameObject.transform.GetHierarchy ();
	}
}
