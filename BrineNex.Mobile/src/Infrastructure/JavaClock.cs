/*
 * Reads the device clock through Android's Time class and converts it into .NET DateTime values,
 * one as UTC and one as local wall-clock time, both at whole-second precision.
 */
using Android.Text.Format;
using UtilsLite;

namespace BrineNex.Mobile.Infrastructure
{
    public class JavaClock : IClock
    {
        #region IClock Implementation
        public System.DateTime UtcNow
        {
            get
            {
                var time = new Time();
                time.SetToNow();
                // Android Time months are 0-based, hence the +1.
                var convertedTime = new System.DateTime(time.Year, time.Month + 1, time.MonthDay, time.Hour,
                    time.Minute, time.Second, System.DateTimeKind.Utc);
                // Gmtoff is the local offset east of UTC in seconds. Subtracting it turns local
                // wall-clock time into UTC; for example, local 14:00 with an offset of 3600 gives
                // 13:00.
                convertedTime = convertedTime.AddSeconds( -time.Gmtoff);
                return convertedTime;
            }
        }

        public System.DateTime Now
        {
            get
            {
                var time = new Time();
                time.SetToNow();
                var convertedTime = new System.DateTime(time.Year, time.Month + 1, time.MonthDay, time.Hour,
                    time.Minute, time.Second, System.DateTimeKind.Local);
                return convertedTime;
            }
        }
        #endregion
    }
}
