/*
 * Receives the boot-completed broadcast, plus explicit intents sent to this receiver such as the
 * geofence-registration request from GeofenceActivator. It forwards every intent unchanged to
 * GeofenceTransitionsJobIntentIntentService.EnqueueWork.
 */
using Android.App;
using Android.Content;
using Android.OS;
using BrineNex.Mobile.Infrastructure;
using Android.Util;

namespace BrineNex.Mobile.Geofencing
{
    [BroadcastReceiver(Enabled = true, Exported = false)]
    [IntentFilter(new[] { "android.intent.action.BOOT_COMPLETED" }, Categories = new[] { Intent.CategoryDefault })]
    public class BootBroadcastReceiver : BroadcastReceiverBase
    {
        // Action that GeofenceActivator._RequestGeofences sets on an explicit intent to this
        // receiver; explicit intents arrive even though the filter lists only boot completion.
        public static string INTENT_ACTION_REGISTER = "registerMyGeofences";
        public static string INTENT_ACTION_ALARM= "retryRegisterMyGeofences";

        public override void OnReceive(Context context, Intent intent)
        {
            // There is no branching on the action here, so telling boot and registration requests
            // apart is left to the enqueued work.
            GeofenceTransitionsJobIntentIntentService.EnqueueWork(context, intent);
        }
    }
}
