/*
 * Converts between DateTime values and whole-second Unix timestamps counted from the 1970 epoch.
 */
using System;

namespace BrineNex.Mobile.Core.Infrastructure
{
    internal static class UnixTimestamp
    {
        public static ulong DateTimeToUnixTimestamp(DateTime time)
        {
            // Fractional seconds are truncated, so 00:01:30.9 after the epoch gives 90; the Kind
            // of time is ignored, so pass UTC.
            return (ulong) (time - UnixEpoch).TotalSeconds;
        }

        public static DateTime UnixTimestampToDateTime(ulong timestamp)
        {
            return UnixEpoch.AddSeconds(timestamp);
        }

        public static ulong Now
        {
            get { return DateTimeToUnixTimestamp(DateTime.UtcNow); }
        }

        public static DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, 0);
    }
}
