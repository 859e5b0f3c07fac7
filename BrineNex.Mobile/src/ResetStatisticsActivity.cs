/*
 * Shows a confirmation screen that asks the report service to reset statistics for the current
 * gateway. OnCreate wires the OK button to _ResetStatistics. That method checks demo mode and
 * connectivity, then builds the reset action and hands it to a confirmation dialog. The action
 * sends the reset with the auth token and current gateway id while data synchronisation is paused.
 * It closes the screen on success and shows an error otherwise. StartMe lets other activities open
 * the screen.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using BrineNex.Mobile.Communications.Infrastructure;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Core.Services;
using BrineNex.Mobile.Entities.Repos;
using BrineNex.Mobile.Infrastructure;
using System;
using System.Threading;
using UtilsLite;
using UtilsLite.Patterns;

namespace BrineNex.Mobile
{
    [Activity(Theme = "@style/DatePickerTheme", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ResetStatisticsActivity : FragmentActivityBase
    {
        public Injectable<IReportService> ReportService = new Injectable<IReportService>();

        public override string ScreenName => ScreenClassName.Value.ResetStatistics;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.activity_reset_statistics);

            // The OK button is the only trigger for the reset flow; each tap repeats the checks
            // and shows a new confirmation.
            FindViewById<Button>(Resource.Id.btnOk).Click += (sender, args) => _ResetStatistics();

            // These two lookups are not used by the screen.
            var currentPlantData = Database.Value.PlantData.Get(AppState.Value.CurrentGatewayId);
            var currentplant = Database.Value.Plants.Get(AppState.Value.CurrentGatewayId);

            _SetToolbarAsActionBar(true);
            _SetActionBarTitle(Resources.GetString(Resource.String.Title_Reset_statistics));
        }

        private void _ResetStatistics()
        {
            // In demo mode the tap does nothing, shows no message and makes no server call.
            if (AppState.Value.DemoMode)
                return;

            // Checked before the dialog so the user isn't asked to confirm a reset that can't be
            // sent; the call can still fail later with InternetUnreachableException, handled
            // below.
            if (!ConnectivityChecker.Value.IsInternetReachable())
            {
                MessageBox.Value.ShowInfo(this, Resources.GetString(Resource.String.Message_NoInternetAvailable));
                return;
            }

            // Runs only after the user confirms; async void, so exceptions other than
            // InternetUnreachableException escape unobserved.
            Action result = async () =>
         {
             try
             {
                 // Synchronisation stays paused for the whole reset call and resumes on dispose,
                 // even when the call fails.
                 using (DataSynchronizationEngine.Value.Pause())
                 {
                     // The token never signals, so this request can't be cancelled from here.
                     var resultReset = await ReportService.Value.Reset(AppState.Value.AuthToken, AppState.Value.CurrentGatewayId, CancellationToken.None);
                     if (!resultReset.Success)
                     {
                         MessageBox.Value.ShowError(this, Resources.GetString(Resource.String.Message_SendFailed));
                     }
                     else
                     {
                         // The screen closes only on success; on failure it stays open so the user
                         // can retry.
                         Finish();
                     }
                 }
             }
             catch (InternetUnreachableException)
             {
                 MessageBox.Value.ShowInfo(this, Resources.GetString(Resource.String.Message_NoInternetAvailable));
             }
         };

            var message = Resources.GetString(Resource.String.ResetStatisticsMes);
            // No cancel handler is passed, so declining runs none of the reset code.
            MessageBox.Value.ShowConfirm(this, msg: message,
                onConfirm: result,
                onCancel: null,
                title: Resources.GetString(Resource.String.Title_Warning),
                okText: Resources.GetString(Resource.String.Ok),
                cancelText: Resources.GetString(Resource.String.Cancel));
        }

        /// <summary>
        /// Opens this screen from any running activity.
        /// </summary>
        public static void StartMe(Activity context)
        {
            context.StartActivity(typeof(ResetStatisticsActivity));
        }
    }
}
