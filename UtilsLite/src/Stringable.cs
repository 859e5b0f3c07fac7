/*
 * Factory methods that infer the type argument for Stringable; in the two-argument form the given
 * selector renders the text and the object itself is the key.
 */
using System;

namespace UtilsLite
{
    public static class Stringable
    {
        public static Stringable<T> Create<T>(T obj, Func<T, string> keySelector)
        {
            return new Stringable<T>(obj, keySelector);
        }

        public static Stringable<T> Create<T>(T obj, Func<T, string> textSelector, Func<T, object> keySelector)
        {
            return new Stringable<T>(obj, textSelector, keySelector);
        }
    }
}
