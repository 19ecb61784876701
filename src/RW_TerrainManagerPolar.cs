/*
 * Keeps a 3×3 ring of terrain tiles around the aircraft near a pole, where latitude and longitude
 * come from the distance and bearing to a tracked pole point rather than from tile offsets.
 * LoadWorld(IUpdateProgress) places the pole, sizes the tiles and resets a stage counter; Update
 * then initialises and loads one tile per frame and finally links neighbours, while the int
 * overload does all of this in one call. Once Loaded, FixedUpdate turns the aircraft position into
 * coordinates every physics step. When the aircraft leaves the middle tile, it either recycles the
 * far row or column to the leading edge or, past a latitude drift limit, hands off to a full
 * reload. The static helpers convert between degrees and a Mercator-style pixel grid 16384 pixels
 * wide.
 */
using System;
using UnityEngine;

public class RW_TerrainManagerPolar : MonoBehaviour {
    /// <summary>
    /// terrainPart is indexed [column, row]: column 0 sits at -x and column 2 at +x, row 0 at +z
    /// (top) and row 2 at -z. Shifts permute which part object sits in which slot, while each slot
    /// keeps its fixed position.
    /// </summary>
    [HideInInspector]
	public RW_TerrainPartPolar[,] terrainPart = new RW_TerrainPartPolar[3, 3];
	/// <summary>
	/// Only pixels 0..64 on each axis are sampled with GetPixel, so the texture must be
	/// CPU-readable and at least 65×65.
	/// </summary>
	public Texture2D heightNoise;
	/// <summary>
	/// Fixed inspector slots, bound to terrainPart row by row in Initialize: Terrain1-3 form row 0,
	/// Terrain4-6 row 1, Terrain7-9 row 2.
	/// </summary>
	public RW_TerrainPartPolar Terrain1;
	public RW_TerrainPartPolar Terrain2;
	public RW_TerrainPartPolar Terrain3;
	public RW_TerrainPartPolar Terrain4;
	public RW_TerrainPartPolar Terrain5;
	public RW_TerrainPartPolar Terrain6;
	public RW_TerrainPartPolar Terrain7;
	public RW_TerrainPartPolar Terrain8;
	public RW_TerrainPartPolar Terrain9;
	/// <summary>
	/// Pixel origin of the grid. LoadWorld(IUpdateProgress) snaps it down to a multiple of 16, and
	/// the int overload sets it directly.
	/// </summary>
	[HideInInspector]
	public int PxStartX = 256;
	[HideInInspector]
	public int PxStartY = 256;
	/// <summary>
	/// 65×65 samples stored row-major, each the texture alpha doubled, so values lie in 0..2.
	/// </summary>
	[HideInInspector]
	public float[] Noise;
    /// <summary>
    /// LoadWorld(IUpdateProgress) writes 30000 first and 25000 after Initialize, so 25000 is the
    /// value left once it returns.
    /// </summary>
    [NonSerialized]
    public float TerrainWidth;
    [NonSerialized]
    public float TerrainHeight;
    /// <summary>
    /// Side length of one tile in world units. Both this and LatitudeHeight take the world
    /// manager's LatitudeHeight, so tiles are square, and half of it is the boundary FixedUpdate
    /// tests against.
    /// </summary>
    [HideInInspector]
	public float LongitudeWidth;
    [HideInInspector]
	public float LatitudeHeight;
    /// <summary>
    /// FixedUpdate does nothing until this is true, and only the last stage of the staged load sets
    /// it.
    /// </summary>
    [HideInInspector]
	public bool Loaded;
    /// <summary>
    /// While true, FixedUpdate skips boundary checks, so only one shift can be in flight. It is set
    /// by staged loading and by every incremental shift, and cleared by setNeighbors.
    /// </summary>
    [HideInInspector]
	public bool IsLoading;
	/// <summary>
	/// World-space point treated as the pole. All coordinate conversions measure distance and
	/// bearing from it, so every tile shift moves it by the opposite of the recentering.
	/// </summary>
	private Vector3 poloPosition = Vector3.zero;
	/// <summary>
	/// Net count of horizontal shifts: right adds 1 and left subtracts 1. pxoffsety counts up as +1
	/// and down as -1, and both reset to 0 on LoadWorld(IUpdateProgress).
	/// </summary>
	[HideInInspector]
	public int pxoffsetx;
	[HideInInspector]
	public int pxoffsety;
    /// <summary>
    /// Stage counter for Update. Stages 0-8 each load one tile and stage 9 finishes.
    /// </summary>
    private int index;
    private IUpdateProgress updateProgress;
    private bool initialized;
    /// <summary>
    /// Longitude captured at load time. Longitude is later derived as this value minus the current
    /// pole heading.
    /// </summary>
    private float polarStartLongitude;

    /// <summary>
    /// Runs its body only once per component. Later loads reuse Noise and keep whatever slot order
    /// earlier shifts left in terrainPart.
    /// </summary>
    public void Initialize()
    {
        if (!this.initialized)
        {
            this.Noise = new float[4225];
            for (int i = 0; i < 65; i++)
            {
                for (int j = 0; j < 65; j++)
                {
                    // Row i, column j maps to index j + i*65. For example, pixel (3, 2) lands at 3
                    // + 130 = 133.
                    this.Noise[j + i * 65] = this.heightNoise.GetPixel(j, i).a * 2f;
                }
            }
            this.initialized = true;
            this.terrainPart[0, 0] = this.Terrain1;
            this.terrainPart[1, 0] = this.Terrain2;
            this.terrainPart[2, 0] = this.Terrain3;
            this.terrainPart[0, 1] = this.Terrain4;
            this.terrainPart[1, 1] = this.Terrain5;
            this.terrainPart[2, 1] = this.Terrain6;
            this.terrainPart[0, 2] = this.Terrain7;
            this.terrainPart[1, 2] = this.Terrain8;
            this.terrainPart[2, 2] = this.Terrain9;
            // Init is called only after every slot is filled and Noise is built, so each part
            // receives a manager whose grid and samples are complete.
            this.terrainPart[0, 0].Init(this);
            this.terrainPart[1, 0].Init(this);
            this.terrainPart[2, 0].Init(this);
            this.terrainPart[0, 1].Init(this);
            this.terrainPart[1, 1].Init(this);
            this.terrainPart[2, 1].Init(this);
            this.terrainPart[0, 2].Init(this);
            this.terrainPart[1, 2].Init(this);
            this.terrainPart[2, 2].Init(this);
        }
    }

