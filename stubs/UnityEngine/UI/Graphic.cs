// Stand-in for Unity's UnityEngine.UI.Graphic (uGUI): a stand-in base of the drawable UI
// components. Nothing is drawn: colour, material and raycast flag are kept, and marking the
// mesh dirty only records that it would be rebuilt.
namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : EventSystems.UIBehaviour
	{
		private static Material s_DefaultGraphicMaterial;

		[SerializeField]
		protected Material m_Material;
		[SerializeField]
		private Color m_Color = Color.white;
		[SerializeField]
		private bool m_RaycastTarget = true;

		private bool m_VertsDirty;

		protected Graphic() { }

		/// <summary>The material UI graphics use when none is set.</summary>
		public static Material defaultGraphicMaterial
		{
			get
			{
				if (s_DefaultGraphicMaterial == null)
					s_DefaultGraphicMaterial = new Material(Shader.Find("UI/Default"));
				return s_DefaultGraphicMaterial;
			}
		}

		public virtual Color color
		{
			get { return m_Color; }
			set
			{
				if (m_Color == value)
					return;
				m_Color = value;
				SetVerticesDirty();
			}
		}

		public virtual bool raycastTarget
		{
			get { return m_RaycastTarget; }
			set { m_RaycastTarget = value; }
		}

		public virtual Material defaultMaterial
		{
			get { return defaultGraphicMaterial; }
		}

		/// <summary>The material set on this graphic, else the default one; never null.</summary>
		public virtual Material material
		{
			get { return m_Material != null ? m_Material : defaultMaterial; }
			set { m_Material = value; }
		}

		/// <summary>The material used to draw; no masking modifies it here, so it is <see cref="material"/>.</summary>
		public virtual Material materialForRendering
		{
			get { return material; }
		}

		public virtual void SetVerticesDirty()
		{
			m_VertsDirty = true;
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			SetVerticesDirty();
		}
	}
}
