// Stand-in for Unity's UnityEngine.UI.VertexHelper (uGUI): a stand-in that holds a UI mesh as a
// vertex list plus triangle indices, which mesh effects read as a triangle stream and rewrite.
using System.Collections.Generic;

namespace UnityEngine.UI
{
	public class VertexHelper
	{
		private readonly List<UIVertex> m_Vertices = new List<UIVertex>();
		private readonly List<int> m_Indices = new List<int>();

		public VertexHelper() { }

		public int currentVertCount
		{
			get { return m_Vertices.Count; }
		}

		public int currentIndexCount
		{
			get { return m_Indices.Count; }
		}

		public void Clear()
		{
			m_Vertices.Clear();
			m_Indices.Clear();
		}

		/// <summary>Appends the vertices as triangles, three per triangle, each vertex its own index.</summary>
		public void AddUIVertexTriangleStream(List<UIVertex> verts)
		{
			if (verts == null)
				return;
			int start = m_Vertices.Count;
			for (int i = 0; i < verts.Count; i++)
			{
				m_Vertices.Add(verts[i]);
				m_Indices.Add(start + i);
			}
		}

		/// <summary>Fills the list with one vertex per triangle index (the list is cleared first).</summary>
		public void GetUIVertexStream(List<UIVertex> stream)
		{
			if (stream == null)
				return;
			stream.Clear();
			for (int i = 0; i < m_Indices.Count; i++)
				stream.Add(m_Vertices[m_Indices[i]]);
		}
	}
}
