// Stand-in for Unity's UnityEngine.MonoBehaviour (engine module): the base of the game's scripts. Its
// message methods (Awake, OnEnable, Start, Update, ...) are found by name and called by the stand-in's
// frame loop (see EngineHost); coroutines and Invoke timers run in that loop too.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool m_awake;          // Awake has been called
		internal bool m_started;        // Start has been called
		internal bool m_enableCalled;   // OnEnable called and OnDisable not since
		internal Action m_update, m_lateUpdate, m_fixedUpdate;

		public MonoBehaviour() { }

		public static void print(object message) { Debug.Log(message); }

		// ---- life cycle (called by the engine stand-in) ----

		internal void Activate()
		{
			if (m_destroyed) return;
			if (!m_awake)
			{
				m_awake = true;
				EngineHost.Register(this);
				Messages.Call(this, "Awake");
				if (m_destroyed || !m_gameObject.m_activeCached) return;
			}
			if (m_enabled && !m_enableCalled)
			{
				m_enableCalled = true;
				Messages.Call(this, "OnEnable");
			}
		}

		internal void Deactivate()
		{
			if (m_enableCalled)
			{
				m_enableCalled = false;
				Messages.Call(this, "OnDisable");
			}
			Scheduler.StopAll(this);
		}

		internal override void OnEnabledChanged()
		{
			if (m_enabled)
			{
				if (m_awake && !m_enableCalled && (object)m_gameObject != null && m_gameObject.m_activeCached)
				{
					m_enableCalled = true;
					Messages.Call(this, "OnEnable");
				}
			}
			else if (m_enableCalled)
			{
				m_enableCalled = false;
				Messages.Call(this, "OnDisable");
			}
		}

		internal void CallStart()
		{
			m_started = true;
			object r = Messages.Call(this, "Start");
			IEnumerator e = r as IEnumerator;
			if (e != null) StartCoroutine(e);
		}

		// ---- coroutines ----

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) { Debug.LogError("StartCoroutine: routine is null"); return null; }
			if ((object)m_gameObject == null || !m_gameObject.activeInHierarchy || m_destroyed)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			return Scheduler.Start(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Messages.Find(GetType(), methodName, value != null ? 1 : 0);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			IEnumerator e = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 1 ? new object[] { value } : null);
			Coroutine c = StartCoroutine(e);
			if (c != null) c.m_methodName = methodName;
			return c;
		}

		public void StopCoroutine(IEnumerator routine) { Scheduler.Stop(this, co => co.m_root == routine); }
		public void StopCoroutine(Coroutine routine) { if (routine != null) Scheduler.Stop(this, co => co == routine); }
		public void StopCoroutine(string methodName) { Scheduler.Stop(this, co => co.m_methodName == methodName); }
		public void StopAllCoroutines() { Scheduler.StopAll(this); }

		// ---- Invoke ----

		public void Invoke(string methodName, float time) { Scheduler.AddTimer(this, methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { Scheduler.AddTimer(this, methodName, time, repeatRate); }
		public void CancelInvoke() { Scheduler.CancelTimers(this, null); }
		public void CancelInvoke(string methodName) { Scheduler.CancelTimers(this, methodName); }
		public bool IsInvoking() { return Scheduler.HasTimer(this, null); }
		public bool IsInvoking(string methodName) { return Scheduler.HasTimer(this, methodName); }
	}

	// Finds message methods by name on an instance's type (any access level, base classes included) and
	// calls them; an exception from a game method is logged, as the engine does, and does not escape.
	internal static class Messages
	{
		static readonly Dictionary<string, MethodInfo> s_cache = new Dictionary<string, MethodInfo>();
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		// A method of that name taking `paramCount` parameters (0 or 1); for 1, a 0-parameter one is the fallback.
		internal static MethodInfo Find(Type type, string name, int paramCount)
		{
			string key = type.AssemblyQualifiedName + "|" + name + "|" + paramCount;
			MethodInfo found;
			lock (s_cache)
			{
				if (s_cache.TryGetValue(key, out found)) return found;
			}
			for (Type t = type; t != null && found == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(Flags))
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == paramCount) { found = m; break; }
			if (found == null && paramCount == 1) found = Find(type, name, 0);
			lock (s_cache) s_cache[key] = found;
			return found;
		}

		internal static object Call(object target, string name)
		{
			MethodInfo m = Find(target.GetType(), name, 0);
			if (m == null) return null;
			return Invoke(m, target, null);
		}

		internal static object Invoke(MethodInfo m, object target, object[] args)
		{
			try
			{
				return m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
			return null;
		}

		// SendMessage delivery: true when the target has a method of that name.
		internal static bool Send(object target, string name, object value)
		{
			MethodInfo m = Find(target.GetType(), name, 1);
			if (m == null) return false;
			ParameterInfo[] ps = m.GetParameters();
			object[] args = null;
			if (ps.Length == 1)
			{
				object v = value;
				if (v == null && ps[0].ParameterType.IsValueType) v = Activator.CreateInstance(ps[0].ParameterType);
				args = new object[] { v };
			}
			Invoke(m, target, args);
			return true;
		}

		internal static Action MakeAction(object target, string name)
		{
			MethodInfo m = Find(target.GetType(), name, 0);
			if (m == null || m.ReturnType != typeof(void)) return null;
			return (Action)Delegate.CreateDelegate(typeof(Action), target, m);
		}
	}
}
