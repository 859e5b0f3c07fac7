using System;
using Android.Content;
using Android.Widget;
using BrineNex.Common.TimeProg;
using UtilsLite;
using UtilsLite.Extensions;

namespace BrineNex.Presentation.TimeProg
{
    /// <summary>
    /// One editable row of the day program: the slice's start and end times, each a button that
    /// asks for a new time, and a button that deletes the slice.
    /// </summary>
    public class DaySliceTableRow : LinearLayout
    {
        public DaySliceTableRow(Context context, DaySlice slice, Range<TimeSpan> timeRange)
            : base(context)
        {
            Slice = slice;
            TimeRange = timeRange;
            Orientation = Orientation.Horizontal;

            var btnStart = new Button(context) { Text = timeRange.LowerBound.ToShortTimeString() };
            var btnEnd = new Button(context) { Text = timeRange.UpperBound.ToShortTimeString() };
            var btnDelete = new Button(context) { Text = context.GetString(BrineNex.Mobile.Resource.String.BtnDelete) };
            btnStart.Click += (sender, e) => StartTimeClick?.Invoke(this, EventArgs.Empty);
            btnEnd.Click += (sender, e) => EndTimeClick?.Invoke(this, EventArgs.Empty);
            btnDelete.Click += (sender, e) => DeleteClick?.Invoke(this, EventArgs.Empty);

            AddView(btnStart);
            AddView(btnEnd);
            AddView(btnDelete);
        }

        public DaySlice Slice { get; }

        public Range<TimeSpan> TimeRange { get; }

        public event EventHandler StartTimeClick;

        public event EventHandler EndTimeClick;

        public event EventHandler DeleteClick;
    }
}
