using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace UtilsLite.Collections
{
    /// <summary>
    /// One shared empty read-only list per item type.
    /// </summary>
    public static class EmptyList<T>
    {
        public static readonly IList<T> Instance = new ReadOnlyCollection<T>(new T[0]);
    }
}
