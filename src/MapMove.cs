/*
 * Turns touch or mouse input into panning and zooming of an orthographic camera over a map quad,
 * and reports the visible area to other components by Unity messages. MapPin holds the data for
 * one marker, and MapPinPool loads pin prefabs from Resources and hands out pooled instances
 * parented under one holder. Each frame Update turns input into deltaPos and orthographicSize
 * changes. SetOffset then moves the camera and clamps it, or wraps it horizontally in world mode.
 * UpdateBounds recomputes the visible latitude/longitude box and grid cells. The conversion
 * methods map between degrees and map units, using a Mercator formula in world mode and a
 * 64-column grid offset by QuadroX/QuadroY otherwise.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MapPin : RW_Coordinate {
	public static readonly string CITY_ID_PREFIX = "CITY__";
	public static readonly string MANAGED_AIRPORT_ID_PREFIX = "MG_AIRP__";
	public enum Type {
		GENERIC,
		CITY,
		AIRPORT,
		MANAGED_AIRPORT
	}

	public Type pinType;
	public string Id = string.Empty;
	public float Angle;
	public float ZoomFrom;
	public float ZoomTo;
	public string Title = string.Empty;
	public string Description = string.Empty;
	public string ResourceName = string.Empty;
	/// <summary>
	/// Neither constructor sets this, so it stays at zero until a caller assigns it.
	/// </summary>
	public Vector3 Position = Vector3.zero;
    public float AreaSize;
	/// <summary>
	/// The instance that MapPinPool.ReleaseMapPinGameObject hands back to the pool for this pin's
	/// ResourceName.
	/// </summary>
	public GameObject PinGameObject;
    public RW_Waypoint Waypoint;
    public bool ShowAlways;

	/// <summary>
	/// Chains to the other constructor for every field, then sets the type; pins made by the other
	/// constructor keep pinType at its default, GENERIC.
	/// </summary>
	public MapPin (Type PinType, string Id, float Latitude, float Longitude, float Angle, float ZoomFrom, float ZoomTo, string Title, string Description, string ResourceName, RW_Waypoint Waypoint, bool ShowAlways) :
		this(Id, Latitude, Longitude, Angle, ZoomFrom, ZoomTo, Title, Description, ResourceName, Waypoint, ShowAlways)
	{
		this.pinType = PinType;
    }

	/// <summary>
	/// Copies each argument; AreaSize is reset to 0 and Position keeps its zero initializer.
	/// </summary>
	public MapPin (string Id, float Latitude, float Longitude, float Angle, float ZoomFrom, float ZoomTo, string Title, string Description, string ResourceName, RW_Waypoint Waypoint, bool ShowAlways)
	{
		this.Id = Id;
		this.Latitude = Latitude;
		this.Longitude = Longitude;
		this.Angle = Angle;
		this.ZoomFrom = ZoomFrom;
		this.ZoomTo = ZoomTo;
		this.Title = Title;
		this.Description = Description;
		this.ResourceName = ResourceName;
        this.AreaSize = 0f;
        this.Waypoint = Waypoint;
        this.ShowAlways = ShowAlways;
	}

	public override string ToString ()
	{
		// Id fills slot {1} and the base Coordinate fills {0}, giving "[MapPin:<Id>
		// Coordinate=<Coordinate>]".
		return StringExt.Format ("[MapPin:{1} Coordinate={0}]", Coordinate, Id);
	}
}

/// <summary>
/// Keeps one prefab and one GameObjectPool per resource name, both created lazily on first request.
/// </summary>
public class MapPinPool
{
    private const int kDefaultMapPoolSize = 40;
    /// <summary>
    /// Initial pool sizes for specific resource names; any other name starts with
    /// kDefaultMapPoolSize (40).
    /// </summary>
    private static readonly Dictionary<string, int> m_mapPinPoolStartSize =
        new Dictionary<string, int>()
    {
        { "PinCity", 150
        },
        { "PinAirport", 256
        },
    };

    private Transform m_mapPinsHolder;

    private Dictionary<string, GameObjectPool> m_mapPinPools = new Dictionary<string, GameObjectPool>();
    private Dictionary<string, GameObject> m_mapPinPrefabs = new Dictionary<string, GameObject>();

    public MapPinPool(Transform pinsHolder)
    {
        m_mapPinsHolder = pinsHolder;
    }

    /// <summary>
    /// Called only for its side effect: each name's prefab is loaded and its pool built ahead of
    /// first use, and repeated names just hit the caches.
    /// </summary>
    public void PrewarmPools(params string[] resourceNames)
    {
        for(int i = 0; i < resourceNames.Length; i++)
        {
            GetOrCreatePool(resourceNames[i]);
        }
    }

    public GameObjectPool GetOrCreatePool(string resourceName)
    {
        GameObject mapPinPrefab;

        // The prefab is cached per name, so Resources.Load runs at most once per name, e.g.
        // "PinCity" loads "rworld/pins/PinCity".
        if (!m_mapPinPrefabs.TryGetValue(resourceName, out mapPinPrefab))
        {
            mapPinPrefab = Resources.Load<GameObject>("rworld/pins/" + resourceName);

            m_mapPinPrefabs.Add(resourceName, mapPinPrefab);
        }

        GameObjectPool pool;

        if (!m_mapPinPools.TryGetValue(resourceName, out pool))
        {
            int startPoolSize = kDefaultMapPoolSize;
            // A failed TryGetValue sets the out value to 0, so the default has to be assigned
            // again: "PinAirport" gets 256, an unlisted name gets 40.
            if (!m_mapPinPoolStartSize.TryGetValue(resourceName, out startPoolSize))
            {
                startPoolSize = kDefaultMapPoolSize;
            }

            pool = new GameObjectPool(mapPinPrefab, m_mapPinsHolder, startPoolSize);

            m_mapPinPools.Add(resourceName, pool);
        }

        return pool;
    }

    public GameObject GetMapPinGameObject(MapPin mapPin)
    {
        return GetMapPinGameObject(mapPin.ResourceName);
    }

    public GameObject GetMapPinGameObject(string resourceName)
    {
        var pool = GetOrCreatePool(resourceName);
        var instance = pool.Get();

        // Reparents only when the instance is not already under the holder; passing false keeps
        // its local position, rotation and scale values instead of its world pose.
        if (instance.transform.parent != m_mapPinsHolder)
        {
            instance.transform.SetParent(m_mapPinsHolder, false);
        }

        return instance;
    }

    /// <summary>
    /// Uses pin.ResourceName to find the pool, so it must match the name the instance was obtained
    /// with; names that never got a pool are ignored, and pin.PinGameObject is not cleared.
    /// </summary>
    public void ReleaseMapPinGameObject(MapPin pin)
    {
        GameObjectPool pool;

        if (m_mapPinPools.TryGetValue(pin.ResourceName, out pool))
        {
            pool.Free(pin.PinGameObject);
        }
    }
}

public class MapMove : MonoBehaviour {
	public GameObject Map1;
	public Camera refCamera;
	[HeaderAttribute("Use this only if this scene use ngui")]
	[SerializeField]
	private Camera nguiCamera;

	/// <summary>
	/// Distance from the south edge to the north edge along the west longitude, set by
	/// UpdateBounds.
	/// </summary>
	[NonSerialized]
	public float MapHeightExtension;
	/// <summary>
	/// When true, single-finger and left-button moves still send MapTouchMove but leave dragging
	/// and deltaPos untouched, so they do not pan; pinch and right-button zoom are unaffected.
	/// </summary>
	[NonSerialized]
	public bool Frozen;
	[NonSerialized]
	public bool Polar;
	[NonSerialized]
	public float AspectRatio;
	[NonSerialized]
	public float MaxCameraSize;
	/// <summary>
	/// Lower clamp for orthographicSize while zooming, copied from MinCameraSize in Awake and
	/// InitializeCameraSize.
	/// </summary>
	[NonSerialized]
	public float MinCameraSize_runtime;
	/// <summary>
	/// Integer grid cell that holds the view centre, recomputed in world mode by UpdateBounds.
	/// </summary>
	[NonSerialized]
	public int QuadroX;
	[NonSerialized]
	public int QuadroY;
	/// <summary>
	/// Lower-left cell of the 2x2 block chosen around the centre, one less than QuadroX/QuadroY
	/// when the centre lies in the lower half of its cell.
	/// </summary>
	[NonSerialized]
	public int Quadro4X;
	[NonSerialized]
	public int Quadro4Y;
	/// <summary>
	/// Measured in screen fractions (0.01 is 1% of width or height) for drags and inertia;
	/// UpdateBounds also uses it as a 0.01-degree nudge.
	/// </summary>
	private const float DRAG_TRESHOLD = 0.01f;
	/// <summary>
	/// Reference size for the zoom value SetOffset broadcasts: orthographicSize 250 gives zoom 1
	/// and 125 gives 2.
	/// </summary>
	public const float START_MIN_CAMERA_SIZE = 250f;
	/// <summary>
	/// Real time of the previous Update, so the time since the last frame becomes the inertia Lerp
	/// factor.
	/// </summary>
	protected float lastTime;
	public bool dragging;
	protected float lastDistance;
	private bool m_inputStartedOnAirport;
	/// <summary>
	/// Per-frame pan in screen fractions; it stays nonzero after release so the map coasts until it
	/// decays below DRAG_TRESHOLD.
	/// </summary>
	protected Vector2 deltaPos = Vector2.zero;
	protected Vector2 lastPos = Vector2.zero;
	/// <summary>
	/// -1 means no tracked button, 0 means left-button pan, 1 means right-button zoom.
	/// </summary>
	protected int mousedown = -1;
	/// <summary>
	/// Zoom focus relative to the screen centre, each axis in -0.5..0.5.
	/// </summary>
	protected Vector2 touchCenter = Vector2.zero;
	/// <summary>
	/// Total travel of the current gesture in screen fractions, used to tell taps from drags.
	/// </summary>
	private float totalDragDifference;
	/// <summary>
	/// Set only when a touch began over the map (checkMap), so later phases of touches that began
	/// over UI are ignored.
	/// </summary>
	private bool beganOccur ;
	private bool beganTwoOccur;
	[NonSerialized]
	public Vector2 CurrentCenter = Vector2.zero;
	[NonSerialized]
	public Vector2 CurrentBoundP1 = Vector2.zero;
	[NonSerialized]
	public Vector2 CurrentBoundP2 = Vector2.zero;
	/// <summary>
	/// Map height in world units; the conversion methods divide by it and multiply by it.
	/// </summary>
	[NonSerialized]
	public float scaleFactor = 1000f;
	public bool IsWorld = true;
	public float MinCameraSize = 250f;

	/// <summary>
	/// While true, checkMapUI treats input as being on the map even over UI; touch end, left-button
	/// release and OnDisable clear it.
	/// </summary>
	public bool InputStartedOnAirport {
		get {
			return m_inputStartedOnAirport;
		}

		set {
			m_inputStartedOnAirport = value;
		}
	}

	/// <summary>
	/// Example with scaleFactor 1000: AspectRatio ≈ 1.524, the quad is about 4571 by 1000 (three
	/// map widths), and on a 1920x1080 screen MaxCameraSize = min(500, 1523.8 × 0.5625 × 0.49 ≈
	/// 420) = 420; in grid mode it is 1000/3 × 0.5625 = 187.5.
	/// </summary>
	protected virtual void Awake ()
	{
		if (this.IsWorld) {
			this.AspectRatio = 32f / 21f;
			this.Map1.transform.localScale = new Vector3 (this.AspectRatio * this.scaleFactor * 3f, this.scaleFactor, 1f);
			this.MaxCameraSize = Mathf.Min (this.scaleFactor * 0.5f, this.AspectRatio * this.scaleFactor / Screen.width * Screen.height * 0.49f);
		} else {
			this.AspectRatio = 1f;
            this.Map1.transform.localScale = new Vector3 (this.scaleFactor, this.scaleFactor, 1f);
			this.MaxCameraSize = this.scaleFactor / 3f / Screen.width * Screen.height;
		}
		this.MinCameraSize_runtime = this.MinCameraSize;
	}

	/// <summary>
	/// Same setup as Awake, except that world mode caps MaxCameraSize at scaleFactor/3 (333.3 for
	/// 1000) whatever the screen shape.
	/// </summary>
	public void InitializeCameraSize()
	{
		if (this.IsWorld) {
			this.AspectRatio = 32f / 21f;
			this.Map1.transform.localScale = new Vector3 (this.AspectRatio * this.scaleFactor * 3f, this.scaleFactor, 1f);
			this.MaxCameraSize = this.scaleFactor / 3f;
		} else {
			this.AspectRatio = 1f;
            this.Map1.transform.localScale = new Vector3 (this.scaleFactor, this.scaleFactor, 1f);
			this.MaxCameraSize = this.scaleFactor / 3f / Screen.width * Screen.height;
		}
		this.MinCameraSize_runtime = this.MinCameraSize;
	}

	protected virtual void Start ()
	{
		this.mousedown = -1;
		this.dragging = false;
		this.lastTime = Time.realtimeSinceStartup;
		this.UpdateBounds ();
	}

	/// <summary>
	/// Resets input state like Start and computes bounds at once; MapZoomingEnd is broadcast so
	/// listeners start from a finished zoom.
	/// </summary>
	protected virtual void OnEnable ()
	{
		this.mousedown = -1;
		this.dragging = false;
		this.lastTime = Time.realtimeSinceStartup;
		this.UpdateBounds ();
		this.BroadcastMessage ("MapZoomingEnd", SendMessageOptions.DontRequireReceiver);
	}

	protected virtual void Update ()
	{
		if (!Master.InputKeyboard) {
			// With no fingers down, every gesture flag and the travel total are reset, but
			// deltaPos is kept so inertia continues.
			if (Input.touches.Length == 0) {
				totalDragDifference = 0f;
				dragging = beganOccur = beganTwoOccur = false;
			}
			if (Input.touches.Length == 1) {
				beganTwoOccur = false;
				if (Input.touches [0].phase == TouchPhase.Began) {
					totalDragDifference = 0f;
					deltaPos = Vector2.zero;
					lastPos = new Vector2 (Input.touches [0].position.x / Screen.width, Input.touches [0].position.y / Screen.height);
					// Only a touch that begins off UI arms beganOccur and sends MapTouchDown.
					if (checkMap (Input.touches [0].position.x, Input.touches [0].position.y)) {
						beganOccur = true;
						SendMessage ("MapTouchDown", new Vector2 (Input.touches [0].position.x, Input.touches [0].position.y), SendMessageOptions.DontRequireReceiver);
					}
				}
				if (Input.touches [0].phase == TouchPhase.Moved && beganOccur) {
					if (checkMap (Input.touches [0].position.x, Input.touches [0].position.y)) {
						SendMessage ("MapTouchMove", new Vector2 (Input.touches [0].position.x, Input.touches [0].position.y), SendMessageOptions.DontRequireReceiver);
						if (!Frozen) {
							// Uses the travel total from before this frame's delta, so the first
							// move frame never pans; panning starts once travel passes 0.01.
							dragging = (totalDragDifference > DRAG_TRESHOLD);
							deltaPos = new Vector2 (Input.touches [0].position.x / Screen.width, Input.touches [0].position.y / Screen.height) - lastPos;
							lastPos = new Vector2 (Input.touches [0].position.x / Screen.width, Input.touches [0].position.y / Screen.height);
							totalDragDifference += deltaPos.magnitude;
						}
					}
				}

				// A finger held still ends the move, so the map stops and refreshes for the view.
				if (Input.touches [0].phase == TouchPhase.Stationary && beganOccur && deltaPos != Vector2.zero) {
					SendMessage ("Map_EndMove", SendMessageOptions.DontRequireReceiver);
					deltaPos = Vector2.zero;
				}

				if (Input.touches [0].phase == TouchPhase.Ended && beganOccur) {
					beganOccur = false;
					// A release with under 0.03 total travel counts as a tap, even if travel above
					// 0.01 already panned a little.
					if (totalDragDifference < 0.03f) {
						if (checkMap (Input.touches [0].position.x, Input.touches [0].position.y)) {
							SendMessage ("MapTouchUp", new Vector2 (Input.touches [0].position.x, Input.touches [0].position.y), SendMessageOptions.DontRequireReceiver);
						}
					}
				}

				// Cleared on every single-finger release, whether or not the touch began over the
				// map.
				if (Input.touches [0].phase == TouchPhase.Ended) {
					InputStartedOnAirport = false;
				}
			}
			if (Input.touches.Length == 2) {
				// Puts the travel far above the 0.03 tap limit so a two-finger contact is never
				// reported as a tap.
				totalDragDifference = 1f;
				// The pinch arms only when the second finger lands and both fingers are over the
				// map; distances are in screen fractions.
				if (Input.touches [1].phase == TouchPhase.Began) {
					if (checkMap (Input.touches [0].position.x, Input.touches [0].position.y)) {
						if (checkMap (Input.touches [1].position.x, Input.touches [1].position.y)) {
							lastDistance = Vector2.Distance (new Vector2 (Input.touches [0].position.x / Screen.width, Input.touches [0].position.y / Screen.height), new Vector2 (Input.touches [1].position.x / Screen.width, Input.touches [1].position.y / Screen.height));
							beganTwoOccur = true;
						}
					}
				}
				if (Input.touches [0].phase == TouchPhase.Moved || Input.touches [1].phase == TouchPhase.Moved) {
					if (Input.touches [0].phase != TouchPhase.Ended && Input.touches [1].phase != TouchPhase.Ended) {
						if (beganTwoOccur) {
							dragging = true;
							// Pan is the mean of both fingers' motion. Zoom example: lastDistance
							// 0.2 and pinchDistance 0.4 halve orthographicSize, 400 to 200, so
							// relativeSizeChange = (200−400)/200 = −1; with touchCenter (0.25, 0),
							// deltaPos gains −0.25, which moves the camera toward the pinch point.
							deltaPos = (new Vector2 (Input.touches [0].deltaPosition.x / Screen.width, Input.touches [0].deltaPosition.y / Screen.height) + new Vector2 (Input.touches [1].deltaPosition.x / Screen.width, Input.touches [1].deltaPosition.y / Screen.height)) / 2f;
							float pinchDistance = Vector2.Distance (new Vector2 (Input.touches [0].position.x / Screen.width, Input.touches [0].position.y / Screen.height), new Vector2 (Input.touches [1].position.x / Screen.width, Input.touches [1].position.y / Screen.height));

							touchCenter = new Vector2 ((Input.touches [0].position.x + Input.touches [1].position.x) / 2f / Screen.width - 0.5f, (Input.touches [0].position.y + Input.touches [1].position.y) / 2f / Screen.height - 0.5f);

							float newOrthoSize = Mathf.Clamp (refCamera.orthographicSize / (pinchDistance / this.lastDistance), this.MinCameraSize_runtime, this.MaxCameraSize);
							float relativeSizeChange = (newOrthoSize - refCamera.orthographicSize) / newOrthoSize;

							deltaPos += new Vector2 (touchCenter.x * relativeSizeChange, touchCenter.y * relativeSizeChange);

							refCamera.orthographicSize = newOrthoSize;

							BroadcastMessage ("MapChanged", SendMessageOptions.DontRequireReceiver);

							this.UpdateBounds ();

							// Stored every frame so each frame's ratio is relative to the previous
							// frame, not to the start of the pinch.
							this.lastDistance = pinchDistance;
						}
					}
				}
				if (Input.touches [0].phase == TouchPhase.Stationary && Input.touches [1].phase == TouchPhase.Stationary && beganTwoOccur) {
					deltaPos = Vector2.zero;
				}
				// Lifting either finger ends the pinch and clears beganOccur, so the remaining
				// finger cannot tap or drag until it touches again.
				if (Input.touches [0].phase == TouchPhase.Ended || Input.touches [1].phase == TouchPhase.Ended) {
					if (beganTwoOccur) {
						BroadcastMessage ("MapZoomingEnd", SendMessageOptions.DontRequireReceiver);
						SendMessage ("Map_EndMove", SendMessageOptions.DontRequireReceiver);
						deltaPos = Vector2.zero;
						beganTwoOccur = dragging = beganOccur = false;
						totalDragDifference = 0f;
					}
				}
			}

			// deltaPos.x × width/height turns a width fraction into a height fraction, and × 2 ×
			// orthographicSize turns it into world units. The division by localScale is undone in
			// SetOffset. Example: 16:9, size 200 and dx 0.1 move 0.1 × 1.778 × 400 ≈ 71 units, 10%
			// of the 711-unit view.
			Vector2 panOffset = Vector2.zero;
			if (dragging) {
				SendMessage ("Map_StartMove", SendMessageOptions.DontRequireReceiver);
				panOffset += new Vector2 (deltaPos.x * Screen.width / Screen.height / Map1.transform.localScale.x * 2f, deltaPos.y * 2f / Map1.transform.localScale.y) * this.refCamera.orthographicSize;
			} else if (deltaPos.magnitude > DRAG_TRESHOLD) {
				deltaPos = Vector2.Lerp (deltaPos, Vector2.zero, Time.realtimeSinceStartup - lastTime);
				panOffset += new Vector2 (deltaPos.x * Screen.width / Screen.height / Map1.transform.localScale.x * 2f, deltaPos.y * 2f / Map1.transform.localScale.y) * this.refCamera.orthographicSize;
			} else {
				if (deltaPos != Vector2.zero) {
					SendMessage ("Map_EndMove", SendMessageOptions.DontRequireReceiver);
					deltaPos = Vector2.zero;
				}
			}
			if (panOffset.magnitude > 0f) {
				SetOffset (panOffset);
			}

		} else {
			// Mouse mode: the left button pans like one finger, and the right button zooms by
			// dragging horizontally around the point first clicked.
			if (this.mousedown == -1) {
				if (Input.GetMouseButtonDown (0)) {
					if (checkMap (Input.mousePosition.x, Input.mousePosition.y)) {
						lastPos = new Vector2 (Input.mousePosition.x / Screen.width, Input.mousePosition.y / Screen.height);
						mousedown = 0;
						totalDragDifference = 0f;
						SendMessage ("MapTouchDown", new Vector2 (Input.mousePosition.x, Input.mousePosition.y), SendMessageOptions.DontRequireReceiver);
					}

				}
				if (Input.GetMouseButtonDown (1)) {
					if (checkMap (Input.mousePosition.x, Input.mousePosition.y)) {
						touchCenter = new Vector2 (Input.mousePosition.x / Screen.width - 0.5f, Input.mousePosition.y / Screen.height - 0.5f);
						// dragging is set so the zoom-compensating deltaPos from the mousedown ==
						// 1 step is applied as pan.
						this.dragging = true;
						lastPos = new Vector2 (Input.mousePosition.x / Screen.width, Input.mousePosition.y / Screen.height);
						mousedown = 1;
					}
				}
			} else {
				// Unlike the touch path, every left release sends MapTouchUp whatever the travel;
				// a fast release keeps deltaPos for inertia.
				if (Input.GetMouseButtonUp (0)) {
					mousedown = -1;
					totalDragDifference = 0f;
					SendMessage ("MapTouchUp", new Vector2 (Input.mousePosition.x, Input.mousePosition.y), SendMessageOptions.DontRequireReceiver);
					InputStartedOnAirport = false;
					if (dragging) {
						dragging = false;
						if (deltaPos.magnitude < DRAG_TRESHOLD) {
							SendMessage ("Map_EndMove", SendMessageOptions.DontRequireReceiver);
							deltaPos = Vector2.zero;
						}
					}
				}
				if (Input.GetMouseButtonUp (1)) {
					mousedown = -1;
					if (dragging) {
						dragging = false;
						deltaPos = Vector2.zero;
					}
					BroadcastMessage ("MapZoomingEnd", SendMessageOptions.DontRequireReceiver);
					SendMessage ("Map_EndMove", SendMessageOptions.DontRequireReceiver);
				}
				if (mousedown == 0) {
					SendMessage ("MapTouchMove", new Vector2 (Input.mousePosition.x, Input.mousePosition.y), SendMessageOptions.DontRequireReceiver);
					if (!Frozen) {
						this.dragging = (totalDragDifference > DRAG_TRESHOLD);
						deltaPos = new Vector2 (Input.mousePosition.x / Screen.width, Input.mousePosition.y / Screen.height) - lastPos;
						totalDragDifference += deltaPos.magnitude;
					}
				} else if (mousedown == 1) {
					// Moving left grows the size and zooms out: a 0.05-screen move with
					// scaleFactor 1000 adds 50 before clamping.
					float newOrthoSize = Mathf.Clamp (this.refCamera.orthographicSize + (lastPos.x - Input.mousePosition.x / Screen.width) * this.scaleFactor, this.MinCameraSize_runtime, this.MaxCameraSize);
					float relativeSizeChange = (newOrthoSize - this.refCamera.orthographicSize) / newOrthoSize;
					deltaPos = new Vector2 (this.touchCenter.x * relativeSizeChange, this.touchCenter.y * relativeSizeChange);
					this.refCamera.orthographicSize = newOrthoSize;
					this.BroadcastMessage ("MapChanged", SendMessageOptions.DontRequireReceiver);
					this.UpdateBounds ();
				}
				// Updated on every frame a button is held, so the next frame's deltaPos covers a
				// single frame.
				lastPos = new Vector2 (Input.mousePosition.x / Screen.width, Input.mousePosition.y / Screen.height);
			}
			Vector2 panOffset = Vector2.zero;
			if (dragging) {
				SendMessage ("Map_StartMove", SendMessageOptions.DontRequireReceiver);
				panOffset += new Vector2 (deltaPos.x * Screen.width / Screen.height / Map1.transform.localScale.x * 2f, deltaPos.y * 2f / Map1.transform.localScale.y) * this.refCamera.orthographicSize;
			} else if (deltaPos.magnitude > DRAG_TRESHOLD) {
				deltaPos = Vector2.Lerp (deltaPos, Vector2.zero, Time.realtimeSinceStartup - lastTime);
				panOffset += new Vector2 (deltaPos.x * Screen.width / Screen.height / Map1.transform.localScale.x * 2f, deltaPos.y * 2f / Map1.transform.localScale.y) * this.refCamera.orthographicSize;
			} else {
				if (deltaPos != Vector2.zero) {
					SendMessage ("Map_EndMove", SendMessageOptions.DontRequireReceiver);
					deltaPos = Vector2.zero;
				}
			}
			if (panOffset.magnitude > 0f) {
				SetOffset (panOffset);
			}
		}
		lastTime = Time.realtimeSinceStartup;
	}

	private void OnDisable ()
	{
		InputStartedOnAirport = false;
	}

	/// <summary>
	/// Pan by external pointer events in screen pixels; these write the same lastPos, deltaPos and
	/// dragging that Update's pan step reads.
	/// </summary>
	public void StartDrag (Vector2 inputPos)
	{
		lastPos = new Vector2 (inputPos.x / Screen.width, inputPos.y / Screen.height);
		dragging = true;
	}

	public void Dragging (Vector2 inputPos)
	{
		deltaPos = new Vector2 (inputPos.x / Screen.width, inputPos.y / Screen.height) - lastPos;
		// A step of 0.001 screen or less drops dragging, so a pause mid-drag lets the coast logic
		// take over.
		dragging = (deltaPos.magnitude > 0.001f);
		lastPos = new Vector2 (inputPos.x / Screen.width, inputPos.y / Screen.height);
	}

	public void EndDrag (Vector2 inputPos)
	{
		if (dragging) {
			dragging = false;
			if (deltaPos.magnitude < DRAG_TRESHOLD) {
				deltaPos = Vector2.zero;
			}
		}
	}

	/// <summary>
	/// offset is in quad-scale units and is multiplied by localScale; the negation makes a positive
	/// offset move the camera left or down so the map follows the pointer.
	/// </summary>
	public virtual void SetOffset (Vector2 offset)
	{
		Vector3 previousCameraPosition = this.refCamera.transform.position;
		if (offset.magnitude > 0f) {
			offset = new Vector2 (offset.x, Mathf.Clamp (offset.y, -(this.scaleFactor / 2f - this.refCamera.orthographicSize), this.scaleFactor / 2f - this.refCamera.orthographicSize));
			this.refCamera.transform.Translate (new Vector2 (-offset.x * this.Map1.transform.localScale.x, -offset.y * this.Map1.transform.localScale.y));
		}
		if (this.IsWorld) {
			// Wraps by one map width, AspectRatio × scaleFactor: with scaleFactor 1000 a camera at
			// x −770 jumps to about 753.8; the extra copies in the three-width quad keep the view
			// filled.
			if (this.refCamera.transform.position.x < -this.AspectRatio * this.scaleFactor / 2f) {
				this.refCamera.transform.position = new Vector3 (this.refCamera.transform.position.x + this.AspectRatio * this.scaleFactor, this.refCamera.transform.position.y, this.refCamera.transform.position.z);
			} else if (this.refCamera.transform.position.x > this.AspectRatio * this.scaleFactor / 2f) {
				this.refCamera.transform.position = new Vector3 (this.refCamera.transform.position.x - this.AspectRatio * this.scaleFactor, this.refCamera.transform.position.y, this.refCamera.transform.position.z);
			}
			// Keeps the view's top and bottom inside ±scaleFactor/2, e.g. size 200 limits y to
			// [−300, 300]; z is always reset to −10.
			this.refCamera.transform.position = new Vector3 (this.refCamera.transform.position.x, Mathf.Clamp (this.refCamera.transform.position.y, -(this.scaleFactor / 2f - this.refCamera.orthographicSize), this.scaleFactor / 2f - this.refCamera.orthographicSize), -10f);
		} else {
			// The visible width, width/height × 2 × size, must fit in the quad: width 1000, 16:9
			// and size 187.5 limit x to about ±166.7.
			this.refCamera.transform.position = new Vector3 (Mathf.Clamp (this.refCamera.transform.position.x, -(this.Map1.transform.localScale.x - (float)Screen.width / (float)Screen.height * this.refCamera.orthographicSize * 2f) / 2f, (this.Map1.transform.localScale.x - (float)Screen.width / (float)Screen.height * this.refCamera.orthographicSize * 2f) / 2f), Mathf.Clamp (this.refCamera.transform.position.y, -(this.scaleFactor / 2f - this.refCamera.orthographicSize), this.scaleFactor / 2f - this.refCamera.orthographicSize), -10f);
		}


		float zoom = START_MIN_CAMERA_SIZE / refCamera.orthographicSize;

		// The actual movement after clamping and wrapping, so a wrap shows up as a jump of one map
		// width.
		Vector3 moveOffset = refCamera.transform.position - previousCameraPosition;

		BroadcastMessage ("MapMovingOrZooming", new Vector3 (moveOffset.x, moveOffset.y, zoom), SendMessageOptions.DontRequireReceiver);

		this.UpdateBounds ();
	}

	public virtual void UpdateBounds ()
	{
		// Map x is measured from the quad's left edge (AspectRatio × scaleFactor/2 + camera x),
		// and the view's half width is width/height × orthographicSize.
		float westLongitude = MapUtils.ReformAngle (this.LongitudeFromMapX (this.AspectRatio / 2f * this.scaleFactor + this.refCamera.transform.position.x - (float)Screen.width / (float)Screen.height * this.refCamera.orthographicSize));
		float eastLongitude = MapUtils.ReformAngle (this.LongitudeFromMapX (this.AspectRatio / 2f * this.scaleFactor + this.refCamera.transform.position.x + (float)Screen.width / (float)Screen.height * this.refCamera.orthographicSize));
		float centerLongitude = MapUtils.ReformAngle (this.LongitudeFromMapX (this.AspectRatio / 2f * this.scaleFactor + this.refCamera.transform.position.x));
		// Map y is measured from the bottom edge, with half height equal to orthographicSize; in
		// grid mode these conversions use the current QuadroX/QuadroY, which only world mode
		// recomputes here.
		float southLatitude = this.LatitudeFromMapY (this.scaleFactor / 2f + this.refCamera.transform.position.y - this.refCamera.orthographicSize);
		float northLatitude = this.LatitudeFromMapY (this.scaleFactor / 2f + this.refCamera.transform.position.y + this.refCamera.orthographicSize);
		float centerLatitude = this.LatitudeFromMapY (this.scaleFactor / 2f + this.refCamera.transform.position.y);
		CurrentBoundP1 = new Vector2 (westLongitude, southLatitude);
		CurrentBoundP2 = new Vector2 (eastLongitude, northLatitude);
		CurrentCenter = new Vector2 (centerLongitude, centerLatitude);
		MapHeightExtension = MapUtils.Distance (southLatitude, westLongitude, northLatitude, westLongitude);
		if (this.IsWorld) {
			// The 0.01-degree nudge puts a centre that lies exactly on a grid line into the lower
			// cell.
			this.QuadroX = Mathf.FloorToInt (this.GetQuadroXFromLongitude (this.CurrentCenter.x - DRAG_TRESHOLD));
			this.QuadroY = Mathf.FloorToInt (this.GetQuadroYFromLatitude (this.CurrentCenter.y - DRAG_TRESHOLD));
			this.Quadro4Y = this.QuadroY;
			// Picks the 2x2 block whose inner corner is the grid line nearest the centre:
			// longitude 10 gives grid 33.78, so QuadroX is 33; the fraction 0.78 is at least 0.5,
			// so Quadro4X stays 33 and the block 33–34 meets at 34.
			if (this.GetQuadroYFromLatitude (this.CurrentCenter.y) - (float)this.QuadroY < 0.5f) {
				this.Quadro4Y--;
			}
			Quadro4X = QuadroX;
			if (GetQuadroXFromLongitude(CurrentCenter.x) - (float)QuadroX < 0.5f)
			{
				Quadro4X--;
			}
		}
		this.BroadcastMessage ("MapChanged", SendMessageOptions.DontRequireReceiver);
		this.SendMessage ("Map_Updated", SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// True when the input is not over UI; the NGUI path needs the point, while the UGUI path reads
	/// the current pointers itself.
	/// </summary>
	private bool checkMap (float x, float y)
	{
		if (nguiCamera != null) {
			return checkMapNgui (x, y);
		} else {
			return checkMapUI ();
		}
	}
	/// <summary>
	/// Check for NGUI objects if camera != null in inspector
	/// </summary>
	/// <param name="x">The x coordinate.</param>
	/// <param name="y">The y coordinate.</param>
	private bool checkMapNgui (float x, float y)
	{
		Vector3 wp = nguiCamera.ScreenToWorldPoint (new Vector3 (x, y));
		// Casts 200 units from z = 20 toward −z through the NGUI camera's world point; any physics
		// hit there counts as UI covering the map.
		var ray = new Ray (new Vector3 (wp.x, wp.y, 20), Vector3.back);
		return !Physics.Raycast (ray, 200);
	}

	/// <summary>
	/// Check for UGUI objects
	/// </summary>
	private bool checkMapUI ()
	{
		UnityEngine.EventSystems.EventSystem eventSystem = UnityEngine.EventSystems.EventSystem.current;
		if (Input.touchCount > 0) { // NOTE: do not use UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(); on mobile devices because it doesn't work well
			bool anyTouchOverGameObject = false;
			// Stops at the first touch over UI; InputStartedOnAirport still forces a true result.
			for(int i = 0; i < Input.touchCount && (!anyTouchOverGameObject); i++) {
				anyTouchOverGameObject = eventSystem.IsPointerOverGameObject (Input.touches [i].fingerId);
			}
			return !anyTouchOverGameObject || InputStartedOnAirport;
		} else {
			return !eventSystem.IsPointerOverGameObject () || InputStartedOnAirport;
		}
	}

	public float GetQuadroYFromLatitude (float latitude)
	{
		// The Mercator term ln((1+sin φ)/cos φ) is scaled by 10.185916 (64/2π, the same scale as
		// the 64 columns in X) and offset by 21; latitude 0 gives 21.
		float Y = 21f + 10.185916f * Mathf.Log ((1f + Mathf.Sin (latitude * 0.017453292f)) / Mathf.Cos (latitude * 0.017453292f));
		return Y;
	}

	public float GetQuadroXFromLongitude (float longitude)
	{
		// Column in a 64-wide grid: −180 gives 0, 0 gives 32, and 180 gives 64.
		float Y = (180f + longitude) / 360f * 64f;
		return Y;
	}

	public virtual float GetMapYFromLatitude (float latitude)
	{
		if (this.IsWorld) {
			// World mode is centred on the equator, with 0 degrees at 0; the AspectRatio/2π factor
			// keeps Mercator scale equal to the horizontal scale.
			float mapY = this.AspectRatio * 0.15915494f * Mathf.Log ((1f + Mathf.Sin (latitude * 0.017453292f)) / Mathf.Cos (latitude * 0.017453292f)) * this.scaleFactor;
			return mapY;
		}
		// Grid mode places the map bottom (−scaleFactor/2) at row QuadroY, with each row half of
		// scaleFactor tall: row QuadroY + 1 lands at 0 when scaleFactor is 1000.
		return -scaleFactor / 2f + (21f + 10.185916f * Mathf.Log ((1f + Mathf.Sin (latitude * 0.0174532924f)) / Mathf.Cos (latitude * 0.0174532924f)) - (float)QuadroY) * 0.5f * scaleFactor;
	}

	public virtual float GetMapXFromLongitude (float longitude)
	{
		if (this.IsWorld) {
			// −180 maps to −AspectRatio × scaleFactor/2 and 180 to +AspectRatio × scaleFactor/2.
			float mapX = -this.AspectRatio * this.scaleFactor / 2f + (180f + longitude) / 360f * this.AspectRatio * this.scaleFactor;
			return mapX;
		}
		return -scaleFactor / 2f + ((180f + longitude) / 360f * 64f - QuadroX) * 0.5f * scaleFactor;
	}

	public virtual float LatitudeFromMapY (float y)
	{
		float latitudeRadians = 0f;
		y /= this.scaleFactor;
		if (this.IsWorld) {
			// Inverse of the world Mercator in GetMapYFromLatitude, with y measured from the
			// quad's bottom (as UpdateBounds passes it), hence the −0.5; asin(tanh(m)) undoes
			// ln((1+sin φ)/cos φ).
			latitudeRadians = Mathf.Asin ((float)System.Math.Tanh ((y - 0.5f) / (this.AspectRatio / (double)6.28318548f)));
		} else {
			// Grid row = QuadroY + 2y, then the inverse of GetQuadroYFromLatitude.
			latitudeRadians = Mathf.Asin ((float)System.Math.Tanh (((float)QuadroY + y * 2f - 21d) / 10.185916f));
		}
		return latitudeRadians * 180f / 3.14159274f;
	}

	public virtual float LongitudeFromMapX (float x)
	{
		x /= this.scaleFactor;
		float longitude = 0f;
		if (this.IsWorld) {
			// y is measured from the left edge, as UpdateBounds passes it: x/scaleFactor =
			// AspectRatio gives 180 and 0 gives −180.
			longitude = -180f + x / this.AspectRatio * 360f;
		} else {
			// Grid column = QuadroX + 2x, then the inverse of GetQuadroXFromLongitude.
			longitude = -180f + ((float)QuadroX + x * 2f) / 64f * 360f;
		}
		return MapUtils.ReformAngle (longitude);
	}
}