    /// <summary>
    /// Mercator projection: ln((1 + sin φ) / cos φ) is scaled by 2607.5945, which is 16384 / 2π,
    /// and offset by 5376. With lat 0 the log is ln 1 = 0, giving 5376. With lat 45 the ratio is
    /// 2.4142, its log 0.8814, giving about 7674. At ±90 the cosine is zero, so the result
    /// diverges.
    /// </summary>
    public static float CalculatePixelFromLatitude(float lat)
    {
        return 5376f + 2607.5945f * Mathf.Log((1f + Mathf.Sin(lat * 0.017453292f)) / Mathf.Cos(lat * 0.017453292f));
    }

    /// <summary>
    /// Inverse of CalculatePixelFromLatitude, computed as asin(tanh((y - 5376) / 2607.59)) in
    /// degrees. Tanh is taken from System.Math in double because Mathf has none. A y of 5376 gives
    /// 0°.
    /// </summary>
    public static float CalculateLatitudeFromPixel(float y)
    {
        return Mathf.Asin((float) Math.Tanh((((double) y) - 5376.0) / 2607.594515054685)) * 180f / 3.1415927f;
    }

    /// <summary>
    /// Linear map of -180..180 onto 0..16384. -180 gives 0, 0 gives 8192, and 180 gives 16384.
    /// </summary>
    public static float CalculatePixelFromLongitude(float lon)
    {
        return ((180f + lon) / 360f) * 16384f;
    }

    /// <summary>
    /// Inverse of the linear map with a single ±360 correction. For example, 20480 gives -180 + 450
    /// = 270, which becomes 90.
    /// </summary>
    public static float CalculateLongitudeFromPixel(float y)
    {
        float f = -180f + ((y / 16384f) * 360f);
        if (f > 180f)
        {
            f -= 360f;
        }
        else if (f < -180f)
        {
            f += 360f;
        }
        return f;
    }
	
	/// <summary>
	/// Starts a staged load: it resets state, places the pole and computes the pixel origin here,
	/// and Update performs the tile work over the next ten frames. The optional progress sink
	/// receives fractions and a completion call.
	/// </summary>
	public void LoadWorld(IUpdateProgress updateProgress = null)
	{
		// The object must be active and enabled for Update and FixedUpdate to run the load and the
		// tracking.
		if (!(gameObject.activeSelf))
			gameObject.SetActive(true);
		enabled = true;
		TerrainWidth = TerrainHeight = 30000f;
		// Restarting at stage 0 and setting IsLoading makes Update begin tile placement on the
		// next frame, while Loaded false pauses FixedUpdate until the load ends.
		index = 0;
        Loaded = false;
        IsLoading = true;
        float lat = RW_WorldManager.instance.CurrentCoord.Latitude;
		float lon = RW_WorldManager.instance.CurrentCoord.Longitude;

        this.updateProgress = updateProgress;

        // The pole is placed on the z axis at 111656 units per degree from the origin. At lat 80
        // it is 10° × 111656 = 1,116,560 ahead on +z; at lat -80 the factor is -90 + 80 = -10, so
        // it lies at -1,116,560.
        if (lat > 0f)
            poloPosition = new Vector3(0.0f, 0.0f, 111656f * (90 - lat));
        else
            poloPosition = new Vector3(0.0f, 0.0f, 111656f * (-90 - lat));
		
		Initialize();
		// Memory is released here only when the quality level asks for it.
		if (QualityController.Instance.Quality.CurrentQualityLevel.ForceMemoryRelease)
			Resources.UnloadUnusedAssets();
        TerrainWidth = TerrainHeight = 25000f;
		LatitudeHeight = LongitudeWidth = RW_WorldManager.instance.LatitudeHeight;
		polarStartLongitude = lon;
		// The origin is the projected pixel minus the world manager's quadrant start, minus 16,
		// floored to a multiple of 16. A relative pixel of 192 gives floor(176 / 16) × 16 = 176,
		// and a relative pixel of 200 gives floor(184 / 16) × 16 = 176.
		float pxStartY = CalculatePixelFromLatitude(lat);
		float pxStartX = CalculatePixelFromLongitude(lon);
		PxStartX = Mathf.FloorToInt((pxStartX - RW_WorldManager.instance.PxAbsQuadroStartX - 16f) / 16f) * 16;
		PxStartY = Mathf.FloorToInt((pxStartY - RW_WorldManager.instance.PxAbsQuadroStartY - 16f) / 16f) * 16;
		pxoffsetx = (pxoffsety = 0);
	}

