/*
 * Keeps the pins on a 2D or polar world map in step with the camera's view. Map_EndMove picks the
 * pins whose zoom range covers the camera's orthographic size and whose coordinate lies inside the
 * view bounds copied from mapMove. It then hides or shows them through a prefab pool. Shown pins
 * are projected from latitude and longitude through mapMove and the camera into a canvas space 768
 * units tall. Managed airports are kept in a list, sorted by latitude when new pins appear, which
 * sets their drawing order and label refresh. Touch handlers add up drag distance so only short
 * taps become MapSelect messages, and zoom calls go to a MapZoom component on the same object.
 */
using System.Linq;
using System;
using System.Collections.Generic;
using UnityEngine;

public class MapManager : MonoBehaviour {
	public Transform PinsHolder;
	[NonSerialized]
	public Vector2 CurrentCenter = Vector2.zero;
	[NonSerialized]
	public Vector2 CurrentBoundP1 = Vector2.zero;
	[NonSerialized]
	public Vector2 CurrentBoundP2 = Vector2.zero;
	public MapMove mapMove;
	[NonSerialized]
	public float MapHeightExtension;
	public bool IsWorld = true;
	public Camera refCamera;

	[NonSerialized]
	public List<MapPin> Pins = new List<MapPin>();
	[NonSerialized]
	public HashSet<MapPin> VisiblePins = new HashSet<MapPin>();
	[NonSerialized]
	public bool Polar;

	public UIRoutesRenderer routesRendererRef;

	public Material EarthNormalMaterial;
	public Material EarthGrindMaterial;

	[NonSerialized]
	public static MapManager ActiveMapManager;

	[NonSerialized]
	public bool FirstMoved;

	private MapPinPool mapPinPool;

	private List<MapPin> MGAirpsOrdByLatitude = new List<MapPin>();

	public List<MapPin> mgAirports {
		get { return MGAirpsOrdByLatitude; }
	}

	/// <summary>
	/// The last MapManager to wake becomes ActiveMapManager, and the pool is prewarmed with one
	/// entry per listed pin prefab name before any pin is shown.
	/// </summary>
	void Awake() {
		ActiveMapManager = this;
		mapPinPool = new MapPinPool(PinsHolder);
		mapPinPool.PrewarmPools(new string[] { "PinAirplane", "PinSelection", "PinMissionTarget", "PinCity", "PinAirport", "PinFlightWaypoint", "PinWaypoint" });
	}

	/// <summary>
	/// IsInMap and CalculatePinPosition360 read these copied bounds, so they must be current before
	/// Map_EndMove runs, or pins are tested against the previous view.
	/// </summary>
	private void Map_Updated() {
		CurrentCenter = mapMove.CurrentCenter;
		CurrentBoundP1 = mapMove.CurrentBoundP1;
		CurrentBoundP2 = mapMove.CurrentBoundP2;
		MapHeightExtension = mapMove.MapHeightExtension;
	}

	public void ZoomImmediate(float ZoomTarget) {
		GetComponent<MapZoom>().ZoomImmediate(ZoomTarget);
	}
	public void ZoomImmediate(RW_Coordinate coord, float ZoomTarget) {
		GetComponent<MapZoom>().ZoomImmediate(coord.Latitude, coord.Longitude, ZoomTarget);
	}
	public void ZoomImmediate(float Latitude, float Longitude) {
		GetComponent<MapZoom>().ZoomImmediate(Latitude, Longitude);
	}

	public void Zoom(float ZoomTarget) {
		GetComponent<MapZoom>().Zoom(ZoomTarget);
	}

	public void Zoom(RW_Coordinate coord) {
		Zoom(coord.Latitude, coord.Longitude);
	}

	public void Zoom(RW_Coordinate coord, float ZoomTarget) {
		Zoom(coord.Latitude, coord.Longitude, ZoomTarget);
	}

	public void Zoom(float Latitude, float Longitude) {
		GetComponent<MapZoom>().Zoom(Latitude, Longitude);
	}

	public void Zoom(float Latitude, float Longitude, float zoomTarget) {
		GetComponent<MapZoom>().Zoom(Latitude, Longitude, zoomTarget);
	}

