/*
 * Supplies a lazily growing list of domestic hot water temperatures in whole-degree steps and
 * renders each as a row. The allowed range is the intersection of the app-wide DHW range and the
 * comfort variable's own min and max. The constructor loads an initial slice, and scroll callbacks
 * append further slices until the upper bound is reached. Rows mark the current comfort value with
 * a highlight and the recommended temperature with an icon.
 */
using System.Collections.Generic;
using Android.App;
using Android.Runtime;
using Android.Widget;
using BrineNex.Mobile.Core.Configuration;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Presentation.Styles;
using UtilsLite;
using UtilsLite.Droid;
using Math = System.Math;
using View = Android.Views.View;
using ViewGroup = Android.Views.ViewGroup;

namespace BrineNex.Mobile.Infrastructure
{
    public class DhwTempAdapter : BaseAdapter<double>, AbsListView.IOnScrollListener
    {
        /// <summary>
        /// Size of each loaded slice. Because of the exclusive loop bounds, a later append adds at
        /// most 9 new values.
        /// </summary>
        private const int k_numberOfElementsToAdd = 10;

        private readonly List<double> m_items;
        private readonly Activity m_context;
        private readonly double m_recommendedTemperature;
        /// <summary>
        /// Set only for the duration of an append so a second request cannot start while one is in
        /// progress.
        /// </summary>
        private bool m_addElementsIsloading;
        private readonly double m_maxTemp;
        private readonly double m_selectedTemp;
        private readonly IStyleSheet m_styleSheet;

        public DhwTempAdapter(Activity context, NumericVariable comfortTemp, IAppSettings appSettings)
        {
            m_context = context;
            m_selectedTemp = comfortTemp.Value;
            m_recommendedTemperature = appSettings.RecommendedWaterTemp;
            m_items = new List<double>();
            // The lower bound is the larger of the two minimums and the upper bound the smaller of
            // the two maximums, so the list never leaves either range.
            var dhwRng_min = Math.Max(appSettings.DhwTempRange.LowerBound, comfortTemp.Min);
            m_maxTemp = Math.Min(appSettings.DhwTempRange.UpperBound, comfortTemp.Max);
            // When the current value is inside the range, values start at the minimum and run to
            // value + 2, capped at the maximum. For example, with min 40, max 60 and value 50, the
            // list is 40 to 52, so the selected row is loaded with a little room below it.
            // Otherwise the first ten values from the minimum are loaded.
            var dhwRng = new Range<double>(dhwRng_min, m_maxTemp);
            m_styleSheet = ((IActivity)context).StyleSheet;
            // Load the temperature array in ascending order
            if (dhwRng.Contains(comfortTemp.Value))
                for (var val = dhwRng_min; val < comfortTemp.Value + 3 && val <= m_maxTemp; val++)
                    m_items.Add(val);
            else
            {
                // Ensure we have 10 temperatures in list
                for (var j = dhwRng_min; j < dhwRng_min + k_numberOfElementsToAdd && j <= m_maxTemp; j++)
                    m_items.Add(j);
            }
        }

        /// <summary>
        /// Gets index for the value being requested.
        /// </summary>
        /// <param name="num">Number.</param>
        public int GetIndexOf(double num)
        {
            // Exact double equality, so a value not on the whole-degree grid built from the
            // minimum returns -1.
            return m_items == null ? -1 : m_items.IndexOf(num);
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override double this[int position]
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
            view = view ?? m_context.LayoutInflater.Inflate(Resource.Layout.DhwTempItem, null);
            // set text character
            var ch1 = view.FindViewById<TextView>(Resource.Id.TxtItemCharacter);
            // Replaces a comma with a dot so the value shows a dot separator under cultures that
            // format decimals with a comma.
            ch1.Text = m_items[position].ToString().Replace(",", ".");
            // Compares with a small tolerance rather than ==, so tiny floating-point differences
            // still select the comfort-temperature row.
            view.SetBackgroundColor(Math.Abs(m_items[position] - m_selectedTemp) < 0.0000001 ? ColorHelper.FromHexString(m_styleSheet.SelectedListItemBkColor) : ColorHelper.FromHexString(m_styleSheet.TransparentColor));
            FontManager.Current.SetTypeface(ch1);
            var imgRecommended = view.FindViewById<ImageView>(Resource.Id.ImgSelectImage);
            // Invisible rather than Gone keeps the icon's space, so rows stay aligned whether or
            // not they show the recommended mark.
            imgRecommended.Visibility = Math.Abs(m_items[position] - m_recommendedTemperature) < 0.000001 ? Android.Views.ViewStates.Visible : Android.Views.ViewStates.Invisible;
            return view;
        }

        /// <summary>
        /// Add more elements each time user reaches the end of page.
        /// </summary>
        /// <param name="firstVisibleItem">First visible item.</param>
        /// <param name="visibleItemCount">Visible item count.</param>
        /// <param name="totalItemCount">Total item count.</param>
        private void _AddElements(int firstVisibleItem, int visibleItemCount, int totalItemCount)
        {
            var lastInScreen = firstVisibleItem + visibleItemCount;
            // Appends only when the last visible row has reached the end of the loaded items.
            if (totalItemCount > lastInScreen || m_addElementsIsloading) return;
            m_addElementsIsloading = true;
            // Continues from the last loaded value. For example, last 52 with max 60 appends 53 to
            // 60; last 40 with max 60 appends 41 to 49.
            var count = m_items[totalItemCount - 1];
            var added = false;
            for (var j = count + 1; j < count + k_numberOfElementsToAdd && j <= m_maxTemp; j++)
            {
                added = true;
                m_items.Add(j);
            }
            m_addElementsIsloading = false;
            // Refreshes the list only when something was appended. Once the maximum is loaded,
            // further scroll callbacks change nothing and trigger no redraw.
            if (added)
                NotifyDataSetChanged();
        }

        public void OnScroll(AbsListView view, int firstVisibleItem, int visibleItemCount, int totalItemCount)
        {
            // Every scroll callback goes through the end-of-list check, so appending is driven
            // only by scrolling.
            _AddElements(firstVisibleItem, visibleItemCount, totalItemCount);
        }

        public void OnScrollStateChanged(AbsListView view, [GeneratedEnum] ScrollState scrollState)
        {
        }
    }
}
