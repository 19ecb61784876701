// Stand-in for Unity's coroutine and yield types (engine module): Coroutine, YieldInstruction,
// WaitForSeconds(Realtime), WaitForEndOfFrame, WaitForFixedUpdate, CustomYieldInstruction, WaitUntil,
// WaitWhile, AsyncOperation and ResourceRequest; plus the stand-in's scheduler that resumes coroutines
// and fires Invoke timers from the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_owner;
		internal IEnumerator m_root;
		internal string m_methodName;
		internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
		internal bool m_done;
		internal Scheduler.Wait m_kind;
		internal object m_waitOn;
		internal float m_until;
		internal int m_yieldFrame;
		internal int m_yieldFixedStep;

		internal Coroutine() { }
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_seconds;
		public WaitForSeconds(float seconds) { m_seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}

	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		float m_until;
		public WaitForSecondsRealtime(float time) { m_until = Time.realtimeSinceStartup + time; }
		public override bool keepWaiting { get { return Time.realtimeSinceStartup < m_until; } }
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> m_predicate;
		public WaitUntil(Func<bool> predicate) { m_predicate = predicate; }
		public override bool keepWaiting { get { return !m_predicate(); } }
	}

	public sealed class WaitWhile : CustomYieldInstruction
	{
		readonly Func<bool> m_predicate;
		public WaitWhile(Func<bool> predicate) { m_predicate = predicate; }
		public override bool keepWaiting { get { return m_predicate(); } }
	}

	// An operation that finishes on a later frame. Other parts of the stand-in finish it with Finish().
	public class AsyncOperation : YieldInstruction
	{
		bool m_isDone;
		float m_progress;
		Action<AsyncOperation> m_completed;

		public AsyncOperation() { }

		public bool isDone { get { return m_isDone; } }
		public float progress { get { return m_isDone ? 1f : m_progress; } internal set { m_progress = value; } }
		/// <summary>
		/// Only stored by this class; in Unity a scene load with this false holds at 0.9 progress
		/// until it is set back to true.
		/// </summary>
		public bool allowSceneActivation { get; set; } = true;
		public int priority { get; set; }

		// A handler added after the operation finished is called at once.
		public event Action<AsyncOperation> completed
		{
			add
			{
				if (m_isDone) { CallCompleted(value); return; }
				m_completed += value;
			}
			remove { m_completed -= value; }
		}

		internal void Finish()
		{
			if (m_isDone) return;
			m_isDone = true;
			m_progress = 1f;
			Action<AsyncOperation> c = m_completed;
			m_completed = null;
			if (c != null) CallCompleted(c);
		}

		void CallCompleted(Action<AsyncOperation> c)
		{
			try { c(this); }
			catch (Exception e) { Debug.LogException(e); }
		}
	}

	public class ResourceRequest : AsyncOperation
	{
		internal Object m_asset;
		public Object asset { get { return m_asset; } }
	}

	// Runs coroutines and Invoke timers for the frame loop.
	internal static class Scheduler
	{
		internal enum Wait { Frame, Time, Custom, Coroutine, Async, EndOfFrame, Fixed }

		sealed class Timer
		{
			public MonoBehaviour owner;
			public string method;
			public float due;
			public float rate;
			public bool cancelled;
		}

		static readonly List<Coroutine> s_running = new List<Coroutine>();
		static readonly List<Timer> s_timers = new List<Timer>();
		internal static int s_fixedStep;

		internal static void Clear()
		{
			foreach (Coroutine c in s_running) c.m_done = true;
			s_running.Clear();
			s_timers.Clear();
			s_fixedStep = 0;
		}

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			Coroutine co = new Coroutine();
			co.m_owner = owner;
			co.m_root = routine;
			co.m_methodName = methodName;
			co.m_stack.Push(routine);
			s_running.Add(co);
			Advance(co);
			return co;
		}

		internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> match)
		{
			foreach (Coroutine co in s_running.ToArray())
				if (co.m_owner == (object)owner && !co.m_done && match(co)) Finish(co);
		}

		internal static void StopAll(MonoBehaviour owner) { Stop(owner, co => true); }

		static void Finish(Coroutine co)
		{
			co.m_done = true;
			co.m_stack.Clear();
			s_running.Remove(co);
		}

		// Runs the coroutine until its next wait.
		static void Advance(Coroutine co)
		{
			int guard = 0;
			while (!co.m_done)
			{
				IEnumerator top = co.m_stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e)
				{
					Debug.LogException(e);
					Finish(co);
					return;
				}
				if (co.m_done) return;
				if (!more)
				{
					co.m_stack.Pop();
					if (co.m_stack.Count == 0) { Finish(co); return; }
					continue;
				}
				if (!SetWait(co, top.Current)) return;
				if (++guard > 100000) { Debug.LogError("Coroutine does not yield a wait; stopped."); Finish(co); return; }
			}
		}

		// Records what the coroutine waits for; true when it goes on at once (a nested routine, or a
		// coroutine that has already ended).
		static bool SetWait(Coroutine co, object y)
		{
			co.m_yieldFrame = Time.frameCount;
			co.m_yieldFixedStep = s_fixedStep;
			co.m_waitOn = y;
			if (y == null) { co.m_kind = Wait.Frame; return false; }
			if (y is WaitForSeconds) { co.m_kind = Wait.Time; co.m_until = Time.time + ((WaitForSeconds)y).m_seconds; return false; }
			if (y is WaitForEndOfFrame) { co.m_kind = Wait.EndOfFrame; return false; }
			if (y is WaitForFixedUpdate) { co.m_kind = Wait.Fixed; return false; }
			if (y is Coroutine)
			{
				if (((Coroutine)y).m_done) return true;
				co.m_kind = Wait.Coroutine;
				return false;
			}
			if (y is AsyncOperation) { co.m_kind = Wait.Async; return false; }
			if (y is CustomYieldInstruction) { co.m_kind = Wait.Custom; return false; }
			if (y is IEnumerator) { co.m_stack.Push((IEnumerator)y); return true; }
			co.m_kind = Wait.Frame;
			return false;
		}

		static bool Ready(Coroutine co, Wait phase)
		{
			switch (co.m_kind)
			{
				case Wait.EndOfFrame: return phase == Wait.EndOfFrame;
				case Wait.Fixed: return phase == Wait.Fixed && co.m_yieldFixedStep < s_fixedStep;
			}
			if (phase != Wait.Frame || co.m_yieldFrame >= Time.frameCount) return false;
			switch (co.m_kind)
			{
				case Wait.Time: return Time.time >= co.m_until;
				case Wait.Coroutine: return ((Coroutine)co.m_waitOn).m_done;
				case Wait.Async: return ((AsyncOperation)co.m_waitOn).isDone;
				case Wait.Custom:
					try { return !((CustomYieldInstruction)co.m_waitOn).keepWaiting; }
					catch (Exception e) { Debug.LogException(e); Finish(co); return false; }
				default: return true;
			}
		}

		// Resumes the coroutines whose wait is over; phase is Frame (after Update), EndOfFrame or Fixed.
		internal static void Resume(Wait phase)
		{
			foreach (Coroutine co in s_running.ToArray())
			{
				if (co.m_done) continue;
				if (!Object.IsAlive(co.m_owner)) { Finish(co); continue; }
				if (Ready(co, phase)) Advance(co);
			}
		}

		// ---- Invoke timers ----

		internal static void AddTimer(MonoBehaviour owner, string method, float time, float rate)
		{
			s_timers.Add(new Timer { owner = owner, method = method, due = Time.time + Math.Max(0f, time), rate = rate });
		}

		internal static void CancelTimers(MonoBehaviour owner, string method)
		{
			foreach (Timer t in s_timers)
				if (t.owner == (object)owner && (method == null || t.method == method)) t.cancelled = true;
			s_timers.RemoveAll(t => t.cancelled);
		}

		internal static bool HasTimer(MonoBehaviour owner, string method)
		{
			foreach (Timer t in s_timers)
				if (!t.cancelled && t.owner == (object)owner && (method == null || t.method == method)) return true;
			return false;
		}

		internal static void FireTimers()
		{
			foreach (Timer t in s_timers.ToArray())
			{
				if (t.cancelled) continue;
				if (!Object.IsAlive(t.owner)) { t.cancelled = true; continue; }
				if (Time.time < t.due) continue;
				if (t.rate > 0f) t.due += t.rate; else t.cancelled = true;
				MethodInfo m = Messages.Find(t.owner.GetType(), t.method, 0);
				if (m == null) { Debug.LogError("Trying to Invoke method: " + t.owner.GetType().Name + "." + t.method + " couldn't be called."); continue; }
				Messages.Invoke(m, t.owner, null);
			}
			s_timers.RemoveAll(t => t.cancelled);
		}
	}
}
