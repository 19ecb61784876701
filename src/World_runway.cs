using UnityEngine;

// A runway from a World object
public class World_runway {
	public string Name;
	public float Lenght;
	public float Heading;
	public bool Platform;
	/// <summary>
	/// Stored as text, so a runway whose type is never set reads as "1" (asphalt).
	/// </summary>
	public string Type = "1"; // 1 is asphalt and 2 is concrete 
	
	public string HEIdent = string.Empty;
	public string LEIdent = string.Empty;
	
	public Vector3 Offset = Vector3.zero; 	// Adjustment to object placement
}
