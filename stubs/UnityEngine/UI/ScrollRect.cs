// Stand-in for Unity's UnityEngine.UI.ScrollRect (uGUI): a stand-in that scrolls its content by
// drags, keeps a velocity that decays after release (inertia), and keeps a normalized position
// (0..1 per axis; horizontal 0 = left, vertical 0 = bottom) tied to the content's offset over the
// part that does not fit in the view. Each change of position raises onValueChanged. There is
// no layout pass: sizes are the RectTransforms' own.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IEndDragHandler, IDragHandler
	{
		[Serializable]
		public class ScrollRectEvent : UnityEvent<Vector2> { }

		[SerializeField]
		private RectTransform m_Content;
		[SerializeField]
		private bool m_Horizontal = true;
		[SerializeField]
		private bool m_Vertical = true;
		[SerializeField]
		private bool m_Inertia = true;
		[SerializeField]
		private float m_DecelerationRate = 0.135f;
		[SerializeField]
		private ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

		private Vector2 m_NormalizedPosition = new Vector2(0f, 1f);
		private Vector2 m_Velocity;
		private bool m_Dragging;

		public RectTransform content
		{
			get { return m_Content; }
			set { m_Content = value; }
		}

		public ScrollRectEvent onValueChanged
		{
			get { return m_OnValueChanged; }
			set { m_OnValueChanged = value; }
		}

		/// <summary>Scrolling speed in units per second.</summary>
		public Vector2 velocity
		{
			get { return m_Velocity; }
			set { m_Velocity = value; }
		}

		public Vector2 normalizedPosition
		{
			get { return m_NormalizedPosition; }
			set
			{
				SetNormalizedPosition(value.x, 0);
				SetNormalizedPosition(value.y, 1);
			}
		}

		public float horizontalNormalizedPosition
		{
			get { return m_NormalizedPosition.x; }
			set { SetNormalizedPosition(value, 0); }
		}

		public float verticalNormalizedPosition
		{
			get { return m_NormalizedPosition.y; }
			set { SetNormalizedPosition(value, 1); }
		}

		/// <summary>How far the content exceeds the view along an axis (0 when it fits).</summary>
		private float HiddenLength(int axis)
		{
			RectTransform view = transform as RectTransform;
			if (m_Content == null || view == null)
				return 0f;
			float contentSize = axis == 0 ? m_Content.rect.width : m_Content.rect.height;
			float viewSize = axis == 0 ? view.rect.width : view.rect.height;
			return Mathf.Max(0f, contentSize - viewSize);
		}

		/// <summary>Sets one axis of the normalized position, moving the content to match.</summary>
		protected virtual void SetNormalizedPosition(float value, int axis)
		{
			float old = axis == 0 ? m_NormalizedPosition.x : m_NormalizedPosition.y;
			if (old == value)
				return;
			float hidden = HiddenLength(axis);
			if (m_Content != null && hidden > 0f)
			{
				Vector2 pos = m_Content.anchoredPosition;
				float shift = -(value - old) * hidden;
				if (axis == 0)
					pos.x += shift;
				else
					pos.y += shift;
				m_Content.anchoredPosition = pos;
			}
			if (axis == 0)
				m_NormalizedPosition.x = value;
			else
				m_NormalizedPosition.y = value;
			m_OnValueChanged.Invoke(m_NormalizedPosition);
		}

		/// <summary>Moves the content by an offset and updates the normalized position to match.</summary>
		private void MoveContent(Vector2 offset)
		{
			if (!m_Horizontal)
				offset.x = 0f;
			if (!m_Vertical)
				offset.y = 0f;
			if (offset.x == 0f && offset.y == 0f)
				return;

			if (m_Content != null)
				m_Content.anchoredPosition = m_Content.anchoredPosition + offset;

			bool changed = false;
			float hiddenX = HiddenLength(0);
			if (offset.x != 0f && hiddenX > 0f)
			{
				m_NormalizedPosition.x -= offset.x / hiddenX;
				changed = true;
			}
			float hiddenY = HiddenLength(1);
			if (offset.y != 0f && hiddenY > 0f)
			{
				m_NormalizedPosition.y -= offset.y / hiddenY;
				changed = true;
			}
			if (changed)
				m_OnValueChanged.Invoke(m_NormalizedPosition);
		}

		private static bool IsLeft(PointerEventData eventData)
		{
			return eventData == null || eventData.button == PointerEventData.InputButton.Left;
		}

		/// <summary>A new touch stops the current scrolling.</summary>
		public virtual void OnInitializePotentialDrag(PointerEventData eventData)
		{
			if (!IsLeft(eventData))
				return;
			m_Velocity = Vector2.zero;
		}

		public virtual void OnBeginDrag(PointerEventData eventData)
		{
			if (!IsLeft(eventData) || !IsActive())
				return;
			m_Dragging = true;
		}

		/// <summary>Moves the content with the pointer and takes the drag speed as the velocity.</summary>
		public virtual void OnDrag(PointerEventData eventData)
		{
			if (!m_Dragging || !IsLeft(eventData) || !IsActive() || eventData == null)
				return;
			Vector2 delta = eventData.delta;
			MoveContent(delta);
			float dt = Time.unscaledDeltaTime;
			if (dt > 0f)
			{
				Vector2 speed = delta / dt;
				m_Velocity = new Vector2(m_Horizontal ? speed.x : 0f, m_Vertical ? speed.y : 0f);
			}
		}

		public virtual void OnEndDrag(PointerEventData eventData)
		{
			if (!IsLeft(eventData))
				return;
			m_Dragging = false;
		}

		/// <summary>
		/// After release: the content keeps moving with a velocity that decays by the deceleration
		/// rate per second; past either end it is put back at the end and stops on that axis.
		/// </summary>
		protected virtual void LateUpdate()
		{
			if (m_Dragging)
				return;
			float dt = Time.unscaledDeltaTime;
			if (m_Velocity.x != 0f || m_Velocity.y != 0f)
			{
				if (m_Inertia && dt > 0f)
				{
					m_Velocity = m_Velocity * (float)Math.Pow(m_DecelerationRate, dt);
					if (Mathf.Abs(m_Velocity.x) < 1f)
						m_Velocity.x = 0f;
					if (Mathf.Abs(m_Velocity.y) < 1f)
						m_Velocity.y = 0f;
					MoveContent(m_Velocity * dt);
				}
				else
				{
					m_Velocity = Vector2.zero;
				}
			}

			if (m_NormalizedPosition.x < 0f || m_NormalizedPosition.x > 1f)
			{
				m_Velocity.x = 0f;
				SetNormalizedPosition(Mathf.Clamp01(m_NormalizedPosition.x), 0);
			}
			if (m_NormalizedPosition.y < 0f || m_NormalizedPosition.y > 1f)
			{
				m_Velocity.y = 0f;
				SetNormalizedPosition(Mathf.Clamp01(m_NormalizedPosition.y), 1);
			}
		}

		protected override void OnDisable()
		{
			m_Dragging = false;
			m_Velocity = Vector2.zero;
			base.OnDisable();
		}
	}
}
