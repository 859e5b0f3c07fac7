/*
 * Shows a portrait screen whose OK button asks for confirmation and then resets the current
 * gateway's IMemory. On a click, demo mode ends the handler silently, and an unreachable network
 * shows an info message instead of the dialog. Once the user confirms, data synchronization is
 * paused while the plant proxy sends the reset request. A successful result closes the screen, a
 * failed result shows a technical-problem error, and losing connectivity during the call shows the
 * unreachable message again.
 */
namespace BrineNex.Mobile
{
    using System;

    using Android.App;
    using Android.OS;
    using Android.Views;
    using Android.Widget;
    using BrineNex.Common.Communications.Models;
    using BrineNex.Mobile.Communications.Infrastructure;
    using BrineNex.Mobile.Communications.Proxies;
    using BrineNex.Mobile.Infrastructure;
    using UtilsLite;
    using UtilsLite.Patterns;

    [Activity(
        Theme = "@style/DatePickerTheme",
        ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class ResetIMemoryActivity : FragmentActivityBase
    {
        /// <summary>
        /// Proxy used only by the confirmed action to send the reset request.
        /// </summary>
        public readonly Injectable<IPlantProxy> PlantProxy = new Injectable<IPlantProxy>();

        public override string ScreenName => this.ScreenClassName.Value.ResetIMemory;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            this.SetContentView(Resource.Layout.ResetIMemory);
            // The button opens the confirmation flow; the reset itself is never sent from here
            // directly.
            this.FindViewById<Button>(Resource.Id.BtnOk).Click += this._ResetIMemory;

            this._SetToolbarAsActionBar(true);
            this._SetActionBarTitle(this.Resources.GetString(Resource.String.SETTINGS_RESET_IMEMORY));
        }

        private void _ResetIMemory(object sender, EventArgs e)
        {
            // Demo mode ends the handler with no message, no dialog and no request.
            if (this.AppState.Value.DemoMode)
            {
                return;
            }

            // Checked before the dialog so the user is not asked to confirm a request that cannot
            // be sent.
            if (!this.ConnectivityChecker.Value.IsInternetReachable())
            {
                this.MessageBox.Value.ShowInfo(this, this.Resources.GetString(Resource.String.MSG_CURRENTLY_UNREACHABLE), null);
                return;
            }

            // Runs only when the user presses the reset button in the confirmation dialog; cancel
            // passes null, so nothing happens then.
            Action action = async () =>
                {
                    try
                    {
                        // The pause handle stays open across the awaited call and is disposed when
                        // the block ends, whether the reset returns or throws.
                        using (this.DataSynchronizationEngine.Value.Pause())
                        {
                            // Sends the IMemory reset type for the gateway currently held in app
                            // state, with no way to cancel it.
                            var result = await this.PlantProxy.Value.Reset(this.AppState.Value.AuthToken, this.AppState.Value.CurrentGatewayId, eGwResetTypeDTO.eRstIMemory, System.Threading.CancellationToken.None);
                            if (!result.Success)
                            {
                                this.MessageBox.Value.ShowError(this, this.Resources.GetString(Resource.String.SYS_TECHNICAL_PROBLEM));
                            }
                            else
                            {
                                // The screen closes only on success; on failure it stays open
                                // behind the error message.
                                this.Finish();
                            }
                        }
                    }
                    catch (InternetUnreachableException ex)
                    {
                        // Covers connectivity lost after the earlier check passed, with the same
                        // message the pre-check uses.
                        this.MessageBox.Value.ShowInfo(this, this.Resources.GetString(Resource.String.MSG_CURRENTLY_UNREACHABLE), null);
                    }
                };

            var activityTitle = Resources.GetString(Resource.String.SETTINGS_RESET_IMEMORY);
            var message = Resources.GetString(Resource.String.CONF_RESET_IMEMORY);
            var actionButtonText = Resources.GetString(Resource.String.BTN_RESET);
            var cancelButtonText = Resources.GetString(Resource.String.BTN_CANCEL);

            this.MessageBox.Value.ShowConfirm(this, message, action, null, activityTitle, actionButtonText, cancelButtonText, true);
        }

        public static void StartMe(Activity context)
        {
            context.StartActivity(typeof(ResetIMemoryActivity));
        }
    }
}
