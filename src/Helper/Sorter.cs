using System.Collections.Generic;
using System.Linq;

namespace Helper
{
	/// <summary>
	/// Orders the keys of a dictionary by their values: direction true is ascending, false
	/// descending. Keys with equal values keep the order they were added in.
	/// </summary>
	public static class Sorter
	{
		public static IEnumerable<T> Dictionary<T>(Dictionary<T, int> dict, bool direction)
		{
			if (direction)
			{
				return dict.OrderBy(kv => kv.Value).Select(kv => kv.Key).ToList();
			}
			return dict.OrderByDescending(kv => kv.Value).Select(kv => kv.Key).ToList();
		}

		/// <summary>
		/// By the pair's key first, then by its value.
		/// </summary>
		public static IEnumerable<T> Dictionary<T>(Dictionary<T, KeyValuePair<int, int>> dict, bool direction)
		{
			if (direction)
			{
				return dict.OrderBy(kv => kv.Value.Key).ThenBy(kv => kv.Value.Value).Select(kv => kv.Key).ToList();
			}
			return dict.OrderByDescending(kv => kv.Value.Key).ThenByDescending(kv => kv.Value.Value).Select(kv => kv.Key).ToList();
		}
	}
}
