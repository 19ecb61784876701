/*
 * Loads and unloads the terrain, scenery, runway lights and clouds for the world manager's current
 * HD zone, and converts between zone-local Unity positions and latitude/longitude. LoadWorld only
 * prepares: it reads the zone's name, origin and part count, registers the zone airport, computes
 * metres per degree and rebuilds trees, then sets IsLoading. Update then instantiates one terrain
 * part per frame and, after the last part, builds the elements, lights and clouds, clears
 * IsLoading, sets Loaded and notifies the world manager. FixedUpdate uses the metres-per-degree
 * values to track the aircraft's coordinates while loaded, and Unload undoes the airport
 * registration and destroys what was spawned.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//------------------------------------------------------------------------------
//
//  RW Terrain Manager
//
//  Summary
//  ========
//  
//  Terrain Loader and Unloader for the current HD zone
//
//  Remarks
//  ========
//  
//  Add the RW_TerrainManagerHD to a Scene Gameobject
//
//------------------------------------------------------------------------------

public class RW_TerrainManagerHD : MonoBehaviour{
	public GameObject HDTerrain;	
	public GameObject HDElements;	
	
	[HideInInspector]
	public string TerrainHDName = String.Empty;

	/// <summary>
	/// Terrain part instances created by Update, one per frame; Unload destroys each of them.
	/// </summary>
	private List<GameObject> HDTerrains = new List<GameObject>();

	[HideInInspector]
	public bool Loaded;

	[HideInInspector]
	public bool IsLoading;

	[HideInInspector]
	public float Latitude;
	
	[HideInInspector]
	public float Longitude;
	
	[HideInInspector]
	public int Parts;

    [HideInInspector]
	public float m_per_deg_lat;
    [HideInInspector]
	public float m_per_deg_lon;
	
	public Transform CloudsTransform;
	public Transform TreesTransform;
    private IUpdateProgress updateProgress;

    /// <summary>
    /// Count of terrain parts instantiated so far; Update loads part index+1, then increments it.
    /// </summary>
    int index = 0;
    private RW_Airport airport = null;
	/// <summary>
	/// Starts a load; the terrain, elements and clouds are created later by Update across several
	/// frames, so callers must wait for Loaded.
	/// </summary>
	public void LoadWorld(IUpdateProgress updateProgress = null){		
		if(!gameObject.activeSelf){
			gameObject.SetActive(true);
		}
		// Resetting index and the flags makes Update restart from the first terrain part on every
		// call.
		index = 0;
		Loaded = false;
		IsLoading = true;
		HDTerrains = new List<GameObject>();

	
				TerrainHDName = RW_WorldManager.instance.CurrentZoneHD.ID;
				Latitude = RW_WorldManager.instance.CurrentZoneHD.ZoneCoord.Latitude;
				Longitude = RW_WorldManager.instance.CurrentZoneHD.ZoneCoord.Longitude;
				Parts = RW_WorldManager.instance.CurrentZoneHD.Parts;
        this.updateProgress = updateProgress;
        // Progress starts at half; Update reports the other half as parts load.
        if (updateProgress != null)
            updateProgress.UpdateProgress(0.5f);
				airport = RW_WorldManager.instance.CurrentZoneHD.Airport;
				// The airport goes into both lists; Unload removes it from both.
				RW_WorldManager.instance.Airports.Add(airport);
				RW_WorldManager.instance.LoadedAirports.Add(airport);
		
		// Metres per degree of latitude as a cosine series in the latitude; at latitude 0 this
		// gives 111132.95 − 559.822 + 1.175 ≈ 110574.3.
		m_per_deg_lat = 111132.95f - 559.822f * Mathf.Cos(2f * Latitude * Mathf.Deg2Rad) + 1.175f * Mathf.Cos(4f * Latitude * Mathf.Deg2Rad);
		// Metres per degree of longitude shrink with the cosine of latitude; at 60° this gives
		// about 55566.5.
		m_per_deg_lon = 111132.95f * Mathf.Cos(Latitude * Mathf.Deg2Rad);

        if(TreesTransform != null)
        {
            // Trees from the previous zone are removed before new ones are added.
            foreach (Transform child in TreesTransform)
            {
                Destroy(child.gameObject);
            }
            
            // Trees are added only at quality index 3 or higher, and only when a TerrainData asset
            // named after the zone exists.
            if(QualityController.Instance.Quality.CurrentQualityLevel.QualitySettingsIndex >= 3)
            {
                System.Object trees = Resources.Load("RTrees/Data/" + TerrainHDName);
                if (trees != null)
                {
                    GameObject treeGO = Instantiate(Resources.Load("RTrees/Trees"), TreesTransform) as GameObject;
                    // The shared tree prefab is given the zone's TerrainData through the Terrain
                    // in its children.
                    treeGO.GetComponentInChildren<Terrain>().terrainData = trees as TerrainData;
                }
            }
                       

        }

        // Releases assets no longer referenced, such as those of a zone unloaded earlier.
        Resources.UnloadUnusedAssets();


        Debug.Log ("LoadWorldHD " + TerrainHDName);
	}
	
	public void Unload() {
		Loaded = false;
        foreach (GameObject go in HDTerrains)
        {
            Destroy(go);
        }
        if (RW_WorldManager.instance.Airports.Contains(airport))
            RW_WorldManager.instance.Airports.Remove(airport);
        if (RW_WorldManager.instance.LoadedAirports.Contains(airport))
            RW_WorldManager.instance.LoadedAirports.Remove(airport);
        foreach (Transform child in CloudsTransform)
        {
            Destroy(child.gameObject);
        }
        // Removes the Elements instance that Update placed as the first child of HDElements.
        Destroy (HDElements.transform.GetChild(0).gameObject);
		// The manager is left inactive; LoadWorld reactivates it.
		gameObject.SetActive (false);
	}

	void Update(){		
		if(IsLoading == true){            
			//Waits until HDTerrain is completed, then load the other terrain parts in consecutive frames -- this is to ensure smooth load for the PC
			if(index < Parts){
				// The part number is padded to two digits, so index 0 loads "Terrain01".
				GameObject HDTerrainLoad = Instantiate(Resources.Load(StringExt.Format ("rworld/HD/{0}/Terrain{1:00}", TerrainHDName,index+1)), HDTerrain.transform) as GameObject;
				HDTerrains.Add(HDTerrainLoad);
                index++;
                if (updateProgress != null)
                    updateProgress.UpdateProgress(0.5f + 0.5f*(index / ((float)Parts+1f)));
            }
            else
            {
                Debug.Log(StringExt.Format("Load rworld/HD/{0}/Elements", TerrainHDName));
                GameObject elements = Instantiate(Resources.Load(StringExt.Format("rworld/HD/{0}/Elements", TerrainHDName)), HDElements.transform) as GameObject;

                // Each placeholder under "Prefabs" is replaced by the real prefab at the same
                // position and rotation, parented to the Prefabs node's parent; the placeholder
                // container is then destroyed.
                Transform prefabs = Master.FindGO(elements.transform, "Prefabs");
                Transform loaded_prefabs = prefabs.parent;
                foreach(Transform p in prefabs)
                {
                    GameObject instance = Instantiate(BundleCache.LoadFromResourcesOrBundle("rworld/prefabs", p.name, "scene6resources"), p.position, p.rotation) as GameObject;
                    instance.transform.parent = loaded_prefabs;
                }
                Destroy(prefabs.gameObject);
                
                if (updateProgress != null)
                    updateProgress.UpdateProgress(1f);
                // The first child of the elements instance holds the markers, including
                // "over_runway" boxes.
                Transform HDE = elements.transform.GetChild(0);                
                
                if (RW_WeatherSet.instance.isNight == true)
                {
                    List<CyvavanHaloGenerator.CyvavanHaloDef> grandHalo = new List<CyvavanHaloGenerator.CyvavanHaloDef>();
                    foreach (Transform child in HDE)
                    {
                        if (child.name.Equals("over_runway"))
                        {
                            BoxCollider box = child.GetComponent<BoxCollider>();
                            // The cast applies before the division, so a box 45 wide gives 45/2 =
                            // 22.
                            int width = (int)box.size.x / 2;
                            float length = box.size.z / 1.01f / 2f;
                            float spacing = 60f;
                            // Lights every 60 units from length−60 down to 30, mirrored to both
                            // ends and both edges; a box 2020 long gives length 1000, i = 940…40,
                            // sixteen steps and 64 lights.
                            for (float i = length - spacing; i >= spacing / 2f; i -= spacing)
                            {
                                Vector3 p_0 = child.localPosition + Vector3.up;
                                // Directions are taken into HDE's local space so offsets add
                                // correctly to the child's localPosition.
                                Vector3 p_f = HDE.InverseTransformDirection(child.forward);
                                Vector3 p_1 = HDE.InverseTransformDirection(child.right);
                                grandHalo.Add(new CyvavanHaloGenerator.CyvavanHaloDef(p_0 + p_f * i + p_1 * width, 1f, Color.white));
                                grandHalo.Add(new CyvavanHaloGenerator.CyvavanHaloDef(p_0 + p_f * i - p_1 * width, 1f, Color.white));
                                grandHalo.Add(new CyvavanHaloGenerator.CyvavanHaloDef(p_0 - p_f * i + p_1 * width, 1f, Color.white));
                                grandHalo.Add(new CyvavanHaloGenerator.CyvavanHaloDef(p_0 - p_f * i - p_1 * width, 1f, Color.white));
                            }
                        }
                    }
                    CyvavanHaloGenerator halo_generator = new CyvavanHaloGenerator();
                    GameObject haloGO = halo_generator.CreateHaloGameObject(grandHalo.ToArray(), RW_WorldManager.instance.HaloMaterial);
                    // Parenting to HDE with an identity local pose aligns the halo points with
                    // HDE's space; reparenting afterwards keeps that world pose.
                    haloGO.transform.parent = HDE;
                    haloGO.transform.localPosition = Vector3.zero;
                    haloGO.transform.localRotation = Quaternion.identity;
                    haloGO.name = "Runway_Light";
                    haloGO.transform.parent = loaded_prefabs;
                }
                foreach (Transform child in CloudsTransform)
                {
                    Destroy(child.gameObject);
                }
                // Used when no current weather is set.
                float cloudsBase = 3200;
                if(RW_WeatherSet.instance != null && RW_WeatherSet.instance.currentWeather != null)
                    cloudsBase = RW_WeatherSet.instance.currentWeather.CloudsBase;
                
                Shader.SetGlobalFloat("_CloudBase", cloudsBase);
                CloudsTransform.position = new Vector3(0f, cloudsBase, 0f);
				// For density 0.5 the count is drawn from 100 to 199; the loop below runs count+1
				// times.
				int cloudsEmiter = UnityEngine.Random.Range(Mathf.RoundToInt(RW_WeatherSet.instance.CloudsDensity * 200), Mathf.RoundToInt(RW_WeatherSet.instance.CloudsDensity * 400));
                GameObject clouds_GO = Instantiate(Resources.Load(QualityController.Instance.Quality.CurrentQualityLevel.CloudResource), CloudsTransform.position, Quaternion.identity, CloudsTransform) as GameObject;
                ParticleEmitter pSystem = clouds_GO.GetComponent<ParticleEmitter>();
                pSystem.emit = false;
                pSystem.useWorldSpace = true;
                for(int i = 0; i <= cloudsEmiter; ++i)
                {
                    // Each emission moves the emitter to a random point within ±40000 on x and z
                    // at the cloud base, spreading the particles over the area.
                    float offsetx = UnityEngine.Random.Range(-1f, 1f) * 40000f;
                    float offsetz = UnityEngine.Random.Range(-1f, 1f) * 40000f;
                    pSystem.transform.position = CloudsTransform.position + new Vector3(offsetx, 0f, offsetz);
                    pSystem.Emit();
                }
                
				IsLoading = false;
				Loaded = true;
                RW_WorldManager.instance.LoadWorldEnded();
                RW_SkyDome.instance.refreshSkyboxCube();
                // Removing before adding keeps OnLoadCompleted subscribed once.
                var op = Resources.UnloadUnusedAssets();
                op.completed -= OnLoadCompleted;
                op.completed += OnLoadCompleted;
            }
		}
	}

    /// <summary>
    /// Completion is reported only after the asset unload that ends loading has finished.
    /// </summary>
    private void OnLoadCompleted(AsyncOperation op)
    {
        if (updateProgress != null)
            updateProgress.Completed();
    }

    //Update Latitude and Longitude based on Unity World Position
    void FixedUpdate () {
		// Flat approximation around the zone origin: z is metres north, x metres east; at the
		// equator z = 1105.7 adds about 0.01° of latitude.
		if(Master.Replay == false && Loaded == true){
			float latitude = Latitude + Level.ActiveLevel.ActiveAircraft.transform.position.z / m_per_deg_lat;
			float longitude = Longitude + Level.ActiveLevel.ActiveAircraft.transform.position.x / m_per_deg_lon;
			RW_WorldManager.instance.CurrentCoord.Latitude = latitude;
			RW_WorldManager.instance.CurrentCoord.Longitude = longitude;
		}
	}
	
	// Given a Latitude and Longitude, use the LL to UTM and UTM to Unity Transforms to return a Unity World Position
	public Vector3 WorldPositionFromCoords(float Latitude, float Longitude){
		float dummy_Altitude = 0f;       
		float y = 0f;
        float x = 0f;
        // Latitude/longitude are projected into the zone's UTM zone (y northing, x easting), then
        // offset by the zone's UTM origin to give local x and z.
        WGS1984.LatLongZonetoUTM(Latitude, Longitude,RW_WorldManager.instance.CurrentZoneHD.m_UTMZoneInt, out y, out x);
		float posInTerrainX = x - RW_WorldManager.instance.CurrentZoneHD.UTMEasting;
		float posInTerrainZ = y - RW_WorldManager.instance.CurrentZoneHD.UTMNorthing;
		return new Vector3(posInTerrainX,dummy_Altitude,posInTerrainZ);
	}
	
	// Given a Latitude and Longitude, use the LL to UTM and UTM to Unity Transforms to retun a Unity World Position
	public Vector3 WorldPositionFromCoords(float Latitude, float Longitude, float Altitude){       
		Vector3 w = WorldPositionFromCoords (Latitude, Longitude);
		return new Vector3(w.x,Altitude,w.z);
	}

    // Given a Unity World Position - return a new RW_Coordinate
    public RW_Coordinate CoordsFromWorldPosition(Vector3 position)
    {
        float lat = 0f;
        float lon = 0f;
        // Inverse of WorldPositionFromCoords: local z and x are shifted back by the zone origin
        // before converting from UTM.
        WGS1984.UTMtoLL(position.z + RW_WorldManager.instance.CurrentZoneHD.UTMNorthing, position.x + RW_WorldManager.instance.CurrentZoneHD.UTMEasting, RW_WorldManager.instance.CurrentZoneHD.UTMZone, out lat, out lon);
        // The constructor receives longitude first, then latitude.
        return new RW_Coordinate(lon, lat);
    }
}
