/*
 * Builds the settings screen and carries out its actions: opening other screens, uploading error
 * reports, resetting plant statistics, and logging out. OnCreate binds each button to a handler
 * and decides which buttons are shown, based on the current gateway's plant features and on the
 * app state and options. The upload, reset and logout handlers share one pattern. A wait dialog is
 * given a fresh cancellation token source. Cancellation and missing internet are shown as info
 * messages, and other failures as errors. The logout handler runs a cloud unregistration and must
 * see it succeed before any local data is cleared.
 */
using InternetUnreachableException = BrineNex.Mobile.Communications.InternetUnreachableException;
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using BrineNex.Mobile.Communications.Proxies;
using BrineNex.Mobile.Infrastructure;
using UtilsLite.Extensions;
using UtilsLite.Patterns;

namespace BrineNex.Mobile
{
    [Activity(Theme = "@style/Theme.Default", ScreenOrientation = ScreenOrientation.Portrait)]
    public class SettingsActivity : FragmentActivityBase
    {
        [Inject]
        public Core.AppState WritableAppState { get; set; }

        [Inject]
        public Entities.Repos.IDatabase Database { get; set; }

        [Inject]
        public Core.Services.IDiagnosticService DiagnosticService { get; set; }

        [Inject]
        public Core.Services.IReportService ReportService { get; set; }

        [Inject]
        public Core.IDataSynchronizationEngine DataSynchronizationEngine { get; set; }

        [Inject]
        public Communications.Proxies.IMobileAppProxy MobileAppProxy { get; set; }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.SettingsActivity);

            
            var root = FindViewById<View>(Resource.Id.llRoot);
            FontManager.SetTypefaceRecursive(root);
            var btnMultiPlant = FindViewById<Button>(Resource.Id.btnMultiPlant);
            btnMultiPlant.Click += _Handle_BtnMultiPlant_Click;

            var btnLogout = FindViewById<Button>(Resource.Id.btnLogout);
            btnLogout.Click += _Handle_btnLogout_Click;

            var btnSendErrorReport = FindViewById<Button>(Resource.Id.btnSendErrorReport);
            btnSendErrorReport.Click += _Handle_SendErrorReport;

            var btnUserProfile = FindViewById<Button>(Resource.Id.btnUserProfile);
            btnUserProfile.Click += _Handle_UserProfile_Click;

            var btnProfile = FindViewById<Button>(Resource.Id.btnProfile);
            btnProfile.Click += _Handle_CatProfile_Click;

            // Plant features are read once here only to decide whether the advanced settings
            // button is shown; the click handler reads them again when it runs.
            var plant = Database.PlantFeatures.Get(AppState.Value.CurrentGatewayId);

            // A plant that is neither HP nor hybrid never gets a click handler on the advanced
            // settings button, because it is hooked up only inside this branch.
            if ((plant.IsHpSystem || plant.IsHybridSystem))
            {
                var btnAdvancedSettings = FindViewById<Button>(Resource.Id.btnAdvancedSettings);
                btnAdvancedSettings.Click += _Handle_AdvancedSettings_Click;
                btnAdvancedSettings.Visibility = ViewStates.Visible;
            }

            var btnResetStatistics = FindViewById<Button>(Resource.Id.btnResetStatistics);
            // The reset button is hidden with Invisible, not Gone, so it keeps its layout space;
            // its click handler is attached in either case.
            if(AppState.Value.IsGalileo)
                btnResetStatistics.Visibility = ViewStates.Invisible;
            btnResetStatistics.Click += _Handle_ResetStatistics_ButtonClick;

            // Gone removes the error report button from the layout entirely when the app options
            // turn the feature off.
            if (!AppState.Value.AppOptions.SendErrorReportEnabled)           
                btnSendErrorReport.Visibility = ViewStates.Gone;           

