/*
 * Moves a flyby camera around a circle centred either ahead of another airplane or on a fixed
 * point, and keeps it above the ground. StartCamera stores the target and calls Reset. Reset rolls
 * a new centre, field of view, speed, direction, radius and zoom bias, then reschedules itself
 * with Invoke, so the orbit changes every few seconds. FixedUpdate uses those values to place, aim
 * and zoom the camera.
 */
using System;
using UnityEngine;

public class CameraAirport : MonoBehaviour
{
	private float currentFieldOfView;
    private float speed = 10;
    private float direction = 1;
    private float distance = 250;
    private float view = 15;
    /// <summary>
    /// Layer mask for both ground raycasts; only colliders on its layers count as terrain.
    /// </summary>
    private int layermask = 40960;
    private Vector3 position = Vector3.zero;
    private Vector3 initialPosition;
    private float angle;
    private float angleStart;
    private Transform lastTarget;
    private Camera refCamera;
    private RW_OtherAirplane otherAirplane;

    [NonSerialized]
    public Transform effectiveTarget;
    public float InitialFieldOfView = 60f;
	
    void Awake() 
    {
        refCamera = GetComponent<Camera>();
    }

    public void StartCamera(RW_OtherAirplane _otherAirplane) 
    {
        currentFieldOfView = InitialFieldOfView;
        otherAirplane = _otherAirplane;
        enabled = true;
        CancelInvoke();
        Reset();
    }
	
    public void StartCamera(Vector3 position)
    {
        currentFieldOfView = InitialFieldOfView;
        otherAirplane = null;
        initialPosition = position;
        enabled = true;
        CancelInvoke();
        Reset();
    }

    public void Reset()
    {
        // Integer Range excludes its maximum, so this is 5 to 9 seconds; it sets both the lead
        // distance below and the delay before the next Reset.
        float pauseTime = UnityEngine.Random.Range(5, 10);
        if (otherAirplane != null)
        {
            // The centre goes ahead on the airplane's forward axis, at pause × 0.7–1 × speed
            // clamped to 0–200; e.g. pause 8, factor 0.8 and speed 150 give 960 units ahead.
            initialPosition = otherAirplane.transform.position + otherAirplane.transform.forward * pauseTime * UnityEngine.Random.Range(0.7f, 1f) * Mathf.Clamp(otherAirplane.flight.speed, 0f, 200f);
        }
        Ray r = new Ray(new Vector3(initialPosition.x, 10000f, initialPosition.z), Vector3.down);
        RaycastHit rayhit;
        // Casts down from height 10000 over 15000 units; if ground plus 100 is above the centre,
        // the centre is raised to that height, and it never goes below 50. E.g. ground at 300 and
        // centre at 250 give 400.
        if (Physics.Raycast(r, out rayhit, 15000f, (int)this.layermask) && rayhit.point.y + 100 > initialPosition.y) 
        {
            initialPosition = new Vector3(initialPosition.x, Mathf.Max(50f, rayhit.point.y + 100f), initialPosition.z);
        } 
        else 
        {
            initialPosition = new Vector3(initialPosition.x, Mathf.Max(50f, initialPosition.y), initialPosition.z);
        }
        currentFieldOfView = UnityEngine.Random.Range(30, 60);
        angleStart = Mathf.Deg2Rad*UnityEngine.Random.Range(0,360);
        angle = 0f;
        this.CancelInvoke();
        // CancelInvoke just above leaves only this one pending Reset.
        this.Invoke("Reset", pauseTime);
        this.speed = UnityEngine.Random.Range(5, 20);
        if (UnityEngine.Random.value > 0.5f) 
        {
            direction *= -1f;
        }
        this.distance = UnityEngine.Random.Range(200, 400);
        this.view = UnityEngine.Random.Range(2, 12);
    }

    private void FixedUpdate() 
    {
        // FixedUpdate reads Time.deltaTime as the fixed step, so the angle advances speed degrees
        // per second, with its sign taken from direction.
        angle += Mathf.Deg2Rad * Time.deltaTime * speed * direction;
        position = initialPosition + new Vector3(distance * Mathf.Sin(angleStart + angle), 0f, distance * Mathf.Cos(angleStart + angle));
        Ray r = new Ray(new Vector3(position.x, 10000f, position.z), Vector3.down);
        RaycastHit rayhit;
        if (Physics.Raycast(r, out rayhit, 15000f, (int)this.layermask) && rayhit.point.y + 100 > position.y) 
        {
            position = new Vector3(position.x, Mathf.Max(50f, rayhit.point.y + 100f), position.z);
        } 
        else 
        {
            position = new Vector3(position.x, Mathf.Max(50f, position.y), position.z);
        }
        transform.position = position;

        if (otherAirplane != null) 
        {
            transform.LookAt(otherAirplane.transform);
            // Field of view is view + fov × (1 − EaseOut(d/1000)), with d capped at 1000 and the
            // result clamped to 20–60 degrees.
            refCamera.fieldOfView = Mathf.Clamp(view + currentFieldOfView - currentFieldOfView * Easing.EaseOut(Mathf.Min(Vector3.Distance(transform.position, otherAirplane.transform.position), 1000f) / 1000f, EasingType.Cubic), 20f, 60f);
            // Near plane is d − 600, but at least 2, so it ranges from 2 to 400; e.g. d = 800
            // gives 200.
            refCamera.nearClipPlane = Mathf.Max(2f, -600 + Mathf.Min(Vector3.Distance(transform.position, otherAirplane.transform.position), 1000f));
        } 
        else 
        {
            // Without an airplane the camera aims at a point 400 units below the orbit centre.
            transform.LookAt(new Vector3(initialPosition.x, initialPosition.y - 400f, initialPosition.z));
            refCamera.fieldOfView = Mathf.Clamp(view + currentFieldOfView - currentFieldOfView * Easing.EaseOut(Mathf.Min(Vector3.Distance(transform.position, initialPosition), 1000f) / 1000f, EasingType.Cubic), 20f, 60f);
            refCamera.nearClipPlane = Mathf.Max(2f, -600 + Mathf.Min(Vector3.Distance(transform.position, this.initialPosition), 1000f));
        }
    }
}
