namespace UtilsLite.Droid
{
    /// <summary>
    /// Java objects as the app keeps and reads them.
    /// </summary>
    public static class JavaObjectHelper
    {
        public static T UnwrapAs<T>(this Java.Lang.Object self) where T : class
        {
            if (self == null) return null;
            return (self as JavaObjectWrapper)?.Instance as T ?? self as T;
        }

        /// <summary>
        /// Runs the action on the object, first made by the factory when there is none yet or
        /// when the one kept was disposed; returns the object used, to be kept for the next time.
        /// </summary>
        public static T DoWithNewInstanceIfDisposed<T>(this T self, System.Action<T> action, System.Func<T> factory)
            where T : Java.Lang.Object
        {
            if (self == null) self = factory();
            try
            {
                action(self);
            }
            catch (System.ObjectDisposedException)
            {
                self = factory();
                action(self);
            }
            return self;
        }
    }
}
