/*
 * Holds the scaled and non-scaled canvas sets that the UI manager is initialised with.
 */
using UnityEngine;

public class AppContextReferences : MonoBehaviour 
{
    public Canvas[] scaledCanvases;
    public Canvas[] nonScaledCanvases;
}
