using System;

namespace UtilsLite.Threading
{
    /// <summary>
    /// Knows the main thread: the one that called EnsureInitialized first (the application's
    /// start).
    /// </summary>
    public static class ThreadHelper
    {
        private static int ms_mainThreadId = -1;

        public static void EnsureInitialized()
        {
            System.Threading.Interlocked.CompareExchange(ref ms_mainThreadId, Environment.CurrentManagedThreadId, -1);
        }

        public static bool IsOnMainThread => ms_mainThreadId == Environment.CurrentManagedThreadId;
    }
}
