/*
 * Caps frame rate at 60 and, before each cull, publishes this camera's camera-to-world matrix as
 * _Camera2World.
 */
using UnityEngine;

public class CameraToWorld : MonoBehaviour
{
    private void Awake()
    {
        Application.targetFrameRate = 60;
    }

    private void OnPreCull()
    {
        Shader.SetGlobalMatrix("_Camera2World", this.GetComponent<Camera>().cameraToWorldMatrix);
    }
}
