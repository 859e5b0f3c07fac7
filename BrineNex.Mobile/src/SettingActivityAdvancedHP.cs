/*
 * Shows an advanced heat-pump settings screen with two switches, boost and quiet mode, whose
 * initial states come from the locally stored plant data for the current gateway. Saving sends
 * boost first and sends quiet mode only if boost succeeded, both under one wait dialog and one
 * cancellation source. Database and PlantService are read in OnCreate, so they must already be
 * populated by then.
 */
using System;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;

using UtilsLite.Diagnostics;
using UtilsLite.Patterns;
using UtilsLite;
using System.Threading;
using BrineNex.Mobile.Entities.Repos;
using BrineNex.Mobile.Core.Services;
using BrineNex.Mobile.Communications.Proxies;
using BrineNex.Mobile.Infrastructure;
using System.Threading.Tasks;

namespace BrineNex.Mobile
{
    [Activity(Theme = "@style/Theme.Default", ScreenOrientation = ScreenOrientation.Portrait)]
    public class SettingActivityAdvancedHP:FragmentActivityBase
    {
        #region members

        private Android.Widget.Switch m_quietModeSwitch;
        private Android.Widget.Switch m_boostSwitch;

        #endregion

        #region ui handler

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.SettingsAdvancedHp);

            _SetToolbarAsActionBar(true);

            SupportActionBar.Title = Resources.GetString(Resource.String.tv_Settings_Advanced);

            m_boostSwitch = FindViewById<Android.Widget.Switch>(Resource.Id.swBoost);
            // The switches show the stored plant values for the current gateway, not a fresh read
            // from the service.
            m_boostSwitch.Checked = Database.PlantData.Get(AppState.Value.CurrentGatewayId).HeatingPumpBoostDhw;

            m_quietModeSwitch = FindViewById<Android.Widget.Switch>(Resource.Id.swQuietMode);
            m_quietModeSwitch.Checked = Database.PlantData.Get(AppState.Value.CurrentGatewayId).HeatingPumpQuiet;

            this.FindViewById<Android.Widget.Button>(Resource.Id.btnSave).Click += _Handle_BtnSave_Clicked;

            // Runs after all views are found, applying the typeface to everything under the parent
            // layout.
            FontManager.SetTypefaceRecursive(this.FindViewById<Android.Views.View>(Resource.Id.linearLayoutParent));
        }

        public static void Start(Activity context, bool b)
        {
            // A null context fails this precondition before any intent is built.
            Check.That<PreCondition>().WithId("160512153238").IsNotNull(context);

            var intent = new Intent(context, typeof(SettingActivityAdvancedHP));

            context.StartActivity(intent);
        }

        async private void _Handle_BtnSave_Clicked(object sender, EventArgs e)
        {
            // The same token goes to the wait dialog and to both service calls, so one
            // cancellation stops whichever request is pending.
            var locker = new CancellationTokenSource();

            // Checked up front so no wait dialog opens when offline.
            if (!ConnectivityChecker.Value.IsInternetReachable())
            {
                MessageBox.Value.ShowInfo(this, Resources.GetString(Resource.String.msg_Internet_required));
            }
            else
            {
                // Disposing closes the wait dialog once the calls finish or a caught exception is
                // shown.
                using (var waiting = MessageBox.Value.ShowWait(this, locker))
                {
                    try
                    {
                        var bStatus = await PlantService.SetHpSystemBoostDhw(AppState.Value.AuthToken, AppState.Value.CurrentGatewayId, m_boostSwitch.Checked, locker.Token);
                        if (!bStatus.Success)
                        {
                            MessageBox.Value.ShowError(this, Resources.GetString(Resource.String.msg_Rest_oper_not_sent));
                        }
                        else
                        {
                            // Reached only when boost succeeded, so a failed boost leaves quiet
                            // mode unsent.
                            var qStatus = await PlantService.SetHpSystemQuietMode(AppState.Value.AuthToken, AppState.Value.CurrentGatewayId, m_quietModeSwitch.Checked, locker.Token);
                            if (!qStatus.Success)
                            {
                                MessageBox.Value.ShowError(this, Resources.GetString(Resource.String.msg_Rest_oper_not_sent));
                            }
                        }
                    }
                    catch (TaskCanceledException)
                    {
                        // A cancelled or timed-out request surfaces here as a
                        // TaskCanceledException.
                        MessageBox.Value.ShowInfo(this, Resources.GetString(Resource.String.msg_Wait_time_out));
                    }
                    catch (InternetUnreachableException)
                    {
                        // The connection can drop after the initial check, so this is handled here
                        // too.
                        MessageBox.Value.ShowInfo(this, Resources.GetString(Resource.String.msg_Internet_required));
                    }
                }
            }
        }
        #endregion ui handler

        #region IoC injections
        
        [Inject]
        public IDatabase Database { get; set; }

        [Inject]
        public IPlantService PlantService { get; set; }
        #endregion
    }
}
