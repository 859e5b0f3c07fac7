/*
 * Keeps a collection of distinct items in a dictionary that maps each item to itself, and adds set
 * operations on top of it. Every change goes through Add, Clear or Remove, so each one first calls
 * _CheckNotFrozen. Union and Intersect build new, unfrozen sets and leave both inputs as they are.
 * Equality between sets ignores order, and the subset checks are built on Intersect and Equals.
 */
namespace UtilsLite.Collections
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using UtilsLite.Diagnostics;
    using UtilsLite.Extensions;
    public class Set<T> : FreezableObj, ICollection<T>, IEnumerable<T>
    {
        /// <summary>
        /// Each item is stored as both key and value, so lookups use the key and enumeration and
        /// CopyTo read Values.
        /// </summary>
        private readonly Dictionary<T, T> m_innerMap;

        public Set()
        {
            m_innerMap = new Dictionary<T, T>();
        }

        public Set(int capacity)
        {
            Check.That<PreCondition>()
                .WithId("710102000242")
                    .IsTrue(capacity >= 0);

            m_innerMap = new Dictionary<T, T>(capacity);
        }

        /// <summary>
        /// Count() enumerates the source once to size the dictionary, and the loop enumerates it a
        /// second time. The capacity counts duplicates, and Add drops them.
        /// </summary>
        public Set(IEnumerable<T> enumerable)
        {
            Check.That<PreCondition>()
                .WithId("710102000243")
                    .IsNotNull(enumerable);

            m_innerMap = new Dictionary<T, T>(enumerable.Count());

            foreach (var item in enumerable)
                this.Add(item);
        }

        /// <summary>
        /// Hides the base Freeze and casts its result back to Set&lt;T&gt;, so callers can keep
        /// using set members without a cast.
        /// </summary>
        public new Set<T> Freeze()
        {
            return (Set<T>)base.Freeze();
        }

        public Set<T> Union(Set<T> other)
        {
            Check.That<PreCondition>()
                .WithId("710102000244")
                    .IsNotNull(other);

            // Copying this first means the result holds every item of this, and Add then skips any
            // item of other already present.
            var result = new Set<T>(this);

            foreach (var item in other)
                result.Add(item);

            return result;
        }

        public Set<T> Intersect(Set<T> other)
        {
            Check.That<PreCondition>()
                .WithId("710102000245")
                    .IsNotNull(other);

            var result = new Set<T>();

            foreach (var item in this)
            {
                if (other.Contains(item))
                    result.Add(item);
            }

            return result;
        }

        public void AddRange(IEnumerable<T> enumerable)
        {
            Check.That<PreCondition>()
                .WithId("710102000246")
                    .IsNotNull(enumerable);

            _CheckNotFrozen();

            foreach (var item in enumerable)
                this.Add(item);
        }

        /// <summary>
        /// True when other is a subset of this. For this {1,2,3} and other {2,3}, the intersection
        /// is {2,3}, which equals other.
        /// </summary>
        public bool Contains(Set<T> other)
        {
            Check.That<PreCondition>()
                .WithId("710102000247")
                    .IsNotNull(other);

            return this.Intersect(other).Equals(other);
        }

        public bool IsContainedBy(Set<T> other)
        {
            Check.That<PreCondition>()
                .WithId("710102000248")
                    .IsNotNull(other);

            // True when this is a subset of other, because only then does the intersection keep
            // all of this.
            return this.Intersect(other).Equals(this);
        }

        public List<T> ToList()
        {
            // Pre-sizing to Count lets AddRange fill the list without growing it.
            var list = new List<T>(this.Count);
            list.AddRange(this);
            return list;
        }

        #region ICollection<T> implementation

        public void Add(T item)
        {
            Check.That<PreCondition>()
                .WithId("710102000249")
                    .IsNotNull(item);

            _CheckNotFrozen();

            // Because of this check, a duplicate Add leaves the set unchanged and raises nothing.
            if (m_innerMap.ContainsKey(item) == false)
                m_innerMap.Add(item, item);
        }

        public void Clear()
        {
            _CheckNotFrozen();

            m_innerMap.Clear();
        }

        public bool Contains(T item)
        {
            return m_innerMap.ContainsKey(item);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            m_innerMap.Values.CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get
            {
                return m_innerMap.Count;
            }
        }

        /// <summary>
        /// Reports read-only only once the set is frozen.
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                return IsFrozen;
            }
        }

        public bool Remove(T item)
        {
            _CheckNotFrozen();

            return m_innerMap.Remove(item);
        }

        #endregion ICollection<T> implementation

        #region IEnumerable<T> implementation


        public IEnumerator<T> GetEnumerator()
        {
            return m_innerMap.Values.GetEnumerator();
        }

        #endregion IEnumerable<T> implementation

        #region IEnumerable implementation

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        #endregion IEnumerable implementation

        #region Overriden methods

        public override bool Equals(object obj)
        {
            var set = obj as Set<T>;

            if ((object)set == null)
                return false;

            // Items are distinct, so with equal counts, finding each item of this in set is enough
            // to prove both sets hold the same items.
            if (this.Count != set.Count)
                return false;

            return this.All(set.Contains);
        }

        public override int GetHashCode()
        {
            // XOR does not depend on order, so equal sets give equal hashes whatever order they
            // enumerate in. An empty set hashes to 0.
            int retVal = 0;

            foreach (var item in this)
            {
                retVal ^= item.GetHashCode();
            }

            return retVal;
        }

        public override string ToString()
        {
            return "Count = {0}".FormatMe(Count);
        }

        #endregion Overriden methods

        #region operators

        public static bool operator ==(Set<T> first, Set<T> second)
        {
            // Also covers both being null, which counts as equal.
            if (ReferenceEquals(first, second))
                return true;

            // The cast to object keeps this null test from calling this operator again.
            if ((object)first == null)
                return false;

            if ((object)second == null)
                return false;

            return first.Equals(second);
        }

        public static bool operator !=(Set<T> first, Set<T> second)
        {
            return (first == second) == false;
        }

        #endregion operators
    }
}
