/*
 * Holds one cross path's waypoints, box collider and id, and disables itself on Awake.
 */
using System.Collections.Generic;
using UnityEngine;

public class CrossPath : MonoBehaviour
{
    [HideInInspector]
    public List<Vector3> m_positions;

    public BoxCollider m_boxCollider;

    [HideInInspector]
    public int m_crossPathId;

    void Awake()
    {
        this.enabled = false;
    }
}
