/*
 * Broadcast receiver that completes a waiting task once the Wi-Fi manager reports that Wi-Fi is
 * enabled.
 */
using Android.Content;
using UtilsLite;
using UtilsLite.Patterns;
using BrineNex.Mobile.WiFiConfiguration;
using System.Threading.Tasks;

namespace BrineNex.Mobile.Infrastructure
{
    [BroadcastReceiver(Enabled = true, Exported = true)]
    public class WiFiStateChangedBroadcastReceiver : BroadcastReceiverBase
    {
        public readonly SettableOnce<TaskCompletionSource<Null>> TaskCompletionSource = new SettableOnce<TaskCompletionSource<Null>>();
        public readonly Injectable<IWiFiManager> WiFiManager = new Injectable<IWiFiManager>();

        public override void OnReceive(Context context, Intent intent)
        {
            // Broadcasts are ignored until the waiter sets the completion source. TrySetResult
            // makes any broadcast after completion do nothing.
            var taskCompletionSource = TaskCompletionSource.Value;
            if (null != taskCompletionSource && WiFiManager._.IsWiFiEnabled())
                taskCompletionSource.TrySetResult(Null.Instance);
        }
    }
}
