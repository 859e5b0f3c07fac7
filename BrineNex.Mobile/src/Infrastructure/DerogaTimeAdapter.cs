/*
 * Builds the list of times a user can pick for a deroga expiry and renders each as a row. The
 * constructor reads the current plant's local time, truncates it to the quarter hour and fills a
 * fixed list of 15-minute slots covering the next 24 hours. The list never changes after
 * construction. GetView highlights the row whose slot equals the selected time passed in.
 * GetIndexOf lets a caller find that same time again.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Views;
using Android.Widget;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;
using BrineNex.Mobile.Presentation.Styles;
using UtilsLite;
using UtilsLite.Droid;
using UtilsLite.Extensions;
using UtilsLite.Patterns;

namespace BrineNex.Mobile.Infrastructure
{
    public class DerogaTimeAdapter : BaseAdapter<DateTime>
    {
        private readonly List<DateTime> m_items = new List<DateTime>();
        private readonly Injectable<IDatabase> m_database = new Injectable<IDatabase>();
        private readonly Injectable<ReadOnlyAppState> m_appState = new Injectable<ReadOnlyAppState>();
        private readonly Activity m_context;
        private readonly DateTime m_selectedTime;
        private readonly IStyleSheet m_styleSheet;

        public DerogaTimeAdapter(Activity context, IClock clock, DateTime selectedTime)
        {
            m_selectedTime = selectedTime;
            m_context = context;
            var plant = m_database.Value.Plants.Get(m_appState.Value.CurrentGatewayId);
            var now = plant.LocalTime(clock);
            // We're going to add time in quarters of an hour (15 mins)
            var minTime = now.RoundToMinutes(15, eRoundMode.Truncate);
            // The last slot is 15 minutes short of a full day, so the inclusive loop yields 96
            // slots. For example, at 10:37 the first slot is 10:30 and the last is 10:15 the next
            // day.
            var maxtime = minTime.AddDays(1).AddMinutes(-15);
            m_styleSheet = ((IActivity)context).StyleSheet;
            for (var current = minTime; current <= maxtime; current = current.AddMinutes(15))
                m_items.Add(current);
        }

        /// <summary>
        /// Gets index for the value being requested.
        /// </summary>
        /// <param name="dateTime">DateTime value.</param>
        public int GetIndexOf(DateTime dateTime)
        {
            // Matches by exact DateTime equality, so any time not aligned to a slot in this list
            // (including seconds or ticks) returns -1.
            return m_items.IndexOf(dateTime);
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override DateTime this[int position]
        {
            get { return m_items[position]; }
        }

        public override int Count
        {
            get { return m_items.Count; }
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // re-use an existing view, if one is available
            var view = convertView;
            view = view ?? m_context.LayoutInflater.Inflate(Resource.Layout.DerogaTimeItem, null);
            // set text character
            var txtTime = view.FindViewById<TextView>(Resource.Id.TxtTimeCharacters);
            txtTime.Text = m_items[position].TimeOfDay.ToShortTimeString(SystemCulture.Current);
            // Only a slot exactly equal to the selected time gets the selected background. Every
            // other row is reset to transparent, because recycled views keep the colour from their
            // previous position.
            view.SetBackgroundColor(m_items[position] == m_selectedTime ? ColorHelper.FromHexString(m_styleSheet.SelectedListItemBkColor) : ColorHelper.FromHexString(m_styleSheet.TransparentColor));
            FontManager.Current.SetTypeface(txtTime);
            return view;
        }
    }
}
