/*
 * Eases this object's local X rotation toward startFrom plus the selected engine's throttle
 * position times multiplier, and zeroes the Y and Z rotation.
 */
using UnityEngine;

public class Cockpit_Power : MonoBehaviour
{

    /// <summary>
    /// Picks which engine's throttle position drives this lever.
    /// </summary>
    public int engineIndex;
    public float startFrom;
    private float currentRP;
    public float multiplier = 1.0f;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        float floff = startFrom + InputManager.ActiveInputManager.GetEngineThrootlePosition(engineIndex) * multiplier;
        currentRP = Mathf.Lerp(currentRP, floff, Time.deltaTime * 2);

        if (transform.localEulerAngles.x != currentRP)
            transform.localEulerAngles = new Vector3(currentRP,0,0);
    }
}
