/*
 * An adapter for a list of temperatures in half-degree steps, clipped to both the app's allowed
 * range and the variable's Min and Max. The row equal to the selected temperature gets the
 * highlight colour, and rows close to the recommended temperature show a star.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Graphics;
using Android.Views;
using Android.Widget;

using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Presentation.Styles;

using UtilsLite.Droid;

namespace BrineNex.Mobile.Infrastructure
{
    public class ChTemperatureListAdapter : BaseAdapter<double>
    {
        private readonly List<double> m_items;
        private readonly Activity m_context;
        private readonly double m_recommendedTemperature;
        private readonly double m_selectedTemp;
        private readonly IStyleSheet m_styleSheet;

        public ChTemperatureListAdapter(
	        Activity context, NumericVariable temperature, double selectedTemp,
	        Core.Configuration.IAppSettings appSettings, double recommendedTemp)
        {
	        this.m_context = context;
            this.m_selectedTemp = selectedTemp;
            m_recommendedTemperature = recommendedTemp;

            m_items = new List<double>();
            // The tighter bound wins on each side. Settings of 5–30 and a variable limited to 7–35
            // give 7, 7.5 … 30, which is 47 rows; if the lower limit exceeds the upper one, the
            // list is empty.
            double minLimit = Math.Max(appSettings.ChTempRange.LowerBound, temperature.Min);
            double maxLimit = Math.Min(appSettings.ChTempRange.UpperBound, temperature.Max);
            // The context must implement IActivity, since its style sheet supplies the row
            // colours.
            m_styleSheet = (context as IActivity).StyleSheet;

            for (double num = minLimit; num <= maxLimit; num += .5)
	            m_items.Add(num);
        }

        public int GetIndexOf(double num)
        {
            if (m_items == null)
                return -1;

            // The lookup uses exact double equality, so a value not present in the list gives -1.
            return m_items.IndexOf(num);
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
            var view = convertView ??
                       m_context.LayoutInflater.Inflate(Resource.Layout.ChTemperatureListItem, null);

            var txt = view.FindViewById<TextView>(Resource.Id.txt_item_value);
            // ToString follows the current culture, so a decimal comma is turned into a point.
            txt.Text = m_items[position].ToString().Replace(",", ".");
            view.SetBackgroundColor((Math.Abs(m_items[position] - m_selectedTemp) < .000001) ?
                ColorHelper.FromHexString(m_styleSheet.SelectedListItemBkColor) :
                ColorHelper.FromHexString(m_styleSheet.TransparentColor));

            FontManager.Current.SetTypeface(txt);

            var imgStar = view.FindViewById<ImageView>(Resource.Id.img_favorite_star);

            // The star needs a distance strictly under 0.5. A recommended 21.2 stars 21 and 21.5,
            // while a recommended 21 stars only 21, because 20.5 and 21.5 lie exactly 0.5 away.
            imgStar.Visibility = (Math.Abs(m_items[position] - m_recommendedTemperature) < 0.5d) ? 
                ViewStates.Visible : ViewStates.Invisible;

            return view;
        }
    }
}
