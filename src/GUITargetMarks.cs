/*
 * Exposes a static instance field and an empty target search method.
 */
using UnityEngine;

public class GUITargetMarks : MonoBehaviour
{
    public static GUITargetMarks instance = null;

    public void SearchTargets()
    {

    }
}
