/*
 * Tests whether fine location access has been granted to the given context.
 */
using Android;
using Android.Content;
using Android.Content.PM;

namespace UtilsLite.Droid.RuntimePermissions
{
    public static class RuntimePermissionsHelper
    {
        public static bool HasAccessFineLocationRuntimePermissions(Context context)
        {
            return context.CheckSelfPermission(Manifest.Permission.AccessFineLocation) == Permission.Granted;
        }
    }
}
