using Android.OS;

namespace UtilsLite.Droid
{
    /// <summary>
    /// Tells whether the calling thread is the UI (main looper) thread.
    /// </summary>
    public static class ThreadHelper
    {
        public static bool IsOnMainThread
        {
            get { return Looper.MyLooper() == Looper.MainLooper; }
        }
    }
}
