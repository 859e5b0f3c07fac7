/*
 * A portrait screen with an OK button whose tap runs _SendErrorReport. In demo mode that method
 * returns at once. Otherwise, when no internet connection is reachable, it shows the no-internet
 * message in an info box.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using BrineNex.Mobile.Infrastructure;
using UtilsLite;
using UtilsLite.Extensions;

namespace BrineNex.Mobile
{
    [Activity(Theme = "@style/DatePickerTheme", ScreenOrientation = ScreenOrientation.Portrait)]
    public class SendErrorReportActivity : FragmentActivityBase
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.skaThermostatSendErrorMessage);
            {
                FindViewById<Button>(Resource.Id.btnOk).Click += (sender, args) => _SendErrorReport();
                _SetToolbarAsActionBar(true);
                _SetActionBarTitle("Send errors report");
            }
        }

        private async void _SendErrorReport()
        {
            // Demo mode is checked before connectivity, so no offline message appears in demo mode
            // even when there is no connection.
            if (AppState.Value.DemoMode)
                return;

            if (!ConnectivityChecker.Value.IsInternetReachable())
            {
                string error = Resources.GetString(Resource.String.Message_NoInternetAvailable);
                MessageBox.Value.ShowInfo(this, error);
            }
        }

        /// <summary>
        /// Starts the screen with no extras, since it reads nothing from its Intent.
        /// </summary>
        public static void StartMe(Activity context)
        {
            context.StartActivity(typeof(SendErrorReportActivity));
        }
    }
}
