using System;

namespace UtilsLite
{
    /// <summary>
    /// A value that can be given once only. Until then Value reads the initial value, after a
    /// chance for derived classes to initialize it lazily.
    /// </summary>
    public class SettableOnce<T>
    {
        private readonly object m_sync = new object();
        private T m_value;
        private bool m_isSet;

        public SettableOnce()
        {
        }

        public SettableOnce(T initialValue)
        {
            m_value = initialValue;
        }

        /// <summary>
        /// True once a value was given.
        /// </summary>
        public bool Initialized
        {
            get { return m_isSet; }
        }

        /// <summary>
        /// Raised once, when the value is given.
        /// </summary>
        public event EventHandler Changed;

        /// <summary>
        /// Setting a value that was already set throws InvalidOperationException.
        /// </summary>
        public T Value
        {
            get
            {
                if (!m_isSet)
                {
                    _DoLazyInitialize();
                }
                return m_value;
            }
            set
            {
                if (!TryInitialize(value))
                {
                    throw new InvalidOperationException("The value of " + GetType().Name + " is already set");
                }
            }
        }

        public T _
        {
            get { return Value; }
        }

        public T Instance
        {
            get { return Value; }
        }

        public T Get()
        {
            return Value;
        }

        /// <summary>
        /// Returns false, and leaves the value unchanged, when it was already set.
        /// </summary>
        public bool TryInitialize(T value)
        {
            lock (m_sync)
            {
                if (m_isSet)
                {
                    return false;
                }
                m_value = value;
                m_isSet = true;
            }
            var handler = Changed;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
            return true;
        }

        protected virtual void _DoLazyInitialize()
        {
        }

        public static implicit operator T(SettableOnce<T> source)
        {
            return (source != null) ? source.Value : default(T);
        }

        public override string ToString()
        {
            var value = Value;
            return value == null ? string.Empty : value.ToString();
        }
    }
}
