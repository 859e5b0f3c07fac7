using System;
using System.Collections.Generic;

namespace UtilsLite
{
    /// <summary>
    /// A closed interval: both bounds belong to the range.
    /// </summary>
    public class Range<T> : IEquatable<Range<T>> where T : IComparable<T>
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
