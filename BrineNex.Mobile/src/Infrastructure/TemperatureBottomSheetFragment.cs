/*
 * Shows a bottom sheet that lists temperatures from a numeric variable's minimum to its maximum in
 * fixed steps, and reports the tapped value. SetupDialog builds the values, sizes the sheet and
 * its list to 44% of the screen height, and attaches an Adapter that shows each value with a °C or
 * °F suffix and bolds the current one. Each row's card click calls back into the fragment, which
 * raises OnTemperatureSelected and then dismisses the sheet.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.CardView.Widget;
using AndroidX.RecyclerView.Widget;
using BrineNex.Mobile.Entities;
using Google.Android.Material.BottomSheet;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BrineNex.Mobile.Infrastructure
{
    public class TemperatureBottomSheetFragment : BottomSheetDialogFragment
    {
        public const string TAG = "TemperatureBottomSheetFragment";

        /// <summary>
        /// Raised with the tapped value just before the sheet dismisses itself.
        /// </summary>
        public event EventHandler<double> OnTemperatureSelected;

        NumericVariable _numeric;
        /// <summary>
        /// Suffix appended to every row; the Metric system gives °C and any other system gives °F.
        /// </summary>
        string _CorF;

        // Android makes the sheet anew with this constructor when its activity is recreated; the
        // sheet then has no values to offer and no listener, so it closes.
        public TemperatureBottomSheetFragment() { }

        public TemperatureBottomSheetFragment(NumericVariable numeric, eMeasurementSystem unitOfMeasure): base()
        {
            _numeric = numeric;
            _CorF = unitOfMeasure == eMeasurementSystem.Metric ? "°C" : "°F";
        }

        public override void SetupDialog(Dialog dialog, int style)
        {
            base.SetupDialog(dialog, style);
            // A sheet made by the parameterless constructor has no values to list, so it closes
            // here.
            if (_numeric == null) { Dismiss(); return; }
            var contentView = View.Inflate(Context, Resource.Layout.widgets_bottomsheet_temperature, null);
            var context = contentView.Context;
            dialog.SetContentView(contentView);

            DisplayMetrics displayMetrics = context.Resources.DisplayMetrics;
            var displayHeight = displayMetrics.HeightPixels;
            // For example, a 2000 px tall screen gives a peek height of 880 px.
            var height = (int)(displayHeight * 0.44);
            // The inflated view's parent is the sheet inside a CoordinatorLayout, and that
            // parent's behavior controls the peek height; the true argument animates the change.
            var sheetBehavior = ((contentView.Parent as View).LayoutParameters as AndroidX.CoordinatorLayout.Widget.CoordinatorLayout.LayoutParams).Behavior;
            (sheetBehavior as BottomSheetBehavior).SetPeekHeight(height, true);

            var recyclerView = contentView.FindViewById<RecyclerView>(Resource.Id.Temperatures);

            ViewGroup.LayoutParams layoutParams = recyclerView.LayoutParameters;
            // The list gets the same height as the peek, so the visible list fits the part of the
            // sheet shown at first.
            layoutParams.Height = height;
            recyclerView.LayoutParameters = layoutParams;

            List<double> items = new List<double> { _numeric.Min };
            // Stepping in decimal stops rounding drift from repeated double addition. With Min 20
            // and Step 0.1, the third value stays exactly 20.3, so IndexOf and the equality checks
            // below still match Value.
            var t = (decimal)_numeric.Min;
            var step = (decimal)_numeric.Step;
            var max = (decimal)_numeric.Max;
            // Max is included only when it falls on a step. With Min 20, Step 0.3 and Max 21, the
            // list is 20, 20.3, 20.6 and 20.9.
            while (t + step <= max)
            {
                t = t + step;
                items.Add((double)t);
            }

            var adapter = new Adapter(this, items);
            recyclerView.SetAdapter(adapter);
            recyclerView.SetLayoutManager(new LinearLayoutManager(context, LinearLayoutManager.Vertical, false));

            SnapHelper snapHelper = new LinearSnapHelper();
            snapHelper.AttachToRecyclerView(recyclerView);

            // Puts the current value about four rows below the top. If it is at index 10, the list
            // scrolls to 6. If it is not in the list, IndexOf gives -1 and the position is clamped
            // to 0.
            recyclerView.ScrollToPosition(Math.Max(0, items.IndexOf(_numeric.Value) - 4));
        }

        void _TemperatureSelected(double value)
        {
            OnTemperatureSelected?.Invoke(this, value);
            Dismiss();
        }

        class DataHolder : RecyclerView.ViewHolder
        {
            public TextView Temperature { get; }
            /// <summary>
            /// Set on every bind and read on click, so a recycled row reports the value it shows
            /// now.
            /// </summary>
            public double Value;
            public DataHolder(View itemView, TemperatureBottomSheetFragment fragment) : base(itemView)
            {
                Temperature = itemView.FindViewById<TextView>(Resource.Id.Temperature);
                // The handler is attached once, when the holder is created, and is not attached
                // again when the row is rebound.
                itemView.FindViewById<CardView>(Resource.Id.TemperatureCard).Click += (s, e) =>
                {
                    fragment._TemperatureSelected(Value);
                };
            }
        }

        class Adapter : RecyclerView.Adapter
        {
            TemperatureBottomSheetFragment _fragment;
            IEnumerable<double> m_list;

            public Adapter(TemperatureBottomSheetFragment fragment, IEnumerable<double> items)
            {
                _fragment = fragment;
                m_list = items;
            }

            public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
            {
                lock (m_list)
                {
                    // Ignores positions outside the list, so no text is bound for them.
                    if (holder == null || m_list == null || !m_list.Any() || position < 0 || position > m_list.Count() - 1)
                        return;

                    var dataHolder = holder as DataHolder;
                    var t = m_list.ElementAtOrDefault(position);
                    dataHolder.Temperature.Text = $"{t}{_fragment._CorF}";
                    dataHolder.Value = t;
                    // Exact equality marks the current value. Selected lets the item layout's
                    // state drawables show the highlight.
                    if (t == _fragment._numeric.Value)
                    {
                        dataHolder.Temperature.Typeface = Typeface.DefaultBold;
                        dataHolder.ItemView.Selected = true;
                    }
                    else
                    {
                        dataHolder.Temperature.Typeface = Typeface.Default;
                        dataHolder.ItemView.Selected = false;
                    }
                }
            }

            public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
            {
                View itemView = LayoutInflater.From(parent.Context)
                    ?.Inflate(Resource.Layout.widgets_bottomsheet_temperature_item, parent, false);
                DataHolder holder = new DataHolder(itemView, _fragment);
                return holder;
            }

            public override int ItemCount
            {
                get
                {
                    // A null list gives zero rows.
                    return m_list?.Count() ?? 0;
                }
            }

            /// <summary>
            /// Replaces the list under a lock on the old list object, then redraws every row.
            /// </summary>
            public void Update(IEnumerable<double> list)
            {
                lock (m_list)
                {
                    m_list = list;
                }
                NotifyDataSetChanged();
            }

		}
    }
}
