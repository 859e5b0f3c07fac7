using System.Collections.Generic;
using System.Globalization;

namespace UtilsLite.Collections
{
    /// <summary>
    /// Values by key and culture: a look-up in a culture falls back to its parent cultures ("it-IT",
    /// then "it") and at last to the invariant culture.
    /// </summary>
    public class LocalizedDictionary<TKey, TValue>
    {
        private readonly Dictionary<(TKey, string), TValue> m_values = new Dictionary<(TKey, string), TValue>();

        public void AddOrReplace(TKey key, TValue value, CultureInfo culture)
        {
            m_values[(key, culture.Name)] = value;
        }

        /// <summary>
        /// default(TValue) when neither the culture, its parents nor the invariant culture has one.
        /// </summary>
        public TValue GetOrDefault(TKey key, CultureInfo culture)
        {
            for (var c = culture ?? CultureInfo.InvariantCulture; ; c = c.Parent)
            {
                if (m_values.TryGetValue((key, c.Name), out var value)) return value;
                if (c.Equals(CultureInfo.InvariantCulture)) return default(TValue);
            }
        }
    }
}
