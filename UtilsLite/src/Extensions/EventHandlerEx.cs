using System;

namespace UtilsLite.Extensions
{
    /// <summary>
    /// Raises an event only when it has handlers.
    /// </summary>
    public static class EventHandlerEx
    {
        public static void InvokeIfNotNull(this EventHandler self, object sender)
        {
            if (self != null)
                self(sender, EventArgs.Empty);
        }

        public static void InvokeIfNotNull<TArgs>(this EventHandler<TArgs> self, object sender, TArgs args)
        {
            if (self != null)
                self(sender, args);
        }

        /// <summary>
        /// Wraps the value in EventArgs for handlers of EventArgs of T.
        /// </summary>
        public static void InvokeIfNotNull<T>(this EventHandler<EventArgs<T>> self, object sender, T value)
        {
            if (self != null)
                self(sender, new EventArgs<T>(value));
        }
    }
}
