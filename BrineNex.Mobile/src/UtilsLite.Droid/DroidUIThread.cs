using System;
using Android.OS;

namespace UtilsLite.Droid
{
    public static class DroidUIThread
    {
        /// <summary>
        /// Runs the action on the main (UI) thread: at once when already there, else posted.
        /// </summary>
        public static void Run(Action action)
        {
            if (Looper.MyLooper() == Looper.MainLooper)
            {
                action();
            }
            else
            {
                ms_handler.Post(action);
            }
        }

        private static readonly Handler ms_handler = new Handler(Looper.MainLooper);
    }
}
