using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Maps ranges of int keys to values. Each added key starts a range that runs up to the next key,
/// so with 1:100 and 10:500 the keys 1 to 9 give 100 and 10 upwards give 500. A key below the
/// first range gives the default value. Enumerates the range starts in order.
/// </summary>
public class RangeDictionary<T> : IEnumerable<KeyValuePair<int, T>>
{
	private SortedList<int, T> m_ranges = new SortedList<int, T>();

	public void Add(int rangeStart, T value)
	{
		m_ranges.Add(rangeStart, value);
	}

	public T this[int key]
	{
		get
		{
			T value = default(T);
			foreach (KeyValuePair<int, T> pair in m_ranges)
			{
				if (pair.Key > key)
				{
					break;
				}
				value = pair.Value;
			}
			return value;
		}
	}

	public bool IsStartOfRange(int key)
	{
		return m_ranges.ContainsKey(key);
	}

	public IEnumerator<KeyValuePair<int, T>> GetEnumerator()
	{
		return m_ranges.GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}
}
