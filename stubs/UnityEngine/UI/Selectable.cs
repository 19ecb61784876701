// Stand-in for Unity's UnityEngine.UI.Selectable (uGUI): a stand-in base of the interactive UI
// controls. It keeps its interactable flag and target image, selects its GameObject through the
// event system, and tracks pointer-over/down state; visual transitions are not drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public class Selectable : UIBehaviour,
		IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler,
		ISelectHandler, IDeselectHandler
	{
		[SerializeField]
		private bool m_Interactable = true;

		// Not filled in from data: it is found on the same GameObject when first needed.
		private Graphic m_TargetGraphic;

		private bool m_PointerInside;
		private bool m_PointerDown;
		private bool m_HasSelection;

		public bool interactable
		{
			get { return m_Interactable; }
			set { m_Interactable = value; }
		}

		/// <summary>
		/// The graphic that shows this control's state. A control's GameObject carries it (as in
		/// the game's prefabs); when none is there, an Image is added to stand for it.
		/// </summary>
		public Graphic targetGraphic
		{
			get
			{
				if (m_TargetGraphic == null)
				{
					m_TargetGraphic = GetComponent<Graphic>();
					if (m_TargetGraphic == null)
						m_TargetGraphic = gameObject.AddComponent<Image>();
				}
				return m_TargetGraphic;
			}
			set { m_TargetGraphic = value; }
		}

		public Image image
		{
			get { return targetGraphic as Image; }
			set { m_TargetGraphic = value; }
		}

		public virtual bool IsInteractable()
		{
			return m_Interactable;
		}

		protected bool isPointerInside { get { return m_PointerInside; } }

		protected bool isPointerDown { get { return m_PointerDown; } }

		protected bool hasSelection { get { return m_HasSelection; } }

		/// <summary>Makes this control's GameObject the event system's selection.</summary>
		public virtual void Select()
		{
			EventSystem es = EventSystem.current;
			if (es == null || es.alreadySelecting)
				return;
			es.SetSelectedGameObject(gameObject);
		}

		public virtual void OnPointerDown(PointerEventData eventData)
		{
			if (eventData != null && eventData.button != PointerEventData.InputButton.Left)
				return;
			if (IsInteractable())
				Select();
			m_PointerDown = true;
		}

		public virtual void OnPointerUp(PointerEventData eventData)
		{
			if (eventData != null && eventData.button != PointerEventData.InputButton.Left)
				return;
			m_PointerDown = false;
		}

		public virtual void OnPointerEnter(PointerEventData eventData)
		{
			m_PointerInside = true;
		}

		public virtual void OnPointerExit(PointerEventData eventData)
		{
			m_PointerInside = false;
		}

		public virtual void OnSelect(BaseEventData eventData)
		{
			m_HasSelection = true;
		}

		public virtual void OnDeselect(BaseEventData eventData)
		{
			m_HasSelection = false;
		}

		protected override void OnDisable()
		{
			m_PointerInside = false;
			m_PointerDown = false;
			m_HasSelection = false;
			base.OnDisable();
		}
	}
}
