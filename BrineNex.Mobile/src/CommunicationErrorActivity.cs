/*
 * Shows a blocking error screen for a gateway whose communication failed, picking the toolbar
 * title and visible panels from the eErrorType that StartMe puts in the intent. StartMe does
 * nothing while a WiFiConfigWizard is current; otherwise it sets the static IsStarted flag, which
 * OnStop clears. The Back key is ignored. The user leaves through the refresh buttons, which
 * relaunch AppLauncherActivity, or through the Wi-Fi button, which goes through PermissionsService
 * first. On resume the screen closes itself during planned maintenance and, for PlantNotExists,
 * clears the current gateway and restarts the launcher.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.Gms.Common.Apis;
using Android.OS;
using Android.Views;
using Android.Widget;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Core.Services;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;
using BrineNex.Mobile.Infrastructure;
using BrineNex.Mobile.WiFiConfiguration;
using BrineNex.Mobile.WiFiConfiguration.Wizards;
using UtilsLite.Diagnostics;
using UtilsLite.Droid;
using UtilsLite.Extensions;
using UtilsLite.Patterns;

namespace BrineNex.Mobile
{
	[Activity(
		 Theme = "@style/AppTheme",
		 ScreenOrientation = ScreenOrientation.Portrait)]
	public partial class CommunicationErrorActivity : ActivityWithDrawerBase, IResultCallback
	{
		/// <summary>
		/// Created in OnCreate. OnResult forwards permission results to it, and its null check
		/// covers a result arriving before creation.
		/// </summary>
		private PermissionsService _permissionsService;

		public override string ScreenName => ScreenClassName._.CommunicationError;

		/// <summary>
		/// Together with the next two overrides, switches off for this screen the base activity's
		/// operation-failure handling, data synchronization and start-up blocking-error check.
		/// </summary>
		protected override bool _IgnoreOperationFailed
		{
			get
			{
				return true;
			}
		}

		protected override bool _DataSynchronizationEnabled
		{
			get
			{
				return false;
			}
		}

		protected override bool _CheckBlockingErrorsOnStart
		{
			get
			{
				return false;

			}
		}

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			SetContentView(Resource.Layout.ActivityCommunicationError);
			_SetToolbarWithDrawer();

			// When AppState has no current gateway, the selected-plant label shows the serial from
			// the intent.
			if (AppState._.CurrentGatewayId.IsNullOrBlank())
			{
				_TxtSelectedPlant.Text = GatewaySerial;
			}

			// "_" is used as the lookup key when the intent has no gateway id, so the plant and
			// zone queries never get a blank key.
			var gatewayId = GatewayId.IsNullOrBlank() ? "_" : GatewayId;
			var plant = Database._.Plants.TryGet(gatewayId);

			bool isBsb = false;
			if (plant != null)
			{
				// isBsb is true only for a known plant that is BSB and has no stored zones. It
				// chooses the panel for ServerError and PlantNotExists.
				isBsb = plant.IsBsb && Database._.Zones.Where(gatewayId).IsEmpty();
			}

			// For an unknown gateway a bare Plant keeps NameOrDefault usable, and a blank name is
			// shown as "N/A".
			var cPlant = plant ?? new Plant { GatewayId = gatewayId };

			var sGatewayName = cPlant.NameOrDefault();
			FindViewById<TextView>(Resource.Id.txtGatewayName).Text = sGatewayName.IsNullOrBlank() ? "N/A" : sGatewayName;

			FindViewById<Button>(Resource.Id.btnRefreshPreHeatingError).Click += _Handle_BtnRefresh_Click;
			FindViewById<Button>(Resource.Id.btnRefreshServerError).Click += _Handle_BtnRefresh_Click;
			FindViewById<Button>(Resource.Id.btnRefreshPlantNotExistsError).Click += _Handle_BtnRefresh_Click;

			this._permissionsService = new PermissionsService(this);

			// The same action is given as both callbacks of AskLocalizationAndExecute, so the
			// wizard starts whichever outcome the permission request reports.
			Action reConfigureWifi = () =>
			{
				WifiConfigWizardActivity.StartMe(this, false, true);
			};

			FindViewById<Button>(Resource.Id.btnReconfigureWifi).Click +=
			delegate
			{
				this._permissionsService.AskLocalizationAndExecute(reConfigureWifi, reConfigureWifi, this);
			};

			// A missing error extra reads as -1, which matches no case, so no title or panel is
			// set.
			switch (ErrorType)
			{
				case eErrorType.PreHeatingStoppedWorking:
					_SetAndShowToolbarTitle(this.Resources.GetString(Resource.String.WiFiGenericErrorTitle));
					FindViewById<ViewGroup>(Resource.Id.pnlNoInternetConnection).VisibleOrGone(true);
					FindViewById<ViewGroup>(Resource.Id.pnlPreHeatingError).VisibleOrGone(true);

					// Shows the same panels as Offline and also starts
					// PreHeatingCommunicationErrorActivity on top of this screen.
					PreHeatingCommunicationErrorActivity.StartMe(this);

					break;

				case eErrorType.Offline:
					_SetAndShowToolbarTitle(this.Resources.GetString(Resource.String.WiFiGenericErrorTitle));
					FindViewById<ViewGroup>(Resource.Id.pnlNoInternetConnection).VisibleOrGone(true);
					FindViewById<ViewGroup>(Resource.Id.pnlPreHeatingError).VisibleOrGone(true);
					break;

				case eErrorType.Offline48H:
					_SetAndShowToolbarTitle(this.Resources.GetString(Resource.String.WiFiGenericErrorTitle));
					FindViewById<ViewGroup>(Resource.Id.pnlPowerOffFor48H).VisibleOrGone(true);
					FindViewById<ViewGroup>(Resource.Id.pnlPreHeatingError).VisibleOrGone(true);

					break;

				case eErrorType.ServerError:
				case eErrorType.PlantNotExists:
					// Both branches set the same title; only the panel differs.
					if (isBsb)
					{
						_SetAndShowToolbarTitle(this.Resources.GetString(Resource.String.lblError502TitleValue));
						FindViewById<ViewGroup>(Resource.Id.pnlPlantNotExistsNoRemoteControl).VisibleOrGone(true);
					}
					else
					{
						_SetAndShowToolbarTitle(this.Resources.GetString(Resource.String.lblError502TitleValue));
						FindViewById<ViewGroup>(Resource.Id.pnlPlantNotExists).VisibleOrGone(true);
					}
					break;
			}
		}

		protected override void OnResume()
		{
			base.OnResume();

			var plannedMaintenance = AppState._.HasPlannedMaintenance;
			// A null maintenance state compares unequal to both values, so the screen stays open.
			if (plannedMaintenance?.CurrentStatus == Entities.Dtos.ePlannedMaintenance.InProgress || 
				plannedMaintenance?.CurrentStatus == Entities.Dtos.ePlannedMaintenance.EndPending)
			{
				// Finish does not return early, so CheckIfPlantExists still runs after it.
				Finish();
			}
			CheckIfPlantExists();
		}

		private void _Handle_BtnRefresh_Click(object sender, EventArgs e)
		{
			// With no gateway id the launcher starts normally; otherwise it restarts as root for
			// that gateway.
			if (this.GatewayId.IsNullOrBlank())
			{
				this.StartActivity(typeof(AppLauncherActivity));
			}
			else
			{
				AppLauncherActivity.StartAsRoot(this, GatewayId);
			}
		}

		public eErrorType ErrorType => (eErrorType)this.Intent.GetIntExtra(IntentKeys.ErrorType, -1);

		public string GatewayId => this.Intent.GetStringExtra(IntentKeys.GatewayId) ?? string.Empty;

		public string GatewaySerial => this.Intent.GetStringExtra(IntentKeys.GatewaySerial) ?? string.Empty;

		/// <summary>
		/// Returns silently while the Wi-Fi wizard is active. SingleTop with ClearTop removes
		/// activities above an existing instance and reuses it instead of stacking a second copy.
		/// </summary>
		public static void StartMe(Android.Content.Context context, string gatewayId, string gatewaySerial, eErrorType type)
		{
			Check.That<PreCondition>().WithId("170424115934").IsNotNull(context);

			if(WiFiConfigWizard.Current != null)
				return;

			// Set before the launch, so IsStarted is true from the request until the activity
			// stops.
			IsStarted = true;

			var intent = new Android.Content.Intent(context, typeof(CommunicationErrorActivity));
			intent.PutExtra(IntentKeys.GatewayId, gatewayId ?? string.Empty);
			intent.PutExtra(IntentKeys.GatewaySerial, gatewaySerial ?? string.Empty);
			intent.PutExtra(IntentKeys.ErrorType, (int)type);

			intent.AddFlags(Android.Content.ActivityFlags.SingleTop | Android.Content.ActivityFlags.ClearTop);

			context.StartActivity(intent);
		}

		/// <summary>
		/// Back is suppressed so the error screen cannot simply be dismissed.
		/// </summary>
		public override void OnBackPressed()
		{
			// Do not do anything
		}

		public static bool IsStarted { get; private set; }

		protected override void OnStop()
		{
			base.OnStop();

			IsStarted = false;
		}

		public class IntentKeys
		{
			public const string GatewayId = "gatewayId";
			public const string GatewaySerial = "gatewaySerial";
			public static string ErrorType = "ErrorType";
			public static string PreHeatingStoppedWorking = "PreHeatingStoppedWorking";
		}

		public void OnResult(Java.Lang.Object arg)
		{
			_permissionsService?.OnResult(arg);
		}

		/// <summary>
		/// Only for PlantNotExists: clears the current gateway and restarts the launcher as root
		/// with that now-empty id.
		/// </summary>
		private void CheckIfPlantExists()
		{
			if(ErrorType != eErrorType.PlantNotExists)
				return;
			this.RunOnUiThread(() =>
			{
				var m_appState = new Injectable<AppState>();
				m_appState._.CurrentGatewayId = string.Empty;
				AppLauncherActivity.StartAsRoot(this, m_appState._.CurrentGatewayId);
			});
		}

		private Injectable<IPlantService> PlantService = new Injectable<IPlantService>();

		/// <summary>
		/// Explicit values are stored as ints in the intent; no member is 0 or -1, so a missing
		/// extra matches none.
		/// </summary>
		public enum eErrorType
		{
			ServerError = 1,
			Offline = 2,
			Offline48H = 3,
			PreHeatingStoppedWorking = 4,
			PlantNotExists = 5
		}
	}
}
