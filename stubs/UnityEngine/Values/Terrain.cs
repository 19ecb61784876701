// Stand-in for Unity's UnityEngine.Terrain, TerrainData and TreeInstance (engine module): they keep their values
// and draw nothing. It is a stand-in written from the game's calls, not the engine's code.
using System;

namespace UnityEngine
{
	public struct TreeInstance
	{
		public Vector3 position;
		public float widthScale;
		public float heightScale;
		public float rotation;
		public Color32 color;
		public Color32 lightmapColor;
		public int prototypeIndex;
	}

	public class TerrainData : Object
	{
		private TreeInstance[] m_TreeInstances = new TreeInstance[0];
		private float[,] m_Heights = new float[0, 0];

		public Vector3 size { get; set; }

		/// <summary>Writes a block of normalized heights at (xBase, yBase), growing the height map as needed.</summary>
		public void SetHeights(int xBase, int yBase, float[,] heights)
		{
			int h = Math.Max(m_Heights.GetLength(0), yBase + heights.GetLength(0));
			int w = Math.Max(m_Heights.GetLength(1), xBase + heights.GetLength(1));
			float[,] grown = new float[h, w];
			for (int y = 0; y < m_Heights.GetLength(0); y++)
				for (int x = 0; x < m_Heights.GetLength(1); x++) grown[y, x] = m_Heights[y, x];
			for (int y = 0; y < heights.GetLength(0); y++)
				for (int x = 0; x < heights.GetLength(1); x++) grown[yBase + y, xBase + x] = heights[y, x];
			m_Heights = grown;
		}

		public TreeInstance[] treeInstances
		{
			get { return (TreeInstance[])m_TreeInstances.Clone(); }
			set { m_TreeInstances = value != null ? (TreeInstance[])value.Clone() : new TreeInstance[0]; }
		}
	}

	public class Terrain : Behaviour
	{
		private TerrainData m_TerrainData;

		public float treeDistance = 5000f;
		public float treeBillboardDistance = 50f;

		/// <summary>The terrain's data; a blank one when none was given (scenes are not loaded).</summary>
		public TerrainData terrainData
		{
			get
			{
				if (m_TerrainData == null) m_TerrainData = new TerrainData();
				return m_TerrainData;
			}
			set { m_TerrainData = value; }
		}

		public Terrain leftNeighbor { get; private set; }
		public Terrain topNeighbor { get; private set; }
		public Terrain rightNeighbor { get; private set; }
		public Terrain bottomNeighbor { get; private set; }

		/// <summary>Records the four neighbouring terrains (used by the engine to match their edges).</summary>
		public void SetNeighbors(Terrain left, Terrain top, Terrain right, Terrain bottom)
		{
			leftNeighbor = left;
			topNeighbor = top;
			rightNeighbor = right;
			bottomNeighbor = bottom;
		}

		// Drawing is not done: pushing changes to the renderer is accepted.
		public void Flush() { }
	}
}
