/*
 * Reads and writes a TimePicker's hour and minute through whichever API the running Android
 * version offers: the Hour and Minute properties from Marshmallow on, otherwise the older
 * CurrentHour and CurrentMinute, which use boxed Java Integer values.
 */
using Android.Widget;

namespace BrineNex.Mobile.Infrastructure
{
    public static class TimePickerEx
    {
        #region Public methods

        public static int GetHour(this TimePicker self)
        {
            if (_IsMarshmallowOrAbove)
                return self.Hour;
            // The boxed Java Integer is converted to int by an explicit cast.
            return (int) self.CurrentHour;
        }

        public static void SetHour(this TimePicker self, int value)
        {
            if (_IsMarshmallowOrAbove)
                self.Hour = value;
            else
                self.CurrentHour = Java.Lang.Integer.ValueOf(value);
        }

        public static void SetMinute(this TimePicker self, int value)
        {
            if (_IsMarshmallowOrAbove)
                self.Minute = value;
            else
                self.CurrentMinute = Java.Lang.Integer.ValueOf(value);
        }

        public static int GetMinute(this TimePicker self)
        {
            if (_IsMarshmallowOrAbove)
                return self.Minute;
            return (int) self.CurrentMinute;
        }

        #endregion

        #region Auxiliary methods

        /// <summary>
        /// Evaluated on each call rather than cached, so every accessor checks the SDK level anew.
        /// </summary>
        static bool _IsMarshmallowOrAbove => Android.OS.Build.VERSION.SdkInt >=
                                             Android.OS.BuildVersionCodes.M;

        #endregion
    }
}
