/*
 * Shows a zone's geofencing state, lets the user switch it on or off, and shows how many devices
 * are tracked. OnCreate wires the widgets and posts a RetrieveTrackedDevices message to
 * m_pauseHandler, which runs _PauseHandleMessage. OnResume reads the zone's GeofenceDerogaEnabled
 * flag from the local database, refreshes the device count, resumes the handler and subscribes to
 * database add and change events; OnPause pauses the handler and unsubscribes. A switch click goes
 * through _SwichGeofencing to EnableGeofencing or DisableGeofencing, and both call
 * _TryChangeGeofencingState, which asks the zone service to make the change; _geofencingActive and
 * the switch are set to the new state only when the call succeeds.
 */
using BrineNex.Common.Communications.Models;
using BrineNex.Common.UnitOfMeasures;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Core.Operations;
using BrineNex.Mobile.Core.Services;
using SQLite.Repos;
using BrineNex.Mobile.Communications.Proxies;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Infrastructure;
using UtilsLite;
using UtilsLite.Extensions;
using UtilsLite.Patterns;

namespace BrineNex.Mobile
{
	[Activity(Theme = "@style/AppThemeCaret", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
	public class GeofencingSmartFunctionActivity : SmartFunctionBaseSettingActivity
	{
		#region [Types]
		/// <summary>
		/// Message codes for m_pauseHandler; _PauseHandleMessage casts Message.What back to this
		/// enum to pick the action.
		/// </summary>
		private enum eType
		{
			RetrieveTrackedDevices = 1,
			UpdateNumOfTrackedDevices = 2
		}
		#endregion
		#region [Shared]
		#region [Dependencies]
		protected Injectable<IGeofencingService> GeofencingService;
		protected Injectable<IGeofenceSyncronizationExecutorSettings> Settings;
		public Injectable<IZoneService> ZoneService;
		#endregion
		#region [Fields]
		protected Geofencing.GeofenceActivator m_geofenceActivator;
		protected UtilsLite.Droid.PauseHandlerDelegate m_pauseHandler;
		/// <summary>
		/// Keys are device ids. The dictionary is replaced as a whole only when the service call
		/// succeeds, so a failed call keeps the previous set, which is empty at start.
		/// </summary>
		protected Dictionary<string, MobileDeviceInfoDTO> _TrackedMobileDevices;
		/// <summary>
		/// Holds the last confirmed state. _SwichGeofencing uses this field, not btnSwitch.Checked,
		/// to decide whether to enable or disable.
		/// </summary>
		private bool _geofencingActive;
		#endregion
		#endregion
		#region [Overrides]
		public override string ScreenName { get { return this.ScreenClassName.Value.GeofencingSmartFunction; } }
		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			#region [Dependencies]
			GeofencingService = new Injectable<IGeofencingService>();
			Settings = new Injectable<IGeofenceSyncronizationExecutorSettings>();
			ZoneService = new Injectable<IZoneService>();
			#endregion
			#region [Fields]
			_TrackedMobileDevices = new Dictionary<string, MobileDeviceInfoDTO>();
			#endregion
			#region [Handlers]
			// Every message posted to m_pauseHandler ends up in _PauseHandleMessage.
			m_pauseHandler = new UtilsLite.Droid.PauseHandlerDelegate(_PauseHandleMessage);
			#endregion

			_SetActionBarTitle(GetString(Resource.String.geofencing));
			txtTitle.Text = GetString(Resource.String.geofencing);
			txtBody.Text = GetString(Resource.String.geofencing_subtitle);
			imgBody.Visibility = ViewStates.Visible;
			imgBody.SetImageResource(Resource.Drawable.geofence_right_temp_read);

			txtSwitch.Text = GetString(Resource.String.geofencing_st_inattiva);
			btnSwitch.ContentDescription = "switch-geofencing";
			btnSwitch.Click += (s, e) => { _SwichGeofencing(); };

			lytTab1Btn.ContentDescription = "monitored-devices-card-geofencing";
			// The monitored-device list opens only while the switch is checked. Otherwise a
			// disclaimer is shown.
			lytTab1Btn.Click += (s, e) =>
			{
				if (btnSwitch.Checked)
				{
					Intent intent = new Intent(this, typeof(GeofencingMonitoredDevicesActivity));
					StartActivity(intent);
				}
				else
				{
					MessageBox.Value.ShowDisclaimer(this, GetString(Resource.String.geofencing_disattivata), GetString(Resource.String.attiva), GetString(Resource.String.ok));
				}
			};
			txtTab1Title.Text = GetString(Resource.String.devices_title);

			lytTab2Btn.ContentDescription = "push-card-geofencing";
			lytTab2Btn.Click += (s, e) =>
			{
				StartMe(this, eSmartFunctionType.GeofencingPushNotification);
			};
			txtTab2Title.Text = GetString(Resource.String.smart_fun_title_push);

			m_bindingList.Binding(x => x.NotifyOnDerogaGeofencing).ToUIElement(value =>
			{
				txtTab2Subtitle.Text = value ? GetString(Resource.String.active) : GetString(Resource.String.disattivato);
			}).Add();

			// First fetch of the tracked devices. When it finishes, it posts
			// UpdateNumOfTrackedDevices to refresh the count.
			Android.OS.Message msg = m_pauseHandler.ObtainMessage((int)eType.RetrieveTrackedDevices);
			m_pauseHandler.SendMessage(msg);
		}

		protected override void OnResume()
		{
			base.OnResume();
			using (MessageBox.Value.ShowWait(this, new CancellationTokenSource(10000)))
			{
				m_viewModel.RefreshSmartComfortPreferences();
				// The zone row is looked up by gateway id and zone number. Its flag sets both the
				// field and the switch, so after each resume the screen shows the stored state and
				// drops any unconfirmed toggle.
				_geofencingActive = Database.Value.Zones.Get(AppState.Value.CurrentGatewayId, _ZoneNumber).GeofenceDerogaEnabled;
				if (_geofencingActive)
				{
					txtSwitch.Text = GetString(Resource.String.geofencing_st_attiva);
					btnSwitch.Checked = true;
				}
				else
				{
					txtSwitch.Text = GetString(Resource.String.geofencing_st_inattiva);
					btnSwitch.Checked = false;
				}

				_UpdateNumOfTrackedDevices();

				// The subscriptions here are removed in OnPause, so each resume adds exactly one
				// pair of handlers.
				m_pauseHandler.Resume();
				((IDatastore)Database.Value).EntityAdded += _Handle_Database_EntityAddedOrChanged;
				((IDatastore)Database.Value).EntityChanged += _Handle_Database_EntityAddedOrChanged;
			}
		}

		protected override void OnPause()
		{
			base.OnPause();
			m_pauseHandler.Pause();
			((IDatastore)Database.Value).EntityAdded -= _Handle_Database_EntityAddedOrChanged;
			((IDatastore)Database.Value).EntityChanged -= _Handle_Database_EntityAddedOrChanged;
		}
		#endregion
		#region [Event Handlers]
		private void _SwichGeofencing()
		{
			if (_geofencingActive)
			{
				DisableGeofencing();
			}
			else //attiva
			{
				// When the zone is not in TimeProg mode, the user first confirms that a program
				// will be activated, and cancelling unchecks the switch. EnableGeofencing then
				// asks for a second confirmation.
				if (m_viewModel.ZoneMode != eZoneMode.TimeProg)
				{
					string tit = GetString(Resource.String.program_will_be_activated);
					string msg = GetString(Resource.String.messaggio_attivazione_p_inghia);
					MessageBox.Value.ShowConfirm(this, msg,
					() =>
					{
						EnableGeofencing();
					},
					() =>
					{
						btnSwitch.Checked = false;
					}, tit, GetString(Resource.String.continue__), GetString(Resource.String.cancel), false);
				}
				else
				{
					EnableGeofencing();
				}
			}

			// This call is not held back until the change finishes: DisableGeofencing is async
			// void, so this refresh can run before the server replies.
			Android.OS.Message msg_update = m_pauseHandler.ObtainMessage((int)eType.RetrieveTrackedDevices);
			m_pauseHandler.SendMessage(msg_update);
		}

		private void EnableGeofencing()
		{
			MessageBox.Value.ShowConfirm(this, GetString(Resource.String.confirm_geofencing_on),
				async () =>
				{
					bool success = await _TryChangeGeofencingState(true);
					if (success)
					{
						_geofencingActive = true;
						btnSwitch.Checked = true;
						txtSwitch.Text = GetString(Resource.String.geofencing_st_attiva);

						// The activator is created on the first successful enable and reused after
						// that.
						m_geofenceActivator = m_geofenceActivator ?? new Geofencing.GeofenceActivator(this, _ZoneNumber);
						m_geofenceActivator.TryActivate(_ZoneNumber, true);
						Core.Analitics.AnalyticsService.Current.LogEvent("set_geofencing_device_on");
						// Runs only after the server confirms the change. It moves the zone to
						// TimeProg mode even if the zone is already in it.
						await m_viewModel.ChangeZoneModeToTimeProgAsync();
					}
					else
					{
						btnSwitch.Checked = false;
					}
				},
				() =>
				{
					btnSwitch.Checked = false;
				}, GetString(Resource.String.disattiva), GetString(Resource.String.continue__), GetString(Resource.String.cancel));
		}
		/// <summary>
		/// On failure the switch is checked again to match _geofencingActive, which stays true.
		/// </summary>
		private async void DisableGeofencing()
		{
			bool success = await _TryChangeGeofencingState(false);
			if (success)
			{
				_geofencingActive = false;
				btnSwitch.Checked = false;
				txtSwitch.Text = GetString(Resource.String.geofencing_st_inattiva);
			}
			else
			{
				btnSwitch.Checked = true;
			}
		}

		/// <summary>
		/// Returns true only when the service reports Success. It returns false without calling the
		/// service when there is no gateway id (null, empty or whitespace). It also returns false
		/// after showing an error for a rejected command, or an info message for cancellation or no
		/// internet. Any other exception passes to the caller.
		/// </summary>
		private async System.Threading.Tasks.Task<bool> _TryChangeGeofencingState(bool enable)
		{
			// Created with no timeout, unlike the 10000 ms sources elsewhere. It is handed to
			// ShowWait and to the service call.
			CancellationTokenSource cancellationToken = new CancellationTokenSource();
			AppStateSnapshot snapshot = AppState.Value.TakeSnapshot(_ZoneNumber);
			if (snapshot.CurrentGatewayId.IsNullOrBlank(trim: true))
			{
				return false;
			}

			try
			{
				bool success = false;

				using (MessageBox.Value.ShowWait(this, cancellationToken))
				{
					success = (await ZoneService.Value.EnableOrDisableGeofenceDeroga(snapshot.AuthToken, snapshot.CurrentGatewayId, _ZoneNumber, enable, cancellationToken.Token)).Success;
				}

				if (success)
				{
					if (enable)
					{
						// Analytics
						Core.Analitics.AnalyticsService.Current.LogEvent("set_geofencing_on");
					}
					else
					{
						// Analytics
						Core.Analitics.AnalyticsService.Current.LogEvent("set_geofencing_off");
					}
					return true;
				}
				else
				{
					MessageBox.Value.ShowError(this, Resources.GetString(Resource.String.comando_non_eseguito), null);
				}
			}
			catch (TaskCanceledException)
			{
				MessageBox.Value.ShowInfo(this, Resources.GetString(Resource.String.operation_canceled), null);
			}
			catch (InternetUnreachableException)
			{
				MessageBox.Value.ShowInfo(this, Resources.GetString(Resource.String.internet_connection_missing), null);
			}

			return false;
		}

		/// <summary>
		/// Only Preference entities trigger a refresh, because the count depends on
		/// PlantsWithGeofencing in the default preference.
		/// </summary>
		private void _Handle_Database_EntityAddedOrChanged(object sender, EventArgs<IEntity> e)
		{
			if (e.Value is Preference)
			{
				Message msg_update = m_pauseHandler.ObtainMessage((int)eType.UpdateNumOfTrackedDevices);
				m_pauseHandler.SendMessage(msg_update);
			}
		}

		/// <summary>
		/// This handler is async void, so the outer catch is what stops exceptions from escaping,
		/// including any from _UpdateNumOfTrackedDevices.
		/// </summary>
		private async void _PauseHandleMessage(Message obj)
		{
			try
			{
				switch ((eType)obj.What)
				{
					case eType.RetrieveTrackedDevices:
						{
							AppStateSnapshot snapshot = AppState.Value.TakeSnapshot(_ZoneNumber);
							try
							{
								ProxyResult<Dictionary<string, MobileDeviceInfoDTO>> result = await GeofencingService.Value.TrackedMobileDevices(snapshot.AuthToken, snapshot.CurrentGatewayId, default(CancellationToken));
								if (result.Success)
								{
									_TrackedMobileDevices = result.Result;
								}
								// The count refresh is posted whether or not the fetch succeeded,
								// so a failed fetch redraws using the previous dictionary.
								Message msg_update = m_pauseHandler.ObtainMessage((int)eType.UpdateNumOfTrackedDevices);
								m_pauseHandler.SendMessage(msg_update);
							}
							catch (InternetUnreachableException)
							{
								MessageBox.Value.ShowInfo(this, Resources.GetString(Resource.String.internet_connection_missing), null);
							}
							catch (Exception ex)
							{
								ExceptionManager.Manage(ex);
							}
						}
						break;
					case eType.UpdateNumOfTrackedDevices:
						_UpdateNumOfTrackedDevices();
						break;
					default:
						break;
				}
			}
			catch (Exception ex)
			{
				ExceptionManager.Manage(ex);
			}
		}

		/// <summary>
		/// Example: the service returns keys "A", "a" and "B". The set ignores case and holds 2
		/// ids. If the current gateway is in PlantsWithGeofencing, this device's id is added,
		/// making 3 unless that id was already a key. Otherwise the id is removed. A count of 0
		/// gives an empty string, so the subtitle is the title followed by a space. While the
		/// switch is unchecked, the subtitle shows the disabled text whatever the count.
		/// </summary>
		private void _UpdateNumOfTrackedDevices()
		{
			Preference pref = Database.Value.Preferences.GetDefault();

			HashSet<string> deviceIds = new HashSet<string>(System.StringComparer.OrdinalIgnoreCase);
			_TrackedMobileDevices.Keys.Each(x => deviceIds.Add(x));

			// Add self id if geofencing has been activated
			if (pref.PlantsWithGeofencing.Contains(AppState.Value.CurrentGatewayId))
			{
				deviceIds.Add(Settings.Value.UniqueDeviceId);
			}
			else
			{
				deviceIds.Remove(Settings.Value.UniqueDeviceId);
			}

			string num_of_dev = deviceIds.Count == 0 ? string.Empty : deviceIds.Count.ToString();
			txtTab1Subtitle.Text = btnSwitch.Checked ? GetString(Resource.String.devices_title) + " " + num_of_dev : GetString(Resource.String.disattivato);
		}
		#endregion
	}
}
