/// <summary>
/// Mesh quality levels in order Low, Medium, High, zero to two.
/// </summary>
public enum TOD_MeshQualityType
{
	Low,
	Medium,
	High
}
