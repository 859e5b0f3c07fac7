using System;
using System.Collections.Generic;

namespace UtilsLite
{
    /// <summary>
    /// A closed interval: both bounds belong to the range. Empty is the range that holds nothing.
    /// </summary>
    public class Range<T> : IEquatable<Range<T>>, IComparable<Range<T>> where T : IComparable<T>
    {
        public static readonly Range<T> Empty = new Range<T>();

        private readonly bool m_isEmpty;

        private Range()
        {
            m_isEmpty = true;
        }

        public Range(T lowerBound, T upperBound)
        {
            LowerBound = lowerBound;
            UpperBound = upperBound;
        }

        public T LowerBound { get; private set; }
        public T UpperBound { get; private set; }

        public bool IsEmpty()
        {
            return m_isEmpty;
        }

        public bool Contains(T value)
        {
            return !m_isEmpty && LowerBound.CompareTo(value) <= 0 && UpperBound.CompareTo(value) >= 0;
        }

        /// <summary>
        /// Whether other lies wholly inside this range.
        /// </summary>
        public bool Contains(Range<T> other)
        {
            return !other.m_isEmpty && Contains(other.LowerBound) && Contains(other.UpperBound);
        }

        public bool IsContainedBy(Range<T> other)
        {
            return other.Contains(this);
        }

        /// <summary>
        /// Whether the two ranges share at least one value.
        /// </summary>
        public bool Overlaps(Range<T> other)
        {
            return !m_isEmpty && !other.m_isEmpty
                && LowerBound.CompareTo(other.UpperBound) <= 0 && other.LowerBound.CompareTo(UpperBound) <= 0;
        }

        /// <summary>
        /// The values both ranges hold; null when they do not overlap.
        /// </summary>
        public Range<T> Intersect(Range<T> other)
        {
            if (!Overlaps(other))
            {
                return null;
            }
            var lower = LowerBound.CompareTo(other.LowerBound) >= 0 ? LowerBound : other.LowerBound;
            var upper = UpperBound.CompareTo(other.UpperBound) <= 0 ? UpperBound : other.UpperBound;
            return new Range<T>(lower, upper);
        }

        /// <summary>
        /// The values both ranges hold; Empty when they do not overlap.
        /// </summary>
        public Range<T> IntersectOrEmpty(Range<T> other)
        {
            return Intersect(other) ?? Empty;
        }

        /// <summary>
        /// The smallest range that holds both ranges.
        /// </summary>
        public Range<T> Union(Range<T> other)
        {
            if (m_isEmpty)
            {
                return other;
            }
            if (other.m_isEmpty)
            {
                return this;
            }
            var lower = LowerBound.CompareTo(other.LowerBound) <= 0 ? LowerBound : other.LowerBound;
            var upper = UpperBound.CompareTo(other.UpperBound) >= 0 ? UpperBound : other.UpperBound;
            return new Range<T>(lower, upper);
        }

        /// <summary>
        /// Whether the two ranges touch: the later one starts where the earlier one ends.
        /// </summary>
        public virtual bool IsContiguousWith(Range<T> other)
        {
            var first = CompareTo(other) <= 0 ? this : other;
            var second = ReferenceEquals(first, this) ? other : this;
            return first.UpperBound.CompareTo(second.LowerBound) == 0;
        }

        /// <summary>
        /// Orders by lower bound, then by upper bound.
        /// </summary>
        public int CompareTo(Range<T> other)
        {
            if (ReferenceEquals(other, null)) return 1;
            var diff = LowerBound.CompareTo(other.LowerBound);
            return diff != 0 ? diff : UpperBound.CompareTo(other.UpperBound);
        }

        public bool Equals(Range<T> other)
        {
            if (ReferenceEquals(other, null)) return false;
            if (m_isEmpty || other.m_isEmpty) return m_isEmpty == other.m_isEmpty;
            return EqualityComparer<T>.Default.Equals(LowerBound, other.LowerBound)
                && EqualityComparer<T>.Default.Equals(UpperBound, other.UpperBound);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as Range<T>);
        }

        public override int GetHashCode()
        {
            if (m_isEmpty) return 0;
            return EqualityComparer<T>.Default.GetHashCode(LowerBound) * 397
                ^ EqualityComparer<T>.Default.GetHashCode(UpperBound);
        }

        public override string ToString()
        {
            return m_isEmpty ? "[]" : "[" + LowerBound + ", " + UpperBound + "]";
        }
    }
}
