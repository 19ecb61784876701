// Stand-in for NGUI's EventDelegate (Tasharen NGUI 3.x, global namespace): one callback kept in a list
// such as UIProgressBar.onChange, run when the event happens: a delegate given by the code, or, as a prefab
// holds it, a target component and the name of its method without parameters. It is a stand-in written
// from the game's calls, not NGUI's code.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	/// <summary>The signature of a callback.</summary>
	public delegate void Callback();

	private readonly Callback m_callback;

	[SerializeField] private MonoBehaviour mTarget;
	[SerializeField] private string mMethodName;

	private EventDelegate() { }

	public EventDelegate(Callback call)
	{
		m_callback = call;
	}

	/// <summary>Runs the callback, if there is one.</summary>
	public void Execute()
	{
		if (m_callback != null) m_callback();
		else if (mTarget != null && !string.IsNullOrEmpty(mMethodName))
		{
			MethodInfo method = mTarget.GetType().GetMethod(mMethodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			if (method != null) method.Invoke(mTarget, null);
		}
	}

	/// <summary>
	/// Runs every callback of the list in order. A callback may add to or remove from the list while it
	/// runs: the entries present at the start are run, except those removed meanwhile.
	/// </summary>
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null || list.Count == 0) return;
		EventDelegate[] snapshot = list.ToArray();
		for (int i = 0; i < snapshot.Length; i++)
		{
			EventDelegate del = snapshot[i];
			if (del == null) continue;
			if (!list.Contains(del)) continue;
			del.Execute();
		}
	}

	/// <summary>Two entries are equal when they call the same method on the same object, so a list's
	/// Contains/Remove find a callback whichever entry wraps it.</summary>
	public override bool Equals(object obj)
	{
		EventDelegate other = obj as EventDelegate;
		if (other == null) return false;
		if (ReferenceEquals(this, other)) return true;
		if (m_callback == null) return other.m_callback == null && mTarget == other.mTarget && mMethodName == other.mMethodName;
		return m_callback.Equals(other.m_callback);
	}

	public override int GetHashCode()
	{
		return m_callback != null ? m_callback.GetHashCode() : (mMethodName ?? "").GetHashCode();
	}
}
