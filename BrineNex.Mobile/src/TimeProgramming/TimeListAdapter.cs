/*
 * Provides quarter-hour time choices for list dialogs. TimeListAdapter fills a list with times in
 * 15-minute steps from a range's lower bound up to its upper bound and can highlight one
 * preselected time. Its Context dialog must be set before rows are drawn, because GetView inflates
 * rows with that dialog's inflater; TimeListDialog sets it when the adapter is assigned.
 * TimeListAdapterFactory builds adapters for choosing the start or end of a time slice, leaving at
 * least one 15-minute step between start and end.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Droid;
using UtilsLite.Extensions;
using BrineNex.Mobile.Infrastructure;
using BrineNex.Mobile.Presentation.Styles;
using Range = UtilsLite.Range;

namespace BrineNex.Mobile.TimeProgramming
{
    public class TimeListAdapter : BaseAdapter<TimeSpan>
    {
        private Dialog m_context;

        private readonly TimeSpan m_selectedTime;

        private readonly Boolean m_highlightSelected;

        private readonly IStyleSheet m_styleSheet;

        /// <summary>
        /// Capacity 96 is one day of quarter hours; a range from 00:00 to 24:00 inclusive yields 97
        /// items.
        /// </summary>
        private readonly List<TimeSpan> m_items = new List<TimeSpan>(96);

        public TimeListAdapter(Range<TimeSpan> range, TimeSpan selectedTime, Boolean highlightSelected)
        {
             Check.That<PreCondition>().WithId("710201000422").IsNotNull(range);
             // The preselected time must lie inside the range, though it need not fall on a
             // 15-minute step.
             Check.That<PreCondition>().WithId("710201000423").IsTrue(range.Contains(selectedTime));
             
            m_selectedTime = selectedTime;

            m_highlightSelected = highlightSelected;

            m_styleSheet = StyleSheet.Current;

            // Steps start at the lower bound, so the upper bound appears only when it is a whole
            // number of steps away: 08:00 to 09:00 gives 08:00, 08:15, 08:30, 08:45 and 09:00.
            for (TimeSpan tm = range.LowerBound; tm <= range.UpperBound; tm = tm.Add(TimeSpan.FromMinutes(15)))
            {
                m_items.Add(tm);
            }
        }

        /// <summary>
        /// Must be set, to a non-null dialog, before GetView runs.
        /// </summary>
        public Dialog Context
        {
            get { return m_context; }
            set
            {
                Check.That<PreCondition>().WithId("710201000424").IsNotNull(value);
                m_context = value;
            }
        }

        public TimeSpan SelectedTime
        {
            get { return m_selectedTime; }
        }

        /// <summary>
        /// Returns -1 for a time not in the list, for example one off the 15-minute grid.
        /// </summary>
        public int GetIndexOf(TimeSpan time)
        {
            return m_items.IndexOf(time);
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override TimeSpan this[int position]
        {
            get { return m_items[position]; }
        }

        public override int Count
        {
            get { return m_items.Count; }
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            Check.That<Assertion>().WithId("710201000425").IsNotNull(m_context);

            // A recycled row is reused, which is why both background and text are set on every
            // call.
            View view = convertView ?? m_context.LayoutInflater.Inflate(Resource.Layout.SimpleListItem, null);

            TextView tv = view.FindViewById<TextView>(Resource.Id.textItem);

            // A row is highlighted only when highlighting is on and its time equals the
            // preselected one; all other rows are set back to transparent.
            view.SetBackgroundColor(m_items[position] == m_selectedTime && m_highlightSelected ? ColorHelper.FromHexString(m_styleSheet.SelectedListItemBkColor) : ColorHelper.FromHexString(m_styleSheet.TransparentColor));
            tv.Text = m_items[position].ToShortTimeString(BrineNex.Mobile.Infrastructure.SystemCulture.Current);
            BrineNex.Mobile.Infrastructure.FontManager.Current.SetTypeface(tv);            
            return view;
        }
    }

    public class TimeListAdapterFactory
    {    
		readonly TimeSpan m_tick = TimeSpan.FromMinutes(15);

        /// <summary>
        /// For an existing slice of 08:00 to 10:00, editing the start offers 00:00 to 09:45 with
        /// 08:00 highlighted, and editing the end offers 08:15 to 24:00 with 10:00 highlighted.
        /// </summary>
        public TimeListAdapter ForEditSlice(Boolean isLowerBound, Range<TimeSpan> currTimeRange)
        {
            TimeListAdapter retVal;

            if (isLowerBound)
            {
                var r = Range.Create(TimeSpan.Zero, currTimeRange.UpperBound.Subtract(m_tick));
                var initSelection = currTimeRange.LowerBound;
                retVal = new TimeListAdapter(r , initSelection, highlightSelected: true);
            }
            else
            {
                var r = Range.Create(currTimeRange.LowerBound.Add(m_tick), TimeSpan.FromDays(1));
                var initSelection = currTimeRange.UpperBound;
                retVal = new TimeListAdapter(r, initSelection, highlightSelected: true);
            }

            Check.That<PostCondition>().WithId("710201000426").IsNotNull(retVal);
            return retVal;            
        }

        public TimeListAdapter ForNewSlice(Boolean isLowerBound, TimeSpan? startTime)
        {
            // Choosing an end needs the start time that has already been picked.
            Check.That<PreCondition>().WithId("710201000427").IsTrue(isLowerBound || startTime.HasValue);
            TimeListAdapter retVal;

            if (isLowerBound)
            {
                // A new start can be 00:00 to 23:45; 12:00 is passed as the preselection but is
                // not highlighted.
                var r = Range.Create(TimeSpan.Zero, TimeSpan.FromDays(1).Subtract(m_tick));
                var initSelection = TimeSpan.FromHours(12); // A suggestion
                retVal = new TimeListAdapter(r, initSelection, highlightSelected: false);
            }
            else
            {
                // The end list begins one step after the start, so a start of 23:45 leaves 24:00
                // as the only choice.
                var r = Range.Create(startTime.Value.Add(m_tick), TimeSpan.FromDays(1));
                retVal = new TimeListAdapter(r, startTime.Value.Add(m_tick), highlightSelected: false);
            }

            Check.That<PostCondition>().WithId("710201000428").IsNotNull(retVal);
            return retVal;               
        }
    }
}
