/*
 * Shows three notification switches, for push, email and energy tips, kept in step with a view
 * model in both directions. A click copies a switch's state into the view model, and bindings copy
 * view model values back into the switches. OnStart loads preferences and energy tips behind a
 * wait dialog. The overridden Finish saves both behind the same kind of dialog and only then
 * closes the activity, showing an error first when saving preferences failed.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.OS;
using Android.Widget;
using BrineNex.Mobile.Core.Analitics;
using BrineNex.Mobile.Infrastructure;
using BrineNex.Mobile.Presentation.Heating;
using UtilsLite.Droid;
using UtilsLite.Patterns.Mvvm;

namespace BrineNex.Mobile
{
    [Activity(Theme = "@style/AppThemeCaret", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class ErrorNotificationSettingsActivity : FragmentActivityBase, IPropertyChangedListener
    {
        private ErrorNotificationSettingsViewModel m_viewModel;
        private UIBindingList<ErrorNotificationSettingsViewModel> m_bindingList;

        public static void StartMe(Android.Content.Context context)
        {
            var intent = new Android.Content.Intent(context, typeof(ErrorNotificationSettingsActivity));
            context.StartActivity(intent);
        }

        /// <summary>
        /// Found in OnCreate after the layout is set; the click handlers and bindings below
        /// reference them.
        /// </summary>
        protected AndroidX.AppCompat.Widget.SwitchCompat PushButtonSwitch;
        protected AndroidX.AppCompat.Widget.SwitchCompat EmailButtonSwitch;
        protected AndroidX.AppCompat.Widget.SwitchCompat EnergyOptimizationButtonSwitch;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            m_viewModel = new ErrorNotificationSettingsViewModel();
            m_bindingList = m_viewModel.BindingList(this);

            SetContentView(Resource.Layout.error_notification_settings_layout);

            _SetToolbarAsActionBar(true);
            _SetActionBarTitle(Resources.GetString(Resource.String.ErrorEmailPush_Toolbartitle));

            PushButtonSwitch = FindViewById<AndroidX.AppCompat.Widget.SwitchCompat>(Resource.Id.pushSwitch);
            EmailButtonSwitch = FindViewById<AndroidX.AppCompat.Widget.SwitchCompat>(Resource.Id.mailSwitch);
            EnergyOptimizationButtonSwitch = FindViewById<AndroidX.AppCompat.Widget.SwitchCompat>(Resource.Id.energyOptimizationSwitch);

            // Click is used rather than a checked-change event, so the bindings setting Checked
            // from the view model do not write back into it; only user taps reach the view model.
            PushButtonSwitch.Click += (s, e) => m_viewModel.PushButtonSwitch.Value = PushButtonSwitch.Checked;
            EmailButtonSwitch.Click += (s, e) => m_viewModel.EmailButtonSwitch.Value = EmailButtonSwitch.Checked;
            EnergyOptimizationButtonSwitch.Click += (s, e) =>
            {
                // The analytics event records the new switch state as on or off together with the
                // current gateway id, and it is logged before the view model is updated.
                Dictionary<string, string> props = new Dictionary<string, string>();
                props.Add("event", EnergyOptimizationButtonSwitch.Checked ? "on" : "off");
                props.Add("client_id", AppState.Value.CurrentGatewayId);

                AnalyticsService.Current.LogEvent("switch_energy_notification", props, true);

                m_viewModel.EnergyTipsButtonSwitch.Value = EnergyOptimizationButtonSwitch.Checked;
            };

            m_bindingList.Binding(x => x.PushButtonSwitch)
                         .ToUIElement((bool f) => PushButtonSwitch.Checked = f)
                         .Add();

            m_bindingList.Binding(x => x.EmailButtonSwitch)
                         .ToUIElement((bool f) => EmailButtonSwitch.Checked = f)
                         .Add();

            m_bindingList.Binding(x => x.EnergyTipsButtonSwitch)
                         .ToUIElement((bool f) => EnergyOptimizationButtonSwitch.Checked = f)
                         .Add();
        }

        protected async override void OnStart()
        {
            base.OnStart();

            // The token passed to the wait dialog cancels after 10 seconds.
            using (MessageBox.Value.ShowWait(this, new System.Threading.CancellationTokenSource(10000)))
            {
                await m_viewModel.RefreshPreferences();
                await m_viewModel.RefreshEnergyTips();
                // Keeps the wait dialog up half a second longer after both loads finish.
                await System.Threading.Tasks.Task.Delay(500);
            }
        }

        /// <summary>
        /// Every call to Finish on this activity saves first; base.Finish runs only after both
        /// saves complete.
        /// </summary>
        public async override void Finish()
        {
            bool result;

            using (MessageBox.Value.ShowWait(this, new System.Threading.CancellationTokenSource(10000)))
            {
                // Only this result decides whether the error is shown; the energy tips save is
                // awaited but its outcome is not checked.
                result = await m_viewModel.SetPreferences();
                await m_viewModel.SetEnergyTips();
            }

            if (!result)
                MessageBox.Value.ShowError(this, GetString(Resource.String.general_error_saving_user_preferences), () => base.Finish());
            else
                base.Finish();
        }

        public void OnPropertyChanged(VwModel sender, string propertyName)
        {
            // Applies view model changes to the switches on the UI thread.
            this.RunOnUiThreadIfRequired(() => m_bindingList.PropagateModelChangesToUI(sender, propertyName));
        }
    }
}
