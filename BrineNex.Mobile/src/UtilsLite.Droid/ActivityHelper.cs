using System;
using Android.App;
using Android.Content;
using Android.Util;
using BrineNex.Mobile.Infrastructure;

namespace UtilsLite.Droid
{
    /// <summary>
    /// Starts activities for a result handed to a callback, and runs work on an activity's UI
    /// thread.
    /// </summary>
    public static class ActivityHelper
    {
        /// <summary>
        /// The callback gets the result when the started activity ends; the starting activity
        /// hands it on from OnActivityResult through ActivityResultHandlerRegistry.
        /// </summary>
        public static void MyStartActivityForResult(this Activity self, Intent intent, Action<Result, Intent, Activity> onResult)
        {
            var handler = new ActivityResultHandler(RequestCodeGen.Next(), onResult, intent);
            ActivityResultHandlerRegistry.Register(handler);
            self.StartActivityForResult(intent, handler.RequestCode);
        }

        public static void MyStartActivityForResult<TActivity>(this Activity self, Action<Result, Intent, Activity> onResult)
            where TActivity : Activity
        {
            MyStartActivityForResult(self, new Intent(self, typeof(TActivity)), onResult);
        }

        /// <summary>
        /// Runs the action at once when already on the UI thread, else posts it there.
        /// </summary>
        public static void RunOnUiThreadIfRequired(this Activity self, Action action)
        {
            if (Android.OS.Looper.MyLooper() == Android.OS.Looper.MainLooper)
            {
                action();
            }
            else
            {
                self.RunOnUiThread(action);
            }
        }

        /// <summary>
        /// The screen size in pixels; with excludeStatusBar, less the status bar's height.
        /// </summary>
        public static Android.Graphics.Point ScreenSize(Activity activity, bool excludeStatusBar = false)
        {
            DisplayMetrics metrics = activity.Resources.DisplayMetrics;
            var height = metrics.HeightPixels;
            if (excludeStatusBar)
            {
                var statusBarId = activity.Resources.GetIdentifier("status_bar_height", "dimen", "android");
                if (statusBarId > 0) height -= activity.Resources.GetDimensionPixelSize(statusBarId);
            }
            return new Android.Graphics.Point(metrics.WidthPixels, height);
        }
    }
}
