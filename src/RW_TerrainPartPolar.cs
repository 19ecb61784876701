using System.Collections;
using UnityEngine;

/// <summary>
/// One tile of the polar terrain, in RW_TerrainManagerPolar's 3×3 grid. LoadTerrain(column, row)
/// takes the tile's place in the grid (column 0 west, row 2 north); each tile covers 16 map
/// pixels from the manager's snapped start, shifted by its row/column offsets. Heights are read
/// like the standard tiles' (RW_TerrainPart.SampleElevation).
/// </summary>
public class RW_TerrainPartPolar : MonoBehaviour
{
	private const int PixelsPerTile = 16;

	public Terrain PartTerrain;

	private RW_TerrainManagerPolar m_manager;
	private float[,] m_heights = new float[RW_TerrainPart.Resolution, RW_TerrainPart.Resolution];
	private int m_loadRequest;

	public void Init(RW_TerrainManagerPolar manager)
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

	public void InitTerrain()
	{
		m_loadRequest++;
		if (PartTerrain != null)
		{
			PartTerrain.enabled = false;
		}
	}

	public void LoadTerrain(int column, int row)
	{
		LoadTerrain(column, row, 0f);
	}

	public void LoadTerrain(int column, int row, float delay)
	{
		int request = ++m_loadRequest;
		float px = RW_WorldManager.instance.PxAbsQuadroStartX + m_manager.PxStartX + (column + m_manager.pxoffsetx) * PixelsPerTile;
		float py = RW_WorldManager.instance.PxAbsQuadroStartY + m_manager.PxStartY + (row + m_manager.pxoffsety) * PixelsPerTile;
		if (delay > 0f && gameObject.activeInHierarchy)
		{
			StartCoroutine(LoadAfter(delay, request, px, py));
		}
		else
		{
			BuildHeights(px, py);
		}
	}

	private IEnumerator LoadAfter(float delay, int request, float px, float py)
	{
		yield return new WaitForSeconds(delay);
		if (request == m_loadRequest)
		{
			BuildHeights(px, py);
		}
	}

	private void BuildHeights(float px, float py)
	{
		float step = PixelsPerTile / (float)(RW_TerrainPart.Resolution - 1);
		float size = m_manager.LongitudeWidth > 0f ? m_manager.LongitudeWidth : 25000f;
		RW_TerrainPart.BuildTerrain(PartTerrain, m_heights, m_manager.Noise, size, (i, j) => new Vector2(px + step * j, py + step * i));
	}
}
