using UnityEngine;

// Script that is meant to be used to regular update GUIs instead of every frame. This would be more efficient
public class UpdateEveryBase : MonoBehaviour
{
    public float updateEvery = 0.5f;

    protected virtual void OnEnable()
    {
        // The interval is read only when enabled, so changing updateEvery takes effect after
        // re-enabling.
        InvokeRepeating("UpdateEvery", 0, updateEvery);
    }

    protected virtual void OnDisable()
    {
        CancelInvoke("UpdateEvery");
    }

    /// <summary>
    /// Refreshes right away without waiting for the next interval.
    /// </summary>
    public void UpdateNow() 
    { 
        UpdateEvery();
    }

    protected virtual void UpdateEvery()
    {
    }
}
