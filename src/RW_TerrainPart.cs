using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One 30 km tile of the standard (Mercator) terrain, in RW_TerrainManager's 3×3 grid. Its
/// transform is the tile's south-west corner; lx1..lx2 and ly1..ly2 are its bounds in map pixels
/// (16384 wide, rows growing northward, see RW_TerrainManager.CalculatePixelFrom*). Heights come
/// from the 256×256 images rworld/heights/heightdata_XX_YY (red channel 0..1 = 0..MaxElevation m),
/// with the manager's noise added for detail.
/// </summary>
public class RW_TerrainPart : MonoBehaviour
{
	public const int Resolution = 65;
	public const float MaxElevation = 8848f;
	// Height of the manager's noise (0..2) in meters.
	public const float NoiseElevation = 15f;

	public Terrain PartTerrain;

	[System.NonSerialized]
	public float lx1;
	[System.NonSerialized]
	public float lx2;
	[System.NonSerialized]
	public float ly1;
	[System.NonSerialized]
	public float ly2;

	private RW_TerrainManager m_manager;
	private float[,] m_heights = new float[Resolution, Resolution];
	private int m_loadRequest;

	// Decode target shared by all tiles, and the decoded height images by resource path.
	private static Texture2D s_splatTexture;
	private static Dictionary<string, Color[]> s_heightTiles = new Dictionary<string, Color[]>();

	/// <summary>Frees the shared decode texture and the decoded height images.</summary>
	public static void ReleaseSplatTexture()
	{
		if (s_splatTexture != null)
		{
			Destroy(s_splatTexture);
			s_splatTexture = null;
		}
		s_heightTiles.Clear();
	}

	public void Init(RW_TerrainManager manager)
	{
		m_manager = manager;
		if (PartTerrain == null)
		{
			PartTerrain = GetComponent<Terrain>();
		}
		if (PartTerrain != null)
		{
			PartTerrain.gameObject.layer = RW_World.TerrainLayer;
		}
	}

	/// <summary>Hides the tile until its next LoadTerrain and cancels a pending one.</summary>
	public void InitTerrain()
	{
		m_loadRequest++;
		if (PartTerrain != null)
		{
			PartTerrain.enabled = false;
		}
	}

	public void LoadTerrain(int x, int y)
	{
		LoadTerrain(x, y, 0f);
	}

	/// <summary>
	/// Loads the tile x columns east and y rows north of the manager's centre, after delay
	/// seconds (0: at once). The bounds are set at once, so coordinates work before the heights.
	/// </summary>
	public void LoadTerrain(int x, int y, float delay)
	{
		RW_Coordinate center = m_manager.CenterCoordinate;
		float tile = m_manager.TerrainWidth > 0f ? m_manager.TerrainWidth : 30000f;
		float pxPerMeter = 16384f / 360f / m_manager.m_per_deg_lon;
		float cx = RW_TerrainManager.CalculatePixelFromLongitude(center.Longitude);
		lx1 = cx + (x - 0.5f) * tile * pxPerMeter;
		lx2 = cx + (x + 0.5f) * tile * pxPerMeter;
		ly1 = RW_TerrainManager.CalculatePixelFromLatitude(center.Latitude + (y - 0.5f) * tile / m_manager.m_per_deg_lat);
		ly2 = RW_TerrainManager.CalculatePixelFromLatitude(center.Latitude + (y + 0.5f) * tile / m_manager.m_per_deg_lat);
		int request = ++m_loadRequest;
		if (delay > 0f && gameObject.activeInHierarchy)
		{
			StartCoroutine(LoadAfter(delay, request));
		}
		else
		{
			BuildHeights();
		}
	}

	private IEnumerator LoadAfter(float delay, int request)
	{
		yield return new WaitForSeconds(delay);
		if (request == m_loadRequest)
		{
			BuildHeights();
		}
	}

	private void BuildHeights()
	{
		float tile = m_manager.TerrainWidth > 0f ? m_manager.TerrainWidth : 30000f;
		BuildTerrain(PartTerrain, m_heights, m_manager.Noise, tile, (i, j) => new Vector2(
			Mathf.Lerp(lx1, lx2, j / (float)(Resolution - 1)), Mathf.Lerp(ly1, ly2, i / (float)(Resolution - 1))));
	}

	/// <summary>
	/// Fills a tile's heights (row i, column j) from the elevation at the map pixel pixelAt(i, j) plus
	/// the manager's noise, then gives them to the terrain (size meters square) and shows it.
	/// </summary>
	public static void BuildTerrain(Terrain terrain, float[,] heights, float[] noise, float size, System.Func<int, int, Vector2> pixelAt)
	{
		for (int i = 0; i < Resolution; i++)
		{
			for (int j = 0; j < Resolution; j++)
			{
				Vector2 px = pixelAt(i, j);
				float meters = SampleElevation(px.x, px.y) + (noise != null ? noise[j + i * Resolution] : 0f) * NoiseElevation;
				heights[i, j] = Mathf.Clamp01(meters / MaxElevation);
			}
		}
		if (terrain != null)
		{
			terrain.terrainData.size = new Vector3(size, MaxElevation, size);
			terrain.terrainData.SetHeights(0, 0, heights);
			terrain.enabled = true;
		}
	}

	/// <summary>Elevation in meters at a map pixel; 0 (sea) where no height image exists.</summary>
	public static float SampleElevation(float px, float py)
	{
		px = Mathf.Repeat(px, 16384f);
		int qx = Mathf.FloorToInt(px / 256f);
		int qy = Mathf.FloorToInt(py / 256f);
		Color[] pixels = GetHeightTile(qx, qy);
		if (pixels == null)
		{
			return 0f;
		}
		int ix = Mathf.Clamp(Mathf.FloorToInt(px - qx * 256f), 0, 255);
		int iy = Mathf.Clamp(Mathf.FloorToInt(py - qy * 256f), 0, 255);
		return pixels[ix + iy * 256].r * MaxElevation;
	}

	private static Color[] GetHeightTile(int qx, int qy)
	{
		string path = StringExt.Format("rworld/heights/heightdata_{0:00}_{1:00}", qx, qy);
		Color[] pixels;
		if (s_heightTiles.TryGetValue(path, out pixels))
		{
			return pixels;
		}
		TextAsset asset = Resources.Load(path, typeof(TextAsset)) as TextAsset;
		if (asset != null)
		{
			if (s_splatTexture == null)
			{
				s_splatTexture = new Texture2D(256, 256, TextureFormat.RGB24, false);
			}
			if (s_splatTexture.LoadImage(asset.bytes) && s_splatTexture.width == 256 && s_splatTexture.height == 256)
			{
				pixels = s_splatTexture.GetPixels();
			}
		}
		// A missing or unreadable image is remembered as sea.
		s_heightTiles[path] = pixels;
		return pixels;
	}

	public void Unload()
	{
		m_loadRequest++;
		if (PartTerrain != null)
		{
			PartTerrain.enabled = false;
		}
	}
}
