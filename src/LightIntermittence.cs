using UnityEngine;

public class LightIntermittence : MonoBehaviour
{
    private float nextTime;
    public float every = 0.5f;
    // Use this for initialization
    void Start()
    {
        // The first toggle waits a random one to two periods, so lights started together blink out
        // of step.
        nextTime = Time.time + Random.Range(every, every * 2);
    }

    // Update is called once per frame
    void Update()
    {
        if (Time.time > nextTime)
        {
            nextTime = Time.time + Random.Range(every, every * 1.1f);
            // Requires a first child and toggles it.
            transform.GetChild(0).gameObject.SetActive(!transform.GetChild(0).gameObject.activeSelf);
        }
    }
}