    /// <summary>
    /// Drives the staged load one step per frame while IsLoading is set. Each step initialises one
    /// part and then loads it.
    /// </summary>
    void Update()
    {
        if (IsLoading)
        {
            switch (index)
            {
                case 0:
                    // Columns sit at x = -1.5W, -0.5W and +0.5W, and rows at z = +0.5H, -0.5H and
                    // -1.5H. If these are tile corners, the middle tile covers -W/2..W/2 and
                    // -H/2..H/2, which matches the boundaries FixedUpdate tests.
                    this.terrainPart[0, 0].transform.localPosition = new Vector3(-LongitudeWidth / 2.0f * 3.0f, 0.0f, LatitudeHeight / 2.0f);
                    this.terrainPart[1, 0].transform.localPosition = new Vector3(-LongitudeWidth / 2.0f, 0.0f, LatitudeHeight / 2.0f);
                    this.terrainPart[2, 0].transform.localPosition = new Vector3(LongitudeWidth / 2.0f, 0.0f, LatitudeHeight / 2.0f);
                    this.terrainPart[0, 1].transform.localPosition = new Vector3(-LongitudeWidth / 2.0f * 3.0f, 0.0f, -LatitudeHeight / 2.0f);
                    this.terrainPart[1, 1].transform.localPosition = new Vector3(-LongitudeWidth / 2.0f, 0.0f, -LatitudeHeight / 2.0f);
                    this.terrainPart[2, 1].transform.localPosition = new Vector3(LongitudeWidth / 2.0f, 0.0f, -LatitudeHeight / 2.0f);
                    this.terrainPart[0, 2].transform.localPosition = new Vector3(-LongitudeWidth / 2.0f * 3.0f, 0.0f, -LatitudeHeight / 2.0f * 3.0f);
                    this.terrainPart[1, 2].transform.localPosition = new Vector3(-LongitudeWidth / 2.0f, 0.0f, -LatitudeHeight / 2.0f * 3.0f);
                    this.terrainPart[2, 2].transform.localPosition = new Vector3(LongitudeWidth / 2.0f, 0.0f, -LatitudeHeight / 2.0f * 3.0f);
                    this.Terrain1.InitTerrain();
                    // LoadTerrain receives the column unchanged and the row flipped (2 - row), so
                    // slot [0,0] at the top is loaded as (0, 2).
                    this.terrainPart[0, 0].LoadTerrain(0, 2);
                    break;
                case 1:
                    this.Terrain2.InitTerrain();
                    this.terrainPart[1, 0].LoadTerrain(1, 2);
                    break;
                case 2:
                    this.Terrain3.InitTerrain();
                    this.terrainPart[2, 0].LoadTerrain(2, 2);
                    break;
                case 3:
                    this.Terrain4.InitTerrain();
                    this.terrainPart[0, 1].LoadTerrain(0, 1);
                    break;
                case 4:
                    this.Terrain5.InitTerrain();
                    this.terrainPart[1, 1].LoadTerrain(1, 1);
                    break;
                case 5:
                    this.Terrain6.InitTerrain();
                    this.terrainPart[2, 1].LoadTerrain(2, 1);
                    break;
                case 6:
                    this.Terrain7.InitTerrain();
                    this.terrainPart[0, 2].LoadTerrain(0, 0);
                    break;
                case 7:
                    this.Terrain8.InitTerrain();
                    this.terrainPart[1, 2].LoadTerrain(1, 0);
                    break;
                case 8:
                    this.Terrain9.InitTerrain();
                    this.terrainPart[2, 2].LoadTerrain(2, 0);
                    break;
                case 9:
                    // setNeighbors clears IsLoading itself; the explicit assignment below keeps
                    // the state consistent if that changes. Loaded is set only after the links
                    // exist, so FixedUpdate never runs on an unlinked grid from this path.
                    this.setNeighbors();
                    this.IsLoading = false;
                    this.Loaded = true;
                    RW_WorldManager.instance.LoadWorldEnded();
                    RW_SkyDome.instance.refreshSkyboxCube();
                    AsyncOperation op = Resources.UnloadUnusedAssets();
                    // Unsubscribing before subscribing keeps exactly one handler on the operation.
                    op.completed -= OnLoadCompleted;
                    op.completed += OnLoadCompleted;
                    break;
            }
            // Progress is index / 9, reported before the increment. Stage 0 reports 0, stage 4
            // about 0.444, and stage 9 reports 1.
            if (this.updateProgress != null)
                this.updateProgress.UpdateProgress((float)this.index / 9f);
            this.index++;
        }
    }

    /// <summary>
    /// Signals completion to the progress sink only once the final asset unload has finished, not
    /// when the tiles finish loading.
    /// </summary>
    private void OnLoadCompleted(AsyncOperation op)
    {
        if (this.updateProgress != null)
            this.updateProgress.Completed();
    }

	/// <summary>
	/// Synchronous reload at a given pixel origin. It reuses LongitudeWidth, LatitudeHeight and
	/// poloPosition from the last LoadWorld(IUpdateProgress) call, since it sets none of them.
	/// </summary>
	public void LoadWorld(int pxstartx, int pxstarty)
	{
		if (!(gameObject.activeSelf))
			gameObject.SetActive(true);
		enabled = true;
		Initialize();
		PxStartX = pxstartx;
		PxStartY = pxstarty;
		loadTerrains();
	}
		
