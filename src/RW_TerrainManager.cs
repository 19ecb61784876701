/*
 * Keeps a 3×3 grid of terrain tiles around the aircraft and converts between world positions and
 * latitude/longitude through a Mercator pixel grid. LoadWorld with a progress sink rebuilds the
 * grid around the world manager's current coordinate. It loads the centre tile at once and spreads
 * the other eight over later Update frames, ending with neighbour stitching and an asset release.
 * Once Loaded is set, FixedUpdate tracks the aircraft. When it passes 500 units beyond an edge of
 * the centre tile, the matching *Mercator method either asks the world manager for a full reload
 * or moves the far row or column to the near side and reloads it. IsLoading is shared by all these
 * paths and blocks further shifts until setNeighbors clears it.
 */
using System;
using UnityEngine;

public class RW_TerrainManager : MonoBehaviour
{
	/// <summary>
	/// Indexed [column, row]: column 0 is at −x, and row 0 is the +z row, as the positions set in
	/// Update and loadTerrains show. Entries point at the nine inspector tiles and are reordered as
	/// the aircraft moves, so a slot is not tied to one TerrainN field.
	/// </summary>
	[System.NonSerialized]
	public RW_TerrainPart[,] terrainPart = new RW_TerrainPart[3, 3];

	/// <summary>
	/// Only the alpha channel of its 65×65 lower-left pixels is sampled, and GetPixel needs the
	/// texture to be readable.
	/// </summary>
	public Texture2D heightNoise;

	/// <summary>
	/// Initialize places these row by row: Terrain1 at [0,0], Terrain5 at the centre [1,1] and
	/// Terrain9 at [2,2].
	/// </summary>
	public RW_TerrainPart Terrain1;

	public RW_TerrainPart Terrain2;

	public RW_TerrainPart Terrain3;

	public RW_TerrainPart Terrain4;

	public RW_TerrainPart Terrain5;

	public RW_TerrainPart Terrain6;

	public RW_TerrainPart Terrain7;

	public RW_TerrainPart Terrain8;

	public RW_TerrainPart Terrain9;

	/// <summary>
	/// Row-major 65×65 copy of the alpha channel scaled to 0..2. Entry j + i*65 holds pixel (x = j,
	/// y = i).
	/// </summary>
	[System.NonSerialized]
	public float[] Noise;

	/// <summary>
	/// Tile size in world units along x and z. LoadWorld(IUpdateProgress) sets both to 30000, and
	/// every placement, shift and coordinate conversion scales by them.
	/// </summary>
	[System.NonSerialized]
	public float TerrainWidth;

	[System.NonSerialized]
	public float TerrainHeight;

	/// <summary>
	/// Loaded becomes true only at the last staged Update step, and FixedUpdate waits for it.
	/// IsLoading is raised while tiles are placed or reloaded, and it blocks edge shifts until
	/// setNeighbors clears it.
	/// </summary>
	[System.NonSerialized]
	public bool Loaded;

	[System.NonSerialized]
	public bool IsLoading;

	/// <summary>
	/// Net shifts since the last LoadWorld(IUpdateProgress): right adds 1 to OffsetX and left
	/// subtracts 1; up and down do the same to OffsetY.
	/// </summary>
	[System.NonSerialized]
	public int OffsetX;

	[System.NonSerialized]
	public int OffsetY;

	/// <summary>
	/// Geographic centre of the grid. It moves 30000 m per shift and is the origin of the 100000 m
	/// reload probes.
	/// </summary>
	[System.NonSerialized]
	public RW_Coordinate CenterCoordinate;

	/// <summary>
	/// Meters per degree at CenterCoordinate's latitude, recomputed each time the centre changes.
	/// </summary>
	[System.NonSerialized]
	public float m_per_deg_lat;

	[System.NonSerialized]
	public float m_per_deg_lon;

	/// <summary>
	/// Step counter for the staged load in Update: 0 places tiles, 1 initialises them, 2 to 9 load
	/// one tile each, and 10 finishes.
	/// </summary>
	private int index;

	private IUpdateProgress updateProgress;

	/// <summary>
	/// Makes the noise copy, the grid fill and the Init calls happen once for the life of this
	/// component.
	/// </summary>
	private bool initialized;

	/// <summary>
	/// Sets the default global cloud base on every call. Only the first call copies the noise,
	/// fills the grid with the inspector tiles and passes this manager to each tile. Later calls
	/// leave the grid order as it is; LoadWorld and Update put it back.
	/// </summary>
	public void Initialize()
	{
		Shader.SetGlobalFloat("_CloudBase", 3200f);
		if (!initialized)
		{
			Noise = new float[4225];
			for (int i = 0; i < 65; i++)
			{
				for (int j = 0; j < 65; j++)
				{
					Noise[j + i * 65] = heightNoise.GetPixel(j, i).a * 2f;
				}
			}
			initialized = true;
			terrainPart[0, 0] = Terrain1;
			terrainPart[1, 0] = Terrain2;
			terrainPart[2, 0] = Terrain3;
			terrainPart[0, 1] = Terrain4;
			terrainPart[1, 1] = Terrain5;
			terrainPart[2, 1] = Terrain6;
			terrainPart[0, 2] = Terrain7;
			terrainPart[1, 2] = Terrain8;
			terrainPart[2, 2] = Terrain9;
			// The Init calls come after Noise and the whole grid are filled, so both are in place
			// when each tile receives this manager.
			terrainPart[0, 0].Init(this);
			terrainPart[1, 0].Init(this);
			terrainPart[2, 0].Init(this);
			terrainPart[0, 1].Init(this);
			terrainPart[1, 1].Init(this);
			terrainPart[2, 1].Init(this);
			terrainPart[0, 2].Init(this);
			terrainPart[1, 2].Init(this);
			terrainPart[2, 2].Init(this);
		}
	}

