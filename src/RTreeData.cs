/*
 * Serializable record of one tree's material, world position and Euler rotation; the constructor
 * leaves NextExecutionTime at zero and TreeGo null.
 */
using UnityEngine;
[System.Serializable]
public class RTreeData {
    public Material Material;
    public Vector3 WorldPosition;
    public Vector3 EulerAngles;
    public float NextExecutionTime;
    public GameObject TreeGo;

    public RTreeData(Material material, Vector3 worldPosition, Vector3 eulerAngles) {
        this.Material = material;
        this.WorldPosition = worldPosition;
        this.EulerAngles = eulerAngles;
    } 
}
