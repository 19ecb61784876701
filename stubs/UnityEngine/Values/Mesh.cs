// Stand-in for Unity's UnityEngine.Mesh and MeshFilter (engine module): a mesh keeps its vertex data and
// recomputes its normals; nothing is drawn. It is a stand-in written from the game's calls, not the engine's code.
using System;

namespace UnityEngine
{
	public class Mesh : Object
	{
		private Vector3[] m_Vertices = new Vector3[0];
		private Vector3[] m_Normals = new Vector3[0];
		private Vector2[] m_Uv = new Vector2[0];
		private int[] m_Triangles = new int[0];

		public Mesh() { }

		public Vector3[] vertices
		{
			get { return (Vector3[])m_Vertices.Clone(); }
			set { m_Vertices = value != null ? (Vector3[])value.Clone() : new Vector3[0]; }
		}

		public Vector3[] normals
		{
			get { return (Vector3[])m_Normals.Clone(); }
			set { m_Normals = value != null ? (Vector3[])value.Clone() : new Vector3[0]; }
		}

		public Color[] colors { get; set; } = new Color[0];

		public Vector2[] uv
		{
			get { return (Vector2[])m_Uv.Clone(); }
			set { m_Uv = value != null ? (Vector2[])value.Clone() : new Vector2[0]; }
		}

		/// <summary>Vertex indices, three per triangle; every index must name an existing vertex.</summary>
		public int[] triangles
		{
			get { return (int[])m_Triangles.Clone(); }
			set
			{
				int[] t = value ?? new int[0];
				if (t.Length % 3 != 0) throw new ArgumentException("Failed setting triangles. The number of supplied triangle indices must be a multiple of 3.");
				foreach (int i in t)
					if (i < 0 || i >= m_Vertices.Length) throw new ArgumentException("Failed setting triangles. Some indices are referencing out of bounds vertices.");
				m_Triangles = (int[])t.Clone();
			}
		}

		// Bounds are not kept (nothing reads them); the call is accepted.
		public void RecalculateBounds() { }

		/// <summary>Each vertex normal becomes the normalized sum of the normals of the triangles around it.</summary>
		public void RecalculateNormals()
		{
			Vector3[] n = new Vector3[m_Vertices.Length];
			for (int i = 0; i + 2 < m_Triangles.Length; i += 3)
			{
				int a = m_Triangles[i], b = m_Triangles[i + 1], c = m_Triangles[i + 2];
				Vector3 face = Vector3.Cross(m_Vertices[b] - m_Vertices[a], m_Vertices[c] - m_Vertices[a]);
				n[a] += face;
				n[b] += face;
				n[c] += face;
			}
			for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
			m_Normals = n;
		}

		internal Mesh Copy()
		{
			Mesh m = new Mesh();
			m.name = name;
			m.m_Vertices = (Vector3[])m_Vertices.Clone();
			m.m_Normals = (Vector3[])m_Normals.Clone();
			m.m_Uv = (Vector2[])m_Uv.Clone();
			m.m_Triangles = (int[])m_Triangles.Clone();
			return m;
		}
	}

	public class MeshFilter : Component
	{
		private Mesh m_SharedMesh;
		private bool m_OwnsMesh;

		public Mesh sharedMesh
		{
			get { return m_SharedMesh; }
			set { m_SharedMesh = value; m_OwnsMesh = false; }
		}

		/// <summary>This filter's own mesh: a copy of the shared mesh made on first use (a new empty one when there is none).</summary>
		public Mesh mesh
		{
			get
			{
				if (!m_OwnsMesh)
				{
					m_SharedMesh = m_SharedMesh != null ? m_SharedMesh.Copy() : new Mesh();
					m_OwnsMesh = true;
				}
				return m_SharedMesh;
			}
			set { m_SharedMesh = value; m_OwnsMesh = value != null; }
		}
	}
}
