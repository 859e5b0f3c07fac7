/*
 * Creates IConcurrentMap instances backed by a plain Dictionary, with the initial capacity given
 * to the constructor. They have the same Option-returning interface as the ConcurrentMapFactory
 * maps, so one factory can replace the other. These maps have no locking, so concurrent writes, or
 * reads during a write, can corrupt them.
 */
using System.Collections;
using System.Collections.Generic;

namespace UtilsLite.Collections
{
    /// <summary>
    /// Makes plain dictionaries of the given initial capacity, for maps filled and read by one
    /// thread at a time.
    /// </summary>
    public class NotThreadSafeMapFactory : IConcurrentMapFactory
    {
        private readonly int m_capacity;

        public NotThreadSafeMapFactory(int capacity)
        {
            m_capacity = capacity;
        }

        public IConcurrentMap<TKey, TValue> Create<TKey, TValue>()
        {
            return new Map<TKey, TValue>(new Dictionary<TKey, TValue>(m_capacity));
        }

        private sealed class Map<TKey, TValue> : IConcurrentMap<TKey, TValue>
        {
            private readonly Dictionary<TKey, TValue> m_dictionary;

            public Map(Dictionary<TKey, TValue> dictionary)
            {
                m_dictionary = dictionary;
            }

            public Option<TValue> Get(TKey key)
            {
                return m_dictionary.TryGetValue(key, out var value) ? Option<TValue>.Some(value) : Option<TValue>.None;
            }

            public bool TryAdd(TKey key, TValue value)
            {
                // False on a duplicate key, which keeps the existing value.
                return m_dictionary.TryAdd(key, value);
            }

            public void Clear()
            {
                m_dictionary.Clear();
            }

            public bool TryRemove(TKey key)
            {
                // False when the key was absent.
                return m_dictionary.Remove(key);
            }

            public void AddOrUpdate(TKey key, TValue value)
            {
                // Adds the key or overwrites its value.
                m_dictionary[key] = value;
            }

            public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
            {
                // Changing the map while enumerating it makes the enumerator throw
                // InvalidOperationException.
                return m_dictionary.GetEnumerator();
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }
        }
    }
}
