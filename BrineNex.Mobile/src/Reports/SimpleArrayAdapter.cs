/*
 * An ArrayAdapter that renders items through the base implementation and sets the fixed content
 * description "select-month" on the view at position 0 only.
 */
using System.Collections;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace BrineNex.Mobile.Reports
{
    public class SimpleArrayAdapter : ArrayAdapter
    {
        public SimpleArrayAdapter(Context context, int resource, IList objects) : base(context, resource, objects)
        {
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var itemView = base.GetView(position, convertView, parent);
            if (position == 0)
            {
                itemView.ContentDescription = "select-month";
            }
            return itemView;
        }
    }
}