	/// <summary>
	/// Places all nine slots like stage 0 of Update, runs InitTerrain on every part before any
	/// LoadTerrain, and optionally releases memory after each call to bound peak usage on levels
	/// that require it.
	/// </summary>
	private void loadTerrains()
	{
		terrainPart[0, 0].transform.localPosition = new Vector3(-LongitudeWidth / 2f * 3f, 0f, LatitudeHeight / 2f);
		terrainPart[1, 0].transform.localPosition = new Vector3(-LongitudeWidth / 2f, 0f, LatitudeHeight / 2f);
		terrainPart[2, 0].transform.localPosition = new Vector3(LongitudeWidth / 2f, 0f, LatitudeHeight / 2f);
		terrainPart[0, 1].transform.localPosition = new Vector3(-LongitudeWidth / 2f * 3f, 0f, -LatitudeHeight / 2f);
		terrainPart[1, 1].transform.localPosition = new Vector3(-LongitudeWidth / 2f, 0f, -LatitudeHeight / 2f);
		terrainPart[2, 1].transform.localPosition = new Vector3(LongitudeWidth / 2f, 0f, -LatitudeHeight / 2f);
		terrainPart[0, 2].transform.localPosition = new Vector3(-LongitudeWidth / 2f * 3f, 0f, -LatitudeHeight / 2f * 3f);
		terrainPart[1, 2].transform.localPosition = new Vector3(-LongitudeWidth / 2f, 0f, -LatitudeHeight / 2f * 3f);
		terrainPart[2, 2].transform.localPosition = new Vector3(LongitudeWidth / 2f, 0f, -LatitudeHeight / 2f * 3f);
        Terrain1.InitTerrain();
		if (QualityController.Instance.Quality.CurrentQualityLevel.ForceMemoryRelease)
			Resources.UnloadUnusedAssets();
        Terrain2.InitTerrain();
		if (QualityController.Instance.Quality.CurrentQualityLevel.ForceMemoryRelease)
			Resources.UnloadUnusedAssets();
        Terrain3.InitTerrain();
		if (QualityController.Instance.Quality.CurrentQualityLevel.ForceMemoryRelease)
			Resources.UnloadUnusedAssets();
        Terrain4.InitTerrain();
		if (QualityController.Instance.Quality.CurrentQualityLevel.ForceMemoryRelease)
			Resources.UnloadUnusedAssets();
        Terrain5.InitTerrain();
		if (QualityController.Instance.Quality.CurrentQualityLevel.ForceMemoryRelease)
			Resources.UnloadUnusedAssets();
        Terrain6.InitTerrain();
		if (QualityController.Instance.Quality.CurrentQualityLevel.ForceMemoryRelease)
			Resources.UnloadUnusedAssets();
        Terrain7.InitTerrain();
		if (QualityController.Instance.Quality.CurrentQualityLevel.ForceMemoryRelease)
			Resources.UnloadUnusedAssets();
        Terrain8.InitTerrain();
		if (QualityController.Instance.Quality.CurrentQualityLevel.ForceMemoryRelease)
			Resources.UnloadUnusedAssets();
        Terrain9.InitTerrain();
		if (QualityController.Instance.Quality.CurrentQualityLevel.ForceMemoryRelease)
			Resources.UnloadUnusedAssets();
        terrainPart[0, 0].LoadTerrain(0, 2);
		if (QualityController.Instance.Quality.CurrentQualityLevel.ForceMemoryRelease)
			Resources.UnloadUnusedAssets();
        terrainPart[1, 0].LoadTerrain(1, 2);
		if (QualityController.Instance.Quality.CurrentQualityLevel.ForceMemoryRelease)
			Resources.UnloadUnusedAssets();
        terrainPart[2, 0].LoadTerrain(2, 2);
		if (QualityController.Instance.Quality.CurrentQualityLevel.ForceMemoryRelease)
			Resources.UnloadUnusedAssets();
        terrainPart[0, 1].LoadTerrain(0, 1);
		if (QualityController.Instance.Quality.CurrentQualityLevel.ForceMemoryRelease)
			Resources.UnloadUnusedAssets();
        terrainPart[1, 1].LoadTerrain(1, 1);
		if (QualityController.Instance.Quality.CurrentQualityLevel.ForceMemoryRelease)
			Resources.UnloadUnusedAssets();
        terrainPart[2, 1].LoadTerrain(2, 1);
		if (QualityController.Instance.Quality.CurrentQualityLevel.ForceMemoryRelease)
			Resources.UnloadUnusedAssets();
        terrainPart[0, 2].LoadTerrain(0, 0);
		if (QualityController.Instance.Quality.CurrentQualityLevel.ForceMemoryRelease)
			Resources.UnloadUnusedAssets();
        terrainPart[1, 2].LoadTerrain(1, 0);
		if (QualityController.Instance.Quality.CurrentQualityLevel.ForceMemoryRelease)
			Resources.UnloadUnusedAssets();
        terrainPart[2, 2].LoadTerrain(2, 0);
		if (QualityController.Instance.Quality.CurrentQualityLevel.ForceMemoryRelease)
			Resources.UnloadUnusedAssets();
		// Links the neighbours once every tile is loaded, then performs one unconditional unload
		// regardless of quality level.
		setNeighbors();
        Resources.UnloadUnusedAssets();
	}
	
	/// <summary>
	/// Calls Unity's Terrain.SetNeighbors in (left, top, right, bottom) order. Row 0 is the top and
	/// column 0 the left, so edge tiles get null on their outer sides. Clearing IsLoading at the
	/// end is what re-enables boundary checks after a shift's delayed call.
	/// </summary>
	private void setNeighbors()
	{
        this.terrainPart[0, 0].PartTerrain.SetNeighbors(null, null, this.terrainPart[1, 0].PartTerrain, this.terrainPart[0, 1].PartTerrain);
        this.terrainPart[1, 0].PartTerrain.SetNeighbors(this.terrainPart[0, 0].PartTerrain, null, this.terrainPart[2, 0].PartTerrain, this.terrainPart[1, 1].PartTerrain);
        this.terrainPart[2, 0].PartTerrain.SetNeighbors(this.terrainPart[1, 0].PartTerrain, null, null, this.terrainPart[2, 1].PartTerrain);
        this.terrainPart[0, 1].PartTerrain.SetNeighbors(null, this.terrainPart[0, 0].PartTerrain, this.terrainPart[1, 1].PartTerrain, this.terrainPart[0, 2].PartTerrain);
        this.terrainPart[1, 1].PartTerrain.SetNeighbors(this.terrainPart[0, 1].PartTerrain, this.terrainPart[1, 0].PartTerrain, this.terrainPart[2, 1].PartTerrain, this.terrainPart[1, 2].PartTerrain);
        this.terrainPart[2, 1].PartTerrain.SetNeighbors(this.terrainPart[1, 1].PartTerrain, this.terrainPart[2, 0].PartTerrain, null, this.terrainPart[2, 2].PartTerrain);
        this.terrainPart[0, 2].PartTerrain.SetNeighbors(null, this.terrainPart[0, 1].PartTerrain, this.terrainPart[1, 2].PartTerrain, null);
        this.terrainPart[1, 2].PartTerrain.SetNeighbors(this.terrainPart[0, 2].PartTerrain, this.terrainPart[1, 1].PartTerrain, this.terrainPart[2, 2].PartTerrain, null);
        this.terrainPart[2, 2].PartTerrain.SetNeighbors(this.terrainPart[1, 2].PartTerrain, this.terrainPart[2, 1].PartTerrain, null, null);
        this.IsLoading = false;
    }
	
