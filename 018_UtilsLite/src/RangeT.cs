using System;
using System.Collections.Generic;

namespace UtilsLite
{
    /// <summary>
    /// A closed interval: both bounds belong to the range.
    /// </summary>
    public class Range<T> : IEquatable<Range<T>>, IComparable<Range<T>> where T : IComparable<T>
    {
        public Range(T lowerBound, T upperBound)
        {
            LowerBound = lowerBound;
            UpperBound = upperBound;
        }

        public T LowerBound { get; private set; }
        public T UpperBound { get; private set; }

        public bool Contains(T value)
        {
            return LowerBound.CompareTo(value) <= 0 && UpperBound.CompareTo(value) >= 0;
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
            return EqualityComparer<T>.Default.Equals(LowerBound, other.LowerBound)
                && EqualityComparer<T>.Default.Equals(UpperBound, other.UpperBound);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as Range<T>);
        }

        public override int GetHashCode()
        {
            return EqualityComparer<T>.Default.GetHashCode(LowerBound) * 397
                ^ EqualityComparer<T>.Default.GetHashCode(UpperBound);
        }

        public override string ToString()
        {
            return "[" + LowerBound + ", " + UpperBound + "]";
        }
    }
}
