/*
 * Raises CancelPressed on each frame where Escape goes down, which Unity also reports for the
 * Android back button, and turns off touch-to-mouse simulation on wake.
 */
using UnityEngine;

public class InputObservable : MonoBehaviour {
    #region events
    public event System.Action CancelPressed;
    #endregion
    #region Members
    [SerializeField]
    private LayerMask m_observersMask;
    [SerializeField]
    private LayerMask m_buildableAreaMask;
    #endregion
    #region Callbacks
    
    private void Awake()
    {
        Input.simulateMouseWithTouches = false;
    }
    
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            CancelPressed.Raise();
        }
    }
    #endregion
}
