/// <summary>
/// Reflection modes: None at zero, or a Cubemap at one.
/// </summary>
public enum TOD_ReflectionType
{
	None,
	Cubemap,
}
