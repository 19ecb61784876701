/// <summary>
/// Sort direction; DEFAULT at zero is the value of an unset field.
/// </summary>
public enum SortOrder
{
	DEFAULT = 0,
	ASC = 1,
	DESC = 2,
}
