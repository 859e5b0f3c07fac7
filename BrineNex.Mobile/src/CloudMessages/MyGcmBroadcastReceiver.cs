/*
 * Receives cloud messaging broadcasts for the app's package category, covering incoming messages,
 * registration results and retries, and passes each intent unchanged to MyIntentService. Only
 * senders holding the SEND permission can deliver to it.
 */
using Android.App;
using Android.Content;

namespace BrineNex.Mobile.CloudMessages
{
    [BroadcastReceiver(Permission = "com.google.android.c2dm.permission.SEND", Exported = true)]
    [IntentFilter(new[] { "com.google.android.c2dm.intent.RECEIVE" }, Categories = new[] { "com.calvidex.syvononet" })]  // recoit les messages silencieux
    [IntentFilter(new[] { "com.google.android.c2dm.intent.REGISTRATION" }, Categories = new[] { "com.calvidex.syvononet" })]
    [IntentFilter(new[] { "com.google.android.gcm.intent.RETRY" }, Categories = new[] { "com.calvidex.syvononet" })]   //undocumented action
    public class MyGcmBroadcastReceiver : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            MyIntentService.EnqueueWork(context, intent);

            // The result is set right after queuing, without waiting for the work to run.
            SetResult(Result.Ok, null, null);
        }
    }
}
