using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds one mesh of glowing halos (runway lights at night): each halo is a camera-independent
/// cross of two quads centred on its position, sized and coloured by its definition.
/// </summary>
public class CyvavanHaloGenerator
{
	public class CyvavanHaloDef
	{
		public Vector3 position;
		public float size;
		public Color color;

		public CyvavanHaloDef(Vector3 position, float size, Color color)
		{
			this.position = position;
			this.size = size;
			this.color = color;
		}
	}

	public GameObject CreateHaloGameObject(CyvavanHaloDef[] halos, Material material)
	{
		List<Vector3> vertices = new List<Vector3>();
		List<Vector2> uv = new List<Vector2>();
		List<Color> colors = new List<Color>();
		List<int> triangles = new List<int>();
		foreach (CyvavanHaloDef halo in halos)
		{
			float h = halo.size / 2f;
			// A vertical quad facing along x and one facing along z.
			AddQuad(vertices, uv, colors, triangles, halo, new Vector3(h, 0f, 0f), new Vector3(0f, h, 0f));
			AddQuad(vertices, uv, colors, triangles, halo, new Vector3(0f, 0f, h), new Vector3(0f, h, 0f));
		}
		Mesh mesh = new Mesh();
		mesh.vertices = vertices.ToArray();
		mesh.uv = uv.ToArray();
		mesh.colors = colors.ToArray();
		mesh.triangles = triangles.ToArray();
		mesh.RecalculateBounds();

		GameObject go = new GameObject("Halo");
		go.AddComponent<MeshFilter>().sharedMesh = mesh;
		go.AddComponent<MeshRenderer>().sharedMaterial = material;
		return go;
	}

	private static void AddQuad(List<Vector3> vertices, List<Vector2> uv, List<Color> colors, List<int> triangles, CyvavanHaloDef halo, Vector3 right, Vector3 up)
	{
		int start = vertices.Count;
		vertices.Add(halo.position - right - up);
		vertices.Add(halo.position + right - up);
		vertices.Add(halo.position + right + up);
		vertices.Add(halo.position - right + up);
		uv.Add(new Vector2(0f, 0f));
		uv.Add(new Vector2(1f, 0f));
		uv.Add(new Vector2(1f, 1f));
		uv.Add(new Vector2(0f, 1f));
		for (int i = 0; i < 4; i++)
		{
			colors.Add(halo.color);
		}
		// Both faces, so the halo shows from either side.
		triangles.AddRange(new int[] { start, start + 2, start + 1, start, start + 3, start + 2 });
		triangles.AddRange(new int[] { start, start + 1, start + 2, start, start + 2, start + 3 });
	}
}
