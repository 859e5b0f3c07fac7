/*
 * Pairs a value with display text in a Java object so it can be held by an Android adapter, which
 * shows ToString. Equality and hashing use only the value, so items with different text but equal
 * values match.
 */
using System.Collections.Generic;
using Java.Lang;

namespace BrineNex.Mobile.Infrastructure
{
    public class SpinnerItem<TValue> : Object
    {
        private readonly TValue m_value;
        private readonly string m_text;

        public SpinnerItem(TValue value, string text)
        {
            m_value = value;
            m_text = text;
        }

        #region [  Properties  ]

        public TValue Value => m_value;

        #endregion

        public override string ToString()
        {
            return m_text;
        }

        public override bool Equals(Object obj)
        {
            var rhs = obj as SpinnerItem<TValue>;
            if (rhs == null) return false;
            return EqualityComparer<TValue>.Default.Equals(m_value, rhs.m_value);
        }

        public override int GetHashCode()
        {
            return EqualityComparer<TValue>.Default.GetHashCode(m_value);
        }
    }
}