	/// <summary>
	/// Mercator projection onto a map 16384 pixels around. The factor is 16384/(2π), and ln((1+sin
	/// φ)/cos φ) is the Mercator y. The equator maps to 5376, and pixels grow with latitude. Near
	/// ±90 degrees, cos φ goes to zero and the result diverges.
	/// </summary>
	public static float CalculatePixelFromLatitude(float lat)
	{
		return 5376f + 2607.594515054685f * Mathf.Log((1f + Mathf.Sin(lat * ((float)Math.PI / 180f))) / Mathf.Cos(lat * ((float)Math.PI / 180f)));
	}

	/// <summary>
	/// Inverse of CalculatePixelFromLatitude: asin(tanh(t)) undoes the Mercator y. Pixel 5376 gives
	/// 0 degrees, and every result lies within −90..90.
	/// </summary>
	public static float CalculateLatitudeFromPixel(float y)
	{
		return Mathf.Asin((float)Math.Tanh(((double)y - 5376.0) / 2607.5945150546848)) * 180f / (float)Math.PI;
	}

	/// <summary>
	/// Linear in longitude: −180 maps to 0, 0 maps to 8192 and 180 maps to 16384, with no wrapping
	/// of input outside ±180.
	/// </summary>
	public static float CalculatePixelFromLongitude(float lon)
	{
		return (180f + lon) / 360f * 16384f;
	}

	/// <summary>
	/// Takes an x pixel. A result past ±180 gets a single 360-degree correction: pixel 20480 gives
	/// 270, which becomes 90.
	/// </summary>
	public static float CalculateLongitudeFromPixel(float y)
	{
		float longitude = -180f + y / 16384f * 360f;
		if (longitude > 180f)
		{
			longitude -= 360f;
		}
		else if (longitude < -180f)
		{
			longitude += 360f;
		}
		return longitude;
	}

	/// <summary>
	/// Full reload around RW_WorldManager's current coordinate. Only the centre tile is initialised
	/// and loaded here, in the calling frame. Update does the other eight over the next frames,
	/// reporting progress from 0.3 up to 1. The sink's Completed call comes when the final asset
	/// release finishes.
	/// </summary>
	public void LoadWorld(IUpdateProgress updateProgress = null)
	{
		// Update only runs on an active, enabled component, so both are forced on before the
		// staged load begins.
		if (!base.gameObject.activeSelf)
		{
			base.gameObject.SetActive(true);
		}
		base.enabled = true;
		index = 0;
		Loaded = false;
		IsLoading = true;
		CenterCoordinate = new RW_Coordinate(RW_WorldManager.instance.CurrentCoord);
		this.updateProgress = updateProgress;
		if (updateProgress != null)
		{
			updateProgress.UpdateProgress(0.3f);
		}
		// Runs after CenterCoordinate is replaced so the meters-per-degree values match the new
		// centre.
		updateMetersLatLon();
		Initialize();
		// When the quality level forces memory release, unused assets are dropped before the
		// centre tile loads.
		if (QualityController.Instance.Quality.CurrentQualityLevel.ForceMemoryRelease)
		{
			Resources.UnloadUnusedAssets();
		}
		// Sizes are set before any placement because the centre tile's position below is derived
		// from them.
		TerrainHeight = (TerrainWidth = 30000f);
		OffsetX = 0;
		OffsetY = 0;
		// The centre slot is reset here because earlier shifts may have moved another tile into
		// it; Update's step 0 resets the other eight.
		terrainPart[1, 1] = Terrain5;
		// A tile's position is its corner, so (−W/2, 0, −H/2) centres a 30000-unit tile on the
		// origin, spanning −15000..15000.
		terrainPart[1, 1].transform.localPosition = new Vector3((0f - TerrainWidth) / 2f, 0f, (0f - TerrainHeight) / 2f);
		terrainPart[1, 1].InitTerrain();
		terrainPart[1, 1].LoadTerrain(0, 0);
	}

	/// <summary>
	/// Cosine series for the length of one degree. At latitude 0 they give about 110574 m for
	/// latitude and 111132.95 m for longitude; at 60 degrees longitude drops to about 55566 m.
	/// </summary>
	private void updateMetersLatLon()
	{
		m_per_deg_lat = 111132.95f - 559.822f * Mathf.Cos(2f * CenterCoordinate.Latitude * ((float)Math.PI / 180f)) + 1.175f * Mathf.Cos(4f * CenterCoordinate.Latitude * ((float)Math.PI / 180f));
		m_per_deg_lon = 111132.95f * Mathf.Cos(CenterCoordinate.Latitude * ((float)Math.PI / 180f));
	}