	public void ZoomDx(float Latitude, float Longitude) {
		// Moves the target west by a fraction of the current view: with an orthographic size of 40
		// the longitude drops by 5 degrees, and ClampLongitude wraps the result back into ±180.
		Longitude = ClampLongitude(Longitude - ActualZoomCorrected);
		GetComponent<MapZoom>().Zoom(Latitude, Longitude);
	}

	public void ZoomDx(RW_Coordinate coord) {
		ZoomDx(coord.Latitude, coord.Longitude);
	}

	public void ZoomDx(RW_Coordinate coord, float ZoomTarget) {
		ZoomDx(coord.Latitude, coord.Longitude, ZoomTarget);
	}

	public void ZoomDx(float Latitude, float Longitude, float ZoomTarget) {
		// Same shift, but taken from the target zoom instead of the current one, so a target of 16
		// moves the centre 2 degrees west.
		Longitude = ClampLongitude(Longitude - ZoomTarget / 8f);
		GetComponent<MapZoom>().Zoom(Latitude, Longitude, ZoomTarget);
	}

	public void ZoomAndReset(float Latitude, float Longitude) {
		GetComponent<MapZoom>().ZoomAndReset(Latitude, Longitude);
	}

	public float ActualZoom {
		get { return refCamera.orthographicSize; }
	}

	private float ActualZoomCorrected {
		get { return ActualZoom / 8f; }
	}

	protected void MapClick(Vector2 Position) {
		if (mapMove.Frozen) {
			return;
		}
		Vector2 Coordinates = CalculateCoordinates(Position);

		SendMessage("MapSelect", Coordinates, SendMessageOptions.DontRequireReceiver);
	}

	public void MapSelectAt(Vector2 coord) {
		SendMessage("MapSelect", coord, SendMessageOptions.DontRequireReceiver);
	}

	protected Vector2 lastTouchPosition = Vector2.zero;
	protected float MovingAmount = 0;
	public void MapTouchDown(Vector2 Position) {
		// Positions are stored as fractions of the screen size, so the tap threshold in MapTouchUp
		// does not depend on resolution.
		lastTouchPosition = new Vector2(Position.x / Screen.width, Position.y / Screen.height);
		MovingAmount = 0;
	}
	public void MapTouchMove(Vector2 Position) {
		Vector2 normalized = new Vector2(Position.x / Screen.width, Position.y / Screen.height);
		MovingAmount += (normalized - lastTouchPosition).magnitude;
		lastTouchPosition = normalized;
	}
  public void MapTouchUp(Vector2 Position) {
    // A touch counts as a tap only if the total normalized drag is below about 0.067 of the screen
    // and the input did not start on an airport pin.
    if (MovingAmount < 0.1f * (2f / 3f) && !mapMove.InputStartedOnAirport)
    {
			MapClick(Position);
		}
  }
public void MapUIItemClicked(Vector2 coord){
		SendMessage("MapSelect", coord, SendMessageOptions.DontRequireReceiver);
}


	/// <summary>
	/// Recomputes the bounds inside mapMove, then filters the pins again at once instead of waiting
	/// for the next move to end.
	/// </summary>
	public void Refresh() {
		mapMove.UpdateBounds();
		Map_EndMove();
	}

	void Map_StartMove() {
		FirstMoved = true;
	}

	public void ClearPins() {
		// Only pins with live objects are returned to the pool; the lists are then emptied whole.
		foreach (MapPin pin in VisiblePins) {
			mapPinPool.ReleaseMapPinGameObject(pin);
		}

		Pins.Clear();
		VisiblePins.Clear();
		MGAirpsOrdByLatitude.Clear();
	}

	public void RouteChanged() {
		Map_EndMove();
	}

	/// <summary>
	/// Sets the new coordinate and projection. A pin that is not visible is shown even if it lies
	/// outside the view, and a visible one just has its object moved.
	/// </summary>
	public void RefreshPin(MapPin pin, Vector2 Coordinate) {
		pin.Coordinate = Coordinate;
		pin.Position = CalculatePinPosition360(pin.Latitude, pin.Longitude);

		if (!VisiblePins.Contains(pin)) {
			ShowPin(pin);
		}
		else {
			pin.PinGameObject.transform.localPosition = pin.Position;
		}
	}

