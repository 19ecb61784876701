/// <summary>
/// Sky shading evaluated per vertex at zero, or per pixel.
/// </summary>
public enum TOD_SkyQualityType
{
	PerVertex,
	PerPixel
}
