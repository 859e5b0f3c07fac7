/*
 * Creates IConcurrentMap instances backed by ConcurrentDictionary. The concurrency level and
 * initial capacity given to the constructor apply to every map it creates. The wrapper returns
 * lookups as Option, so a missing key is reported without an exception or a default value. This
 * factory suits maps that several threads read and write, such as the JSON registries' lazily
 * built maps.
 */
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace UtilsLite.Collections
{
    /// <summary>
    /// Makes thread-safe maps, each a ConcurrentDictionary with the given concurrency level and
    /// initial capacity.
    /// </summary>
    public class ConcurrentMapFactory : IConcurrentMapFactory
    {
        private readonly int m_concurrencyLevel;
        private readonly int m_capacity;

        public ConcurrentMapFactory(int concurrencyLevel, int capacity)
        {
            m_concurrencyLevel = concurrencyLevel;
            m_capacity = capacity;
        }

        public IConcurrentMap<TKey, TValue> Create<TKey, TValue>()
        {
            // Every call returns a new, independent map.
            return new Map<TKey, TValue>(new ConcurrentDictionary<TKey, TValue>(m_concurrencyLevel, m_capacity));
        }

        private sealed class Map<TKey, TValue> : IConcurrentMap<TKey, TValue>
        {
            private readonly ConcurrentDictionary<TKey, TValue> m_dictionary;

            public Map(ConcurrentDictionary<TKey, TValue> dictionary)
            {
                m_dictionary = dictionary;
            }

            public Option<TValue> Get(TKey key)
            {
                // Some(value) when the key exists and None otherwise. A stored null or default
                // value still counts as present.
                return m_dictionary.TryGetValue(key, out var value) ? Option<TValue>.Some(value) : Option<TValue>.None;
            }

            public bool TryAdd(TKey key, TValue value)
            {
                // False when the key already exists, and the stored value is left unchanged.
                return m_dictionary.TryAdd(key, value);
            }

            public void Clear()
            {
                m_dictionary.Clear();
            }

            public bool TryRemove(TKey key)
            {
                // The removed value is discarded, and only whether the key was there is reported.
                return m_dictionary.TryRemove(key, out _);
            }

            public void AddOrUpdate(TKey key, TValue value)
            {
                // Adds the key, or overwrites the value of an existing one.
                m_dictionary[key] = value;
            }

            public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
            {
                // Enumeration may continue while other threads write, and it can see or miss those
                // writes.
                return m_dictionary.GetEnumerator();
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }
        }
    }
}
