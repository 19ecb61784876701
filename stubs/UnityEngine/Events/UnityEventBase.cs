// Stand-in for Unity's UnityEngine.Events.UnityEventBase (engine module): a stand-in that keeps
// the listeners added from code, in order, and calls them on Invoke. Listeners that would come
// from a scene (persistent calls) do not exist here.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	[Serializable]
	public abstract class UnityEventBase
	{
		private readonly List<Delegate> m_Listeners = new List<Delegate>();

		public void RemoveAllListeners()
		{
			m_Listeners.Clear();
		}

		protected void AddCall(Delegate call)
		{
			if (call != null)
				m_Listeners.Add(call);
		}

		/// <summary>Removes every registration of this callback (same target and method).</summary>
		protected void RemoveCall(Delegate call)
		{
			if (call == null)
				return;
			m_Listeners.RemoveAll(d => d.Equals(call));
		}

		/// <summary>
		/// A copy of the listeners as they are when the event is raised, so listeners added or
		/// removed by a listener take effect from the next raise.
		/// </summary>
		protected Delegate[] GetCalls()
		{
			return m_Listeners.ToArray();
		}

		public override string ToString()
		{
			return base.ToString() + " " + GetType().FullName;
		}
	}
}
