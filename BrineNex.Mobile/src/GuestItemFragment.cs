/*
 * Displays one guest row, reading the title and subtitle from the argument bundle that NewInstance
 * fills. Tapping the row opens the guest removal screen for that guest.
 */
using BrineNex.Mobile.Core.Infrastructure;
using BrineNex.Mobile.Infrastructure;
using AndroidX.Fragment.App;
using Android.OS;
using UtilsLite.Patterns;
using Android.Views;
using Android.Widget;
using BrineNex.Mobile.Communications.Proxies;
using UtilsLite.Extensions;
using System;
using Android.Content;
using BrineNex.Mobile.Presentation.Heating.Infrastructure;

namespace BrineNex.Mobile
{
    public class GuestItemFragment : FragmentBase
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.fragment_guest_item, container, false);
            var btnItem = view.FindViewById<ViewGroup>(Resource.Id.lyt_Guest_CurrentFromDay);
            // The click is wired to the row's container layout, not to a single text view.
            btnItem.Click += _Handle_Click;
            var title = view.FindViewById<TextView>(Resource.Id.txt_ItemTitle);
            title.Text = Arguments.GetString(BoundleKeys.Title);
            var subtitle = view.FindViewById<TextView>(Resource.Id.txt_Subtitle);
            subtitle.Text = Arguments.GetString(BoundleKeys.Body);
            return view;


        }

        private void _Handle_Click(object sender, EventArgs e)
        {
            // With the values GuestActivity supplies, this passes the full name, then the email,
            // then false.
            GuestRemoveActivity.StartMe(Activity, Arguments.GetString(BoundleKeys.Body),Arguments.GetString(BoundleKeys.Title), false);
        }
      

        /// <summary>
        /// Each key is its own property name, "Title" or "Body".
        /// </summary>
        class BoundleKeys
        {
            public static string Title => nameof(Title);
            public static string Body => nameof(Body);
        }

        /// <summary>
        /// Values go into Arguments instead of fields because Android recreates fragments through
        /// the default constructor and restores only the bundle.
        /// </summary>
        public static GuestItemFragment NewInstance(string title, string body)
        {
            var fragment = new GuestItemFragment
            {
                Arguments = new Bundle()
            };
            fragment.Arguments.PutString(BoundleKeys.Title, title);
            fragment.Arguments.PutString(BoundleKeys.Body, body);
            return fragment;
        }


   

    }
}