	/// <summary>
	/// Handles crossing the top boundary. If the current latitude has drifted more than 16° from
	/// the map centre, the aircraft and camera are re-oriented and the world manager reloads
	/// everything; otherwise the grid scrolls by one row.
	/// </summary>
	private void upPolar()
	{
		if (Mathf.Abs(RW_WorldManager.instance.MapCenterLatitude - RW_WorldManager.instance.CurrentCoord.Latitude) > 16f)
		{
			// The bearing to the pole relative to the aircraft's yaw becomes the aircraft's new
			// yaw (negated), and the camera group is rotated about the origin by the same angle so
			// the view follows the re-orientation.
			float PoleHeading = RW_WorldManager.instance.PoleHeading;
			float relativePoleBearing = PoleHeading - Level.ActiveLevel.ActiveAircraft.transform.eulerAngles.y;
			Level.ActiveLevel.ActiveAircraft.transform.eulerAngles = new Vector3(Level.ActiveLevel.ActiveAircraft.transform.eulerAngles.x, -relativePoleBearing, Level.ActiveLevel.ActiveAircraft.transform.eulerAngles.z);
			Level.ActiveLevel.CameraGroup.transform.position = new Vector3(Level.ActiveLevel.ActiveAircraft.transform.position.x - Level.ActiveLevel.CameraGroup.transform.position.x, Level.ActiveLevel.CameraGroup.transform.position.y, Level.ActiveLevel.ActiveAircraft.transform.position.z - Level.ActiveLevel.CameraGroup.transform.position.z);
			Level.ActiveLevel.CameraGroup.transform.RotateAround(Vector3.zero, Vector3.up, -relativePoleBearing);
			RW_WorldManager.instance.LoadWorld();
		}
		else
		{
			// The whole world moves -H along z, so the pole moves with it to stay at the same
			// geographic point.
			IsLoading = true;
			poloPosition = new Vector3(poloPosition.x, poloPosition.y, poloPosition.z - LatitudeHeight);
			this.up();
		}
		// In replay mode the cinematic camera is reset after either path.
		if (Master.Replay)
		{
			Level.ActiveLevel.ResetCameraCinema();
		}
    }

    /// <summary>
    /// Recycles the bottom row as the new top row. For example, with H = 1000 and the aircraft at z
    /// = 510, the content shifts -1000, leaving the aircraft at -490 inside the middle tile.
    /// </summary>
    private void up()
    {
        pxoffsety++;
        Debug.Log("UP");
        // Top-row positions are saved before they are overwritten, so the old bottom-row parts can
        // take them.
        Vector3 northWestPosition = this.terrainPart[0, 0].transform.position;
        Vector3 northPosition = this.terrainPart[1, 0].transform.position;
        Vector3 northEastPosition = this.terrainPart[2, 0].transform.position;
        RW_TerrainPartPolar rW_TerrainPartPolar = this.terrainPart[0, 2];
        RW_TerrainPartPolar rW_TerrainPartPolar2 = this.terrainPart[1, 2];
        RW_TerrainPartPolar rW_TerrainPartPolar3 = this.terrainPart[2, 2];
        // Each part first moves to the position of the slot it is about to occupy: top to middle,
        // middle to bottom, and bottom to top.
        this.terrainPart[0, 0].transform.position = this.terrainPart[0, 1].transform.position;
        this.terrainPart[1, 0].transform.position = this.terrainPart[1, 1].transform.position;
        this.terrainPart[2, 0].transform.position = this.terrainPart[2, 1].transform.position;
        this.terrainPart[0, 1].transform.position = this.terrainPart[0, 2].transform.position;
        this.terrainPart[1, 1].transform.position = this.terrainPart[1, 2].transform.position;
        this.terrainPart[2, 1].transform.position = this.terrainPart[2, 2].transform.position;
        this.terrainPart[0, 2].transform.position = northWestPosition;
        this.terrainPart[1, 2].transform.position = northPosition;
        this.terrainPart[2, 2].transform.position = northEastPosition;
        // The array references then rotate the same way, so slot positions stay fixed while the
        // old bottom parts fill row 0.
        this.terrainPart[0, 2] = this.terrainPart[0, 1];
        this.terrainPart[1, 2] = this.terrainPart[1, 1];
        this.terrainPart[2, 2] = this.terrainPart[2, 1];
        this.terrainPart[0, 1] = this.terrainPart[0, 0];
        this.terrainPart[1, 1] = this.terrainPart[1, 0];
        this.terrainPart[2, 1] = this.terrainPart[2, 0];
        this.terrainPart[0, 0] = rW_TerrainPartPolar;
        this.terrainPart[1, 0] = rW_TerrainPartPolar2;
        this.terrainPart[2, 0] = rW_TerrainPartPolar3;
        // Only the recycled row reloads. The row argument is 2 because row 0 is flipped, and the
        // third argument runs 0, 1, 2 across the columns.
        this.terrainPart[0, 0].LoadTerrain(0, 2, 0f);
        this.terrainPart[1, 0].LoadTerrain(1, 2, 1f);
        this.terrainPart[2, 0].LoadTerrain(2, 2, 2f);
        // The same -H shift applied to the pole in upPolar is passed to the world manager.
        RW_WorldManager.instance.MoveWorldAirsDelta(new Vector2(0f, -LatitudeHeight));
        TOD_Sky.Instance.Components.Animation.SetOffset2(Level.ActiveLevel.CameraGroup.transform.position);
        // setNeighbors runs by name after 3 seconds and clears IsLoading, so no further shift can
        // start during that delay. Renaming the method would break this string lookup.
        Invoke("setNeighbors", 3f);
    }
	
	/// <summary>
	/// Mirror of upPolar for crossing the bottom boundary, using the same 16° drift limit; the pole
	/// moves +H along z.
	/// </summary>
	private void downPolar()
	{
		if (Mathf.Abs(RW_WorldManager.instance.MapCenterLatitude - RW_WorldManager.instance.CurrentCoord.Latitude) > 16f)
		{
			float PoleHeading = RW_WorldManager.instance.PoleHeading;
			float relativePoleBearing = PoleHeading - Level.ActiveLevel.ActiveAircraft.transform.eulerAngles.y;
			Level.ActiveLevel.ActiveAircraft.transform.eulerAngles = new Vector3(Level.ActiveLevel.ActiveAircraft.transform.eulerAngles.x, -relativePoleBearing, Level.ActiveLevel.ActiveAircraft.transform.eulerAngles.z);
			Level.ActiveLevel.CameraGroup.transform.position = new Vector3(Level.ActiveLevel.ActiveAircraft.transform.position.x - Level.ActiveLevel.CameraGroup.transform.position.x, Level.ActiveLevel.CameraGroup.transform.position.y, Level.ActiveLevel.ActiveAircraft.transform.position.z - Level.ActiveLevel.CameraGroup.transform.position.z);
			Level.ActiveLevel.CameraGroup.transform.RotateAround(Vector3.zero, Vector3.up, -relativePoleBearing);
			RW_WorldManager.instance.LoadWorld();
		}
		else
		{
			IsLoading = true;
			poloPosition = new Vector3(poloPosition.x, poloPosition.y, poloPosition.z + LatitudeHeight);
			this.down();
		}
		if (Master.Replay)
		{
			Level.ActiveLevel.ResetCameraCinema();
		}
    }

