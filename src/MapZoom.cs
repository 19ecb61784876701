/*
 * Animates the map's orthographic camera toward a latitude and longitude and a target size over
 * half a second of real time, so it keeps running when timeScale is 0. Zoom methods clamp the size
 * to the map's limits, turn off mapMove, send Map_StartMove and enable this component. Update then
 * eases position and size and broadcasts each step; when time runs out it snaps the size, turns
 * mapMove back on and fires the end messages and ZoomAnimationEnd. ZoomImmediate jumps without
 * animation.
 */
using System;
using UnityEngine;

public class MapZoom : MonoBehaviour
{
    /// <summary>
    /// Raised once at the end of each animated zoom.
    /// </summary>
    public static Action ZoomAnimationEnd;

    public MapMove mapMove;

    public Camera refCamera;

    private float timeLeft;

    private float lastTime;

    private Vector3 coordinate = Vector2.zero;

    private float zoomTarget = 0.6f;

    private bool reset;

    private void Awake()
    {
        // Stays disabled, so Update does nothing, until a Zoom call starts an animation.
        base.enabled = false;
    }

    public void ZoomAndReset(float Latitude, float Longitude)
    {
        // reset makes the end of this animation clear MapManager's FirstMoved flag.
        this.reset = true;
        this.Zoom(Latitude, Longitude, this.refCamera.orthographicSize);
    }

    public void Zoom(float Latitude, float Longitude)
    {
        this.Zoom(Latitude, Longitude, this.refCamera.orthographicSize);
    }

    public void Zoom(float Latitude, float Longitude, float ZoomTarget)
    {
        if (this.mapMove.IsWorld)
        {
            // On the world map a far longitude is shifted by 360 toward the side where Map1 sits:
            // with Map1 at negative x, -170 becomes 190.
            if (this.mapMove.Map1.transform.position.x < 0f && Longitude < -90f)
            {
                Longitude += 360f;
            }
            else if (this.mapMove.Map1.transform.position.x > 0f && Longitude > 90f)
            {
                Longitude -= 360f;
            }
        }
        this.zoomTarget = Mathf.Clamp(ZoomTarget, this.mapMove.MinCameraSize_runtime, this.mapMove.MaxCameraSize);
        this.mapMove.enabled = false;
        base.SendMessage("Map_StartMove", SendMessageOptions.DontRequireReceiver);
        if (!this.mapMove.Polar)
        {
            this.coordinate = new Vector3(this.mapMove.GetMapXFromLongitude(Longitude), this.mapMove.GetMapYFromLatitude(Latitude), -10f);
        }
        else
        {
            // Polar maps place points on circles around MapCenterLatitude, 500 units per 16° of
            // latitude: centre 90, latitude 74 and longitude 90 give (500, 0, -10); 0.017453292
            // converts degrees to radians.
            this.coordinate = new Vector3((RW_WorldManager.instance.MapCenterLatitude - Latitude) / 16f * Mathf.Sin(Longitude * 0.017453292f) * 500f, -(RW_WorldManager.instance.MapCenterLatitude - Latitude) / 16f * Mathf.Cos(Longitude * 0.017453292f) * 500f, -10f);
        }
        this.timeLeft = 0.5f;
        this.lastTime = Time.realtimeSinceStartup;
        base.enabled = true;
    }

    public void Zoom(float ZoomTarget)
    {
        // Changes only the size; the target position from the last call is kept, and reset is
        // cleared.
        this.reset = false;
        this.zoomTarget = Mathf.Clamp(ZoomTarget, this.mapMove.MinCameraSize_runtime, this.mapMove.MaxCameraSize);
        this.mapMove.enabled = false;
        base.SendMessage("Map_StartMove", SendMessageOptions.DontRequireReceiver);
        this.timeLeft = 0.5f;
        this.lastTime = Time.realtimeSinceStartup;
        base.enabled = true;
    }

    public void ZoomImmediate(float ZoomTarget)
    {
        this.zoomTarget = Mathf.Clamp(ZoomTarget, this.mapMove.MinCameraSize_runtime, this.mapMove.MaxCameraSize);
        this.refCamera.orthographicSize = this.zoomTarget;
        // Size only; the camera is not moved.
        this.mapMove.UpdateBounds();
    }

    public void ZoomImmediate(float Latitude, float Longitude, float ZoomTarget)
    {
        if (this.mapMove == null)
        {
            return;
        }
        this.refCamera.orthographicSize = Mathf.Clamp(ZoomTarget, this.mapMove.MinCameraSize_runtime, this.mapMove.MaxCameraSize);
        if (!this.mapMove.Polar)
        {
            this.coordinate = new Vector3(this.mapMove.GetMapXFromLongitude(Longitude), this.mapMove.GetMapYFromLatitude(Latitude), -10f);
        }
        else
        {
            this.coordinate = new Vector3((RW_WorldManager.instance.MapCenterLatitude - Latitude) / 16f * Mathf.Sin(Longitude * 0.017453292f) * 500f, -(RW_WorldManager.instance.MapCenterLatitude - Latitude) / 16f * Mathf.Cos(Longitude * 0.017453292f) * 500f, -10f);
        }
        this.refCamera.transform.position = this.coordinate;
        this.mapMove.SetOffset(Vector2.zero);
    }

    public void ZoomImmediate(float Latitude, float Longitude)
    {
        this.ZoomImmediate(Latitude, Longitude, this.refCamera.orthographicSize);
    }

    private void Update()
    {
        this.timeLeft -= Time.realtimeSinceStartup - this.lastTime;
        this.lastTime = Time.realtimeSinceStartup;
        // Progress runs from 0 to 1 over the 0.5 s and is eased; each frame lerps from the current
        // position, not from the start.
        float t = Easing.EaseIn(1f - this.timeLeft / 0.5f, EasingType.Quartic);
        Vector3 position = this.refCamera.transform.position;
        this.refCamera.transform.position = Vector3.Lerp(this.refCamera.transform.position, this.coordinate, t);
        Vector3 position2 = this.refCamera.transform.position - position;
        // Listeners get the frame's movement in x and y and, in z, 250 divided by the size before
        // this frame's change: size 500 gives 0.5.
        Vector3 value = new Vector3(position2.x, position2.y, 250f / this.refCamera.orthographicSize);
        base.BroadcastMessage("MapMovingOrZooming", value, SendMessageOptions.DontRequireReceiver);
        this.mapMove.SetOffset(Vector2.zero);
        this.refCamera.orthographicSize = Mathf.Lerp(this.refCamera.orthographicSize, this.zoomTarget, t);
        if (this.timeLeft < 0f)
        {
            base.enabled = false;
            this.refCamera.orthographicSize = this.zoomTarget;
            this.mapMove.enabled = true;
            this.mapMove.UpdateBounds();
            base.BroadcastMessage("MapZoomingEnd", SendMessageOptions.DontRequireReceiver);
            base.SendMessage("Map_EndMove", SendMessageOptions.DontRequireReceiver);
            if (this.reset)
            {
                this.reset = false;
                MapManager.ActiveMapManager.FirstMoved = false;
            }
            MapZoom.ZoomAnimationEnd.InvokeSafe();
        }
    }
}
