/*
 * Groups elements under keys, creating each key's collection only on the first Add for that key.
 * The factory chooses the collection type per key. For example, with a HashSet factory, adding "x"
 * twice under key 1 keeps one element. Lookups for missing keys yield an empty sequence rather
 * than null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UtilsLite.Extensions;

namespace UtilsLite
{
	namespace Collections
	{
		/// <summary>
		/// Implements an ILookup based on a Dictionary.
		/// </summary>
		public class Lookup<TKey, TElement> : ILookup<TKey, TElement>
		{
			private static readonly Func<ICollection<TElement>> ms_defaultFactory =
					() => new List<TElement>();

			private readonly Func<ICollection<TElement>> m_factory;
			
			private readonly Dictionary<TKey, ICollection<TElement>> m_innerMap = 
				new Dictionary<TKey, ICollection<TElement>>();
			
			public Lookup() : this(ms_defaultFactory)
			{
			}

			public Lookup(Func<ICollection<TElement>> factory)
			{
				// A null factory falls back to List, so m_factory is never null.
				m_factory = factory ?? ms_defaultFactory;
			}

			public void Add(TKey key, TElement elem)
			{
				ICollection<TElement> list;
				if (!m_innerMap.TryGetValue(key, out list)) {
					// A Dictionary rejects a null key, so Add(null, …) throws
					// ArgumentNullException when TKey is a reference type.
					list = m_factory();
					m_innerMap.Add(key, list);
				}
				list.Add(elem);
			}

			public IEnumerator<IGrouping<TKey, TElement>> GetEnumerator()
			{
				foreach (var kvp in m_innerMap) {
					// Each grouping wraps the stored collection itself, so later Adds to that key
					// show up in it.
					yield return new Grouping(kvp.Key, kvp.Value);
				}
			}

			IEnumerator IEnumerable.GetEnumerator()
			{
				return GetEnumerator();
			}

			public bool Contains(TKey key)
			{
				return m_innerMap.ContainsKey(key);
			}

			/// <summary>
			/// Counts keys, not elements.
			/// </summary>
			public int Count
			{
				get { return m_innerMap.Count; }
			}

			public IEnumerable<TElement> this[TKey key]
			{
				get {
					return m_innerMap.ContainsKey(key) ? m_innerMap[key] :
						EmptyList<TElement>.Instance;
				}
			}

			private class Grouping: IGrouping<TKey, TElement>
			{
				private readonly TKey m_key;
				private readonly IEnumerable<TElement> m_elements;

				public Grouping(TKey key, IEnumerable<TElement> elements)
				{
					m_key = key;
					m_elements = elements;
				}

				public IEnumerator<TElement> GetEnumerator()
				{
					return m_elements.GetEnumerator();
				}

				IEnumerator IEnumerable.GetEnumerator()
				{
					return GetEnumerator();
				}

				public TKey Key
				{
					get { return m_key; }
				}
			}
		}
	}
}