	/// <summary>
	/// While IsLoading is set, each frame runs step index and then advances it. Progress is 0.3 +
	/// 0.7 × index/10, so step 0 reports 0.3, step 5 reports 0.65 and step 10 reports 1.0.
	/// </summary>
	private void Update()
	{
		if (!IsLoading)
		{
			return;
		}
		switch (index)
		{
		case 0:
			// Restores the inspector layout in the eight outer slots, undoing earlier reorderings.
			// It then places them around the centre tile that LoadWorld placed; −W/2·3 puts the
			// west column's corner at −45000 for 30000-unit tiles.
			terrainPart[0, 0] = Terrain1;
			terrainPart[1, 0] = Terrain2;
			terrainPart[2, 0] = Terrain3;
			terrainPart[0, 1] = Terrain4;
			terrainPart[2, 1] = Terrain6;
			terrainPart[0, 2] = Terrain7;
			terrainPart[1, 2] = Terrain8;
			terrainPart[2, 2] = Terrain9;
			terrainPart[0, 0].transform.localPosition = new Vector3((0f - TerrainWidth) / 2f * 3f, 0f, TerrainHeight / 2f);
			terrainPart[1, 0].transform.localPosition = new Vector3((0f - TerrainWidth) / 2f, 0f, TerrainHeight / 2f);
			terrainPart[2, 0].transform.localPosition = new Vector3(TerrainWidth / 2f, 0f, TerrainHeight / 2f);
			terrainPart[0, 1].transform.localPosition = new Vector3((0f - TerrainWidth) / 2f * 3f, 0f, (0f - TerrainHeight) / 2f);
			terrainPart[2, 1].transform.localPosition = new Vector3(TerrainWidth / 2f, 0f, (0f - TerrainHeight) / 2f);
			terrainPart[0, 2].transform.localPosition = new Vector3((0f - TerrainWidth) / 2f * 3f, 0f, (0f - TerrainHeight) / 2f * 3f);
			terrainPart[1, 2].transform.localPosition = new Vector3((0f - TerrainWidth) / 2f, 0f, (0f - TerrainHeight) / 2f * 3f);
			terrainPart[2, 2].transform.localPosition = new Vector3(TerrainWidth / 2f, 0f, (0f - TerrainHeight) / 2f * 3f);
			break;
		case 1:
			// All eight outer tiles are initialised in a frame of their own, before any of them
			// loads.
			terrainPart[0, 0].InitTerrain();
			terrainPart[1, 0].InitTerrain();
			terrainPart[2, 0].InitTerrain();
			terrainPart[0, 1].InitTerrain();
			terrainPart[2, 1].InitTerrain();
			terrainPart[0, 2].InitTerrain();
			terrainPart[1, 2].InitTerrain();
			terrainPart[2, 2].InitTerrain();
			break;
		case 2:
			// LoadTerrain gets the slot's column and row offset from the centre, where row offset
			// +1 is row 0 at +z. Loading one tile per frame limits each frame's load work to a
			// single tile.
			terrainPart[0, 0].LoadTerrain(-1, 1);
			break;
		case 3:
			terrainPart[1, 0].LoadTerrain(0, 1);
			break;
		case 4:
			terrainPart[2, 0].LoadTerrain(1, 1);
			break;
		case 5:
			terrainPart[0, 1].LoadTerrain(-1, 0);
			break;
		case 6:
			terrainPart[2, 1].LoadTerrain(1, 0);
			break;
		case 7:
			terrainPart[0, 2].LoadTerrain(-1, -1);
			break;
		case 8:
			terrainPart[1, 2].LoadTerrain(0, -1);
			break;
		case 9:
			terrainPart[2, 2].LoadTerrain(1, -1);
			break;
		case 10:
		{
			// Neighbours are linked only once all nine tiles are loaded.
			setNeighbors();
			IsLoading = false;
			Loaded = true;
			// 3200 is the fallback cloud base when no weather is active, the same value Initialize
			// sets.
			float value = 3200f;
			if (RW_WeatherSet.instance != null && RW_WeatherSet.instance.currentWeather != null)
			{
				value = RW_WeatherSet.instance.currentWeather.CloudsBase;
			}
			Shader.SetGlobalFloat("_CloudBase", value);
			RW_WorldManager.instance.LoadWorldEnded();
			RW_SkyDome.instance.refreshSkyboxCube();
			AsyncOperation asyncOperation = Resources.UnloadUnusedAssets();
			// Removing before adding means OnLoadCompleted is attached at most once to this
			// operation.
			asyncOperation.completed -= OnLoadCompleted;
			asyncOperation.completed += OnLoadCompleted;
			break;
		}
		}
		if (updateProgress != null)
		{
			updateProgress.UpdateProgress(0.3f + 0.7f * ((float)index / 10f));
		}
		index++;
	}

	/// <summary>
	/// Reports completion to the sink given to LoadWorld once the final release of unused assets
	/// finishes. With no sink, nothing happens.
	/// </summary>
	private void OnLoadCompleted(AsyncOperation op)
	{
		if (updateProgress != null)
		{
			updateProgress.Completed();
		}
	}

	/// <summary>
	/// Synchronous reload of all nine tiles in the calling frame. It leaves CenterCoordinate, the
	/// tile sizes and progress reporting untouched.
	/// </summary>
	public void LoadWorld(int pxstartx, int pxstarty)
	{
		if (!base.gameObject.activeSelf)
		{
			base.gameObject.SetActive(true);
		}
		base.enabled = true;
		Initialize();
		loadTerrains();
	}

