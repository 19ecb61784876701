using System.Collections.Generic;
using UnityEngine;

// An airport from a World object
public class World_airport {
	public int id;
	/// <summary>
	/// Text fields start as empty strings rather than null, so a record with missing values still
	/// reads as empty.
	/// </summary>
	public string Ident = string.Empty;
	public string Name = string.Empty;
	public string Continent = string.Empty;
	public string Country = string.Empty;
	public string City = string.Empty;
	
	public float Latitude;
	public float Longitude;
	/// <summary>
	/// Kept as text, so compare against "0" or "1" as strings, not numbers.
	/// </summary>
	public string BaseType = "0"; // 0 is soft and 1 is hard.
	public float Heading;	
	
	public Vector3 Offset = Vector3.zero;   				// Adjustment to object placement
	public List< World_runway> Runways = new List<World_runway>();	// A list of all runways for this airport
	public List<World_building> Buildings = new List<World_building>();
}
