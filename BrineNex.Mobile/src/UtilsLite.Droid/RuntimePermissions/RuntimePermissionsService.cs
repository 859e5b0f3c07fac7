using System;
using System.Collections.Generic;

namespace UtilsLite.Droid.RuntimePermissions
{
    /// <summary>
    /// Asks the user for permissions through the activity in front, which sets itself as Current
    /// and hands its OnRequestPermissionsResult on.
    /// </summary>
    public static class RuntimePermissionsService
    {
        public static RuntimePermissionsServiceImpl Current { get; set; }

        /// <summary>
        /// The callback gets the permissions that were denied (none when all were granted).
        /// </summary>
        public static void RequestPermissions(IEnumerable<string> permissions, Action<IEnumerable<string>> onCompleted)
        {
            Current.RequestPermissions(permissions, onCompleted);
        }
    }
}
