using System;

namespace UtilsLite.Diagnostics
{
    /// <summary>
    /// The exception manager for code that has no ExceptionManagerProxy of its own; it hands the
    /// exceptions to ExceptionManagerProxy.Handler the same way.
    /// </summary>
    public static class ExceptionManager
    {
        private static readonly ExceptionManagerProxy ms_proxy = new ExceptionManagerProxy(typeof(ExceptionManager));

        /// <summary>
        /// Raised for each exception reported as unhandled.
        /// </summary>
        public static event EventHandler<EventArgs<Exception>> UnhandledException;

        /// <summary>
        /// Makes sure the manager is set up before the first exception arrives.
        /// </summary>
        public static void EnsureInitialized()
        {
        }

        public static void Manage(Exception exception)
        {
            ms_proxy.Manage(exception);
        }

        public static void NotifyUnhandledException(Exception exception)
        {
            Logger.WriteException(new ExceptionInfo(exception), eExceptionKind.UnhandledException, null, typeof(ExceptionManager), new string[0]);
            var handler = UnhandledException;
            if (handler != null)
            {
                handler(null, new EventArgs<Exception>(exception));
            }
        }
    }
}