            _SetToolbarAsActionBar(true);
            SupportActionBar.SetTitle(Resource.String.Settings);
        }

        void _Handle_AdvancedSettings_Click(object sender, EventArgs e)
        {
            // The HP flag is checked first, so a plant that reports both HP and hybrid opens the
            // HP screen. For example, IsHpSystem true and IsHybridSystem true go to
            // SettingActivityAdvancedHP.
            var plant = Database.PlantFeatures.Get(AppState.Value.CurrentGatewayId);           
            if (plant.IsHpSystem)
            {
                SettingActivityAdvancedHP.Start(this, false);
            }
            else
            {
                SettingActivityAdvancedHybrid.Start(this, false);
            }
          
        }

        void _Handle_BtnMultiPlant_Click(object sender, EventArgs e)
        {
            ChoosePlantActivity.Start(this, false);
        }

        async void _Handle_SendErrorReport(object sender, EventArgs e)
        {
            // The wait dialog and the upload use the same token source. Both are disposed when the
            // block ends, after any result or error message has been shown.
            using (var cts = new System.Threading.CancellationTokenSource())
            using (MessageBox.Value.ShowWait(this, cts, Resources.GetString(Resource.String.UploadingErrorReport)))
            {
                try
                {
                    var result = await DiagnosticService.UploadLogFiles(cts.Token);
                    // An upload that completes but reports no success gets the same error message
                    // as an unexpected exception.
                    if (!result.Success)
                    {
                        MessageBox.Value.ShowError(this, Resources.GetString(Resource.String.Error_Upload_Report));
                    }
                }
                catch (System.Threading.Tasks.TaskCanceledException)
                {
                    MessageBox.Value.ShowInfo(this, Resources.GetString(Resource.String.OperationCancel));
                }
                catch (InternetUnreachableException)
                {
                    MessageBox.Value.ShowInfo(this, Resources.GetString(Resource.String.Missing_Internet));
                }
                catch (Exception ex)
                {
                    // Unexpected exceptions are handed to the exception manager before the user
                    // sees the generic upload error.
                    ExceptionManager.Manage(ex);
                    MessageBox.Value.ShowError(this, Resources.GetString(Resource.String.Error_Upload_Report));
                }
            }
        }

        void _Handle_ResetStatistics_ButtonClick(object sender, EventArgs e)
        {
            // In demo mode the click does nothing and shows no message.
            if (AppState.Value.DemoMode)
            {
                return;
            }

            // The preconditions are checked in order: connectivity, then write access. The user
            // sees only the first one that fails, and the confirmation dialog appears only if all
            // of them pass.
            if (!ConnectivityChecker.Value.IsInternetReachable())
            {
                MessageBox.Value.ShowInfo(this, Resources.GetString(Resource.String.Missing_Internet));
                return;
            }

            if (!AppState.Value.WriteAccess)
            {
                MessageBox.Value.ShowInfo(this, Resources.GetString(Resource.String.PlantViewer_Warning_ResetStatistics));
                return;
            }

            // The reset runs only from the confirmation dialog's accept action. As an async lambda
            // it is started and not awaited by the dialog.
            Action onConfirm = async () =>
            {
                using (var cts = new System.Threading.CancellationTokenSource())
                using (MessageBox.Value.ShowWait(this, cts))
                {
                    try
                    {
                        // Data synchronization is paused only for the length of the reset call.
                        // The using block releases the pause when the call ends or throws, before
                        // the catch handlers run.
                        using (DataSynchronizationEngine.Pause())
                        {
                            var result = await ReportService.Reset(AppState.Value.AuthToken, AppState.Value.CurrentGatewayId, cts.Token);
                            if (!result.Success)
                            {
                                MessageBox.Value.ShowError(this, Resources.GetString(Resource.String.Error_PlantStatistics_Reset));
                            }
                        }
                    }
                    catch (System.Threading.Tasks.TaskCanceledException)
                    {
                        MessageBox.Value.ShowInfo(this, Resources.GetString(Resource.String.OperationCancel));
                    }
                    catch (InternetUnreachableException)
                    {
                        MessageBox.Value.ShowInfo(this, Resources.GetString(Resource.String.Missing_Internet));
                    }
                    catch (Exception ex)
                    {
                        ExceptionManager.Manage(ex);
                        MessageBox.Value.ShowError(this, Resources.GetString(Resource.String.Error_PlantStatistics_Reset));

                    }
                }
            };
            var text = Resources.GetString(Resource.String.PlantViewer_Confirm_ResetStatistics);
            MessageBox.Value.ShowConfirm(this, text, onConfirm, null, Resources.GetString(Resource.String.Cancel), Resources.GetString(Resource.String.No), Resources.GetString(Resource.String.Yes), true);
        }

        async void _Handle_btnLogout_Click(object sender, EventArgs e)
        {
            // Cloud unregistration is attempted only when a registration id is present. If it
            // fails, is cancelled or has no internet, the handler returns early and the user stays
            // logged in.
            if (!WritableAppState.CloudRegistrationId.IsNullOrBlank(true))
            {
                using (var cts = new System.Threading.CancellationTokenSource())
                using (MessageBox.Value.ShowWait(this, cts))
                {
                    try
                    {
                        var result = await MobileAppProxy.Unregister(AppState.Value.AuthToken, AppState.Value.CloudRegistrationId, cts.Token);
                        if (!result.Success)
                        {
                            MessageBox.Value.ShowError(this, Resources.GetString(Resource.String.Error_UnregisterPhoneFromCloud));
                            return;
                        }
                    }
                    catch (System.Threading.Tasks.TaskCanceledException)
                    {
                        MessageBox.Value.ShowInfo(this, Resources.GetString(Resource.String.OperationCancel));
                        return;
                    }
                    catch (InternetUnreachableException)
                    {
                        MessageBox.Value.ShowInfo(this, Resources.GetString(Resource.String.Missing_Internet));
                        return;
                    }
                }
            }

            // The stored password of the most recent login is cleared, but the login entry itself
            // is kept and saved back.
            var login = Database.Logins.TryGetMostRecent();
            if (login != null)
            {
                login.Password = null;
                Database.Logins.AddOrUpdate(login);
            }

            // The registration id is cleared before the state reset, so the next logout skips
            // unregistration.
            WritableAppState.CloudRegistrationId = null;
            WritableAppState.Reset();

            _BackToLogin();
        }

        void _Handle_UserProfile_Click(object sender, EventArgs e)
        {
            StartActivity(typeof(UserProfileMainActivity));
        }

        void _Handle_CatProfile_Click(object sender, EventArgs e)
        {
            // The cat profile screen opens only when a profile is stored for the current gateway;
            // otherwise the user gets a warning instead.
            var catProfile = Database.CatProfiles.TryGet(AppState.Value.CurrentGatewayId);
            if (catProfile == null)
            {
                MessageBox.Value.ShowInfo(this, Resources.GetString(Resource.String.SettingsMenu_Warning_ProfileNotAvailable));
                return;
            }

            StartActivity(typeof(CatProfileActivity));
        }
    }
}
