/*
 * Pushes the inspector's treeDistance to the sibling Terrain in edit mode too, zeroes its
 * billboard distance, and can empty or count its trees.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class RTreesU : MonoBehaviour {

    public float treeDistance = 5000f;
    public RTreeSetting[] treesettings;
    [HideInInspector]
    public bool delete, insert;
    [HideInInspector]
    public Vector3 gizmoPos;
    [HideInInspector]
    public bool gizmoActive;
    [HideInInspector]
    public float brushSize = 200;
    [HideInInspector]
    public float spacing = 10;

    void Start() {
        init();

        // Reapplies the settings half a second later by method name, so renaming init silently
        // breaks this call.
        Invoke("init", 0.5f);
    }
    void init() {
        GetComponent<Terrain>().treeDistance = treeDistance;
        GetComponent<Terrain>().treeBillboardDistance = 0;
    }
    public void clear() {
        List<TreeInstance> _trees = new List<TreeInstance>();

        // An empty array removes every tree instance; Flush then applies the change.
        GetComponent<Terrain>().terrainData.treeInstances = _trees.ToArray();
        GetComponent<Terrain>().Flush();
    }
    public int treesCount() { return GetComponent<Terrain>().terrainData.treeInstances.Length; }
}
