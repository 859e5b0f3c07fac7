/*
 * Provides lists that are compared by content rather than by reference. The single-type list
 * equals any sequence with the same items in the same order. The key-value list compares and
 * hashes only its keys, in order, and looks values up by key. An extension wraps any sequence in
 * the single-type list.
 */
using System.Collections.Generic;
using System.Linq;
using UtilsLite;

namespace BrineNex.Mobile.Presentation.Infrastructure
{
	public class CompareableList<T> : List<T>
	{
		public CompareableList() { }

		public CompareableList(int capacity)
			: base(capacity)
		{ }

		public CompareableList(IEnumerable<T> items)
			: base(items)
		{ }

		/// <summary>
		/// Order counts, so [1,2] and [2,1] are not equal.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (ReferenceEquals(this, obj)) return true;

			var other = obj as IEnumerable<T>;
			if (other == null) return false;

			return this.SequenceEqual(other);
		}

		public override int GetHashCode()
		{
			// try multiplying hash codes using prime to reduce collisions
			var hash = 17;
			// An empty list hashes to 17. One item hashing to 5 gives 17*397 = 6749, and 6749 ^ 5
			// = 6744.
			foreach (var x in this)
				hash = hash * 397 ^ x.GetHashCode();

			return hash;
		}
	}

	public class CompareableList<TKey, TValue> : List<KeyValuePair<TKey, TValue>>
	{
		public CompareableList() { }

		public CompareableList(int capacity)
			: base(capacity)
		{ }

		public CompareableList(IEnumerable<KeyValuePair<TKey, TValue>> items)
			: base(items)
		{ }

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(this, obj)) return true;

			var other = obj as IEnumerable<KeyValuePair<TKey, TValue>>;
			if (other == null) return false;

			return this.Select(x => x.Key).SequenceEqual(other.Select(x => x.Key));
		}

		public override int GetHashCode()
		{
			// try multiplying hash codes using prime to reduce collisions
			var hash = 17;
			foreach (var x in this.Select(x => x.Key))
				hash = hash * 397 ^ x.GetHashCode();

			return hash;
		}

		/// <summary>
		/// Scans in list order. With duplicate keys the first match wins, and no match yields None.
		/// </summary>
		public Option<TValue> TryGetValueForKey(TKey key)
		{
			var matches = this.Where(x => x.Key.Equals(key));
			if (!matches.Any()) return Option<TValue>.None;

			return Option<TValue>.Some(matches.First().Value);
		}
	}

	public static class CompareableListExtensions
	{
		public static CompareableList<T> ToCompareableList<T>(this IEnumerable<T> self)
		{
			return new CompareableList<T>(self);
		}
	}
}
