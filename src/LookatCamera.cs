/*
 * Scales and turns this object every LateUpdate so it faces along the main camera's view and keeps
 * a fixed share of screen height, with its first child counter-rolled against the camera's roll.
 */
using UnityEngine;

public class LookatCamera : MonoBehaviour
{
    public Camera cam;

    public float objectScale = 1f;

    public void LateUpdate()
    {
        Camera mainCamera = Level.ActiveLevel.currentMainCamera;
        Plane plane = new Plane(mainCamera.transform.forward, mainCamera.transform.position);
        float distanceToPoint = plane.GetDistanceToPoint(base.transform.position);
        // Visible height at that depth: a 60° field and 10 units give 2·10·tan 30° ≈ 11.55.
        float frustumHeight = 2f * distanceToPoint * Mathf.Tan(Level.ActiveLevel.currentMainCamera.fieldOfView * 0.5f * 0.017453292f);
        base.transform.localScale = new Vector3(frustumHeight * this.objectScale, frustumHeight * this.objectScale, 1f);
        base.transform.LookAt(base.transform.position + mainCamera.transform.rotation * Vector3.forward, mainCamera.transform.rotation * Vector3.up);
        base.transform.GetChild(0).localEulerAngles = new Vector3(0f, 0f, -mainCamera.transform.eulerAngles.z);
    }
}
