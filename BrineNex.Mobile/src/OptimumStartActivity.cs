/*
 * Screen for switching the optimum start function, which the view model exposes as
 * PreHeatingState, on or off. OnCreate fills in the texts and image, binds PreHeatingState to the
 * switch and its label, and hides both tab buttons. A switch tap calls _SwitchOptimumStart, which
 * chooses the direction from the view model's current state rather than from the switch. When
 * turning the function on for a zone that is not on its time program, it first asks for
 * confirmation. Each change runs under a wait dialog, and a failed request or a cancelled
 * confirmation puts the switch back to its previous position.
 */
using System;

using Android.App;
using Android.Content.PM;
using Android.Widget;
using BrineNex.Mobile.Core.Analitics;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Infrastructure;
using BrineNex.Mobile.Presentation.Heating;
using UtilsLite;

namespace BrineNex.Mobile
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/AppThemeCaret")]
    public class OptimumStartActivity : SmartFunctionBaseSettingActivity
    {
        public override string ScreenName => ScreenClassName._.OptimumStart;

        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);

            _SetActionBarTitle(Resources.GetString(Resource.String.optimum_start_title));

            txtTitle.Text = GetString(Resource.String.optimum_start_title);
            txtBody.Text = GetString(Resource.String.optimum_start_text);
            imgBody.Visibility = Android.Views.ViewStates.Visible;
            imgBody.SetImageResource(Resource.Drawable.img_optimum_start);

            // m_bindingList belongs to the base class; this binding keeps the switch and its label
            // in step with the stored state.
            m_bindingList.Binding(x => x.PreHeatingState)
                         .ToUIElement(_UpdateOptimumStartState)
                         .Add();

            btnSwitch.Click += (s, e) =>
                               _SwitchOptimumStart();
            // Fixed accessibility label for the switch.
            btnSwitch.ContentDescription = "switch-optimum-start";

            // This screen has a single setting, so both tab buttons are hidden.
            lytTab1Btn.Visibility = Android.Views.ViewStates.Gone;
            lytTab2Btn.Visibility = Android.Views.ViewStates.Gone;
        }

        /// <summary>
        /// Declared async void so it can be called straight from the click handler; because of
        /// this, callers cannot await it.
        /// </summary>
        async void _SwitchOptimumStart()
        {
            // The direction comes from the view model state, and each failure path explicitly
            // resets the switch's Checked value to match that state.
            if (m_viewModel.PreHeatingState == SmartFunctionsViewModel.eSmartFunctionState.Off)
            {
                
                string contentText = string.Empty;
                string title = string.Empty;
                // Turning the function on moves the zone to its time program, so a zone that is not
                // on it needs explicit confirmation. A zone already on it is switched on directly.
                if (m_viewModel.ZoneMode != eZoneMode.TimeProg)
                {
                    title = GetString(Resource.String.alert_title_optimum_start);
                    contentText = GetString(Resource.String.alert_content_optimum_start_summer);

                    // The cancel action sets the switch back to off, because the function was not
                    // turned on.
                    MessageBox._.ShowConfirm(this, contentText,
                        async () =>
                        {
                            // The wait dialog is disposed when the using block ends, after the
                            // awaited request returns, so it stays visible for the whole call. The
                            // token source is created inline and never kept, so nothing here
                            // cancels it.
                            using (MessageBox.Value.ShowWait(this, new System.Threading.CancellationTokenSource()))
                            {
                                var retVal = await m_viewModel.ChangePreHeatingStateAsync(true);

                                // A false result means the change did not succeed, so the switch
                                // returns to off.
                                if (!retVal)
                                {
                                    btnSwitch.Checked = false;
                                }
                                else
                                {
                                    AnalyticsService.Current.LogEvent("set_optimum_start_on");
                                }
                            }
                        },
                        () => { btnSwitch.Checked = false; },
                        title,
                        GetString(Resource.String.common_confirm),
                        GetString(Resource.String.common_cancel));
                }
                else
                {
                    // Same request and handling as the confirmed path, without the dialog.
                    using (MessageBox.Value.ShowWait(this, new System.Threading.CancellationTokenSource()))
                    {
                        var retVal = await m_viewModel.ChangePreHeatingStateAsync(true);

                        if (!retVal)
                        {
                            btnSwitch.Checked = false;
                        }
                        else
                        {
                            AnalyticsService.Current.LogEvent("set_optimum_start_on");
                        }
                    }
                }
            }
            else if (m_viewModel.PreHeatingState != SmartFunctionsViewModel.eSmartFunctionState.Off)
            {
                // Turning the function off needs no confirmation.
                using (MessageBox.Value.ShowWait(this, new System.Threading.CancellationTokenSource()))
                {
                    var retVal = await m_viewModel.ChangePreHeatingStateAsync(false);

                    if (!retVal)
                    {
                        // On failure the switch returns to on, matching the state that was not
                        // changed.
                        btnSwitch.Checked = true;
                    }
                    else
                    {
                        AnalyticsService.Current.LogEvent("set_optimum_start_off");
                    }
                }
            }
        }

        private void _UpdateOptimumStartState(SmartFunctionsViewModel.eSmartFunctionState obj)
        {
            // Any state other than Off is shown as active with the switch on.
            if (obj == SmartFunctionsViewModel.eSmartFunctionState.Off)
            {
                txtSwitch.Text = GetString(Resource.String.common_inactive);
                btnSwitch.Checked = false;
            }
            else
            {
                txtSwitch.Text = GetString(Resource.String.common_active);
                btnSwitch.Checked = true;
            }
        }
    }
}
