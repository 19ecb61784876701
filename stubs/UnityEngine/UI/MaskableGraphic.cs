// Stand-in for Unity's UnityEngine.UI.MaskableGraphic (uGUI): a stand-in layer between Graphic
// and Image/Text; no masks exist here, so it only keeps whether the graphic could be masked.
namespace UnityEngine.UI
{
	public abstract class MaskableGraphic : Graphic
	{
		[SerializeField]
		private bool m_Maskable = true;

		protected MaskableGraphic() { }

		public bool maskable
		{
			get { return m_Maskable; }
			set { m_Maskable = value; }
		}
	}
}
