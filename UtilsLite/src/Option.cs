using System;

namespace UtilsLite
{
    /// <summary>
    /// A value that may be missing. The default instance is None.
    /// </summary>
    public struct Option<T> : IOption
    {
        private readonly T m_value;
        private readonly bool m_isDefined;

        private Option(T value)
        {
            m_value = value;
            m_isDefined = true;
        }

        public static Option<T> None
        {
            get { return default(Option<T>); }
        }

        public static Option<T> Some(T value)
        {
            return new Option<T>(value);
        }

        public bool IsDefined
        {
            get { return m_isDefined; }
        }

        public bool IsEmpty
        {
            get { return !m_isDefined; }
        }

        /// <summary>
        /// Throws InvalidOperationException on None.
        /// </summary>
        public T Value
        {
            get
            {
                if (!m_isDefined)
                {
                    throw new InvalidOperationException("Option<" + typeof(T).Name + "> has no value");
                }
                return m_value;
            }
        }

        public T GetOrElse(T otherwise)
        {
            return m_isDefined ? m_value : otherwise;
        }

        public T GetOrElse(Func<T> otherwise)
        {
            return m_isDefined ? m_value : otherwise();
        }

        /// <summary>
        /// Runs the action with the value; does nothing on None.
        /// </summary>
        public void Do(Action<T> action)
        {
            if (m_isDefined) action(m_value);
        }

        /// <summary>
        /// A value converts to Some, a null reference to None.
        /// </summary>
        public static implicit operator Option<T>(T value)
        {
            return value == null ? None : Some(value);
        }

        public override string ToString()
        {
            return m_isDefined ? "Some(" + m_value + ")" : "None";
        }
    }
}
