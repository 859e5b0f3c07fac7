/*
 * A list-row fragment that shows a title, an optional subtitle and an arrow. It reads everything
 * from its Arguments bundle, so it must be built through NewIstance. A tap on the row is reported
 * to the host activity by item id.
 */
using System;
using Android.OS;
using Android.Views;
using Android.Widget;
using UtilsLite.Droid;
using UtilsLite.Extensions;

namespace BrineNex.Mobile.Infrastructure
{
    public class ItemWithArrowFragment : FragmentBase
    {
        public static class IntentKey
        {
            public const string Id = "Id";
            /// <summary>
            /// The key string is "Name", not "Title"; readers and writers must both go through this
            /// constant.
            /// </summary>
            public const string Title = "Name";
            public const string Subtitle = "Subtitle";
            public const string HasZoneContentDesc = "HasZoneContentDesc";
        }

        public interface IItemClickListener
        { void OnClick(int itemId); }
        
        public event EventHandler OnClick;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            var view = inflater.Inflate(Resource.Layout.item_with_arrow, container, false);

            // Arguments must already be set, as NewIstance does.
            var id = Arguments.GetInt(IntentKey.Id);
            var name = Arguments.GetString(IntentKey.Title);
            var subtitle = Arguments.GetString(IntentKey.Subtitle);
            var hasZoneContentDesc = Arguments.GetBoolean(IntentKey.HasZoneContentDesc, false);

            var tvItemName = view.FindViewById<TextView>(Resource.Id.txt_item_name);
            tvItemName.Text = name;

            var tvItemSubtitle = view.FindViewById<TextView>(Resource.Id.txt_item_subtitle);

            // A blank subtitle hides its text view; the text is still assigned below.
            if (subtitle.IsNullOrBlank(true))
            {
                tvItemSubtitle.VisibleOrGone(false);
            }

            if (hasZoneContentDesc)
            {
                // This exposes the row with a content description such as "zone-3" when the id is
                // 3.
                view.ContentDescription = $"zone-{id}";
            }

            tvItemSubtitle.Text = subtitle;
            
            var lyiItem = view.FindViewById<LinearLayout>(Resource.Id.lyi_item);
            lyiItem.Click += _Handle_LyiItem_Click;

            return view;
        }

        private void _Handle_LyiItem_Click(object sender, EventArgs e)
        {
            // If the host activity does not implement IItemClickListener, the tap is ignored.
            var cast = Activity as IItemClickListener;
            if (cast != null)
            {
                // The id is read back from Arguments rather than stored in a field.
                var id = Arguments.GetInt(IntentKey.Id);
                cast.OnClick(id);
            }
        }

        public static ItemWithArrowFragment NewIstance(int itemId, string title, string subtitle, bool hasZoneContentDesc = false)
        {
            var fragment = new ItemWithArrowFragment { Arguments = new Bundle() };
            fragment.Arguments.PutInt(IntentKey.Id, itemId);
            fragment.Arguments.PutString(IntentKey.Title, title);
            fragment.Arguments.PutString(IntentKey.Subtitle, subtitle);
            fragment.Arguments.PutBoolean(IntentKey.HasZoneContentDesc, hasZoneContentDesc);
            return fragment;
        }
    }
}
