// Stand-in for Unity's UnityEngine.UI.Shadow (uGUI): a stand-in mesh effect that adds an offset,
// tinted copy of the graphic's triangles under the original ones.
using System.Collections.Generic;

namespace UnityEngine.UI
{
	public class Shadow : BaseMeshEffect
	{
		[SerializeField]
		private Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);
		[SerializeField]
		private Vector2 m_EffectDistance = new Vector2(1f, -1f);
		[SerializeField]
		private bool m_UseGraphicAlpha = true;

		public override void ModifyMesh(VertexHelper vh)
		{
			if (!IsActive() || vh.currentVertCount == 0)
				return;

			List<UIVertex> original = new List<UIVertex>();
			vh.GetUIVertexStream(original);

			List<UIVertex> result = new List<UIVertex>(original.Count * 2);
			foreach (UIVertex v in original)
			{
				UIVertex s = v;
				Vector3 p = s.position;
				p.x += m_EffectDistance.x;
				p.y += m_EffectDistance.y;
				s.position = p;
				Color32 c = m_EffectColor;
				if (m_UseGraphicAlpha)
					c.a = (byte)((c.a * v.color.a) / 255);
				s.color = c;
				result.Add(s);
			}
			result.AddRange(original);

			vh.Clear();
			vh.AddUIVertexTriangleStream(result);
		}
	}
}
