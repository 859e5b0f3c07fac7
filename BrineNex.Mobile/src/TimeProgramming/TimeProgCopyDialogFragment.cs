/*
 * Shows a dialog that lets the user copy one day's program to other days. It lists every day from
 * DayOfWeekHelper.OrderedDaysOfWeeks except the source day, each with a checkbox. The Adapter
 * keeps the checked flags in its own list: row clicks write to that list and binding reads from
 * it. Save passes the source day and the checked days to the hosting activity through
 * IEventsHandler, then dismisses. NewIstance must be used to create the dialog, since OnCreateView
 * reads the day and title from the Bundle it fills.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using BrineNex.Mobile.Infrastructure;
using BrineNex.Mobile.Presentation.Infrastructure;
using UtilsLite;

namespace BrineNex.Mobile.TimeProgramming
{
	public class TimeProgCopyDialogFragment : DialogFragmentBase
	{
		private DayOfWeek m_day;

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
            // The day arrives as its enum name in the arguments Bundle, written by NewIstance, and
            // is parsed back here.
            m_day = EnumHelper<DayOfWeek>.Parse(Arguments.GetString(IntentKeys.Day, ""));
            var title = Arguments.GetString(IntentKeys.Title);

            var viewContainer = inflater.Inflate(Resource.Layout.layout_fragment_time_prog_copy_dialog, container);
            // The source day is filtered out so it cannot be chosen as a copy destination.
            var source = DayOfWeekHelper.OrderedDaysOfWeeks().Where(x => x != m_day).ToArray();
            var adapter = new Adapter(source);
            var rvDays = viewContainer.FindViewById<RecyclerView>
(Resource.Id.rvDays);
            rvDays.SetAdapter(adapter);
            rvDays.SetLayoutManager(new LinearLayoutManager(Context));

            viewContainer.FindViewById<TextView>(Resource.Id.txtTitle).Text = title;

            viewContainer.FindViewById<Button>(Resource.Id.btnSave).Click += (sender, args) =>
            {
                (Activity as IEventsHandler)?.OnCopyRequested(m_day, adapter.SelectedDays());
                Dismiss();
            };

            viewContainer.FindViewById<Button>(Resource.Id.btnCancel).Click += (sender, args) =>
            {
                Dismiss();
            };

            return viewContainer;
		}

		/// <summary>
		/// Holds one checkbox row. Day is reassigned on every bind, so a recycled holder always
		/// reports the day it currently shows.
		/// </summary>
		private class DataHolder : RecyclerView.ViewHolder
		{
			public DayOfWeek Day { get; set; }
			public CheckBox CheckBox { get; private set; }

			public DataHolder(View itemView, Action<DayOfWeek, bool> listener) : base(itemView)
			{
				CheckBox = itemView.FindViewById<CheckBox>(Resource.Id.chkDay);
				CheckBox.Click += (sender, args) =>
				{
					// Passes the row's current Day and the checkbox's new state to the adapter.
					listener(Day, CheckBox.Checked);
				};
			}

		}

		private class Adapter : RecyclerView.Adapter
		{
			/// <summary>
			/// Holds one pair per listed day, as the day plus its checked flag, in display order;
			/// every flag starts as false.
			/// </summary>
			private List<MutableTuple<DayOfWeek, bool>> m_days = new List<MutableTuple<DayOfWeek, bool>>();

			public Adapter(IEnumerable<DayOfWeek> days)
			{
				foreach (var day in days)
				{
					m_days.Add(new MutableTuple<DayOfWeek, bool>() {Item1 = day, Item2 = false});
				}
			}

			/// <summary>
			/// The checkbox's Checked state is set here from m_days, so a recycled row shows the
			/// stored state rather than a stale tick.
			/// </summary>
			public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
			{
				var viewHolder = (DataHolder) holder;
				viewHolder.CheckBox.Text = m_days[position].Item1.Translate();
				viewHolder.Day = m_days[position].Item1;
				viewHolder.CheckBox.Checked = m_days[position].Item2;
			}

			public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
			{
				var itemView = LayoutInflater.From(parent.Context)
					.Inflate(Resource.Layout.layout_item_copy_day, parent, false);

				return new DataHolder(itemView, _OnClick);
			}

			private void _OnClick(DayOfWeek day, bool isChecked)
			{
				// Finds the first entry for the clicked day and stores the new flag, so the
				// selection survives row recycling.
				m_days.First(x => x.Item1 == day).Item2 = isChecked;
			}

			public IEnumerable<DayOfWeek> SelectedDays()
			{
				foreach (var day in m_days)
				{
					if(day.Item2) yield return day.Item1;
				}
			}

			public override int ItemCount => m_days.Count;
		}

        private static class IntentKeys
        {
            public const string Title = "Title";
            public const string Day = "Day";
        }

		/// <summary>
		/// Packs Title and Day into the arguments Bundle; Day is stored as its enum name.
		/// </summary>
		public static TimeProgCopyDialogFragment NewIstance(Init initValues)
        {
            var instance = new TimeProgCopyDialogFragment
            {
                Arguments = new Bundle()
            };
            instance.Arguments.PutString(IntentKeys.Title, initValues.Title);
            instance.Arguments.PutString(IntentKeys.Day, initValues.Day.ToString());

			return instance;
        }

		public class Init
		{
			public string Title { get; set; }
			public DayOfWeek Day { get; set; }
		}

		public interface IEventsHandler
		{
			void OnCopyRequested(DayOfWeek source, IEnumerable<DayOfWeek> dest);
		}
	}
}
