/*
 * Wraps one read-only value in a standard EventArgs subclass; the implicit conversion lets a raw
 * value be passed wherever these arguments are expected.
 */
using System;

namespace UtilsLite
{
    public class EventArgs<T> : EventArgs
    {
        public EventArgs(T value)
        {
            m_value = value;
        }

        public T Value
        {
            get { return m_value; }
        }

        public static implicit operator EventArgs<T>(T source)
        {
            return
            (
                new EventArgs<T>(source)
            );
        }

        private readonly T m_value;
    }
}
