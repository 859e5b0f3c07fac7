/*
 * Non-exported receiver with no intent filter, so only explicit intents reach it. Each one is
 * passed unchanged to GeofenceTransitionsJobIntentIntentService.EnqueueWork, the same hand-off
 * BootBroadcastReceiver uses.
 */
using Android.App;
using Android.Content;
using Android.OS;
using BrineNex.Mobile.Infrastructure;


namespace BrineNex.Mobile.Geofencing
{
    [BroadcastReceiver(Enabled = true, Exported = false)]
    public class GeofenceBroadcastReceiver : BroadcastReceiverBase
    {
        public override void OnReceive(Context context, Intent intent)
        {
            GeofenceTransitionsJobIntentIntentService.EnqueueWork(context, intent);
        }
    }
}
