/*
 * A mutable pair with value equality: two pairs are equal when both parts are equal by their
 * default comparers, and no pair equals null.
 */
using System;
using System.Collections.Generic;

namespace UtilsLite
{
    public class Pair<TFirst, TSecond> : IEquatable<Pair<TFirst, TSecond>>
    {
        public Pair()
        {
        }

        public Pair(TFirst first, TSecond second)
        {
            First = first;
            Second = second;
        }

        public TFirst First { get; set; }
        public TSecond Second { get; set; }

        public bool Equals(Pair<TFirst, TSecond> other)
        {
            if (ReferenceEquals(other, null)) return false;
            return EqualityComparer<TFirst>.Default.Equals(First, other.First)
                && EqualityComparer<TSecond>.Default.Equals(Second, other.Second);
        }

        public override bool Equals(object obj)
        {
            // An object that is not a Pair with the same type arguments becomes null through the
            // cast, which gives false.
            return Equals(obj as Pair<TFirst, TSecond>);
        }

        public override int GetHashCode()
        {
            // Both parts can be set, so the hash changes when they do; a pair changed while it is
            // a key in a set or dictionary can no longer be found there.
            return EqualityComparer<TFirst>.Default.GetHashCode(First) * 397
                ^ EqualityComparer<TSecond>.Default.GetHashCode(Second);
        }

        public override string ToString()
        {
            return "(" + First + ", " + Second + ")";
        }
    }
}
