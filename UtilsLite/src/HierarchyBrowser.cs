/*
 * Indexes a flat sequence of parent-linked elements into a tree that can be queried without
 * walking the elements again. The constructor makes one pass and fills three structures: the
 * top-level elements, a map from each parent to its direct children in input order, and a map from
 * each non-top element to its topmost ancestor. After that, the query methods only read those
 * structures.
 */
using System.Collections.Generic;
using System.Linq;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;

namespace UtilsLite
{
	namespace Collections
	{
		public class HierarchyBrowser<T> : IHierarchyBrowser<T> where T: class
		{
			private readonly List<T> m_roots = new List<T>();

			/// <summary>
			/// Parents with no children never get a key here, so a missing key means a leaf.
			/// </summary>
			private readonly Dictionary<T, List<T>> m_childrenMap = new Dictionary<T, List<T>>();

			/// <summary>
			/// Only elements that have a parent are keys, so RootOf on a top-level or unknown
			/// element throws KeyNotFoundException from the indexer.
			/// </summary>
			private readonly Dictionary<T, T> m_rootMap = new Dictionary<T, T>();

			public HierarchyBrowser(IEnumerable<IHierarchyElement<T>> elements)
			{
				Check.That<PreCondition>()
				     .WithId("710102000227")
				     .IsNotNull(elements);
				foreach (var e in elements) {
					if (e.Parent == null)
						m_roots.Add(e.Self);
					else {
						// Add throws ArgumentException if the same element appears twice with a
						// parent.
						m_rootMap.Add(e.Self, _RootOf(e));
						List<T> list;
						if (!m_childrenMap.TryGetValue(e.Parent, out list)) {
							list = new List<T>();
							m_childrenMap.Add(e.Parent, list);
						}
						list.Add(e.Self);
					}
				}
			}

			private T _RootOf(IHierarchyElement<T> elem)
			{
				Check.That<PreCondition>().WithId("710102000228").IsNotNull(elem);
				Check.That<PreCondition>().WithId("710102000229").IsNotNull(elem.Parent);

				T r = null;
				// Each ancestor is cast to IHierarchyElement<T> to reach its Parent, and the last
				// non-null one is the root; for the chain D→B→A, r ends as A.
				for (T p = elem.Parent; p != null; p = ((IHierarchyElement<T>)p).Parent) {
					r = p;
				}
				Check.That<PostCondition>().WithId("710102000230").IsNotNull(r);

				return r;
			}

			public IEnumerable<T> Roots()
			{
				return m_roots;
			}

			public IEnumerable<T> Children(T parent)
			{
				Check.That<PreCondition>()
				     .WithId("710102000231")
				     .IsNotNull(parent);
				List<T> list;
				m_childrenMap.TryGetValue(parent, out list);

				return list ?? EmptyList<T>.Instance; // null is not allowed
			}

			/// <summary>
			/// Lazy, depth-first, pre-order traversal: for A with children B and C, where B has
			/// child D, it yields B, D, C.
			/// </summary>
			public IEnumerable<T> Descendants(T parent)
			{
				Check.That<PreCondition>().WithId("710102000232").IsNotNull(parent);
				List<T> list;
				if (!m_childrenMap.TryGetValue(parent, out list))
					yield break;
				foreach (var p in list) {
					yield return p;
					foreach (var d in Descendants(p)) {
						yield return d;
					}
				}
			}

			public bool IsLeaf(T element)
			{
				return Children(element).IsEmpty();
			}

			public bool HasChildren(T element)
			{
				return Children(element).Any();
			}

			public T RootOf(T element)
			{
				Check.That<PreCondition>().WithId("710102000233").IsNotNull(element);

				return m_rootMap[element];
			}
		}
	}
}
