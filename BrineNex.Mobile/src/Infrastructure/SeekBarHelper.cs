/*
 * Sets seek bar progress, optionally animated, except on Android 6.0 (API 23), where the value is
 * always set directly without animation.
 */
using System;
using Android.OS;
using Android.Widget;

namespace BrineNex.Mobile.Infrastructure
{
    public static class SeekBarHelper
    {
        public static void SetProgressAnimated(this SeekBar self, int value, bool animated)
        {
            if (Build.VERSION.SdkInt == BuildVersionCodes.M)
            {
                self.Progress = value;
            }
            else
            {
                self.SetProgress(value, animated);
            }
        }
    }
}
