/*
 * Eases this object's local X rotation toward startFrom plus the flaps input times multiplier, and
 * zeroes the Y and Z rotation.
 */
using UnityEngine;

public class Cockpit_Flaps : MonoBehaviour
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
        float floff = startFrom + InputManager.ActiveInputManager.Flaps * multiplier;
        // Starting from zero, each frame closes about twice deltaTime of the remaining gap.
        currentRP = Mathf.Lerp(currentRP, floff, Time.deltaTime * 2);

        if (transform.localEulerAngles.x != currentRP)
            transform.localEulerAngles = new Vector3(currentRP, 0, 0);
    }
}
