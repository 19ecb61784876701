// Stand-in for Unity's UnityEngine.EventSystems.BaseEventData (uGUI): a stand-in carrying the
// event system that raised an event and whether a handler used it.
namespace UnityEngine.EventSystems
{
	public class BaseEventData
	{
		private readonly EventSystem m_EventSystem;

		public BaseEventData(EventSystem eventSystem)
		{
			m_EventSystem = eventSystem;
		}

		public bool used { get; private set; }

		public void Use()
		{
			used = true;
		}
	}
}
