using System.Collections.Generic;

/// <summary>
/// A pair that lists can sort by either value. Each comparer takes one SortOrder per value:
/// ASC or DESC sorts by that value, DEFAULT leaves it out. Comparer_Value_PKey compares value1
/// first and value2 on a tie; Comparer_Value2_PKey the other way round.
/// </summary>
public class ComparableTuple<T1, T2>
{
	public T1 value1;
	public T2 value2;

	public ComparableTuple(T1 value1, T2 value2)
	{
		this.value1 = value1;
		this.value2 = value2;
	}

	public override string ToString()
	{
		return "(" + value1 + ", " + value2 + ")";
	}

	public class Comparer_Value_PKey : IComparer<ComparableTuple<T1, T2>>
	{
		private readonly SortOrder m_value1Order;
		private readonly SortOrder m_value2Order;

		public Comparer_Value_PKey(SortOrder value1Order, SortOrder value2Order)
		{
			m_value1Order = value1Order;
			m_value2Order = value2Order;
		}

		public int Compare(ComparableTuple<T1, T2> x, ComparableTuple<T1, T2> y)
		{
			int result = CompareBy(x.value1, y.value1, m_value1Order);
			return result != 0 ? result : CompareBy(x.value2, y.value2, m_value2Order);
		}
	}

	public class Comparer_Value2_PKey : IComparer<ComparableTuple<T1, T2>>
	{
		private readonly SortOrder m_value1Order;
		private readonly SortOrder m_value2Order;

		public Comparer_Value2_PKey(SortOrder value1Order, SortOrder value2Order)
		{
			m_value1Order = value1Order;
			m_value2Order = value2Order;
		}

		public int Compare(ComparableTuple<T1, T2> x, ComparableTuple<T1, T2> y)
		{
			int result = CompareBy(x.value2, y.value2, m_value2Order);
			return result != 0 ? result : CompareBy(x.value1, y.value1, m_value1Order);
		}
	}

	private static int CompareBy<T>(T a, T b, SortOrder order)
	{
		switch(order) {
			case SortOrder.ASC:
				return Comparer<T>.Default.Compare(a, b);
			case SortOrder.DESC:
				return Comparer<T>.Default.Compare(b, a);
			default:
				return 0;
		}
	}
}
