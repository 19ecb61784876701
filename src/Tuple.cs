/// <summary>
/// A mutable pair. It is the game's own type (fields value1/value2), declared in the global
/// namespace so it is used instead of System.Tuple.
/// </summary>
public class Tuple<T1, T2>
{
	public T1 value1;
	public T2 value2;

	public Tuple()
	{
	}

	public Tuple(T1 value1, T2 value2)
	{
		this.value1 = value1;
		this.value2 = value2;
	}

	public override string ToString()
	{
		return "(" + value1 + ", " + value2 + ")";
	}
}
