// Stand-in for Unity's UnityEngine.EventSystems.PointerEventData (uGUI): a stand-in holding the
// pointer state (positions, movement since the last event, button) that a caller fills in.
namespace UnityEngine.EventSystems
{
	public class PointerEventData : BaseEventData
	{
		public enum InputButton
		{
			Left = 0,
			Right = 1,
			Middle = 2
		}

		public PointerEventData(EventSystem eventSystem) : base(eventSystem)
		{
			pointerId = -1;
			button = InputButton.Left;
		}

		public int pointerId { get; set; }

		public Vector2 position { get; set; }

		/// <summary>Movement since the previous event of this pointer.</summary>
		public Vector2 delta { get; set; }

		public Vector2 pressPosition { get; set; }

		public InputButton button { get; set; }

		public int clickCount { get; set; }

		public bool dragging { get; set; }
	}
}
