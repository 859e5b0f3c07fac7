/*
 * Shows a single switch that turns push notifications for smart scheduling predictions on or off,
 * and hides both tab cards. A click passes the switch's checked value to the view model and logs
 * an analytics event. A binding on NotifyOnPrediction sets the switch and its label from the view
 * model.
 */
using Android.App;
using Android.OS;
using System;
using System.Threading;

namespace BrineNex.Mobile
{
	[Activity(Theme = "@style/AppThemeCaret", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
	public class SmartSchedulingNotificationActivity : SmartFunctionBaseSettingActivity
	{

		#region [Overrides]
		public override string ScreenName { get { return ScreenClassName.Value.SmartSchedulingNotification; } }
		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			_SetActionBarTitle(GetString(Resource.String.smart_fun_title_push));
			txtTitle.Text = GetString(Resource.String.smart_fun_title_push);
			txtBody.Text = GetString(Resource.String.smart_fun_subtitle_push);
			// Invisible keeps the image's layout space, unlike Gone, which is used for the tab
			// cards.
			imgBody.Visibility = Android.Views.ViewStates.Invisible;

			txtSwitch.Text = GetString(Resource.String.geofencing_st_inattiva);
			btnSwitch.Checked = false;
			btnSwitch.ContentDescription = "push-switch-smartprog";
			btnSwitch.Click += _Handle_BtnSwitch_Click;

			lytTab1Btn.Visibility = Android.Views.ViewStates.Gone;
			lytTab2Btn.Visibility = Android.Views.ViewStates.Gone;

			m_bindingList.Binding(x => x.NotifyOnPrediction).ToUIElement(_UpdateSmartSchedulingPushNotificationState).Add();
		}



		protected override void OnResume()
		{
			base.OnResume();
			using (MessageBox.Value.ShowWait(this, new CancellationTokenSource(10000)))
			{
				m_viewModel.RefreshSmartComfortPreferences();
			}
		}
		#endregion

		private void _Handle_BtnSwitch_Click(object sender, EventArgs e)
		{
			_SwitchSmartSchedulingPushNotification();
		}

		/// <summary>
		/// Reads the value from m_viewModel rather than the parameter. The click handler is
		/// detached while Checked is set and reattached afterwards, so this update does not run it.
		/// </summary>
		private void _UpdateSmartSchedulingPushNotificationState(bool obj)
		{
			btnSwitch.Click -= _Handle_BtnSwitch_Click;
			btnSwitch.Checked = m_viewModel.NotifyOnPrediction;
			txtSwitch.Text = m_viewModel.NotifyOnPrediction ? GetString(Resource.String.geofencing_st_attiva) : GetString(Resource.String.geofencing_st_inattiva);
			btnSwitch.Click += _Handle_BtnSwitch_Click;
		}

		private void _SwitchSmartSchedulingPushNotification()
		{
			using (MessageBox.Value.ShowWait(this, new CancellationTokenSource(10000)))
			{
				// The new value is the switch's checked state at the moment of the click.
				m_viewModel.SetNotifyOnPrediction(btnSwitch.Checked);
				Core.Analitics.AnalyticsService.Current.LogEvent(btnSwitch.Checked ? "set_smart_scheduling_notification_on" : "set_smart_scheduling_notification_off");
			}
		}


	}
}