	void MapChanged() {
		// Time.time stays the same within a frame, so several MapChanged messages in one frame
		// trigger only one broadcast and one re-filter.
		if (lastChangeTime != Time.time) {
			lastChangeTime = Time.time;
			PinsHolder.BroadcastMessage("MapChanged", SendMessageOptions.DontRequireReceiver);
			Map_EndMove();
		}
	}

	private float lastChangeTime;

	public void Map_EndMove() {
		bool b = false;
		// A pin is eligible when ZoomFrom > size >= ZoomTo: with ZoomFrom 50 and ZoomTo 10 it
		// appears at sizes 10 through just under 50.
		var HashSet1 = Pins.FindAll(pin => pin.ZoomFrom > refCamera.orthographicSize && pin.ZoomTo <= refCamera.orthographicSize).ToHashSet();

		if (!mapMove.Polar) {
			var HashSet3 = new List<MapPin>();
			var HashSet2 = new List<MapPin>();
			foreach (var hashSet in HashSet1) {
				// Eligible pins outside the view are hidden unless ShowAlways is set, and only
				// pins not already visible are projected and shown, so existing pin objects keep
				// their positions here.
				if (!hashSet.ShowAlways && !IsInMap(hashSet.Latitude, hashSet.Longitude)) {
					HashSet3.Add(hashSet);
				}
				else if (!VisiblePins.Contains(hashSet)) {
					hashSet.Position = CalculatePinPosition360(hashSet.Latitude, hashSet.Longitude);
					HashSet2.Add(hashSet);
					b = true;
				}
			}
			// Visible pins that have left their zoom range are hidden as well.
			foreach (var hashSet in VisiblePins) {
				if (!HashSet1.Contains(hashSet)) {
					HashSet3.Add(hashSet);
				}
			}
			HashSet3.ForEach(new Action<MapPin>(HidePin));
			HashSet2.ForEach(new Action<MapPin>(ShowPin));

			// When new pins were shown, airports are sorted north to south and packed into a block
			// just before the holder's last child. Later siblings draw on top in Unity UI, so
			// southern airport pins cover northern ones.
			if (b && MGAirpsOrdByLatitude.Count > 0) {
				MGAirpsOrdByLatitude.Sort(ComparePinLatitude);
				int extraPins = MGAirpsOrdByLatitude[0].PinGameObject.transform.parent.childCount - MGAirpsOrdByLatitude.Count - 1;
				for (int j = 0; j < MGAirpsOrdByLatitude.Count; j++) {
					GameObject go = MGAirpsOrdByLatitude[j].PinGameObject;
					if (go != null) {
						go.transform.SetSiblingIndex(j + extraPins);
					}
				}
			}

			// Every visible airport label is refreshed on each pass so its label matches the
			// current zoom.
			for (int i = 0; i < MGAirpsOrdByLatitude.Count; i++) {
				MGAirpsOrdByLatitude[i].PinGameObject.GetComponent<PinAirport>().RefreshLabel(refCamera.orthographicSize);
			}

		}
		else {
			// When using a polar earth

			var HashSet3 = new List<MapPin>();
			var HashSet2 = new List<MapPin>();
			// The polar branch filters and shows pins the same way but skips airport ordering and
			// label refresh.
			foreach (var hashSet in HashSet1) {
				if (!hashSet.ShowAlways && !IsInMap(hashSet.Latitude, hashSet.Longitude)) {
					HashSet3.Add(hashSet);
				}
				else if (!VisiblePins.Contains(hashSet)) {
					hashSet.Position = CalculatePinPosition360(hashSet.Latitude, hashSet.Longitude);
					HashSet2.Add(hashSet);
					b = true;
				}
			}
			foreach (var hashSet in VisiblePins) {
				if (!HashSet1.Contains(hashSet)) {
					HashSet3.Add(hashSet);
				}
			}
			HashSet3.ForEach(new Action<MapPin>(HidePin));
			HashSet2.ForEach(new Action<MapPin>(ShowPin));

		}
	}

	private static int ComparePinLatitude(MapPin a, MapPin b) {
		// Arguments are compared in reverse, so the sort is by descending latitude (north first).
		return b.Latitude.CompareTo(a.Latitude);
	}

