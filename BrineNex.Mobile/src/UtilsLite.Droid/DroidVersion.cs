/*
 * Tests the device's Android API level against fixed releases. Each method compares
 * Build.VERSION.SdkInt with one version code.
 */
using Android.OS;

namespace UtilsLite.Droid
{
    /// <summary>
    /// The Android version the app runs on.
    /// </summary>
    public static class DroidVersion
    {
        public static bool IsAndroidLollipopOrAbove() => Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop;

        /// <summary>
        /// Includes 5.1 (LollipopMr1), so it is true for API 22 and every level below it.
        /// </summary>
        public static bool IsAndroidLollipopOrBelow() => Build.VERSION.SdkInt <= BuildVersionCodes.LollipopMr1;

        public static bool IsAndroidMarshmallowOrAbove() => Build.VERSION.SdkInt >= BuildVersionCodes.M;

        public static bool IsAndroidOreoOrAbove() => Build.VERSION.SdkInt >= BuildVersionCodes.O;

        public static bool IsAndroidPieOrAbove() => Build.VERSION.SdkInt >= BuildVersionCodes.P;
    }
}