    /// <summary>
    /// Recycles the top row as the new bottom row, with every move the reverse of up. The recycled
    /// row loads with flipped row 0 and the world shifts +H.
    /// </summary>
    private void down()
    {
        this.pxoffsety--;
        Debug.Log("DOWN");
        Vector3 southWestPosition = this.terrainPart[0, 2].transform.position;
        Vector3 southPosition = this.terrainPart[1, 2].transform.position;
        Vector3 southEastPosition = this.terrainPart[2, 2].transform.position;
        RW_TerrainPartPolar rW_TerrainPartPolar = this.terrainPart[0, 0];
        RW_TerrainPartPolar rW_TerrainPartPolar2 = this.terrainPart[1, 0];
        RW_TerrainPartPolar rW_TerrainPartPolar3 = this.terrainPart[2, 0];
        this.terrainPart[0, 2].transform.position = this.terrainPart[0, 1].transform.position;
        this.terrainPart[1, 2].transform.position = this.terrainPart[1, 1].transform.position;
        this.terrainPart[2, 2].transform.position = this.terrainPart[2, 1].transform.position;
        this.terrainPart[0, 1].transform.position = this.terrainPart[0, 0].transform.position;
        this.terrainPart[1, 1].transform.position = this.terrainPart[1, 0].transform.position;
        this.terrainPart[2, 1].transform.position = this.terrainPart[2, 0].transform.position;
        this.terrainPart[0, 0].transform.position = southWestPosition;
        this.terrainPart[1, 0].transform.position = southPosition;
        this.terrainPart[2, 0].transform.position = southEastPosition;
        this.terrainPart[0, 0] = this.terrainPart[0, 1];
        this.terrainPart[1, 0] = this.terrainPart[1, 1];
        this.terrainPart[2, 0] = this.terrainPart[2, 1];
        this.terrainPart[0, 1] = this.terrainPart[0, 2];
        this.terrainPart[1, 1] = this.terrainPart[1, 2];
        this.terrainPart[2, 1] = this.terrainPart[2, 2];
        this.terrainPart[0, 2] = rW_TerrainPartPolar;
        this.terrainPart[1, 2] = rW_TerrainPartPolar2;
        this.terrainPart[2, 2] = rW_TerrainPartPolar3;
        this.terrainPart[0, 2].LoadTerrain(0, 0, 0f);
        this.terrainPart[1, 2].LoadTerrain(1, 0, 1f);
        this.terrainPart[2, 2].LoadTerrain(2, 0, 2f);
        RW_WorldManager.instance.MoveWorldAirsDelta(new Vector2(0f, LatitudeHeight));
        TOD_Sky.Instance.Components.Animation.SetOffset2(Level.ActiveLevel.CameraGroup.transform.position);
        Invoke("setNeighbors", 3f);
    }
	
	/// <summary>
	/// Handles crossing the left boundary. The drift limit here is 15°, one degree tighter than for
	/// vertical crossings, and the incremental path moves the pole +W along x.
	/// </summary>
	private void leftPolar()
	{
		if (Mathf.Abs(RW_WorldManager.instance.MapCenterLatitude - RW_WorldManager.instance.CurrentCoord.Latitude) > 15f)
		{
			float PoleHeading = RW_WorldManager.instance.PoleHeading;
			float relativePoleBearing = PoleHeading - Level.ActiveLevel.ActiveAircraft.transform.eulerAngles.y;
			Level.ActiveLevel.ActiveAircraft.transform.eulerAngles = new Vector3(Level.ActiveLevel.ActiveAircraft.transform.eulerAngles.x, -relativePoleBearing, Level.ActiveLevel.ActiveAircraft.transform.eulerAngles.z);
			Level.ActiveLevel.CameraGroup.transform.position = new Vector3(Level.ActiveLevel.ActiveAircraft.transform.position.x - Level.ActiveLevel.CameraGroup.transform.position.x, Level.ActiveLevel.CameraGroup.transform.position.y, Level.ActiveLevel.ActiveAircraft.transform.position.z - Level.ActiveLevel.CameraGroup.transform.position.z);
			Level.ActiveLevel.CameraGroup.transform.RotateAround(Vector3.zero, Vector3.up, -relativePoleBearing);
			RW_WorldManager.instance.LoadWorld();
		}
		else
		{
			IsLoading = true;
			poloPosition = new Vector3(poloPosition.x + LongitudeWidth, poloPosition.y, poloPosition.z);
			this.left();
		}
		if (Master.Replay)
		{
			Level.ActiveLevel.ResetCameraCinema();
		}
    }

