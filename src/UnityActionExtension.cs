using UnityEngine.Events;

/// <summary>
/// Extension methods for Unity UnityAction action.
/// </summary>
public static class UnityActionExtension {
	/// <summary>
	/// Invokes safely. Checks for null assignment and calls Invoke method on UnityAction if applicable.
	/// </summary>
	public static void InvokeSafe(this UnityAction action) {
		// The null check lets callers fire a UnityAction that has no listeners, but exceptions
		// thrown by a listener still propagate. Since the delegate is passed by value, the
		// reference checked is the one invoked.
		if(action != null) {
			action();
		}
	}

	/// <summary>
	/// Invokes safely. Checks for null assignment and calls Invoke method on UnityAction if applicable.
	/// </summary>
	public static void InvokeSafe<T>(this UnityAction<T> action, T param) {
		if(action != null) {
			action(param);
		}
	}

	/// <summary>
	/// Invokes safely. Checks for null assignment and calls Invoke method on UnityAction if applicable.
	/// </summary>
	public static void InvokeSafe<T1, T2>(this UnityAction<T1, T2> action, T1 param1, T2 param2) {
		if(action != null) {
			action(param1, param2);
		}
	}

	/// <summary>
	/// Invokes safely. Checks for null assignment and calls Invoke method on UnityAction if applicable.
	/// </summary>
	public static void InvokeSafe<T1, T2, T3>(this UnityAction<T1, T2, T3> action, T1 param1, T2 param2, T3 param3) {
		if(action != null) {
			action(param1, param2, param3);
		}
	}
}
