using System;
using System.Collections.Generic;

/// <summary>
/// List helpers for scripts without System.Linq. Where, Skip and Take on a List return a List;
/// First and Last return null (default) when nothing matches. Being in the global namespace, they
/// are found before System.Linq's methods of the same name for code in the global namespace.
/// </summary>
public static class ListExtensions
{
	public static List<T> Where<T>(this List<T> list, Func<T, bool> predicate)
	{
		var result = new List<T>();

		for (var i = 0; i < list.Count; i++)
		{
			if (predicate(list[i]))
			{
				result.Add(list[i]);
			}
		}

		return result;
	}

	/// <summary>
	/// Everything after the first count items; a count below zero skips nothing.
	/// </summary>
	public static List<T> Skip<T>(this List<T> list, int count)
	{
		if (count < 0)
		{
			count = 0;
		}

		if (count >= list.Count)
		{
			return new List<T>();
		}

		return list.GetRange(count, list.Count - count);
	}

	/// <summary>
	/// The first count items; a count below zero takes nothing.
	/// </summary>
	public static List<T> Take<T>(this List<T> list, int count)
	{
		if (count < 0)
		{
			count = 0;
		}

		return list.GetRange(0, Math.Min(count, list.Count));
	}

	public static T First<T>(this List<T> list, Func<T, bool> predicate)
	{
		for (var i = 0; i < list.Count; i++)
		{
			if (predicate(list[i]))
			{
				return list[i];
			}
		}

		return default(T);
	}

	public static T Last<T>(this List<T> list, Func<T, bool> predicate)
	{
		for (var i = list.Count - 1; i >= 0; i--)
		{
			if (predicate(list[i]))
			{
				return list[i];
			}
		}

		return default(T);
	}

	public static bool All<T>(this List<T> list, Func<T, bool> predicate)
	{
		for (var i = 0; i < list.Count; i++)
		{
			if (predicate(list[i]) == false)
			{
				return false;
			}
		}

		return true;
	}

	public static bool Any<T>(this List<T> list, Func<T, bool> predicate)
	{
		for (var i = 0; i < list.Count; i++)
		{
			if (predicate(list[i]))
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// For arrays and sequences; a List uses its own ForEach.
	/// </summary>
	public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
	{
		foreach (var item in items)
		{
			action(item);
		}
	}

	public static List<int> ByteToInt(this List<byte> bytes)
	{
		var ints = new List<int>(bytes.Count);

		for (var i = 0; i < bytes.Count; i++)
		{
			ints.Add(bytes[i]);
		}

		return ints;
	}
}