    /// <summary>
    /// Recycles the right column as the new left column, rotating positions and references
    /// column-wise the same way up does row-wise.
    /// </summary>
    private void left()
    {
        this.pxoffsetx--;
        Debug.Log("LEFT");
        Vector3 northWestPosition = this.terrainPart[0, 0].transform.position;
        Vector3 westPosition = this.terrainPart[0, 1].transform.position;
        Vector3 southWestPosition = this.terrainPart[0, 2].transform.position;
        RW_TerrainPartPolar rW_TerrainPartPolar = this.terrainPart[2, 0];
        RW_TerrainPartPolar rW_TerrainPartPolar2 = this.terrainPart[2, 1];
        RW_TerrainPartPolar rW_TerrainPartPolar3 = this.terrainPart[2, 2];
        this.terrainPart[0, 0].transform.position = this.terrainPart[1, 0].transform.position;
        this.terrainPart[0, 1].transform.position = this.terrainPart[1, 1].transform.position;
        this.terrainPart[0, 2].transform.position = this.terrainPart[1, 2].transform.position;
        this.terrainPart[1, 0].transform.position = this.terrainPart[2, 0].transform.position;
        this.terrainPart[1, 1].transform.position = this.terrainPart[2, 1].transform.position;
        this.terrainPart[1, 2].transform.position = this.terrainPart[2, 2].transform.position;
        this.terrainPart[2, 0].transform.position = northWestPosition;
        this.terrainPart[2, 1].transform.position = westPosition;
        this.terrainPart[2, 2].transform.position = southWestPosition;
        this.terrainPart[2, 0] = this.terrainPart[1, 0];
        this.terrainPart[2, 1] = this.terrainPart[1, 1];
        this.terrainPart[2, 2] = this.terrainPart[1, 2];
        this.terrainPart[1, 0] = this.terrainPart[0, 0];
        this.terrainPart[1, 1] = this.terrainPart[0, 1];
        this.terrainPart[1, 2] = this.terrainPart[0, 2];
        this.terrainPart[0, 0] = rW_TerrainPartPolar;
        this.terrainPart[0, 1] = rW_TerrainPartPolar2;
        this.terrainPart[0, 2] = rW_TerrainPartPolar3;
        // The recycled column loads bottom to top, with flipped rows 0, 1, 2 and third arguments
        // 0, 1, 2. The world then shifts +W along x.
        this.terrainPart[0, 2].LoadTerrain(0, 0, 0f);
        this.terrainPart[0, 1].LoadTerrain(0, 1, 1f);
        this.terrainPart[0, 0].LoadTerrain(0, 2, 2f);
        RW_WorldManager.instance.MoveWorldAirsDelta(new Vector2(LongitudeWidth, 0f));
        TOD_Sky.Instance.Components.Animation.SetOffset2(Level.ActiveLevel.CameraGroup.transform.position);
        Invoke("setNeighbors", 3f);
    }
	
	/// <summary>
	/// Mirror of leftPolar for the right boundary, with the 15° limit and the pole moving -W along
	/// x.
	/// </summary>
	private void rightPolar()
	{
		if (Mathf.Abs(RW_WorldManager.instance.MapCenterLatitude - RW_WorldManager.instance.CurrentCoord.Latitude) > 15f)
		{
			float PoleHeading = RW_WorldManager.instance.PoleHeading;
			float relativePoleBearing = PoleHeading - Level.ActiveLevel.ActiveAircraft.transform.eulerAngles.y;
			Level.ActiveLevel.ActiveAircraft.transform.eulerAngles = new Vector3(Level.ActiveLevel.ActiveAircraft.transform.eulerAngles.x, -relativePoleBearing, Level.ActiveLevel.ActiveAircraft.transform.eulerAngles.z);
			Level.ActiveLevel.CameraGroup.transform.position = new Vector3(Level.ActiveLevel.ActiveAircraft.transform.position.x - Level.ActiveLevel.CameraGroup.transform.position.x, Level.ActiveLevel.CameraGroup.transform.position.y, Level.ActiveLevel.ActiveAircraft.transform.position.z - Level.ActiveLevel.CameraGroup.transform.position.z);
			Level.ActiveLevel.CameraGroup.transform.RotateAround(Vector3.zero, Vector3.up, -relativePoleBearing);
			RW_WorldManager.instance.LoadWorld();
		}
		else
		{
			IsLoading = true;
			poloPosition = new Vector3(poloPosition.x - LongitudeWidth, poloPosition.y, poloPosition.z);
			this.right();
		}
		if (Master.Replay)
		{
			Level.ActiveLevel.ResetCameraCinema();
		}
    }

