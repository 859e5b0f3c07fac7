using System;

namespace BrineNex.Mobile.Entities.Infrastructure
{
    /// <summary>
    /// Reads whole seconds since 1970-01-01 (as the cloud sends them) as a date and time.
    /// </summary>
    public static class UnixTimestampHelper
    {
        private static readonly DateTime ms_unixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, 0);

        public static DateTime UnixTimestampToDateTime(this ulong timestamp)
        {
            return ms_unixEpoch.AddSeconds(timestamp);
        }
    }
}
