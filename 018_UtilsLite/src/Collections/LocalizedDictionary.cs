using System.Collections.Generic;
using System.Globalization;

namespace UtilsLite.Collections
{
    /// <summary>
    /// Holds, per key, one value per culture; a look-up falls back from the culture to its parent
    /// cultures and at last to the invariant culture's entry.
    /// </summary>
    public class LocalizedDictionary<TKey, TValue>
    {
        private readonly Dictionary<TKey, Dictionary<string, TValue>> m_items = new Dictionary<TKey, Dictionary<string, TValue>>();

        public void AddOrReplace(TKey key, TValue value, CultureInfo culture)
        {
            if (!m_items.TryGetValue(key, out var byCulture))
            {
                byCulture = new Dictionary<string, TValue>();
                m_items[key] = byCulture;
            }
            byCulture[(culture ?? CultureInfo.InvariantCulture).Name] = value;
        }

        public TValue GetOrDefault(TKey key, CultureInfo culture)
        {
            if (!m_items.TryGetValue(key, out var byCulture))
                return default(TValue);

            // "it-IT" is looked up as "it-IT", then "it", then the invariant culture ("").
            for (var c = culture ?? CultureInfo.InvariantCulture; ; c = c.Parent)
            {
                if (byCulture.TryGetValue(c.Name, out var value))
                    return value;
                if (c.Name.Length == 0)
                    return default(TValue);
            }
        }
    }
}
