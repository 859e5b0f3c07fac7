/*
 * Passes the boot-completed broadcast to MyIntentService as queued work and reports an OK result,
 * so that work starts after each device restart.
 */
using Android.App;
using Android.Content;

namespace BrineNex.Mobile.CloudMessages
{
    [BroadcastReceiver(Exported = true), IntentFilter(new[] { Android.Content.Intent.ActionBootCompleted })]
    public class MyGcmBootReceiver : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            MyIntentService.EnqueueWork(context, intent);
            SetResult(Result.Ok, null, null);
        }
    }
}
