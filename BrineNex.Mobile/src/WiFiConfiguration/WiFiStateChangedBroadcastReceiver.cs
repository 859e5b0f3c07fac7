/*
 * Broadcast receiver that completes a waiting task when a broadcast reports Wi-Fi as enabled.
 */
using System.Threading.Tasks;
using Android.Content;
using Android.Net.Wifi;
using UtilsLite;

namespace BrineNex.Mobile.WiFiConfiguration
{
    /// <summary>
    /// Completes the task it is handed once Wi-Fi reports itself enabled.
    /// </summary>
    public class WiFiStateChangedBroadcastReceiver : BroadcastReceiver
    {
        /// <summary>
        /// Must be set before a matching broadcast arrives, since OnReceive reads its Value.
        /// </summary>
        public readonly SettableOnce<TaskCompletionSource<Null>> TaskCompletionSource = new SettableOnce<TaskCompletionSource<Null>>();

        public override void OnReceive(Context context, Intent intent)
        {
            // A missing "wifi_state" extra reads as Unknown and is ignored, like every other state
            // except Enabled.
            if (intent.GetIntExtra("wifi_state", (int)WifiState.Unknown) == (int)WifiState.Enabled)
            {
                // TrySetResult lets repeated Enabled broadcasts pass without throwing.
                TaskCompletionSource.Value.TrySetResult(Null.Instance);
            }
        }
    }
}