	public void SetMapMaterial(bool normal) {
		if (normal) {
			mapMove.Map1.GetComponent<Renderer>().sharedMaterial = EarthNormalMaterial;
		}
		else {
			mapMove.Map1.GetComponent<Renderer>().sharedMaterial = EarthGrindMaterial;
		}

		// The day and night component is refreshed after the swap so it works on the newly
		// assigned material.
		mapMove.Map1.GetComponent<DayNightCycleSet>().Refresh();
	}

	public static float ClampLongitude(float longitude) {
		float ret = longitude;

		float absLong = Mathf.Abs(longitude);

		// Folds one wrap past the antimeridian: 190 becomes (360 - 190) * -1 = -170, and -200
		// becomes 160.
		if (absLong > 180f) {
			float sign = Mathf.Sign(longitude);

			ret = (360f - absLong) * -sign;
		}

		return ret;
	}

	public void HidePin(MapPin pin) {
		if (pin.PinGameObject != null) {
			mapPinPool.ReleaseMapPinGameObject(pin);
			pin.PinGameObject = null;
		}
		// Both removals do nothing if the pin is absent, so this also works for pins that were
		// never shown.
		VisiblePins.Remove(pin);
		MGAirpsOrdByLatitude.Remove(pin);
	}

	public void ShowPin(MapPin pin) {
		// The pin is marked visible first. A pool object is fetched only when the pin has none, so
		// calling this again does not duplicate objects.
		VisiblePins.Add(pin);
		if (pin.PinGameObject == null) {
			pin.PinGameObject = mapPinPool.GetMapPinGameObject(pin);
			pin.PinGameObject.GetComponent<PinBase>().MapPin = pin;
			pin.PinGameObject.GetComponent<PinBase>().mapManager = this;

			pin.PinGameObject.name = pin.Id;

			pin.PinGameObject.transform.localPosition = pin.Position;

			if (pin.pinType == MapPin.Type.MANAGED_AIRPORT) {
				MGAirpsOrdByLatitude.Add(pin);

				PinAirport airport = pin.PinGameObject.GetComponent<PinAirport>();                                //Set the airport labels
				airport.SetData(pin as MapAirportPin);
			}
			else {
				// Non-airport pins go to the front of the sibling list so they draw beneath the
				// airport block placed at the end.
				pin.PinGameObject.transform.SetAsFirstSibling();
			}
		}
	}

	public bool IsInMap(float Latitude, float Longitude) {
		Vector2 position = new Vector2(Longitude, Latitude);

		// In polar mode every pin within 16 degrees of latitude of the map centre counts as in
		// view, whatever its longitude.
		if (Polar && Mathf.Abs(RW_WorldManager.instance.MapCenterLatitude - Latitude) < 16) {
			return true;
		}

		// Bounds are stored as (longitude, latitude). If P2.x is not greater than P1.x the view
		// crosses ±180 and is split in two: P1.x 170 and P2.x -170 give 170..180 and -180..-170.
		if (CurrentBoundP2.x > CurrentBoundP1.x) {
			Rect thisRect = new Rect(CurrentBoundP1.x, CurrentBoundP1.y, CurrentBoundP2.x - CurrentBoundP1.x, CurrentBoundP2.y - CurrentBoundP1.y);
			return thisRect.Contains(position);
		}
		else {
			Rect thisRect1 = new Rect(CurrentBoundP1.x, CurrentBoundP1.y, 180f - CurrentBoundP1.x, CurrentBoundP2.y - CurrentBoundP1.y);
			Rect thisRect2 = new Rect(-180f, CurrentBoundP1.y, CurrentBoundP2.x + 180f, CurrentBoundP2.y - CurrentBoundP1.y);

			return thisRect1.Contains(position) || thisRect2.Contains(position);
		}
	}

	public float GetDistanceFromDxCenter(float Latitude, float Longitude) {
		// Uses the same longitude shift as ZoomDx and divides the degree distance by the
		// orthographic size, so the result is relative to the current view.
		Longitude = ClampLongitude(Longitude - ActualZoomCorrected);

		Vector2 cpis = new Vector2(Longitude, Latitude);
		return (CurrentCenter - cpis).magnitude / ActualZoom;
	}

