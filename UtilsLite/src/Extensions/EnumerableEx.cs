/*
 * Extension methods over IEnumerable<T> that slice, pad, chunk, convert, search and copy
 * sequences. Most methods check their arguments through Check.That<PreCondition>() before doing
 * any work, and many enumerate the source more than once (for example Count() followed by Skip()),
 * so lazy sources are re-evaluated each time. Iterator methods (Repeat, ToChunks, Split) run their
 * checks only when enumeration starts, not when called. IndexOfSequence filters the source to
 * candidate positions first and then relies on _IsSequential to confirm that a matching window
 * occupies consecutive source indices.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;

using UtilsLite.Collections;
using UtilsLite.Diagnostics;

namespace UtilsLite.Extensions
{
	public static class EnumerableEx
	{

        #region Static Methods

        /// <summary>
        /// Returns true when the Second values of the pairs rise by exactly one from each pair to
        /// the next; for example indices 3,4,5 give true, and 3,5 gives false. Empty or single-item
        /// input gives true. The sequence is enumerated twice, once by FirstOrDefault and once by
        /// the loop.
        /// </summary>
        static private bool _IsSequential<T>(IEnumerable<Pair<T, int>> pairs)
        {
            int pos = -1;

            Pair<T, int> last = pairs.FirstOrDefault();

            foreach (Pair<T, int> pair in pairs)
            {
                ++pos;

                // The first pair is skipped because last already holds it, so the comparison
                // starts with the second pair.
                if (pos != 0)
                {
                    if (pair.Second - (last == null ? int.MinValue : last.Second)  != 1)
                    {
                        return false;
                    }
						  last = pair;
                }
            }

            return true;
        }
        #endregion

		#region ToCursor

		public static Cursor<T> ToCursor<T>(this IEnumerable<T> self)
		{
			return new Cursor<T>(self);
		}
		#endregion

		#region Enumerate 
		/// <summary>
		/// Wraps a single value, including null, as a one-item sequence.
		/// </summary>
		public static IEnumerable<T> Enumerate<T>(this T self)
		{
			yield return self;
		}

		#endregion

		#region Repeat
		public static IEnumerable<T> Repeat<T>(this T self, int count)
		{
			// Because this is an iterator, the check runs on the first MoveNext, not at the call.
			// A count of zero or less fails the check.
			Check.That<PreCondition>().WithId("710102000433").IsTrue(count, x => x > 0);

			for (int pos = 0; pos < count; pos++)
			{
				yield return self;
			}
		}
		#endregion

		#region ToChunks
		/// <summary>
		/// Each chunk is whatever cursor.Next(chunkSize) returns, and the loop stops once
		/// cursor.HasNext is false.
		/// </summary>
		public static IEnumerable<IEnumerable<T>> ToChunks<T>(this IEnumerable<T> self, int chunkSize)
		{
			Check.That<PreCondition>().WithId("710102000434").IsNotNull(self);
			Check.That<PreCondition>().WithId("710102000435").IsTrue(chunkSize > 0);

			var cursor = self.ToCursor();

			while (cursor.HasNext)
			{
				yield return cursor.Next(chunkSize);
			}
		}
		#endregion

		#region Split
		/// <summary>
		/// Buffers items into lists of blockSize, for example 5 items with blockSize 2 give [a,b],
		/// [c,d], [e]. The last list may be shorter.
		/// </summary>
		public static IEnumerable<IList<T>> Split<T>(this IEnumerable<T> self, int blockSize)
		{
			Check.That<PreCondition>().WithId("710102000436").IsNotNull(self);
			Check.That<PreCondition>().WithId("710102000437").IsTrue(blockSize > 0);

			var split = new List<T>(blockSize);

			using (var enumerator = self.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					T current = enumerator.Current;
					split.Add(current);

					if (split.Count < blockSize)
					{
						continue;
					}

					yield return split;

					// A new list is created after each yield, so lists already handed to the
					// caller are not changed by later items.
					split = new List<T>(blockSize);
				}
			}

			// Emits the partial final block. An empty source yields nothing.
			if (split.Count > 0)
			{
				yield return split;
			}
		}
		#endregion

		#region ToCommaSeparatedString
		/// <summary>
		/// Uses ";" as the default separator.
		/// </summary>
		public static string ToCommaSeparatedString<T>(this IEnumerable<T> self)
		{
			return self.ToCommaSeparatedString(";");
		}

		public static string ToCommaSeparatedString<T>(this IEnumerable<T> self, string separator)
		{
			return self.ToCommaSeparatedString(separator, null);
		}

		public static string ToCommaSeparatedString<T>(this IEnumerable<T> self, string separator, Func<T, string> converter)
		{
			Check.That<PreCondition>().WithId("710102000438").IsNotNull(self);
			Check.That<PreCondition>().WithId("710102000439").IsNotNull(separator);

			StringBuilder builder = new StringBuilder();

			int pos = 0;

			foreach (var item in self)
			{
				// The separator goes before every item except the first, so three items get two
				// separators.
				if (pos > 0)
				{
					builder.Append(separator);
				}

				if (converter == null)
				{
					builder.CoalesceAppend(item);
				}
				else
				{
					builder.CoalesceAppend(converter(item));
				}

				++pos;
			}

			return builder.ToString();
		}


		public static IEnumerable<T> FromCommaSeparatedString<T>(string value)
		{
			return FromCommaSeparatedString<T>(value, ';', null);
		}

		public static IEnumerable<T> FromCommaSeparatedString<T>(string value, char separator)
		{
			return FromCommaSeparatedString<T>(value, separator, null);
		}

		public static IEnumerable<T> FromCommaSeparatedString<T>(string value, char separator, Func<string, T> converter)
		{
			// A null or empty string gives the shared empty list, not a one-item list holding an
			// empty value.
			if (string.IsNullOrEmpty(value))
			{
				return EmptyList<T>.Instance;
			}

			string[] values = value.Split(separator);
			List<T> l = new List<T>(values.Length);

			Type type = typeof(T);

			foreach (var v in values)
			{
				// Pieces are trimmed before conversion, so " a ; b" gives "a" and "b" for string
				// T.
				string trimmedValue = v.Trim();

				T convertedValue;

				convertedValue = default(T);

				if (converter == null)
				{
					// An empty piece without a converter stays default(T), and the assertion
					// requires T to be a class, so for string T the input "a;;b" gives "a", null,
					// "b".
					if (trimmedValue == string.Empty)
					{
						Check.That<Assertion>().WithId("710102000440").IsTrue(type.IsClass);
					}
					else if (typeof(T) == typeof(string))
					{
						// The cast goes through object because T cannot be cast to string directly
						// in generic code.
						convertedValue = (T)(object)trimmedValue;
					}
					else
					{
						convertedValue = StringEx.ConvertTo<T>(trimmedValue);
					}
				}
				else
				{
					// A supplied converter receives every trimmed piece, including empty ones.
					convertedValue = converter(trimmedValue);
				}

				l.Add(convertedValue);
			}

			return l;
		}
		#endregion

		#region Class methods
		/// <summary>
		/// Unlike IsEmpty, a null sequence is accepted and counts as empty.
		/// </summary>
		public static bool IsNullOrEmpty<T>(this IEnumerable<T> self)
		{
			if (self == null)
			{
				return true;
			}

			return self.IsEmpty();
		}

		public static bool IsEmpty<T>(this IEnumerable<T> self)
		{
			Check.That<PreCondition>().WithId("710102000441").IsNotNull(self);

			// Any() stops at the first item, so this does not enumerate the whole sequence.
			return !self.Any();
		}
		#endregion

		#region ToSet
		public static Set<T> ToSet<T>(this IEnumerable<T> self)
		{
			Check.That<PreCondition>().WithId("710102000442").IsNotNull(self);

			return new Set<T>(self);
		}
		#endregion

		#region ToHashSet
		public static HashSet<T> ToHashSet<T>(this IEnumerable<T> self)
		{
			Check.That<PreCondition>().WithId("710102000443").IsNotNull(self);

			return new HashSet<T>(self);
		}

		public static HashSet<T> ToHashSet<T>(this IEnumerable<T> self, IEqualityComparer<T> comparer)
		{
			Check.That<PreCondition>().WithId("710102000444").IsNotNull(self);
			Check.That<PreCondition>().WithId("710102000445").IsNotNull(comparer);

			return new HashSet<T>(self, comparer);
		}
		#endregion

		#region Each
		/// <summary>
		/// Runs the action eagerly over every item, then returns the same sequence instance, so a
		/// lazy source is enumerated again by whoever consumes the result.
		/// </summary>
		public static IEnumerable<T> Each<T>(this IEnumerable<T> self, Action<T> action)
		{
			Check.That<PreCondition>().WithId("710102000446").IsNotNull(self);
			Check.That<PreCondition>().WithId("710102000447").IsNotNull(action);

			foreach (T v in self)
			{
				action(v);
			}

			return self;
		}
		#endregion

		#region ContainsDuplicates
		public static bool ContainsDuplicates<T>(this IEnumerable<T> self)
		{
			Check.That<PreCondition>().WithId("710102000448").IsNotNull(self);

			Set<T> set = new Set<T>(self);

			// Compares the size of a Set built from the items with the full count, which
			// enumerates the source twice.
			return set.Count != self.Count();
		}
		#endregion

		#region GetDuplicates
		public static Set<T> GetDuplicates<T>(this IEnumerable<T> self)
		{
			Check.That<PreCondition>().WithId("710102000449").IsNotNull(self);

			Set<T> result = new Set<T>();
			Set<T> distinct = new Set<T>();

			// An item goes into result on every occurrence after its first, so an item seen three
			// times is added on its second and third occurrence.
			foreach (T item in self)
			{
				if (distinct.Contains(item))
				{
					result.Add(item);
				}

				distinct.Add(item);
			}

			return result;
		}
		#endregion

		#region NotContainsDuplicates
		public static bool NotContainsDuplicates<T>(this IEnumerable<T> self)
		{
			return !self.ContainsDuplicates();
		}
		#endregion

		#region SubSequence
		/// <summary>
		/// Only startIndex is checked; a negative length makes Take return an empty sequence.
		/// </summary>
		public static IEnumerable<T> SubSequence<T>(this IEnumerable<T> self, int startIndex, int length)
		{
			Check.That<PreCondition>().WithId("710102000450").IsNotNull(self);
			Check.That<PreCondition>().WithId("710102000451").IsTrue(startIndex >= 0);

			return self.Skip(startIndex).Take(length);
		}
		#endregion

		#region LastItems
		public static IEnumerable<T> LastItems<T>(this IEnumerable<T> self, int length)
		{
			Check.That<PreCondition>().WithId("710102000452").IsNotNull(self);
			Check.That<PreCondition>().WithId("710102000453").IsTrue(length >= 0);

			if (length == 0)
			{
				return EmptyList<T>.Instance;
			}

			// For 5 items and length 3, startIndex is 2; for length 7 it is -2 and is clamped to 0
			// below, returning every item.
			int startIndex = self.Count() - length;

			if (startIndex < 0)
			{
				startIndex = 0;
			}

			return self.Skip(startIndex);
		}
		#endregion

		#region FirstItems
		/// <summary>
		/// Asking for more items than exist returns the whole sequence, as Take does.
		/// </summary>
		public static IEnumerable<T> FirstItems<T>(this IEnumerable<T> self, int length)
		{
			Check.That<PreCondition>().WithId("710102000454").IsNotNull(self);
			Check.That<PreCondition>().WithId("710102000455").IsTrue(length >= 0);

			if (length == 0)
			{
				return EmptyList<T>.Instance;
			}

			return self.Take(length);
		}
		#endregion

		#region AsList
		public static IList<T> AsList<T>(this IEnumerable<T> self)
		{
			Check.That<PreCondition>().WithId("710102000456").IsNotNull(self);

			// An existing IList is returned as the same instance, so changes made through the
			// result also change the source.
			IList<T> l = self as IList<T>;

			if (l != null)
			{
				return l;
			}

			return self.ToList();
		}
		#endregion

		#region AsArray
		public static T[] AsArray<T>(this IEnumerable<T> self)
		{
			Check.That<PreCondition>().WithId("710102000457").IsNotNull(self);

			// An existing array is returned itself, not copied.
			T[] a = self as T[];

			if (a != null)
			{
				return a;
			}

			return self.ToArray();
		}
		#endregion

		#region AsCollection
		public static ICollection<T> AsCollection<T>(this IEnumerable<T> self)
		{
			return self.AsCollection(null);
		}

		/// <summary>
		/// An existing ICollection is returned unchanged and the factory is not called; otherwise
		/// the items are added to the factory's new collection, or to a List when no factory is
		/// given.
		/// </summary>
		public static ICollection<T> AsCollection<T>(this IEnumerable<T> self, Func<ICollection<T>> factory)
		{
			Check.That<PreCondition>().WithId("710102000458").IsNotNull(self);

			ICollection<T> c = self as ICollection<T>;

			if (c != null)
			{
				return c;
			}

			if (factory == null)
			{
				return self.ToList();
			}

			ICollection<T> newCollection = factory();

			foreach (T item in self)
			{
				newCollection.Add(item);
			}

			return newCollection;
		}
		#endregion

		#region SwallowCopy
		/// <summary>
		/// This method performs a copy of the IEnumerable elements.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="self"></param>
		/// <returns></returns>
		public static IEnumerable<T> SwallowCopy<T>(this IEnumerable<T> self)
		{
			// ToArray copies the element values into a new array, so reference-type items are
			// shared with the source.
			Check.That<PreCondition>().WithId("710102000459").IsNotNull(self);

			return self.ToArray();
		}
		#endregion

		#region PadRight
		/// <summary>
		/// For 3 items and totalSize 5, two padding items are appended. When count already reaches
		/// totalSize, the original sequence is returned uncopied. Repeat's count &gt; 0 check holds
		/// here because count &lt; totalSize.
		/// </summary>
		public static IEnumerable<T> PadRight<T>(this IEnumerable<T> self, int totalSize, T paddingItem = default(T))
		{
			Check.That<PreCondition>().WithId("710102000500").IsNotNull(self);
			Check.That<PreCondition>().WithId("710102000501").IsTrue(totalSize > 0);

			int count = self.Count();

			if (count >= totalSize)
			{
				return self;
			}

			List<T> l = new List<T>(totalSize);

			l.AddRange(self);
			l.AddRange(paddingItem.Repeat(totalSize - count));

			return l;
		}
		#endregion

		#region PadLeft
		/// <summary>
		/// Mirrors PadRight but puts the padding before the items. For 2 items and totalSize 5,
		/// three padding items come first. Unlike PadRight, paddingItem has no default.
		/// </summary>
		public static IEnumerable<T> PadLeft<T>(this IEnumerable<T> self, int totalSize, T paddingItem)
		{
			Check.That<PreCondition>().WithId("710102000502").IsNotNull(self);
			Check.That<PreCondition>().WithId("710102000503").IsTrue(totalSize > 0);

			int count = self.Count();

			if (count >= totalSize)
			{
				return self;
			}

			List<T> l = new List<T>(totalSize);

			l.AddRange(paddingItem.Repeat(totalSize - count));
			l.AddRange(self);

			return l;
		}
		#endregion

		#region Right
		public static IEnumerable<T> Right<T>(this IEnumerable<T> self, int length)
		{
			return self.LastItems(length);
		}
		#endregion

		#region Left
		public static IEnumerable<T> Left<T>(this IEnumerable<T> self, int length)
		{
			return self.FirstItems(length);
		}
		#endregion

		#region IsEven
		/// <summary>
		/// Counts every item, so the whole source is enumerated.
		/// </summary>
		public static bool IsEven<T>(this IEnumerable<T> self)
		{
			Check.That<PreCondition>().WithId("710102000504").IsNotNull(self);

			int count = self.Count();

			return (count % 2 == 0);
		}
		#endregion

		#region UnrollCircularQueue
		/// <summary>
		/// Unroll a circular queue.
		/// 
		/// Doesn't work with empty Collections.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="self"></param>
		/// <param name="headIndex"></param>
		/// <returns></returns>
		public static IEnumerable<T> UnrollCircularQueue<T>(this IEnumerable<T> self, int headIndex)
		{
			// For empty input no headIndex can satisfy both 0 <= headIndex and headIndex < 0, so
			// the checks fail.
			Check.That<PreCondition>().WithId("710102000505").IsNotNull(self);
			Check.That<PreCondition>().WithId("710102000506").IsTrue(headIndex >= 0);
			Check.That<PreCondition>().WithId("710102000507").IsTrue(headIndex < self.Count());

			T[] array = self.ToArray();

			List<T> l = new List<T>();

			// Copies from the head to the end, then wraps to the start. For items [a,b,c,d,e] and
			// headIndex 2 the result is [c,d,e,a,b].
			for (int idx = headIndex; idx < array.Length; ++idx)
			{
				l.Add(array[idx]);
			}

			for (int idx = 0; idx < headIndex; ++idx)
			{
				l.Add(array[idx]);
			}

			Check.That<PostCondition>().WithId("710102000508").IsTrue(l.Count == array.Length);

			return l;
		}
		#endregion

		#region PropertyName
		/// <summary>
		/// This method returns the name of the property of a particular expression.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <typeparam name="TResult"></typeparam>
		/// <param name="self"></param>
		/// <param name="expression"></param>
		/// <returns>The name of the property is returned. Or null.</returns>
		public static string PropertyName<T, TResult>(this IEnumerable<T> self, Expression<Func<T, TResult>> expression)
		{
			// The sequence is only checked for null and used to infer T; its items are never read.
			Check.That<PreCondition>().WithId("710102000509").IsNotNull(self);
			Check.That<PreCondition>().WithId("710102000510").IsNotNull(expression);
			Check.That<PreCondition>().WithId("710102000511").IsTrue(expression.Body.NodeType == ExpressionType.MemberAccess);

			MemberExpression me = (MemberExpression)expression.Body;

			// A member access that resolves to a field, not a property, gives null.
			if (!(me.Member is PropertyInfo))
			{
				return null;
			}

			return me.Member.Name;
		}
		#endregion

		#region ContainsSequence
		/// <summary>
		/// This method checks if one collection contains another collection.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="self"></param>
		/// <param name="otherSequence"></param>
		/// <returns></returns>
		public static bool ContainsSequence<T>(this IEnumerable<T> self, IEnumerable<T> otherSequence)
        {
            return self.IndexOfSequence(otherSequence) != -1;
        }

        /// <summary>
        /// This method verifies if a collection contains the entire content of the other collection.
        /// 
        /// If the contents are verified, then the first index position is returned.
        /// 
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="self"></param>
        /// <param name="otherSequence"></param>
        /// <returns></returns>
        public static int IndexOfSequence<T>(this IEnumerable<T> self, IEnumerable<T> otherSequence)
        {
            Check.That<PreCondition>().WithId("710102000512").IsNotNull(self);

            Check.That<PreCondition>().WithId("710102000513").IsNotNull(otherSequence);

            // Builds a set of the wanted items so positions whose item cannot be part of a match
            // are dropped before any window comparison.
            Set<T> otherSet = otherSequence.ToSet();

            // remove as many elements as possible only with element existence tests.

            IEnumerable<Pair<T, int>> pairs = self.Select((x, i) => new Pair<T, int>(x, i));

            pairs = pairs.Where(p => otherSet.Contains(p.First));

            int size = otherSequence.Count();

            // An empty sequence to find counts as found at index 0.
            if (size == 0)
            {
                return 0;
            }

            // For self [x,a,b,y,a,b] and other [a,b], the filtered pairs are
            // (a,1),(b,2),(a,4),(b,5), so finalIdx is 4-2=2 and the first window already matches
            // at source index 1.
            int finalIdx = pairs.Count() - size;

            for (int idx = 0; idx <= finalIdx; ++idx)
            {
                // pairs is a lazy query, so each Skip/Take re-runs the Select and Where over self.
                IEnumerable<Pair<T, int>> currentSequence = pairs.Skip(idx).Take(size);

                if (currentSequence.Select(x => x.First).SequenceEqual(otherSequence))
                {
                    // Items that match in the filtered list can still come from separate places in
                    // self, for example [a,x,b] filters to (a,0),(b,2); only consecutive indices
                    // count as a match.
                    if (_IsSequential<T>(currentSequence))
                    {
                        return currentSequence.First().Second;                        
                    }
                }
            }

            return -1;
        }
        #endregion

        #region IndexOf
        /// <summary>
        /// Return the index position of an item that is in the collection.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="self"></param>
        /// <returns>-1 if not found</returns>
        public static int IndexOf<T>(this IEnumerable<T> self, T itemToFind)
        {
            return self.IndexOf(itemToFind, null);
        }

        public static int IndexOf<T>(this IEnumerable<T> self, T itemToFind, Func<T, T, bool> equalityComparer)
        {
            Check.That<PreCondition>().WithId("710102000514").IsNotNull(self);

            int pos = -1;

            if (equalityComparer == null)
            {
                foreach (T item in self)
                {
                    ++pos;

                    // object.Equals treats two nulls as equal and otherwise calls the item's
                    // Equals.
                    if (object.Equals(item, itemToFind))
                    {
                        return pos;
                    }
                }
            }
            else
            {
                foreach (T item in self)
                {
                    ++pos;

                    // The comparer receives the searched-for item first and the sequence item
                    // second.
                    if (equalityComparer(itemToFind, item))
                    {
                        return pos;
                    }
                }
            }

            return -1;
        }

        public static int IndexOf<T>(this IEnumerable<T> self, Func<T, bool> predicate)
        {
            // Both checks are chained on one precondition, each with its own id.
            Check.That<PreCondition>()
                .WithId("161117085939").IsNotNull(self)
                .WithId("161117085923").IsNotNull(predicate)                
                ;

            int pos = -1;

            foreach (T item in self)
            {
                ++pos;

                if (predicate(item))
                {
                    return pos;
                }
            }

            return -1;
        }
        #endregion

        #region Concat
        public static IEnumerable<T> Concat<T>(this IEnumerable<T> self, params T[] args)
        {
            Check.That<PreCondition>().WithId("710102000515").IsNotNull(self);
            Check.That<PreCondition>().WithId("710102000516").IsNotNull(args);

            // With no extra arguments the original sequence is returned, not a wrapper around it.
            if (args.IsEmpty())
            {
                return self;
            }

            // The cast makes the call bind to Enumerable.Concat instead of this method.
            return self.Concat((IEnumerable<T>)args);
        }
        #endregion

        #region EmptyIfNull
        /// <summary>
        /// Given a null sequence return a empty sequence.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="self"></param>
        /// <returns></returns>
        public static IEnumerable<T> EmptyIfNull<T>(this IEnumerable<T> self)
        {
            // Lets callers use foreach on a possibly null sequence; the empty result is the shared
            // EmptyList instance.
            if (self == null)
            {
                return EmptyList<T>.Instance;
            }

            return self;
        }
        #endregion
    }
}
