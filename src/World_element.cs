/// <summary>
/// Plain record of one placed element with coordinates, heading, resource name and description.
/// </summary>
public class World_element {
	public string Id = string.Empty;
	public string ResourceName = string.Empty;
	public float Latitude;
	public float Longitude;
	public float heading;
	public string Description = string.Empty;
}
