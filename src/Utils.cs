using System.Collections.Generic;

namespace Utils
{
	public static class CollectionExtensions
	{
		/// <summary>
		/// The value under key, or def when the key is missing.
		/// </summary>
		public static object GetValue(this Dictionary<string, object> dict, string key, object def = null)
		{
			object value;
			return dict.TryGetValue(key, out value) ? value : def;
		}

		/// <summary>
		/// Removes and returns a random element.
		/// </summary>
		public static T PopRand<T>(this List<T> list)
		{
			int index = UnityEngine.Random.Range(0, list.Count);
			T item = list[index];
			list.RemoveAt(index);
			return item;
		}
	}
}
