using System;
using System.Collections.Generic;
using System.Linq;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;

namespace UtilsLite
{
	namespace Collections
	{
		/// <typeparam name="TContent">The type of the item content.</typeparam>
		/// <typeparam name="TId">The type of the identifier.</typeparam>
		/// <typeparam name="TTimestam">The clock's type, should be IComparable.</typeparam>
		public class MergeManager<TContent, TId, TTimestam>
				where TTimestam: IComparable<TTimestam>
		{
			private readonly IMergePolicy<TContent, TId, TTimestam> m_mergePolicy;

			private readonly Func<ICollection<IMergeableItem<TContent, TId, TTimestam>>> m_collectionFactory;

			public MergeManager(IMergePolicy<TContent, TId, TTimestam> mergePolicy = null,
					Func<ICollection<IMergeableItem<TContent, TId, TTimestam>>> collectionFactory = null)
			{
				m_mergePolicy = mergePolicy ?? new LastWinMergePolicy<TContent, TId, TTimestam>();
				m_collectionFactory = collectionFactory ??
					(() => new List<IMergeableItem<TContent, TId, TTimestam>>());
			}

			/// <summary>
			/// Deduplicates each side first, then merges ids found on both sides with the policy;
			/// right-side items come first, then left-only items.
			/// </summary>
			public ICollection<IMergeableItem<TContent, TId, TTimestam>> Merge(
				IEnumerable<IMergeableItem<TContent, TId, TTimestam>> left,
                IEnumerable<IMergeableItem<TContent, TId, TTimestam>> right)
			{
				Check.That<PreCondition>()
					.WithId("160706091829").IsNotNull(left)
					.WithId("160706091844").IsNotNull(right);
				var ret = m_collectionFactory();
			
				left = Merge(left);
				right = Merge(right);

				// ToDictionary throws on duplicate ids, so the per-side Merge above must run
				// first.
				var lmap = left.ToDictionary(x => x.Id); // left clean of duplicates
				var rmap = right.ToDictionary(x => x.Id); // right clean of duplicates

				// find items in right but not in left
				foreach (var r in right) {
					if (!lmap.ContainsKey(r.Id))
						ret.Add(r);
					else {
						// item exists in both left and right, what to do?
						var l = lmap[r.Id];
						// Left is always passed as the first argument, right as the second, so the
						// policy can favour one side.
						var m = m_mergePolicy.Merge(l, r);
						ret.Add(m);
					}
				}

				// find items in left but not in right
				foreach (var l in left) {
					if (!rmap.ContainsKey(l.Id))
						ret.Add(l); // item only in left, so add it to the merged result
				}

				return ret;
			}

			/// <summary>
			/// Folds items sharing an id into one, in input order: with a, b, c on one id the
			/// result is Merge(Merge(a, b), c).
			/// </summary>
			public ICollection<IMergeableItem<TContent, TId, TTimestam>> Merge(
					IEnumerable<IMergeableItem<TContent, TId, TTimestam>> list)
			{
				Check.That<PreCondition>().WithId("160706100020").IsNotNull(list);
				
				var ret = m_collectionFactory();
				var retMap = new Dictionary<TId, IMergeableItem<TContent, TId, TTimestam>>();
				foreach (var item in list) {
					if (!retMap.ContainsKey(item.Id))
						retMap.Add(item.Id, item);
					else {
						var theOther = retMap[item.Id];
						retMap[item.Id] = m_mergePolicy.Merge(theOther, item); // merge dup
					}
				}
				// Result order follows Dictionary enumeration, not input order.
				ret.AddRange(retMap.Values);
				
				return ret;
			}

			/// <summary>
			/// A null or empty argument array gives an empty collection; the sequences are joined
			/// and folded as one list.
			/// </summary>
			public ICollection<IMergeableItem<TContent, TId, TTimestam>> Merge(
					params IEnumerable<IMergeableItem<TContent, TId, TTimestam>>[] args)
			{
				if (args.IsNullOrEmpty())
					return m_collectionFactory();
				var joined = args.SelectMany(x => x);
				return Merge(joined);
			}
		}
	}
}
