/*
 * Pairs an object with a function that renders its display text and an optional function that
 * yields its identity key. ToString returns the text, while Equals and GetHashCode look only at
 * keys, so wrappers with different text but equal keys count as equal. Text and Key are recomputed
 * from the object on every read, not cached.
 */
using System;
using UtilsLite.Diagnostics;

namespace UtilsLite
{
    public class Stringable<T>
    {
        public Stringable(T obj, Func<T, string> textSelector) :
            this
            (
                obj,
                textSelector,
                null
            )
        {
        }

        public Stringable(T obj, Func<T, string> textSelector, Func<T, object> keySelector)
        {
            Check.That<PreCondition>().WithId("710102000156").IsNotNull(textSelector);
            m_obj = obj;
            m_textSelector = textSelector;
            // Without a key selector the object itself is the key, so equality falls back to the
            // object's own Equals.
            m_keySelector = keySelector ?? (x => x);
        }

        public T Obj
        {
            get { return m_obj; }
        }

        public object Key
        {
            get { return m_keySelector(m_obj); }
        }

        public string Text
        {
            get { return m_textSelector(m_obj); }
        }

        public override string ToString()
        {
            return Text;
        }

        public static implicit operator T(Stringable<T> source)
        {
            Check.That<PreCondition>().WithId("710102000157").IsNotNull(source);

            return
            (
                source.Obj
            );
        }

        public override bool Equals(object obj)
        {
            var other = obj as Stringable<T>;

            if (other == null)
            {
                return false;
            }

            return _Equals(other);
        }

        protected bool _Equals(Stringable<T> other)
        {
            return object.Equals(Key, other.Key);
        }

        public override int GetHashCode()
        {
            if (Key == null)
            {
                // A null key hashes to a fixed value, matching Equals, where object.Equals treats
                // two null keys as equal.
                return int.MinValue;
            }

            return Key.GetHashCode();
        }

        private readonly T m_obj;
        private readonly Func<T, string> m_textSelector;
        private readonly Func<T, object> m_keySelector;
    }
}
