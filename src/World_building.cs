using UnityEngine;

/// <summary>
/// A building at an airport; Offset starts at zero, so placement is unchanged by default.
/// </summary>
public class World_building {
	public string Name;
	public float Heading;
	
	public Vector3 Offset = Vector3.zero; // Adjustment to object placement
}
