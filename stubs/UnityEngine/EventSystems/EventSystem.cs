// Stand-in for Unity's UnityEngine.EventSystems.EventSystem (uGUI): a stand-in that tracks the
// selected UI object and tells its select/deselect handlers. No pointer is ever over a UI
// object here, because nothing is rendered or hit-tested.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public class EventSystem : UIBehaviour
	{
		private static readonly List<EventSystem> s_Systems = new List<EventSystem>();

		private GameObject m_CurrentSelected;
		private bool m_SelectionGuard;

		/// <summary>
		/// The active event system. Every scene of the game carries one; scenes are not written
		/// here, so when none has been added, one is made on a kept GameObject to play its part.
		/// </summary>
		public static EventSystem current
		{
			get
			{
				s_Systems.RemoveAll(s => s == null);
				if (s_Systems.Count == 0)
				{
					GameObject go = new GameObject("EventSystem");
					DontDestroyOnLoad(go);
					EventSystem created = go.AddComponent<EventSystem>();
					if (!s_Systems.Contains(created))
						s_Systems.Insert(0, created);
				}
				return s_Systems[0];
			}
			set
			{
				if (value == null)
					return;
				s_Systems.Remove(value);
				s_Systems.Insert(0, value);
			}
		}

		public GameObject currentSelectedGameObject
		{
			get { return m_CurrentSelected; }
		}

		public bool alreadySelecting
		{
			get { return m_SelectionGuard; }
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			if (!s_Systems.Contains(this))
				s_Systems.Add(this);
		}

		protected override void OnDisable()
		{
			s_Systems.Remove(this);
			base.OnDisable();
		}

		/// <summary>No pointer is over a UI object: nothing is hit-tested in this stand-in.</summary>
		public bool IsPointerOverGameObject()
		{
			return false;
		}

		public bool IsPointerOverGameObject(int pointerId)
		{
			return false;
		}

		public void SetSelectedGameObject(GameObject selected)
		{
			SetSelectedGameObject(selected, new BaseEventData(this));
		}

		/// <summary>Events reach only enabled behaviours on active GameObjects.</summary>
		private static bool IsReceiving(Component c)
		{
			Behaviour b = c as Behaviour;
			return b == null || b.isActiveAndEnabled;
		}

		/// <summary>
		/// Tells the old selection's IDeselectHandlers, then the new one's ISelectHandlers.
		/// Selecting again while a selection is in progress is ignored.
		/// </summary>
		public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
		{
			if (m_SelectionGuard)
				return;
			if (selected == m_CurrentSelected)
				return;

			m_SelectionGuard = true;
			try
			{
				GameObject previous = m_CurrentSelected;
				if (previous != null)
				{
					foreach (Component c in previous.GetComponents<Component>())
					{
						IDeselectHandler handler = c as IDeselectHandler;
						if (handler != null && IsReceiving(c))
							handler.OnDeselect(pointer);
					}
				}

				m_CurrentSelected = selected;

				if (selected != null)
				{
					foreach (Component c in selected.GetComponents<Component>())
					{
						ISelectHandler handler = c as ISelectHandler;
						if (handler != null && IsReceiving(c))
							handler.OnSelect(pointer);
					}
				}
			}
			finally
			{
				m_SelectionGuard = false;
			}
		}
	}
}
