/*
 * Shows the full name and email of the most recent login, and opens the account-management web
 * page from a button unless the app is in demo mode.
 */
#region Using Directives

using BrineNex.Mobile.Infrastructure;
using System;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Entities.Repos;
using BrineNex.Mobile.Infrastructure;
using UtilsLite.Patterns;

#endregion

namespace BrineNex.Mobile
{
    [Activity(Theme = "@style/Theme.Default", ScreenOrientation = global::Android.Content.PM.ScreenOrientation.Portrait)]
    public class EditUserProfileActivity : FragmentActivityBase
    {
        #region [AD_Hoc Dependencies]
        [Inject] public IDatabase Database { get; set; }
        #endregion

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.EditUserProfileView);
            _SetToolbarAsActionBar();
            SupportActionBar.SetTitle(Resource.String.fill_profile_title);

            // Load Login data ------------------------------------------
            var login = this.Database.Logins.TryGetMostRecent();
            var txtIdentityName = FindViewById<TextView>(Resource.Id.txtIdentityName);
            // First and last name are joined with a single space.
            txtIdentityName.Text = login.FirstName + " " + login.LastName;
            var txtEmail = FindViewById<TextView>(Resource.Id.txtEmail);
            // The email field shows the login's UserName.
            txtEmail.Text = login.UserName;

            // The typeface is set after the texts are filled, across the whole content tree.
            FontManager.SetTypefaceRecursive(this.FindViewById<View>(Android.Resource.Id.Content));

            // Other UI actions
            var btnEditProfile = FindViewById<Button>(Resource.Id.btnEditProfile);
            btnEditProfile.Click += _Handle_ButtonEdit_Click;
        }

        private void _Handle_ButtonEdit_Click(object sender, EventArgs e)
        {
            // Demo mode disables opening the account page.
            if (AppState.Value.DemoMode)
                return;

            WebViewActivity.StartMe(this, AppSettings.Value.ManageAccountUrl(AppState.Value.AppOptions));
        }
    }
}
