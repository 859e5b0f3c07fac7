/*
 * Holds three notification toggles for the current gateway: push and email alerts for errors, and
 * energy tips. It loads them through two remote proxies and writes back only values that changed.
 * Each load puts the fetched value both in the observable toggle and in a baseline field, and each
 * save compares the two before calling the server. Every remote call passes the app-wide auth
 * token and gateway id with a ten-second timeout. A failed load turns toggles off, and a failed
 * save returns false. Refresh and entity events reload only the error settings.
 */
#region Using Directives

using System;
using System.Threading.Tasks;

using BrineNex.Common.Communications.Models.Remote;
using BrineNex.Mobile.Communications;
using BrineNex.Mobile.Communications.Proxies;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Presentation;
using BrineNex.Mobile.Presentation.Heating;

using SQLite.Repos;
using UtilsLite;
using UtilsLite.Extensions;
using UtilsLite.Patterns;
using UtilsLite.Patterns.Mvvm;

using BrineNex.Mobile.Entities.Dtos;

#endregion

namespace BrineNex.Mobile.Presentation.Heating {
	public class ErrorNotificationSettingsViewModel : VwModelBase {
		#region Instance Variables

		private readonly Injectable<IErrorNotificationSettingsProxy> errorNotificationSettingsProxy =
			new Injectable<IErrorNotificationSettingsProxy>();

		private readonly Injectable<INotificationSettingsProxy> notificationSettingsProxy =
			new Injectable<INotificationSettingsProxy>();

		/// <summary>
		/// The baseline fields hold the values last set by the refresh methods, and the save
		/// methods compare the toggles against them.
		/// </summary>
		private bool _initPushValue;

		private bool _initEmailValue;

		private bool _initEnergyTipsValue;

		#endregion

		#region Observable Properties

		public ObservableProperty<bool> PushButtonSwitch { get; private set; }

		public ObservableProperty<bool> EmailButtonSwitch { get; private set; }

		public ObservableProperty<bool> EnergyTipsButtonSwitch { get; private set; }

		#endregion

		public ErrorNotificationSettingsViewModel() : base(false) {
		}

		#region Base Class Overrides

		/// <summary>
		/// Registers each toggle with the base class under its property name, with getter and
		/// setter lambdas so the base can read and assign the property.
		/// </summary>
		protected override void _DoInitObservables() {
			base._DoInitObservables();
			_AddObservable(this, self => self.EmailButtonSwitch, (self, val) => self.EmailButtonSwitch = val, "EmailButtonSwitch");
			_AddObservable(this, self => self.PushButtonSwitch, (self, val) => self.PushButtonSwitch = val, "PushButtonSwitch");
			_AddObservable(this, self => self.EnergyTipsButtonSwitch, (self, val) => self.EnergyTipsButtonSwitch = val, "EnergyTipsButtonSwitch");
		}

		/// <summary>
		/// As async void this can't be awaited, and RefreshPreferences catches its own exceptions.
		/// </summary>
		public override async void Refresh() {
			await RefreshPreferences();
		}

		/// <summary>
		/// Any added or updated entity reloads the error settings.
		/// </summary>
		protected override void _OnEntityAddedOrUpdated(object sender, EventArgs<IEntity> e) {
			Refresh();
		}



		#endregion

		public async Task RefreshPreferences() {
			try {
				var cts = new System.Threading.CancellationTokenSource();
				// Ten seconds becomes 10000 milliseconds for the token's timeout.
				cts.WithTimeout((int)TimeSpan.FromSeconds(10).TotalMilliseconds);
				var preferences =
					await errorNotificationSettingsProxy._.GetErrorNotificationSettings(AppState._.AuthToken, AppState._.CurrentGatewayId, cts.Token);
				if (preferences.Success) {
					_initPushValue = preferences.Result.NotifyErrorsByPush;
					PushButtonSwitch.Value = _initPushValue;
					_initEmailValue = preferences.Result.NotifyErrorsByEmail;
					EmailButtonSwitch.Value = _initEmailValue;
				}
				else {
					PushButtonSwitch.Value = _initPushValue = false;
					EmailButtonSwitch.Value = _initEmailValue = false;
				}
			}
			catch (Exception) {
				// Network errors, timeouts and other exceptions all end with both toggles off, as
				// when the service reports a failure; the baseline follows, so an unchanged screen
				// saves nothing.
				PushButtonSwitch.Value = _initPushValue = false;
				EmailButtonSwitch.Value = _initEmailValue = false;
			}
		}

		public async Task<bool> SetPreferences() {
			// Example: if push was loaded as true and email as false and neither was flipped, this
			// returns true without a network call.
			if (PushButtonSwitch.Value == _initPushValue && EmailButtonSwitch.Value == _initEmailValue)
				return true;

			try {
				var cts = new System.Threading.CancellationTokenSource();
				cts.WithTimeout((int)TimeSpan.FromSeconds(10).TotalMilliseconds);
				var result = 
					await errorNotificationSettingsProxy._.SetErrorNotificationSettings(
						AppState._.AuthToken, 
						AppState._.CurrentGatewayId,
						PushButtonSwitch.Value,
						EmailButtonSwitch.Value,
						cts.Token);
				if(result.Success) {
					// A result echoed by the server overwrites the toggles, while a null result
					// keeps the user's values and still counts as success.
					if (result.Result != null) {
						PushButtonSwitch.Value = result.Result.NotifyErrorsByPush;
						EmailButtonSwitch.Value = result.Result.NotifyErrorsByEmail;
					}

					return true;
				}
			}
			catch (Exception) {
			}

			// Reached on an unsuccessful result or on any exception.
			return false;
		}

		public async Task<bool> SetEnergyTips() {
			if (EnergyTipsButtonSwitch.Value == _initEnergyTipsValue)
				return true;

			try {
				var cts = new System.Threading.CancellationTokenSource();
				cts.WithTimeout((int)TimeSpan.FromSeconds(10).TotalMilliseconds);

				// The response is ignored, so any call that completes without throwing counts as
				// saved.
				await notificationSettingsProxy._.PostEngagementNotificationSettings(
						AppState._.AuthToken,
						AppState._.CurrentGatewayId,
						EnergyTipsButtonSwitch.Value,
						cts.Token);

				return true;
			}
			catch (Exception) {
			}

			return false;
		}

		public async Task RefreshEnergyTips() {
			try {
				var cts = new System.Threading.CancellationTokenSource();
				cts.WithTimeout((int)TimeSpan.FromSeconds(10).TotalMilliseconds);
				var preferences = await notificationSettingsProxy._.GetEngagementNotificationSettings(AppState._.AuthToken, AppState._.CurrentGatewayId, cts.Token);
				if (preferences.Success && preferences.Result != null) {
					 // A null setting turns the toggle on.
					 EnergyTipsButtonSwitch.Value = ((bool?)preferences.Result.notifyEngagementByPush) ?? true;
					// The baseline is copied from the toggle so that the later save sees no
					// change.
					_initEnergyTipsValue = EnergyTipsButtonSwitch.Value;
				}
				else {
					// After a failure the baseline follows the toggle, so an unchanged screen
					// saves nothing.
					EnergyTipsButtonSwitch.Value = _initEnergyTipsValue = false;
				}
			}
			catch (Exception) {
				// Exceptions end the same way as a failed response.
				EnergyTipsButtonSwitch.Value = _initEnergyTipsValue = false;
			}
		}
	}
}
