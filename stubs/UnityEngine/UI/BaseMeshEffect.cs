// Stand-in for Unity's UnityEngine.UI.BaseMeshEffect (uGUI): a stand-in base of the effects that
// rewrite a Graphic's mesh (the game's ColoredBoundaries derive from it). Turning an effect on
// or off marks the graphic's vertices dirty.
namespace UnityEngine.UI
{
	public abstract class BaseMeshEffect : EventSystems.UIBehaviour
	{
		private Graphic m_Graphic;

		protected BaseMeshEffect() { }

		/// <summary>The Graphic on the same GameObject, or null.</summary>
		protected Graphic graphic
		{
			get
			{
				if (m_Graphic == null)
					m_Graphic = GetComponent<Graphic>();
				return m_Graphic;
			}
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			if (graphic != null)
				graphic.SetVerticesDirty();
		}

		protected override void OnDisable()
		{
			if (graphic != null)
				graphic.SetVerticesDirty();
			base.OnDisable();
		}

		public abstract void ModifyMesh(VertexHelper vh);
	}
}
