/*
 * Compares values with EqualityComparer<T>.Default, so a reference type without its own Equals
 * counts any other instance as a change, even one with the same contents.
 */
using System;
using System.Collections.Generic;

namespace UtilsLite
{
    /// <summary>
    /// A value that raises Changed when a different value is given.
    /// </summary>
    public class Observable<T>
    {
        private T m_value;

        public Observable(T initialValue)
        {
            m_value = initialValue;
        }

        public event EventHandler<ChangedEventArgs> Changed;

        public T Value
        {
            get { return m_value; }
            set
            {
                if (EqualityComparer<T>.Default.Equals(m_value, value))
                    return;
                // The value is stored before the handlers run, so a handler that reads Value sees
                // the new value.
                m_value = value;
                // Copying the delegate first means a handler removed on another thread between the
                // check and the call cannot lead to a call on null.
                var handler = Changed;
                if (handler != null)
                    handler(this, new ChangedEventArgs(value));
            }
        }

        public class ChangedEventArgs : EventArgs
        {
            public ChangedEventArgs(T newValue)
            {
                NewValue = newValue;
            }

            public T NewValue { get; private set; }
        }
    }
}
