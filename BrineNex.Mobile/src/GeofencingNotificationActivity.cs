/*
 * Settings screen with a single yes/no switch for geofencing push notifications, built on the
 * smart function base layout with its image and both tab buttons hidden. The switch state comes
 * from the view model's NotifyOnDerogaGeofencing through a binding. A user tap sends the new state
 * to the view model and logs an analytics event. Preferences are refreshed on every resume.
 */
using System;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using BrineNex.Mobile.Infrastructure;
using BrineNex.Mobile.Core.Analitics;
using System.Threading;
using BrineNex.Mobile.Presentation.Heating;
using UtilsLite.Patterns.Mvvm;
using Android.Content.PM;

namespace BrineNex.Mobile
{
	[Activity(Theme = "@style/AppThemeCaret", ScreenOrientation = ScreenOrientation.Portrait)]
	public class GeofencingNotificationActivity : SmartFunctionBaseSettingActivity
	{
		public override string ScreenName => ScreenClassName.Value.GeofencingNotification;

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			_SetActionBarTitle(GetString(Resource.String.notification_geofencing_title));
			txtTitle.Text = GetString(Resource.String.notification_geofencing_title);
			txtBody.Text = GetString(Resource.String.notification_geofencing_body);
			imgBody.Visibility = ViewStates.Invisible;

			txtSwitch.Text = GetString(Resource.String.general_yes);
			// Starts checked with the yes label until the binding delivers the stored value.
			btnSwitch.Checked = true;
			btnSwitch.ContentDescription = "push-switch-geofencing";

            btnSwitch.Click += _Handle_BtnSwitch_Click;

			lytTab1Btn.Visibility = ViewStates.Gone;
			lytTab2Btn.Visibility = ViewStates.Gone;

			m_bindingList.Binding(x => x.NotifyOnDerogaGeofencing)
						 .ToUIElement(_UpdateGeofencingPushNotificationState)
						 .Add();
		}

		protected override void OnResume()
		{
			base.OnResume();

			using (MessageBox.Value.ShowWait(this, new CancellationTokenSource(10000)))
			{
				m_viewModel.RefreshSmartComfortPreferences();
			}
		}

		private void _Handle_BtnSwitch_Click(object sender, EventArgs e)
		{
			_SwitchGeofencingPushNotification();
		}

		private void _UpdateGeofencingPushNotificationState(bool obj)
		{
			// The click handler is detached while the switch is set from the view model and
			// attached again afterwards, so this update stays out of the save path.
			btnSwitch.Click -= _Handle_BtnSwitch_Click;

			btnSwitch.Checked = m_viewModel.NotifyOnDerogaGeofencing;
			txtSwitch.Text = m_viewModel.NotifyOnDerogaGeofencing ? GetString(Resource.String.general_yes) : GetString(Resource.String.general_no);

            btnSwitch.Click += _Handle_BtnSwitch_Click;
        }

		private void _SwitchGeofencingPushNotification()
		{
			using (MessageBox.Value.ShowWait(this, new CancellationTokenSource(10000)))
			{
				// Checked already holds the toggled state when Click fires, so that value is saved
				// and logged.
				m_viewModel.SetNotifyOnDerogaGeofencing(btnSwitch.Checked);
                AnalyticsService.Current.LogEvent(btnSwitch.Checked ? "set_geofencing_notification_on" : "set_geofencing_notification_off");
            }
        }
	}
}
