/*
 * Eases this object's local X rotation toward an angle driven by the airbrake input, and zeroes
 * the Y and Z rotation.
 */
using UnityEngine;

public class Cockpit_Brake : MonoBehaviour
{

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
        // For example, Airbrake 1 with multiplier 1 and startFrom 0 gives 40 degrees.
        float floff = startFrom + InputManager.ActiveInputManager.Airbrake * 40f * multiplier;
        currentRP = Mathf.Lerp(currentRP, floff, Time.deltaTime * 2);

        if (transform.localEulerAngles.x != currentRP)
            transform.localEulerAngles = new Vector3(currentRP, 0, 0);
    }
}
