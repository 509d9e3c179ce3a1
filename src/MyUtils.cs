using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Random picks over integer ranges [min, max), drawn with UnityEngine.Random.
/// </summary>
public static class MyUtils
{
	/// <summary>
	/// One value in [min, max) other than exclude. When exclude is the only value in the range it
	/// is returned; an empty range gives min, as Random.Range does.
	/// </summary>
	public static int RandomNumber(int min, int max, int exclude)
	{
		if (exclude < min || exclude >= max || max - min <= 1)
		{
			return Random.Range(min, max);
		}

		// Draw from one value fewer and step over the excluded one.
		int value = Random.Range(min, max - 1);
		if (value >= exclude)
		{
			value++;
		}
		return value;
	}

	/// <summary>
	/// count distinct values in [min, max) in the order they were drawn; values already taken are
	/// drawn again. count is capped at the size of the range, and count &lt;= 0 gives an empty array.
	/// </summary>
	public static int[] RandomNumbers(int min, int max, int count)
	{
		count = Mathf.Min(count, max - min);
		if (count <= 0)
		{
			return new int[0];
		}

		List<int> values = new List<int>(count);
		while (values.Count < count)
		{
			int value = Random.Range(min, max);
			if (!values.Contains(value))
			{
				values.Add(value);
			}
		}
		return values.ToArray();
	}

	/// <summary>
	/// Shuffle-based RandomNumbers: the whole range is shuffled and its first count values are
	/// returned, so a count as large as the range costs no redraws. count is capped at the size of
	/// the range, and count &lt;= 0 gives an empty array.
	/// </summary>
	public static int[] SRandomNumbers(int min, int max, int count)
	{
		count = Mathf.Min(count, max - min);
		if (count <= 0)
		{
			return new int[0];
		}

		int[] shuffled = ShufflingNumbers(min, max);
		int[] values = new int[count];
		System.Array.Copy(shuffled, values, count);
		return values;
	}

	/// <summary>
	/// Every value in [min, max) once, in random order (Fisher-Yates). Empty when max &lt;= min.
	/// </summary>
	public static int[] ShufflingNumbers(int min, int max)
	{
		if (max <= min)
		{
			return new int[0];
		}

		int[] values = new int[max - min];
		for (int i = 0; i < values.Length; i++)
		{
			values[i] = min + i;
		}

		for (int i = values.Length - 1; i > 0; i--)
		{
			int j = Random.Range(0, i + 1);
			int temp = values[i];
			values[i] = values[j];
			values[j] = temp;
		}
		return values;
	}
}
