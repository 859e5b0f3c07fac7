/*
 * Requests Android runtime permissions through one activity and matches each answer to its
 * callback by request code. The activity has to forward its OnRequestPermissionsResult here. Every
 * callback receives the permissions that are still not granted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content.PM;

namespace UtilsLite.Droid.RuntimePermissions
{
    /// <summary>
    /// Requests permissions through one activity; each request has its own code and callback.
    /// </summary>
    public class RuntimePermissionsServiceImpl
    {
        private readonly Activity m_activity;
        /// <summary>
        /// Callbacks waiting for an answer, keyed by request code; an entry is removed once it has
        /// been answered.
        /// </summary>
        private readonly Dictionary<int, Action<IEnumerable<string>>> m_pending = new Dictionary<int, Action<IEnumerable<string>>>();
        private int m_lastRequestCode;

        public RuntimePermissionsServiceImpl(Activity activity)
        {
            m_activity = activity;
        }

        public void RequestPermissions(IEnumerable<string> permissions, Action<IEnumerable<string>> onCompleted)
        {
            // Only permissions not yet granted are requested.
            var missing = permissions.Where(p => m_activity.CheckSelfPermission(p) != Permission.Granted).ToArray();
            if (missing.Length == 0)
            {
                // With nothing missing, the callback runs at once with an empty list, and Android
                // is not asked.
                onCompleted(missing);
                return;
            }

            int requestCode;
            lock (m_pending)
            {
                // Codes start at 1 and increase under the lock, so concurrent requests never share
                // a code.
                requestCode = ++m_lastRequestCode;
                m_pending[requestCode] = onCompleted;
            }
            m_activity.RequestPermissions(missing, requestCode);
        }

        public void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
            Action<IEnumerable<string>> onCompleted;
            lock (m_pending)
            {
                // An answer with an unknown code, or one already handled, is ignored.
                if (!m_pending.TryGetValue(requestCode, out onCompleted)) return;
                m_pending.Remove(requestCode);
            }
            // Passes on the denied permissions. A permission with no matching grant result also
            // counts as denied, so an empty grantResults, as from a cancelled request, reports all
            // of them.
            onCompleted(permissions.Where((p, i) => i >= grantResults.Length || grantResults[i] != Permission.Granted).ToArray());
        }
    }
}
