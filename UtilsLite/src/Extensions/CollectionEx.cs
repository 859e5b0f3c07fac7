using System.Collections.Generic;
using System.Linq;

namespace UtilsLite.Extensions
{
	public static class CollectionEx
	{
		public static void AddRange<T>(this ICollection<T> self, IEnumerable<T> items)
		{
			foreach (var item in items)
			{
				self.Add(item);
			}
		}

		/// <summary>
		/// Removes each of the given items once; the items are read first, so they may come from
		/// the collection itself.
		/// </summary>
		public static void RemoveAll<T>(this ICollection<T> self, IEnumerable<T> items)
		{
			foreach (var item in items.ToArray())
			{
				self.Remove(item);
			}
		}
	}
}