	/// <summary>
	/// Places the tiles at their current slots, initialises the nine inspector tiles, and then
	/// loads every slot, centre first. After each step it releases unused assets when the quality
	/// level asks for it. Unlike Update, it does not restore the inspector layout before placing.
	/// </summary>
	private void loadTerrains()
	{
		terrainPart[0, 0].transform.localPosition = new Vector3((0f - TerrainWidth) / 2f * 3f, 0f, TerrainHeight / 2f);
		terrainPart[1, 0].transform.localPosition = new Vector3((0f - TerrainWidth) / 2f, 0f, TerrainHeight / 2f);
		terrainPart[2, 0].transform.localPosition = new Vector3(TerrainWidth / 2f, 0f, TerrainHeight / 2f);
		terrainPart[0, 1].transform.localPosition = new Vector3((0f - TerrainWidth) / 2f * 3f, 0f, (0f - TerrainHeight) / 2f);
		terrainPart[1, 1].transform.localPosition = new Vector3((0f - TerrainWidth) / 2f, 0f, (0f - TerrainHeight) / 2f);
		terrainPart[2, 1].transform.localPosition = new Vector3(TerrainWidth / 2f, 0f, (0f - TerrainHeight) / 2f);
		terrainPart[0, 2].transform.localPosition = new Vector3((0f - TerrainWidth) / 2f * 3f, 0f, (0f - TerrainHeight) / 2f * 3f);
		terrainPart[1, 2].transform.localPosition = new Vector3((0f - TerrainWidth) / 2f, 0f, (0f - TerrainHeight) / 2f * 3f);
		terrainPart[2, 2].transform.localPosition = new Vector3(TerrainWidth / 2f, 0f, (0f - TerrainHeight) / 2f * 3f);
		Terrain1.InitTerrain();
		if (QualityController.Instance.Quality.CurrentQualityLevel.ForceMemoryRelease)
		{
			Resources.UnloadUnusedAssets();
		}
		Terrain2.InitTerrain();
		if (QualityController.Instance.Quality.CurrentQualityLevel.ForceMemoryRelease)
		{
			Resources.UnloadUnusedAssets();
		}
		Terrain3.InitTerrain();
		if (QualityController.Instance.Quality.CurrentQualityLevel.ForceMemoryRelease)
		{
			Resources.UnloadUnusedAssets();
		}
		Terrain4.InitTerrain();
		if (QualityController.Instance.Quality.CurrentQualityLevel.ForceMemoryRelease)
		{
			Resources.UnloadUnusedAssets();
		}
		Terrain5.InitTerrain();
		if (QualityController.Instance.Quality.CurrentQualityLevel.ForceMemoryRelease)
		{
			Resources.UnloadUnusedAssets();
		}
		Terrain6.InitTerrain();
		if (QualityController.Instance.Quality.CurrentQualityLevel.ForceMemoryRelease)
		{
			Resources.UnloadUnusedAssets();
		}
		Terrain7.InitTerrain();
		if (QualityController.Instance.Quality.CurrentQualityLevel.ForceMemoryRelease)
		{
			Resources.UnloadUnusedAssets();
		}
		Terrain8.InitTerrain();
		if (QualityController.Instance.Quality.CurrentQualityLevel.ForceMemoryRelease)
		{
			Resources.UnloadUnusedAssets();
		}
		Terrain9.InitTerrain();
		if (QualityController.Instance.Quality.CurrentQualityLevel.ForceMemoryRelease)
		{
			Resources.UnloadUnusedAssets();
		}
		terrainPart[1, 1].LoadTerrain(0, 0);
		if (QualityController.Instance.Quality.CurrentQualityLevel.ForceMemoryRelease)
		{
			Resources.UnloadUnusedAssets();
		}
		terrainPart[0, 0].LoadTerrain(-1, 1);
		if (QualityController.Instance.Quality.CurrentQualityLevel.ForceMemoryRelease)
		{
			Resources.UnloadUnusedAssets();
		}
		terrainPart[1, 0].LoadTerrain(0, 1);
		if (QualityController.Instance.Quality.CurrentQualityLevel.ForceMemoryRelease)
		{
			Resources.UnloadUnusedAssets();
		}
		terrainPart[2, 0].LoadTerrain(1, 1);
		if (QualityController.Instance.Quality.CurrentQualityLevel.ForceMemoryRelease)
		{
			Resources.UnloadUnusedAssets();
		}
		terrainPart[0, 1].LoadTerrain(-1, 0);
		if (QualityController.Instance.Quality.CurrentQualityLevel.ForceMemoryRelease)
		{
			Resources.UnloadUnusedAssets();
		}
		terrainPart[2, 1].LoadTerrain(1, 0);
		if (QualityController.Instance.Quality.CurrentQualityLevel.ForceMemoryRelease)
		{
			Resources.UnloadUnusedAssets();
		}
		terrainPart[0, 2].LoadTerrain(-1, -1);
		if (QualityController.Instance.Quality.CurrentQualityLevel.ForceMemoryRelease)
		{
			Resources.UnloadUnusedAssets();
		}
		terrainPart[1, 2].LoadTerrain(0, -1);
		if (QualityController.Instance.Quality.CurrentQualityLevel.ForceMemoryRelease)
		{
			Resources.UnloadUnusedAssets();
		}
		terrainPart[2, 2].LoadTerrain(1, -1);
		if (QualityController.Instance.Quality.CurrentQualityLevel.ForceMemoryRelease)
		{
			Resources.UnloadUnusedAssets();
		}
		// Stitching is deferred through Invoke instead of a direct call, and a final unconditional
		// asset release follows.
		Invoke("setNeighbors", 0f);
		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// Links each tile to the tiles beside it in left, top, right, bottom order, where top is the
	/// row with the lower index (+z) and null marks the grid's outer edge. It reads the grid as
	/// currently ordered, so it is invoked again after every shift. Clearing IsLoading at the end
	/// is what lets FixedUpdate start the next shift.
	/// </summary>
	private void setNeighbors()
	{
		terrainPart[1, 1].PartTerrain.SetNeighbors(terrainPart[0, 1].PartTerrain, terrainPart[1, 0].PartTerrain, terrainPart[2, 1].PartTerrain, terrainPart[1, 2].PartTerrain);
		terrainPart[0, 0].PartTerrain.SetNeighbors(null, null, terrainPart[1, 0].PartTerrain, terrainPart[0, 1].PartTerrain);
		terrainPart[1, 0].PartTerrain.SetNeighbors(terrainPart[0, 0].PartTerrain, null, terrainPart[2, 0].PartTerrain, terrainPart[1, 1].PartTerrain);
		terrainPart[2, 0].PartTerrain.SetNeighbors(terrainPart[1, 0].PartTerrain, null, null, terrainPart[2, 1].PartTerrain);
		terrainPart[0, 1].PartTerrain.SetNeighbors(null, terrainPart[0, 0].PartTerrain, terrainPart[1, 1].PartTerrain, terrainPart[0, 2].PartTerrain);
		terrainPart[2, 1].PartTerrain.SetNeighbors(terrainPart[1, 1].PartTerrain, terrainPart[2, 0].PartTerrain, null, terrainPart[2, 2].PartTerrain);
		terrainPart[0, 2].PartTerrain.SetNeighbors(null, terrainPart[0, 1].PartTerrain, terrainPart[1, 2].PartTerrain, null);
		terrainPart[1, 2].PartTerrain.SetNeighbors(terrainPart[0, 2].PartTerrain, terrainPart[1, 1].PartTerrain, terrainPart[2, 2].PartTerrain, null);
		terrainPart[2, 2].PartTerrain.SetNeighbors(terrainPart[1, 2].PartTerrain, terrainPart[2, 1].PartTerrain, null, null);
		Level.ActiveLevel.TerrainSDChanged();
		IsLoading = false;
	}

	/// <summary>
	/// Probes 100000 m north of the centre. Past the world manager's top-right latitude, the world
	/// manager reloads the whole world; otherwise the grid shifts one row. In replay, the cinema
	/// camera is reset either way.
	/// </summary>
	private void upMercator()
	{
		RW_Coordinate rW_Coordinate = CenterCoordinate.AddMeters(0f, 100000f);
		if (rW_Coordinate.Latitude > RW_WorldManager.instance.TopRightCoordinate.Latitude)
		{
			RW_WorldManager.instance.LoadWorld();
		}
		else
		{
			// IsLoading is raised before the shift so FixedUpdate cannot start another one until
			// the delayed setNeighbors clears it.
			IsLoading = true;
			RW_WorldManager.instance.RefreshTerrainsSizeAndTextureSet();
			up();
		}
		if (Master.Replay)
		{
			Level.ActiveLevel.ResetCameraCinema();
		}
	}

	/// <summary>
	/// Shifts the grid one tile north. Each tile object moves one row toward −z in world space, and
	/// its slot moves one index toward row 2. The old row-2 objects go to row 0's old positions and
	/// are reloaded there. For example, the former [1,1] becomes [1,2] at the old [1,2] position,
	/// and the former [1,2] becomes the new [1,0].
	/// </summary>
	private void up()
	{
		CenterCoordinate = CenterCoordinate.AddMeters(0f, 30000f);
		updateMetersLatLon();
		OffsetY++;
		Debug.Log("UP");
		// Row-0 positions and row-2 tiles are saved first because the assignments below overwrite
		// both.
		Vector3 position = terrainPart[0, 0].transform.position;
		Vector3 position2 = terrainPart[1, 0].transform.position;
		Vector3 position3 = terrainPart[2, 0].transform.position;
		RW_TerrainPart rW_TerrainPart = terrainPart[0, 2];
		RW_TerrainPart rW_TerrainPart2 = terrainPart[1, 2];
		RW_TerrainPart rW_TerrainPart3 = terrainPart[2, 2];
		terrainPart[0, 0].transform.position = terrainPart[0, 1].transform.position;
		terrainPart[1, 0].transform.position = terrainPart[1, 1].transform.position;
		terrainPart[2, 0].transform.position = terrainPart[2, 1].transform.position;
		terrainPart[0, 1].transform.position = terrainPart[0, 2].transform.position;
		terrainPart[1, 1].transform.position = terrainPart[1, 2].transform.position;
		terrainPart[2, 1].transform.position = terrainPart[2, 2].transform.position;
		terrainPart[0, 2].transform.position = position;
		terrainPart[1, 2].transform.position = position2;
		terrainPart[2, 2].transform.position = position3;
		terrainPart[0, 2] = terrainPart[0, 1];
		terrainPart[1, 2] = terrainPart[1, 1];
		terrainPart[2, 2] = terrainPart[2, 1];
		terrainPart[0, 1] = terrainPart[0, 0];
		terrainPart[1, 1] = terrainPart[1, 0];
		terrainPart[2, 1] = terrainPart[2, 0];
		terrainPart[0, 0] = rW_TerrainPart;
		terrainPart[1, 0] = rW_TerrainPart2;
		terrainPart[2, 0] = rW_TerrainPart3;
		terrainPart[0, 0].LoadTerrain(-1, 1, 0f);
		terrainPart[1, 0].LoadTerrain(0, 1, 0.5f);
		terrainPart[2, 0].LoadTerrain(1, 1, 1f);
		// The world delta is −TerrainHeight along z, matching the one-tile slide of the grid.
		RW_WorldManager.instance.MoveWorldAirsDelta(new Vector2(0f, 0f - TerrainHeight));
		TOD_Sky.Instance.Components.Animation.SetOffset2(Level.ActiveLevel.CameraGroup.transform.position);
		// Neighbours are relinked after 3 seconds, and IsLoading stays true until then, so no
		// other shift can start sooner.
		Invoke("setNeighbors", 3f);
	}

	/// <summary>
	/// Same probe as upMercator, 100000 m south against the bottom-left latitude.
	/// </summary>
	private void downMercator()
	{
		RW_Coordinate rW_Coordinate = CenterCoordinate.AddMeters(0f, -100000f);
		if (rW_Coordinate.Latitude < RW_WorldManager.instance.BottomLeftCoordinate.Latitude)
		{
			RW_WorldManager.instance.LoadWorld();
		}
		else
		{
			IsLoading = true;
			RW_WorldManager.instance.RefreshTerrainsSizeAndTextureSet();
			down();
		}
		if (Master.Replay)
		{
			Level.ActiveLevel.ResetCameraCinema();
		}
	}

	/// <summary>
	/// Mirror of up: tiles slide one row toward +z, the old row 0 is moved to row 2 and reloaded
	/// with row offset −1, and the world delta is +TerrainHeight.
	/// </summary>
	private void down()
	{
		CenterCoordinate = CenterCoordinate.AddMeters(0f, -30000f);
		updateMetersLatLon();
		OffsetY--;
		Debug.Log("DOWN");
		Vector3 position = terrainPart[0, 2].transform.position;
		Vector3 position2 = terrainPart[1, 2].transform.position;
		Vector3 position3 = terrainPart[2, 2].transform.position;
		RW_TerrainPart rW_TerrainPart = terrainPart[0, 0];
		RW_TerrainPart rW_TerrainPart2 = terrainPart[1, 0];
		RW_TerrainPart rW_TerrainPart3 = terrainPart[2, 0];
		terrainPart[0, 2].transform.position = terrainPart[0, 1].transform.position;
		terrainPart[1, 2].transform.position = terrainPart[1, 1].transform.position;
		terrainPart[2, 2].transform.position = terrainPart[2, 1].transform.position;
		terrainPart[0, 1].transform.position = terrainPart[0, 0].transform.position;
		terrainPart[1, 1].transform.position = terrainPart[1, 0].transform.position;
		terrainPart[2, 1].transform.position = terrainPart[2, 0].transform.position;
		terrainPart[0, 0].transform.position = position;
		terrainPart[1, 0].transform.position = position2;
		terrainPart[2, 0].transform.position = position3;
		terrainPart[0, 0] = terrainPart[0, 1];
		terrainPart[1, 0] = terrainPart[1, 1];
		terrainPart[2, 0] = terrainPart[2, 1];
		terrainPart[0, 1] = terrainPart[0, 2];
		terrainPart[1, 1] = terrainPart[1, 2];
		terrainPart[2, 1] = terrainPart[2, 2];
		terrainPart[0, 2] = rW_TerrainPart;
		terrainPart[1, 2] = rW_TerrainPart2;
		terrainPart[2, 2] = rW_TerrainPart3;
		terrainPart[0, 2].LoadTerrain(-1, -1, 0f);
		terrainPart[1, 2].LoadTerrain(0, -1, 0.5f);
		terrainPart[2, 2].LoadTerrain(1, -1, 1f);
		RW_WorldManager.instance.MoveWorldAirsDelta(new Vector2(0f, TerrainHeight));
		TOD_Sky.Instance.Components.Animation.SetOffset2(Level.ActiveLevel.CameraGroup.transform.position);
		Invoke("setNeighbors", 3f);
	}

	/// <summary>
	/// Same probe as upMercator, 100000 m west against the bottom-left longitude.
	/// </summary>
	private void leftMercator()
	{
		RW_Coordinate rW_Coordinate = CenterCoordinate.AddMeters(-100000f, 0f);
		if (rW_Coordinate.Longitude < RW_WorldManager.instance.BottomLeftCoordinate.Longitude)
		{
			RW_WorldManager.instance.LoadWorld();
		}
		else
		{
			IsLoading = true;
			RW_WorldManager.instance.RefreshTerrainsSizeAndTextureSet();
			left();
		}
		if (Master.Replay)
		{
			Level.ActiveLevel.ResetCameraCinema();
		}
	}

	/// <summary>
	/// Shifts the grid one tile west: columns slide toward +x in world space and one index up. The
	/// old column 2 is moved to column 0 at the west positions and reloaded with column offset −1,
	/// and the world delta is +TerrainWidth along x.
	/// </summary>
	private void left()
	{
		CenterCoordinate = CenterCoordinate.AddMeters(-30000f, 0f);
		updateMetersLatLon();
		OffsetX--;
		Debug.Log("LEFT");
		Vector3 position = terrainPart[0, 0].transform.position;
		Vector3 position2 = terrainPart[0, 1].transform.position;
		Vector3 position3 = terrainPart[0, 2].transform.position;
		RW_TerrainPart rW_TerrainPart = terrainPart[2, 0];
		RW_TerrainPart rW_TerrainPart2 = terrainPart[2, 1];
		RW_TerrainPart rW_TerrainPart3 = terrainPart[2, 2];
		terrainPart[0, 0].transform.position = terrainPart[1, 0].transform.position;
		terrainPart[0, 1].transform.position = terrainPart[1, 1].transform.position;
		terrainPart[0, 2].transform.position = terrainPart[1, 2].transform.position;
		terrainPart[1, 0].transform.position = terrainPart[2, 0].transform.position;
		terrainPart[1, 1].transform.position = terrainPart[2, 1].transform.position;
		terrainPart[1, 2].transform.position = terrainPart[2, 2].transform.position;
		terrainPart[2, 0].transform.position = position;
		terrainPart[2, 1].transform.position = position2;
		terrainPart[2, 2].transform.position = position3;
		terrainPart[2, 0] = terrainPart[1, 0];
		terrainPart[2, 1] = terrainPart[1, 1];
		terrainPart[2, 2] = terrainPart[1, 2];
		terrainPart[1, 0] = terrainPart[0, 0];
		terrainPart[1, 1] = terrainPart[0, 1];
		terrainPart[1, 2] = terrainPart[0, 2];
		terrainPart[0, 0] = rW_TerrainPart;
		terrainPart[0, 1] = rW_TerrainPart2;
		terrainPart[0, 2] = rW_TerrainPart3;
		terrainPart[0, 2].LoadTerrain(-1, -1, 0f);
		terrainPart[0, 1].LoadTerrain(-1, 0, 0.5f);
		terrainPart[0, 0].LoadTerrain(-1, 1, 1f);
		RW_WorldManager.instance.MoveWorldAirsDelta(new Vector2(TerrainWidth, 0f));
		TOD_Sky.Instance.Components.Animation.SetOffset2(Level.ActiveLevel.CameraGroup.transform.position);
		Invoke("setNeighbors", 3f);
	}

	/// <summary>
	/// Same probe as upMercator, 100000 m east against the top-right longitude.
	/// </summary>
	private void rightMercator()
	{
		RW_Coordinate rW_Coordinate = CenterCoordinate.AddMeters(100000f, 0f);
		if (rW_Coordinate.Longitude > RW_WorldManager.instance.TopRightCoordinate.Longitude)
		{
			RW_WorldManager.instance.LoadWorld();
		}
		else
		{
			IsLoading = true;
			RW_WorldManager.instance.RefreshTerrainsSizeAndTextureSet();
			right();
		}
		if (Master.Replay)
		{
			Level.ActiveLevel.ResetCameraCinema();
		}
	}

	/// <summary>
	/// Mirror of left: columns slide toward −x, the old column 0 is moved to column 2 and reloaded
	/// with column offset +1, and the world delta is −TerrainWidth.
	/// </summary>
	private void right()
	{
		CenterCoordinate = CenterCoordinate.AddMeters(30000f, 0f);
		updateMetersLatLon();
		OffsetX++;
		Debug.Log("RIGHT");
		Vector3 position = terrainPart[2, 0].transform.position;
		Vector3 position2 = terrainPart[2, 1].transform.position;
		Vector3 position3 = terrainPart[2, 2].transform.position;
		RW_TerrainPart rW_TerrainPart = terrainPart[0, 0];
		RW_TerrainPart rW_TerrainPart2 = terrainPart[0, 1];
		RW_TerrainPart rW_TerrainPart3 = terrainPart[0, 2];
		terrainPart[2, 0].transform.position = terrainPart[1, 0].transform.position;
		terrainPart[2, 1].transform.position = terrainPart[1, 1].transform.position;
		terrainPart[2, 2].transform.position = terrainPart[1, 2].transform.position;
		terrainPart[1, 0].transform.position = terrainPart[0, 0].transform.position;
		terrainPart[1, 1].transform.position = terrainPart[0, 1].transform.position;
		terrainPart[1, 2].transform.position = terrainPart[0, 2].transform.position;
		terrainPart[0, 0].transform.position = position;
		terrainPart[0, 1].transform.position = position2;
		terrainPart[0, 2].transform.position = position3;
		terrainPart[0, 0] = terrainPart[1, 0];
		terrainPart[0, 1] = terrainPart[1, 1];
		terrainPart[0, 2] = terrainPart[1, 2];
		terrainPart[1, 0] = terrainPart[2, 0];
		terrainPart[1, 1] = terrainPart[2, 1];
		terrainPart[1, 2] = terrainPart[2, 2];
		terrainPart[2, 0] = rW_TerrainPart;
		terrainPart[2, 1] = rW_TerrainPart2;
		terrainPart[2, 2] = rW_TerrainPart3;
		terrainPart[2, 2].LoadTerrain(1, -1, 0f);
		terrainPart[2, 1].LoadTerrain(1, 0, 0.5f);
		terrainPart[2, 0].LoadTerrain(1, 1, 1f);
		RW_WorldManager.instance.MoveWorldAirsDelta(new Vector2(0f - TerrainWidth, 0f));
		TOD_Sky.Instance.Components.Animation.SetOffset2(Level.ActiveLevel.CameraGroup.transform.position);
		Invoke("setNeighbors", 3f);
	}

	/// <summary>
	/// Skipped in replay and until the staged load finishes. Otherwise it writes the aircraft's
	/// coordinate into the world manager, then checks the edges in the order north, south, east,
	/// west. The else-if chain and the IsLoading check allow at most one shift per step.
	/// </summary>
	protected void FixedUpdate()
	{
		if (Master.Replay || !Loaded)
		{
			return;
		}
		// The aircraft's offset from the centre tile's corner, as a fraction of the tile, is
		// scaled into the tile's pixel span lx1..lx2 and converted to degrees. With the tile at x
		// = −15000 and the aircraft at x = 0, the fraction is 0.5 and the pixel lies halfway
		// between lx1 and lx2.
		RW_WorldManager.instance.CurrentCoord.Longitude = CalculateLongitudeFromPixel((Level.ActiveLevel.ActiveAircraft.transform.position.x - terrainPart[1, 1].transform.position.x) / TerrainWidth * (terrainPart[1, 1].lx2 - terrainPart[1, 1].lx1) + terrainPart[1, 1].lx1);
		RW_WorldManager.instance.CurrentCoord.Latitude = CalculateLatitudeFromPixel((Level.ActiveLevel.ActiveAircraft.transform.position.z - terrainPart[1, 1].transform.position.z) / TerrainHeight * (terrainPart[1, 1].ly2 - terrainPart[1, 1].ly1) + terrainPart[1, 1].ly1);
		// The 500-unit margin past the centre tile's edge at 15000 means the shift fires once z
		// exceeds 15500, not right at the seam.
		if (!IsLoading && Level.ActiveLevel.ActiveAircraft.transform.position.z > TerrainHeight / 2f + 500f)
		{
			upMercator();
			Level.ActiveLevel.ResetReplay();
		}
		else if (!IsLoading && Level.ActiveLevel.ActiveAircraft.transform.position.z < (0f - TerrainHeight) / 2f - 500f)
		{
			downMercator();
			Level.ActiveLevel.ResetReplay();
		}
		else if (!IsLoading && Level.ActiveLevel.ActiveAircraft.transform.position.x > TerrainWidth / 2f + 500f)
		{
			rightMercator();
			Level.ActiveLevel.ResetReplay();
		}
		else if (!IsLoading && Level.ActiveLevel.ActiveAircraft.transform.position.x < (0f - TerrainWidth) / 2f - 500f)
		{
			leftMercator();
			Level.ActiveLevel.ResetReplay();
		}
	}

	/// <summary>
	/// Inverse of the FixedUpdate mapping. It projects to pixels, takes the fraction of the centre
	/// tile's pixel span and scales it to world units from the tile's corner, with y fixed at 0. A
	/// longitude whose pixel equals lx2 lands at localX = TerrainWidth, the centre tile's east
	/// edge.
	/// </summary>
	public Vector3 WorldPositionFromCoords(float Latitude, float Longitude)
	{
		float localX = (CalculatePixelFromLongitude(Longitude) - terrainPart[1, 1].lx1) / (terrainPart[1, 1].lx2 - terrainPart[1, 1].lx1) * TerrainWidth;
		float localZ = (CalculatePixelFromLatitude(Latitude) - terrainPart[1, 1].ly1) / (terrainPart[1, 1].ly2 - terrainPart[1, 1].ly1) * TerrainHeight;
		float y = 0f;
		return new Vector3(localX + terrainPart[1, 1].transform.position.x, y, localZ + terrainPart[1, 1].transform.position.z);
	}

	/// <summary>
	/// Same conversion FixedUpdate applies to the aircraft; the coordinate is built with longitude
	/// first.
	/// </summary>
	public RW_Coordinate CoordsFromWorldPosition(Vector3 position)
	{
		float longitude = CalculateLongitudeFromPixel((position.x - terrainPart[1, 1].transform.position.x) / TerrainWidth * (terrainPart[1, 1].lx2 - terrainPart[1, 1].lx1) + terrainPart[1, 1].lx1);
		float latitude = CalculateLatitudeFromPixel((position.z - terrainPart[1, 1].transform.position.z) / TerrainHeight * (terrainPart[1, 1].ly2 - terrainPart[1, 1].ly1) + terrainPart[1, 1].ly1);
		return new RW_Coordinate(longitude, latitude);
	}

	/// <summary>
	/// Ground position from the two-argument overload, with y replaced by the given altitude rather
	/// than any terrain height.
	/// </summary>
	public Vector3 WorldPositionFromCoords(float Latitude, float Longitude, float Altitude)
	{
		Vector3 groundPosition = WorldPositionFromCoords(Latitude, Longitude);
		return new Vector3(groundPosition.x, Altitude, groundPosition.z);
	}

	/// <summary>
	/// Unloads all nine slots, then releases unused assets when the quality level asks for it.
	/// </summary>
	public void Unload()
	{
		for (int i = 0; i < 3; i++)
		{
			for (int j = 0; j < 3; j++)
			{
				terrainPart[i, j].Unload();
			}
		}
		if (QualityController.Instance.Quality.CurrentQualityLevel.ForceMemoryRelease)
		{
			Resources.UnloadUnusedAssets();
		}
	}
}
