// Stand-in for Unity's UnityEngine.Events.UnityEvent and UnityEvent<T0> (engine module): a
// stand-in whose AddListener/RemoveListener keep callbacks and whose Invoke calls them in order.
using System;

namespace UnityEngine.Events
{
	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public UnityEvent() { }

		public void AddListener(UnityAction call) { AddCall(call); }

		public void RemoveListener(UnityAction call) { RemoveCall(call); }

		public void Invoke()
		{
			foreach (Delegate d in GetCalls())
				((UnityAction)d)();
		}
	}

	[Serializable]
	public abstract class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { AddCall(call); }

		public void RemoveListener(UnityAction<T0> call) { RemoveCall(call); }

		public void Invoke(T0 arg0)
		{
			foreach (Delegate d in GetCalls())
				((UnityAction<T0>)d)(arg0);
		}
	}
}
