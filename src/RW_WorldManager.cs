using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Holds the world around the aircraft in a level: picks the terrain (HD zone of an airport,
/// standard Mercator tiles, or polar tiles near the poles), keeps the current coordinate,
/// converts between coordinates and world positions, and keeps the air elements (targets, AI
/// aircraft, reference points) under Airs, moving them with the world when the terrain shifts.
/// </summary>
public class RW_WorldManager : MonoBehaviour
{
	public static RW_WorldManager instance;

	// Beyond this latitude the polar terrain is used; it is also the Mercator tiles' limit.
	public const float PolarLatitude = 74f;
	// Airports within this distance of the centre belong to the loaded area (1.5 tiles).
	public const float LoadedAirportsRange = 45000f;

	public RW_TerrainManager TerrainManager;
	public RW_TerrainManagerPolar TerrainManagerPolar;
	public RW_TerrainManagerHD TerrainManagerHD;
	public Transform Airs;
	public Material HaloMaterial;
	/// <summary>Size in world units of one polar tile.</summary>
	public float LatitudeHeight = 25000f;

	[System.NonSerialized]
	public RW_Coordinate CurrentCoord = new RW_Coordinate();
	[System.NonSerialized]
	public RW_TerrainMode TerrainMode = RW_TerrainMode.None;
	[System.NonSerialized]
	public RW_ZoneHD CurrentZoneHD;
	[System.NonSerialized]
	public bool IsLoading;
	/// <summary>Latitude of the centre of the polar map: the pole (±90).</summary>
	[System.NonSerialized]
	public float MapCenterLatitude = 90f;
	/// <summary>Bearing to the pole on the polar terrain (degrees).</summary>
	[System.NonSerialized]
	public float PoleHeading;
	[System.NonSerialized]
	public float PxAbsQuadroStartX;
	[System.NonSerialized]
	public float PxAbsQuadroStartY;
	[System.NonSerialized]
	public List<RW_Airport> Airports = new List<RW_Airport>();
	[System.NonSerialized]
	public List<RW_Airport> LoadedAirports = new List<RW_Airport>();
	[System.NonSerialized]
	public List<RW_Waypoint> Waypoints = new List<RW_Waypoint>();

	// Elements placed from a coordinate, re-placed whenever the world is reloaded.
	private Dictionary<GameObject, KeyValuePair<RW_Coordinate, float>> m_elementCoords = new Dictionary<GameObject, KeyValuePair<RW_Coordinate, float>>();

	public bool Polar
	{
		get { return TerrainMode == RW_TerrainMode.Polar; }
	}

	/// <summary>North-east limit of the Mercator terrain; past it the world is reloaded.</summary>
	public RW_Coordinate TopRightCoordinate
	{
		get { return new RW_Coordinate(180f, PolarLatitude); }
	}

	public RW_Coordinate BottomLeftCoordinate
	{
		get { return new RW_Coordinate(-180f, -PolarLatitude); }
	}

	private void Awake()
	{
		instance = this;
		if (Airs == null)
		{
			Airs = new GameObject("Airs").transform;
		}
	}

	private void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	private void Update()
	{
		// Entering or leaving an airport's HD zone swaps the terrain; the zone's wider exit range
		// keeps it from swapping back and forth.
		if (IsLoading || Master.Replay || Level.ActiveLevel == null || !Level.ActiveLevel.Started)
		{
			return;
		}
		if (TerrainMode == RW_TerrainMode.HD)
		{
			if (CurrentZoneHD != null && CurrentZoneHD.CheckOut(CurrentCoord))
			{
				LoadWorld();
			}
		}
		else if (RW_Main.ZoneHDs.Any(z => z.Airport != null && z.CheckIn(CurrentCoord)))
		{
			LoadWorld();
		}
	}

	/// <summary>Loads the world around a coordinate (the aircraft is placed by the caller).</summary>
	public void LoadWorld(float latitude, float longitude)
	{
		CurrentCoord = new RW_Coordinate(longitude, latitude);
		Load(false);
	}

	/// <summary>Reloads the world around the current coordinate, keeping the aircraft there.</summary>
	public void LoadWorld()
	{
		Load(true);
	}

	private void Load(bool keepAircraft)
	{
		IsLoading = true;
		float altitude = 0f;
		bool moveAircraft = keepAircraft && Level.ActiveLevel != null && Level.ActiveLevel.ActiveAircraft != null;
		if (moveAircraft)
		{
			altitude = Level.ActiveLevel.ActiveAircraft.transform.position.y;
		}

		// The previous terrain goes first.
		if (TerrainMode == RW_TerrainMode.HD && TerrainManagerHD != null && TerrainManagerHD.Loaded)
		{
			TerrainManagerHD.Unload();
		}
		else if (TerrainMode == RW_TerrainMode.Standard && TerrainManager != null && TerrainManager.Loaded)
		{
			TerrainManager.Unload();
		}
		Airports.Clear();
		LoadedAirports.Clear();

		CurrentZoneHD = RW_Main.ZoneHDs.FirstOrDefault(z => z.Airport != null && z.CheckIn(CurrentCoord));
		if (CurrentZoneHD != null)
			TerrainMode = RW_TerrainMode.HD;
		else if (Mathf.Abs(CurrentCoord.Latitude) > PolarLatitude)
			TerrainMode = RW_TerrainMode.Polar;
		else
			TerrainMode = RW_TerrainMode.Standard;
		MapCenterLatitude = CurrentCoord.Latitude < 0f ? -90f : 90f;
		RefreshTerrainsSizeAndTextureSet();
		Debug.Log("LoadWorld " + TerrainMode + " " + CurrentCoord);

		IUpdateProgress progress = GetProgress();
		SetActive(TerrainManager, TerrainMode == RW_TerrainMode.Standard);
		SetActive(TerrainManagerPolar, TerrainMode == RW_TerrainMode.Polar);
		SetActive(TerrainManagerHD, TerrainMode == RW_TerrainMode.HD);
		switch (TerrainMode)
		{
			case RW_TerrainMode.HD:
				TerrainManagerHD.LoadWorld(progress);
				break;
			case RW_TerrainMode.Polar:
				TerrainManagerPolar.LoadWorld(progress);
				break;
			default:
				TerrainManager.LoadWorld(progress);
				break;
		}
		if (TerrainMode != RW_TerrainMode.HD)
		{
			foreach (RW_Airport airport in RW_Main.AirportStaticData.Airports)
			{
				if (airport != RW_Main.EndOfGameAirport && CurrentCoord - airport < LoadedAirportsRange)
				{
					Airports.Add(airport);
					if (airport.IsImplemented)
					{
						LoadedAirports.Add(airport);
					}
				}
			}
		}

		if (moveAircraft)
		{
			Transform aircraft = Level.ActiveLevel.ActiveAircraft.transform;
			Vector3 target = WorldPositionFromCoords(CurrentCoord.Latitude, CurrentCoord.Longitude, altitude);
			Vector3 delta = target - aircraft.position;
			aircraft.position = target;
			if (Level.ActiveLevel.CameraGroup != null)
			{
				Level.ActiveLevel.CameraGroup.transform.position += delta;
			}
		}
		ReplaceElements();
	}

	private static IUpdateProgress GetProgress()
	{
		// The 3D airport (a Manager in airport mode) loads behind the map's own indicator: no loading page.
		if (ApplicationContext.current == null || ApplicationContext.current.ui == null || (Manager.instance != null && Manager.instance.AirportMode))
		{
			return null;
		}
		if (Level.ActiveLevel == null || !Level.ActiveLevel.Started)
		{
			return ApplicationContext.current.ui.ShowLoading();
		}
		return ApplicationContext.current.ui.GetContentByName("LoadingContent") as LoadingContent;
	}

	private static void SetActive(MonoBehaviour manager, bool active)
	{
		if (manager != null && manager.gameObject.activeSelf != active)
		{
			manager.gameObject.SetActive(active);
		}
	}

	/// <summary>Called by the terrain manager once its last tile is in place.</summary>
	public void LoadWorldEnded()
	{
		IsLoading = false;
		ReplaceElements();
		if (Level.ActiveLevel != null)
		{
			Level.ActiveLevel.LoadWorldEnded();
		}
	}

	/// <summary>
	/// Before a Mercator shift: the height tiles and waypoints follow the new area.
	/// </summary>
	public void RefreshTerrainsSizeAndTextureSet()
	{
		PxAbsQuadroStartX = CurrentCoord.QuadroX * 256f;
		PxAbsQuadroStartY = TerrainMode == RW_TerrainMode.Polar ? 0f : CurrentCoord.QuadroY * 256f;
		RW_TerrainPart.ReleaseSplatTexture();
		Waypoints = new List<RW_Waypoint>();
		if (TerrainMode != RW_TerrainMode.Polar)
		{
			int qx = CurrentCoord.QuadroX;
			int qy = CurrentCoord.QuadroY;
			for (int dy = -1; dy <= 1; dy++)
			{
				for (int dx = -1; dx <= 1; dx++)
				{
					Waypoints.AddRange(RW_Main.LoadWaypoints((qx + dx + 64) % 64, qy + dy));
				}
			}
		}
	}

	/// <summary>
	/// The terrain moved by delta (x east, y north): the air elements, the aircraft and the
	/// cameras move with it, so world coordinates stay near the origin.
	/// </summary>
	public void MoveWorldAirsDelta(Vector2 delta)
	{
		Vector3 d = new Vector3(delta.x, 0f, delta.y);
		if (Airs != null)
		{
			foreach (Transform child in Airs)
			{
				child.position += d;
			}
		}
		if (Level.ActiveLevel != null)
		{
			if (Level.ActiveLevel.ActiveAircraft != null)
			{
				Level.ActiveLevel.ActiveAircraft.transform.position += d;
			}
			if (Level.ActiveLevel.CameraGroup != null)
			{
				Level.ActiveLevel.CameraGroup.transform.position += d;
			}
		}
	}

	#region Coordinates

	public Vector3 WorldPositionFromCoords(float latitude, float longitude)
	{
		switch (TerrainMode)
		{
			case RW_TerrainMode.HD: return TerrainManagerHD.WorldPositionFromCoords(latitude, longitude);
			case RW_TerrainMode.Polar: return TerrainManagerPolar.WorldPositionFromCoords(latitude, longitude);
			default: return TerrainManager.WorldPositionFromCoords(latitude, longitude);
		}
	}

	public Vector3 WorldPositionFromCoords(float latitude, float longitude, float altitude)
	{
		Vector3 p = WorldPositionFromCoords(latitude, longitude);
		return new Vector3(p.x, altitude, p.z);
	}

	public Vector3 WorldPositionFromCoords(RW_Coordinate coord, float altitude)
	{
		return WorldPositionFromCoords(coord.Latitude, coord.Longitude, altitude);
	}

	public RW_Coordinate CoordsFromWorldPosition(Vector3 position)
	{
		switch (TerrainMode)
		{
			case RW_TerrainMode.HD: return TerrainManagerHD.CoordsFromWorldPosition(position);
			case RW_TerrainMode.Polar: return TerrainManagerPolar.CoordsFromWorldPosition(position);
			default: return TerrainManager.CoordsFromWorldPosition(position);
		}
	}

	#endregion

	#region Air elements

	/// <summary>Places an element (prefab from Resources) at a coordinate and altitude, named id.</summary>
	public GameObject AddAirElement(RW_Coordinate coord, float altitude, string id, string prefabPath)
	{
		GameObject element = CreateElement(WorldPositionFromCoords(coord, altitude), id, prefabPath);
		m_elementCoords[element] = new KeyValuePair<RW_Coordinate, float>(new RW_Coordinate(coord), altitude);
		return element;
	}

	/// <summary>Places an element at a world position, named id.</summary>
	public GameObject AddAirElement(Vector3 position, string id, string prefabPath)
	{
		return CreateElement(position, id, prefabPath);
	}

	private GameObject CreateElement(Vector3 position, string id, string prefabPath)
	{
		Object prefab = Resources.Load(prefabPath);
		GameObject element = prefab != null ? Instantiate(prefab) as GameObject : null;
		if (element == null)
		{
			element = new GameObject(id);
		}
		// A flight point made from a coordinate has no ident: its element is named "", as its HUD pin reads.
		element.name = id ?? string.Empty;
		element.transform.parent = Airs;
		element.transform.position = position;
		element.SetActive(true);
		return element;
	}

	/// <summary>Destroys the elements named id.</summary>
	public void RemoveElement(string id)
	{
		if (Airs == null)
		{
			return;
		}
		List<GameObject> found = new List<GameObject>();
		foreach (Transform child in Airs)
		{
			if (child.name == id)
			{
				found.Add(child.gameObject);
			}
		}
		foreach (GameObject go in found)
		{
			m_elementCoords.Remove(go);
			Destroy(go);
		}
	}

	// After a reload the origin has moved: elements placed from coordinates go back there.
	private void ReplaceElements()
	{
		if (Airs == null || m_elementCoords.Count == 0)
		{
			return;
		}
		foreach (Transform child in Airs)
		{
			KeyValuePair<RW_Coordinate, float> place;
			if (m_elementCoords.TryGetValue(child.gameObject, out place))
			{
				child.position = WorldPositionFromCoords(place.Key, place.Value);
			}
		}
	}

	#endregion
}
