/*
 * Landing page for adding a Wi-Fi device. The layout depends on the most recent stored login: one
 * layout when its IsCat flag is true, otherwise a layout that greets the user by first name. The
 * add device button asks for location permission through PermissionsService and starts the Wi-Fi
 * configuration wizard. Permission results arriving through IResultCallback are handed back to
 * that service.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.Gms.Common.Apis;
using Android.OS;
using Android.Runtime;
using Android.Widget;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Infrastructure;
using BrineNex.Mobile.WiFiConfiguration;
using UtilsLite.Extensions;
using Android.Content;
using BrineNex.Mobile.Presentation.Infrastructure;

namespace BrineNex.Mobile
{
    [Activity(Theme = "@style/DatePickerTheme", ScreenOrientation = ScreenOrientation.Portrait)]
    public class WifiCfgLandingPageActivity : ActivityWithDrawerBase, IResultCallback
    {
        protected override bool _CheckBlockingErrorsOnStart => false;

        protected override bool _IgnoreOperationFailed => true;

        private PermissionsService _permissionsService;

        /// <summary>
        /// Looked up on every access and used after either layout is set, so both layouts need a
        /// view with this id.
        /// </summary>
        Button BtnLandingAddDevice => FindViewById<Button>(Resource.Id.btnLandingAddDevice);

        public static void StartMe(Context context)
        {
            var intent = new Intent(context, typeof(WifiCfgLandingPageActivity));
            context.StartActivity(intent);
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            var latestLogin = Database.Value.Logins.TryGetMostRecent();

            // A null login, or IsCat anything other than true, falls to the else branch.
            if (latestLogin is Login login && login.IsCat is true)
            {
                SetContentView(Resource.Layout.wificfg_landing_page_cat);
                _SetToolbarWithDrawer();
            } 
            else
            {
                SetContentView(Resource.Layout.wificfg_landing_page);
                _SetToolbarWithDrawer();

                // latestLogin may be null here when the IsCat check failed because no
                // login was found.
                FindViewById<TextView>(Resource.Id.wificfgLandingPageName).Text = GetString(Resource.String.wificfg_prev_page_title_userlogged).FormatMe(latestLogin?.FirstName);
            }

            _permissionsService = new PermissionsService(this);

            // The same wizard action is given for both action arguments.
            BtnLandingAddDevice.Click += (s, e) => _permissionsService.AskLocalizationAndExecute(_next(), _next(), this);
        }

        private Action _next()
        {
            return () =>
            {
                WifiConfigWizardActivity.StartMe(this, false, false);
            };
        }

        public void OnResult(Java.Lang.Object arg)
        {
            // The null check covers a result arriving before OnCreate has created the service.
            _permissionsService?.OnResult(arg);
        }
    }
}
