/*
 * Shows a portrait profile screen with two buttons. The top button shows the most recent login's
 * name in bold above its e-mail and opens the profile editor. The bottom button shows plant and
 * zone counts and opens the zone and plant list. Layout and handlers are wired once in OnCreate,
 * while the counts are recomputed in OnStart, so they are refreshed each time the screen becomes
 * visible again.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Text;
using Android.Text.Style;
using Android.Views;
using Android.Widget;
using BrineNex.Mobile.Infrastructure;
using UtilsLite;
using UtilsLite.Extensions;
using UtilsLite.Patterns;

namespace BrineNex.Mobile
{
    [Activity(Theme = "@style/Theme.Default",
        ScreenOrientation = ScreenOrientation.Portrait)]
    public class UserProfileMainActivity : FragmentActivityBase
    {
        /// <summary>
        /// OnCreate and OnStart both read this, so it must be set before the activity is created.
        /// </summary>
        [Inject]
        public Entities.Repos.IDatabase Database { get; set; }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.UserProfile_layout);
            var rootView = FindViewById(Resource.Id.UserProfile_RootView);
            FontManager.SetTypefaceRecursive(rootView);
            _SetToolbarAsActionBar(true);
            SupportActionBar.SetTitle(Resource.String.USERPROFILE_ALERT_TITLE);

            var userProfileButton = FindViewById<Button>(Resource.Id.UserProfile_ButtonTop);

            // The fields of lastUser are read below without a check, so a stored login must exist
            // when this screen opens.
            var lastUser = Database.Logins.TryGetMostRecent();
            userProfileButton.Click += _Handle_UserProfile_click;
            var email = lastUser.UserName;
            var fullname = lastUser.FirstName + " " + lastUser.LastName + "\r\n" + email;
            Android.Text.SpannableString str = new SpannableString(fullname);
            // Example: first name "Ann", last name "Lee" and e-mail "a@b" give "Ann Lee\r\na@b";
            // IndexOf returns 7, so indices 0 to 6 are bold and only the name line is emphasised.
            str.SetSpan(new StyleSpan(Android.Graphics.TypefaceStyle.Bold), 0, fullname.IndexOf("\r\n", StringComparison.Ordinal), SpanTypes.ExclusiveExclusive);
            userProfileButton.TextFormatted = str;

            var listZonesButton = FindViewById<Button>(Resource.Id.UserProfile_ButtonBottom);
            listZonesButton.Click += (o, e) =>
            {
                StartActivity(typeof(ListZonesAndPlantsActivity));
            };
        }

        protected override void OnStart()
        {
            base.OnStart();
            var listZonesButton = FindViewById<Button>(Resource.Id.UserProfile_ButtonBottom);

            var numPlants = Database.Plants.All().Count;
            var numZones = Database.Zones.All().Count;
            // The plural string is used only above one, so counts of 0 and 1 both take the
            // singular form, e.g. 0 plants formats DeviceCount with 0.
            string text1 = numPlants > 1
                ? Resources.GetText(Resource.String.DevicesCount).FormatMe(numPlants)
                : Resources.GetText(Resource.String.DeviceCount).FormatMe(numPlants);
            string text2 = numZones > 1
                ? Resources.GetText(Resource.String.ZonesCount).FormatMe(numZones)
                : Resources.GetText(Resource.String.ZoneCount).FormatMe(numZones);
            listZonesButton.Text = text1 + " " + text2;
        }

        void _Handle_UserProfile_click(object sender, EventArgs e)
        {
            StartActivity(typeof(EditUserProfileActivity));
        }
    }
}
