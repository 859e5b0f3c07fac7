/*
 * Reacts to a system locale change by refreshing the app's culture and restarting the app with its
 * launcher activity as the root. If an activity is current, the restart happens at once. Otherwise
 * it waits until the app is brought to the foreground and then restarts once, passing the current
 * gateway id when one is set.
 */
using System;
using Android.App;
using Android.Content;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Droid;
using UtilsLite.Extensions;
using UtilsLite.Patterns;

namespace BrineNex.Mobile.Infrastructure
{
    [BroadcastReceiver(Exported = true)]
    [IntentFilter(new[] { Intent.ActionLocaleChanged })]
    public class LanguageChangedBroadcastReceiver : BroadcastReceiverBase
    {
        public override void OnReceive(Context context, Intent intent)
        {
            // Refreshed before any restart, whether that restart is immediate or deferred.
            SystemCulture.Update();

            Activity objActivityInstance;

            if ((objActivityInstance = ActivityManager.Value.CurrentActivity) != null)
            {
                AppLauncherActivity.StartAsRoot(objActivityInstance, rootActivityHasToBeAbleToAcceptPendingStartupRequest: false);
            }
            else
            {
                // The handler stays subscribed on the shared activity manager until it fires,
                // which keeps this receiver instance reachable until then.
                ActivityManager.Value.BroughtToForeground += _Handle_ActivityManager_BroughtToForeground;
            }
        }

        void _Handle_ActivityManager_BroughtToForeground(object sender, EventArgs e)
        {
            // Unsubscribes first so the restart runs for only one foreground event; if no activity
            // is current even then, nothing is started.
            ActivityManager.Value.BroughtToForeground -= _Handle_ActivityManager_BroughtToForeground;
            Activity objActivityInstance;
            if ((objActivityInstance = ActivityManager.Value.CurrentActivity) != null)
            {
                // With a current gateway, the root is started once with that gateway id; otherwise
                // the plain start below runs.
                if (!AppState.Value.CurrentGatewayId.IsNullOrBlank())
                {
                    AppLauncherActivity.StartAsRoot(objActivityInstance, AppState.Value.CurrentGatewayId, rootActivityHasToBeAbleToAcceptPendingStartupRequest: false);
                }
                else
                {
                    AppLauncherActivity.StartAsRoot(objActivityInstance, rootActivityHasToBeAbleToAcceptPendingStartupRequest: false);
                }
            }
        }
        public readonly Injectable<MyActivityManager> ActivityManager = new Injectable<MyActivityManager>();
        public readonly Injectable<Core.ReadOnlyAppState> AppState = new Injectable<Core.ReadOnlyAppState>();
    }
}