	public Vector3 CalculatePinPosition360(float Latitude, float Longitude) {
		if (mapMove == null) {
			return Vector3.zero;
		}

		Vector3 holderscale = PinsHolder.GetComponent<RectTransform>().localScale;

		Vector3 retVal;
		if (!Polar) {
			retVal = new Vector3(mapMove.GetMapXFromLongitude(Longitude), mapMove.GetMapYFromLatitude(Latitude), 0);
		}
		else {
			// Polar projection: the distance from the centre latitude sets the radius (16 degrees
			// reaches 500 units), and longitude sets the angle measured from the downward axis.
			retVal = new Vector3((RW_WorldManager.instance.MapCenterLatitude - Latitude) / 16f * Mathf.Sin(Longitude * Mathf.Deg2Rad) * 500, -(RW_WorldManager.instance.MapCenterLatitude - Latitude) / 16f * Mathf.Cos(Longitude * Mathf.Deg2Rad) * 500, 0);
		}

		// A pin west of the view is moved one full map width (AspectRatio * scaleFactor) east when
		// the camera is right of the origin, or east of the view it is moved west when the camera
		// is left, so pins near the seam land on the copy being looked at.
		if (Longitude < CurrentBoundP1.x && refCamera.transform.position.x > 0) {
			retVal += new Vector3(mapMove.AspectRatio * mapMove.scaleFactor, 0, 0);
		}
		else if (Longitude > CurrentBoundP2.x) {
			if (refCamera.transform.position.x < 0) {
				retVal -= new Vector3(mapMove.AspectRatio * mapMove.scaleFactor, 0, 0);
			}
		}

		if (refCamera == null) {
			return Vector3.zero;
		}

		retVal = refCamera.WorldToScreenPoint(retVal);

		// Converts screen pixels to a canvas 768 units tall with the origin in the centre: on
		// 1920x1080 the width is about 1365.3, and the screen centre maps to (0, 0).
		float aspectRatio = (768f / Screen.height) * Screen.width;

		retVal = new Vector3(retVal.x / Screen.width * aspectRatio - aspectRatio / 2f, retVal.y / Screen.height * 768f - 384f, 0);




		return retVal;
	}

	/// <summary>
	/// Same projection as CalculatePinPosition360, without the shift across the map seam.
	/// </summary>
	public Vector3 CalculatePinPosition(float Latitude, float Longitude) {
		if (mapMove == null) {
			return Vector3.zero;
		}

		Vector3 holderscale = PinsHolder.GetComponent<RectTransform>().localScale;

		Vector3 retVal;
		if (!Polar) {
			retVal = new Vector3(mapMove.GetMapXFromLongitude(Longitude), mapMove.GetMapYFromLatitude(Latitude), 0);
		}
		else {
			retVal = new Vector3((RW_WorldManager.instance.MapCenterLatitude - Latitude) / 16f * Mathf.Sin(Longitude * Mathf.Deg2Rad) * 500, -(RW_WorldManager.instance.MapCenterLatitude - Latitude) / 16f * Mathf.Cos(Longitude * Mathf.Deg2Rad) * 500, 0);
		}

		retVal = refCamera.WorldToScreenPoint(retVal);

		float aspectRatio = (768f / Screen.height) * Screen.width;

		retVal = new Vector3(retVal.x / Screen.width * aspectRatio - aspectRatio / 2f, retVal.y / Screen.height * 768f - 384f, 0);

		return retVal;
	}

	public Vector2 CalculateCoordinates(Vector2 Position) {
		Vector3 CurrentCenter = refCamera.ScreenToWorldPoint(new Vector3(Position.x, Position.y, 0));

		// Before conversion the world point is moved by half the map width and half its height,
		// and the result is (longitude, latitude), the same layout as the bounds.
		return new Vector2(mapMove.LongitudeFromMapX(CurrentCenter.x + mapMove.AspectRatio / 2f * mapMove.scaleFactor), mapMove.LatitudeFromMapY(mapMove.scaleFactor / 2f + CurrentCenter.y));
	}

  public void SetMyRoutesVisible(bool visible) {
		// Nothing happens when no routes renderer is assigned. Otherwise MapZoomingEnd runs after
		// toggling so the routes update to the current view.
		if (routesRendererRef != null) {
      routesRendererRef.enabled = visible;
			routesRendererRef.MapZoomingEnd();
    }
  }

}
