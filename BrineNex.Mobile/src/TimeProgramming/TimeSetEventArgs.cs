using System;

namespace BrineNex.Mobile.TimeProgramming
{
    /// <summary>
    /// The time of day picked in a time list.
    /// </summary>
    public class TimeSetEventArgs : EventArgs
    {
        public TimeSetEventArgs(TimeSpan time)
        {
            Time = time;
        }

        public TimeSpan Time { get; }
    }
}
