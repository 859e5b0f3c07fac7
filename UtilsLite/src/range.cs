/*
 * Factory that infers the type argument for Range; the one-argument form builds a range whose
 * lower and upper bounds are the same value.
 */
using System;

namespace UtilsLite
{
    public static class Range
    {
        public static Range<T> Create<T>(T lowerBound, T upperBound) where T : IComparable<T>
        {
            return
            (
                new Range<T>(lowerBound, upperBound)
            );
        }

        public static Range<T> Create<T>(T bound) where T : IComparable<T>
        {
            return Create(bound, bound);
        }
    }
}