    /// <summary>
    /// Recycles the left column as the new right column and shifts the world -W along x. The reload
    /// order and arguments mirror left.
    /// </summary>
    private void right()
    {
        this.pxoffsetx++;
        Debug.Log("RIGHT");
        Vector3 northEastPosition = this.terrainPart[2, 0].transform.position;
        Vector3 eastPosition = this.terrainPart[2, 1].transform.position;
        Vector3 southEastPosition = this.terrainPart[2, 2].transform.position;
        RW_TerrainPartPolar rW_TerrainPartPolar = this.terrainPart[0, 0];
        RW_TerrainPartPolar rW_TerrainPartPolar2 = this.terrainPart[0, 1];
        RW_TerrainPartPolar rW_TerrainPartPolar3 = this.terrainPart[0, 2];
        this.terrainPart[2, 0].transform.position = this.terrainPart[1, 0].transform.position;
        this.terrainPart[2, 1].transform.position = this.terrainPart[1, 1].transform.position;
        this.terrainPart[2, 2].transform.position = this.terrainPart[1, 2].transform.position;
        this.terrainPart[1, 0].transform.position = this.terrainPart[0, 0].transform.position;
        this.terrainPart[1, 1].transform.position = this.terrainPart[0, 1].transform.position;
        this.terrainPart[1, 2].transform.position = this.terrainPart[0, 2].transform.position;
        this.terrainPart[0, 0].transform.position = northEastPosition;
        this.terrainPart[0, 1].transform.position = eastPosition;
        this.terrainPart[0, 2].transform.position = southEastPosition;
        this.terrainPart[0, 0] = this.terrainPart[1, 0];
        this.terrainPart[0, 1] = this.terrainPart[1, 1];
        this.terrainPart[0, 2] = this.terrainPart[1, 2];
        this.terrainPart[1, 0] = this.terrainPart[2, 0];
        this.terrainPart[1, 1] = this.terrainPart[2, 1];
        this.terrainPart[1, 2] = this.terrainPart[2, 2];
        this.terrainPart[2, 0] = rW_TerrainPartPolar;
        this.terrainPart[2, 1] = rW_TerrainPartPolar2;
        this.terrainPart[2, 2] = rW_TerrainPartPolar3;
        this.terrainPart[2, 2].LoadTerrain(2, 0, 0f);
        this.terrainPart[2, 1].LoadTerrain(2, 1, 1f);
        this.terrainPart[2, 0].LoadTerrain(2, 2, 2f);
        RW_WorldManager.instance.MoveWorldAirsDelta(new Vector2(-LongitudeWidth, 0f));
        TOD_Sky.Instance.Components.Animation.SetOffset2(Level.ActiveLevel.CameraGroup.transform.position);
        Invoke("setNeighbors", 3f);
    }

	
	/// <summary>
	/// Runs each physics step outside replay once Loaded is set. It derives coordinates from the
	/// aircraft's offset to the pole and, if no load or shift is pending, triggers at most one
	/// boundary shift.
	/// </summary>
	protected void FixedUpdate()
	{
		if (!Master.Replay && Loaded)
		{
			// dis points from the aircraft to the pole. Its bearing becomes PoleHeading, and its
			// length gives the latitude change.
			var dis = poloPosition - Level.ActiveLevel.ActiveAircraft.transform.position;
			if(RW_WorldManager.instance.MapCenterLatitude > 0f)
			{
				// The distance to the pole, at 111656 units per degree, is subtracted from the map
				// centre latitude. For example, 1,116,560 units removes 10°. In the southern case
				// it is added instead, and the heading is turned by 180°.
				RW_WorldManager.instance.CurrentCoord.Latitude = RW_WorldManager.instance.MapCenterLatitude - (Vector3.Distance(Level.ActiveLevel.ActiveAircraft.transform.position, this.poloPosition) / 111656f);
                RW_WorldManager.instance.PoleHeading = Mathf.Atan2(dis.x, dis.z) * 57.29578f;
			}
			else
			{
				RW_WorldManager.instance.CurrentCoord.Latitude = RW_WorldManager.instance.MapCenterLatitude + (Vector3.Distance(Level.ActiveLevel.ActiveAircraft.transform.position, this.poloPosition) / 111656f);
				RW_WorldManager.instance.PoleHeading = 180.0f + Mathf.Atan2(dis.x, dis.z) * 57.29578f;
			}
			// Mathf.Repeat gives 0..360, and values above 180 are folded to the negative side. For
			// example, a start longitude of 10 and a heading of 30 give Repeat(-20, 360) = 340,
			// which becomes -20.
			float lon = Mathf.Repeat(this.polarStartLongitude - RW_WorldManager.instance.PoleHeading, 360);
			if (lon > 180f)
			{
				lon -= 360f;
			}
			else if (lon < -180f)
			{
				lon += 360f;
			}
			RW_WorldManager.instance.CurrentCoord.Longitude = lon;
			if (!IsLoading)
            {
                // The order is up, down, right, then left. A diagonal exit handles one axis per
                // step, and the second axis follows after the shift's delayed setNeighbors clears
                // IsLoading.
                if (Level.ActiveLevel.ActiveAircraft.transform.position.z > (this.LatitudeHeight / 2f))
                {
                    this.upPolar();
                    Level.ActiveLevel.ResetReplay();
                }
                else if (Level.ActiveLevel.ActiveAircraft.transform.position.z < -(this.LatitudeHeight / 2f))
                {
                    this.downPolar();
                    Level.ActiveLevel.ResetReplay();
                }
                else if (Level.ActiveLevel.ActiveAircraft.transform.position.x > (this.LongitudeWidth / 2f))
                {
                    this.rightPolar();
                    Level.ActiveLevel.ResetReplay();
                }
                else if (Level.ActiveLevel.ActiveAircraft.transform.position.x < -(this.LongitudeWidth / 2f))
                {
                    this.leftPolar();
                    Level.ActiveLevel.ResetReplay();
                }
            }
		}
    }
	
	/// <summary>
	/// Places the point at (centre latitude - latitude) × 111656 units from the pole, along the
	/// direction set by the current PoleHeading. With centre 85, latitude 84 and heading 0, the
	/// offset is (0, 0, -111656).
	/// </summary>
	public Vector3 WorldPositionFromCoords(float Latitude, float Longitude)
	{
		var XOffset = ((RW_WorldManager.instance.MapCenterLatitude - Latitude) * 111656f) * Mathf.Sin(-RW_WorldManager.instance.PoleHeading * 0.017453292f);
		var ZOffset = (-(RW_WorldManager.instance.MapCenterLatitude - Latitude) * 111656f) * Mathf.Cos(-RW_WorldManager.instance.PoleHeading * 0.017453292f);
		var YOffset = 0f;
		return poloPosition + new Vector3(XOffset, YOffset, ZOffset);
	}
	
	/// <summary>
	/// Same ground point with its height replaced by the given altitude.
	/// </summary>
	public Vector3 WorldPositionFromCoords(float Latitude, float Longitude, float Altitude)
	{
		var groundPosition = WorldPositionFromCoords(Latitude, Longitude);
		return new Vector3(groundPosition.x, Altitude, groundPosition.z);
	}
	
	/// <summary>
	/// Applies the same distance-and-bearing rules FixedUpdate uses for the aircraft to any world
	/// position, without touching the world manager's state.
	/// </summary>
	public RW_Coordinate CoordsFromWorldPosition(Vector3 position){
		var dis = poloPosition - position;
		float lat;
		float heading;
		if(RW_WorldManager.instance.MapCenterLatitude > 0f)
		{
			lat = RW_WorldManager.instance.MapCenterLatitude - (Vector3.Distance(position, this.poloPosition) / 111656f);
			heading = Mathf.Atan2(dis.x, dis.z) * 57.29578f;
		}
		else
		{
			lat = RW_WorldManager.instance.MapCenterLatitude + (Vector3.Distance(position, this.poloPosition) / 111656f);
			heading = 180f + Mathf.Atan2(dis.x, dis.z) * 57.29578f;
		}
		float lon = Mathf.Repeat(this.polarStartLongitude - heading, 360);
		if (lon > 180f)
		{
			lon -= 360f;
		}
		else if (lon < -180f)
		{
			lon += 360f;
		}
		// RW_Coordinate is constructed with longitude first, then latitude.
		return new RW_Coordinate(lon, lat);
	}
}
