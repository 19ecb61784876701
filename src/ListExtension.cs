using System;
using System.Collections.Generic;

/// <summary>
/// Helpers for lists and arrays. First/Last/ToList/ToHashSet come from System.Linq.
/// </summary>
public static class ListExtension
{
	private static readonly Random kRandom = new Random();

	/// <summary>
	/// Drops the spare capacity of a list that will not grow any more.
	/// </summary>
	public static void ShrinkToFit<T>(this List<T> list)
	{
		list.TrimExcess();
	}

	/// <summary>
	/// Adds item unless the list already contains it. Returns whether it was added.
	/// </summary>
	public static bool AddIfNew<T>(this List<T> list, T item)
	{
		if(list.Contains(item)) {
			return false;
		}
		list.Add(item);
		return true;
	}

	/// <summary>
	/// AddIfNew for each item, in order.
	/// </summary>
	public static void AddRangeIfNew<T>(this List<T> list, IEnumerable<T> items)
	{
		foreach(T item in items) {
			list.AddIfNew(item);
		}
	}

	/// <summary>
	/// The item at index, or default(T) when index is outside the list.
	/// </summary>
	public static T GetAt<T>(this IList<T> list, int index)
	{
		if(list == null || index < 0 || index >= list.Count) {
			return default(T);
		}
		return list[index];
	}

	/// <summary>
	/// A random item, drawn from random (or a shared generator when null); default(T) when the
	/// list is empty.
	/// </summary>
	public static T GetRandom<T>(this IList<T> list, Random random = null)
	{
		if(list == null || list.Count == 0) {
			return default(T);
		}
		return list[(random ?? kRandom).Next(list.Count)];
	}

	/// <summary>
	/// Removes and returns the last item.
	/// </summary>
	public static T Pop<T>(this List<T> list)
	{
		int last = list.Count - 1;
		T item = list[last];
		list.RemoveAt(last);
		return item;
	}

	/// <summary>
	/// Removes and returns the first item, so a list can be used as a queue.
	/// </summary>
	public static T Dequeue<T>(this List<T> list)
	{
		T item = list[0];
		list.RemoveAt(0);
		return item;
	}

	/// <summary>
	/// Fisher-Yates shuffle in place, drawing from random (or a shared generator when null).
	/// </summary>
	public static void Shuffle<T>(this IList<T> list, Random random = null)
	{
		Random rnd = random ?? kRandom;
		for(int i = list.Count - 1; i > 0; i--) {
			int j = rnd.Next(i + 1);
			T tmp = list[i];
			list[i] = list[j];
			list[j] = tmp;
		}
	}

	/// <summary>
	/// True when every item of items is in the list.
	/// </summary>
	public static bool ContainsAll<T>(this List<T> list, IEnumerable<T> items)
	{
		foreach(T item in items) {
			if(!list.Contains(item)) {
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// True when index is a valid position in the list.
	/// </summary>
	public static bool ContainsIndex<T>(this IList<T> list, int index)
	{
		return index >= 0 && index < list.Count;
	}

	/// <summary>
	/// Sets every item to value.
	/// </summary>
	public static void InitWithAllDefault<T>(this IList<T> list, T value)
	{
		for(int i = 0; i < list.Count; i++) {
			list[i] = value;
		}
	}

	/// <summary>
	/// The item at index, wrapping around past either end: with 3 items, index 3 gives item 0.
	/// </summary>
	public static T GetNextCycling<T>(this IList<T> list, int index)
	{
		int count = list.Count;
		return list[((index % count) + count) % count];
	}
}
