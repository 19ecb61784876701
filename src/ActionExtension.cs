using System;

/// <summary>
/// Extension methods for System.Action delegates (UnityActionExtension covers UnityAction).
/// </summary>
public static class ActionExtension
{
	/// <summary>
	/// Invokes the action when it is not null. Exceptions thrown by a listener still propagate.
	/// </summary>
	public static void InvokeSafe(this Action action)
	{
		if(action != null) {
			action();
		}
	}

	public static void InvokeSafe<T>(this Action<T> action, T param)
	{
		if(action != null) {
			action(param);
		}
	}

	public static void InvokeSafe<T1, T2>(this Action<T1, T2> action, T1 param1, T2 param2)
	{
		if(action != null) {
			action(param1, param2);
		}
	}

	public static void InvokeSafe<T1, T2, T3>(this Action<T1, T2, T3> action, T1 param1, T2 param2, T3 param3)
	{
		if(action != null) {
			action(param1, param2, param3);
		}
	}

	public static void InvokeSafe<T1, T2, T3, T4>(this Action<T1, T2, T3, T4> action, T1 param1, T2 param2, T3 param3, T4 param4)
	{
		if(action != null) {
			action(param1, param2, param3, param4);
		}
	}
}
