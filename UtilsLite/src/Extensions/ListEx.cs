using System;
using System.Collections.Generic;

namespace UtilsLite.Extensions
{
    public static class ListEx
    {
        /// <summary>
        /// Removes the items that match and returns how many were removed.
        /// </summary>
        public static int RemoveWhere<T>(this IList<T> self, Func<T, bool> predicate)
        {
            var removed = 0;
            for (var i = self.Count - 1; i >= 0; i--)
            {
                if (predicate(self[i]))
                {
                    self.RemoveAt(i);
                    removed++;
                }
            }
            return removed;
        }
    }
}
