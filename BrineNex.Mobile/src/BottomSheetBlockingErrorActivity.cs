/*
 * Shows a blocking fault whose code and description arrive in the launch intent, and lets the user
 * open its details. The screen closes itself in several cases: planned maintenance starts or ends,
 * no blocking bus error remains for the current gateway, or the launcher has a pending or active
 * remote-control request. Launching clears the task, so Back exits the app instead of returning. A
 * relaunch updates the shown texts through OnNewIntent.
 */
using BrineNex.Mobile.Infrastructure;
using System.Linq;
using BrineNex.Mobile.Presentation.Heating.Infrastructure;
using Android.App;
using Android.OS;
using Android.Widget;
using System.Text.RegularExpressions;
using BrineNex.Mobile.Entities;
using Android.Content;
using BrineNex.Mobile.Entities.Dtos;
using UtilsLite;
using BrineNex.Mobile.Entities.Repos;
using SQLite.Repos;

namespace BrineNex.Mobile
{
	[Activity (Theme = "@style/PlacesSearchTheme")]
	public partial class BottomSheetBlockingErrorActivity : ActivityWithDrawerBase
	{
		public static class IntentKeys
		{
			/// <summary>
			/// Holds the full type name of the launching activity, which OnStart compares against
			/// the home, launcher and login screens.
			/// </summary>
			public const string Caller         = "Caller";
			public const string ErrorCode      = "ErrorCode";
			public const string ErrorDescription      = "ErrorDescription";
		}

		protected override bool _IgnoreOperationFailed => true;

		public string ErrorCode => Intent.GetStringExtra (IntentKeys.ErrorCode);
		public string ErrorDescription => Intent.GetStringExtra (IntentKeys.ErrorDescription);
		public string Caller => Intent.GetStringExtra (IntentKeys.Caller);

		public TextView TxtBodyTitle => FindViewById<TextView> (Resource.Id.txtBodyTitle);
		public TextView TxtBody => FindViewById<TextView> (Resource.Id.txtBody);
		public Button BtnDetails => FindViewById<Button> (Resource.Id.btnDetails);

		protected override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
			SetContentView (Resource.Layout.activity_BottomSheetBlickingError);
			this._SetToolbarWithDrawer ();

			TxtBodyTitle.Text = Intent.GetStringExtra (IntentKeys.ErrorCode);
			TxtBody.Text = _CleanUpBsbErrorDescription ();

			// The lambda is added once per creation of the activity, so each tap opens a single
			// details screen.
			BtnDetails.Click += (s, args) => { _Handle_BtnDetails_Click (); };
		}

		protected override void OnResume ()
		{
			base.OnResume ();

			// Both the Start and End states close this screen.
			if (AppState._.HasPlannedMaintenance?.CurrentStatus == ePlannedMaintenance.Start || AppState._.HasPlannedMaintenance?.CurrentStatus == ePlannedMaintenance.End)
				Finish ();

			//if mp scheduled show notification
			if (AppState._.HasPlannedMaintenance?.CurrentStatus == ePlannedMaintenance.Scheduled && MessageBox._.OpenedPopups.Count > 0) {
				// Only the most recent popup is dismissed and dropped from the tracked list. It is
				// replaced by the scheduled-maintenance message, whose date is printed as "dd/MM"
				// and whose time as "HH:mm".
				var popup = MessageBox._.OpenedPopups.Last ();
				MessageBox._.OpenedPopups.Remove (popup);
				popup.Dismiss ();

				MessageBox._.ShowInfoWithImage (this, GetString (Resource.String.mp_popup_MaintenanceScheduled_title), Resource.Drawable.ico_error, string.Format (GetString(Resource.String.mp_popup_MaintenanceScheduled_body),System.DateTime.Parse(AppState._.HasPlannedMaintenance.PlannedDate.ToString()).ToString("dd/MM"), System.DateTime.Parse(AppState._.HasPlannedMaintenance.PlannedDate.ToString()).ToString("HH:mm")), GetString(Resource.String.mp_popup_btnOk), () =>
				{
					// Pressing OK records the planned date as LastScheduledMaintenance in the
					// plant preferences of the current gateway.
					var prefs = Database._.PlantPreferences.Get(AppState._.CurrentGatewayId);
					prefs.LastScheduledMaintenance =
						AppState._.HasPlannedMaintenance.PlannedDate;
					Database._.PlantPreferences.AddOrUpdate(prefs);});
			}
		}

		private string _CleanUpBsbErrorDescription ()
		{
			// Removes leading digits followed by a colon, only at the very start: "42:Low
			// pressure" becomes "Low pressure", while "E42:x" is unchanged. It always reads the
			// current Intent.
			return Regex.Replace (Intent.GetStringExtra (IntentKeys.ErrorDescription), @"^\d+(:)", "");
		}

		public override string ScreenName => ScreenClassName._.BottomSheetBlockingError;

		protected override void OnStart ()
		{
			base.OnStart ();

			Database._.EntityAdded   += _Handle_Database_Changed;
			Database._.EntityChanged += _Handle_Database_Changed;
			Database._.EntityRemoved += _Handle_Database_Changed;

			// The remote-control check applies only when the launching screen was home, launcher
			// or login. The screen closes when a specified remote control is pending or active and
			// the user has not turned those requests off.
			if (Caller == typeof (HomeActivity).FullName || Caller == typeof (AppLauncherActivity).FullName || Caller == typeof (LoginActivity).FullName) {
				var snapshot = AppState._.TakeSnapshot ();
				if (snapshot.HasCurrentGateway && !Database._.Preferences.GetDefault ().NeverShowRemoteControlRequests) {
					var current = Database._.RemoteControls.TryGet (snapshot.CurrentGatewayId);
					if (current != null && current.IsSpecified && current.IsPendingOrActive (Clock._))
						Finish ();
				}
			}
		}

		protected override void OnStop ()
		{
			base.OnStop ();

			Database._.EntityAdded   -= _Handle_Database_Changed;
			Database._.EntityChanged -= _Handle_Database_Changed;
			Database._.EntityRemoved -= _Handle_Database_Changed;
		}

		public override void OnBackPressed ()
		{
			// The task was cleared at launch, so leaving this screen means exiting the app.
			_ExitApp ();
		}

		public static void StartMe (Activity context, string errorCode, string errorDescription)
		{
			var intent = new Intent (context, typeof (BottomSheetBlockingErrorActivity));
			intent.PutExtra (IntentKeys.ErrorDescription, errorDescription);
			intent.PutExtra (IntentKeys.ErrorCode, errorCode);
			// The caller's full type name is stored for the OnStart check.
			intent.PutExtra (IntentKeys.Caller, context.GetType ().FullName);
			intent.AddFlags (ActivityFlags.ClearTop);
			intent.AddFlags (ActivityFlags.ClearTask);
			context.StartActivity (intent);
		}

		private void _Handle_BtnDetails_Click ()
		{
			ErrorActivity.StartMe (this, AppState._.CurrentGatewayId, ErrorActivity.eErrorType.Blocking, ErrorCode, _CleanUpBsbErrorDescription ());
		}

		private void _UpdateBlockingError ()
		{
			// Takes the first blocking bus error of the current gateway. Its FaultCode replaces
			// the title, but the body still comes from the intent's description. With no blocking
			// error left, the screen closes.
			var oldBsb = Database._.BusErrors.Where (AppState._.CurrentGatewayId)
							 .FirstOrDefault (x => x.IsBlocking);
			if (oldBsb != null) {
				TxtBodyTitle.Text = oldBsb.FaultCode;
				TxtBody.Text      = _CleanUpBsbErrorDescription ();
			} else {
				Finish ();
			}
		}

		/// <summary>
		/// Relaunching with a new fault updates the texts in place; the activity's Intent is
		/// replaced by the new one, so the description is read from it.
		/// </summary>
		protected override void OnNewIntent (Intent intent)
		{
			base.OnNewIntent (intent);
			// ErrorCode, ErrorDescription and Caller read Intent on each access, so after this
			// assignment they reflect the relaunch.
			Intent = intent;
			TxtBodyTitle.Text = intent.GetStringExtra (IntentKeys.ErrorCode);
			TxtBody.Text = _CleanUpBsbErrorDescription ();
		}

		protected override void _ShowOrHideBlockingErrorNotification ()
		{
			// Closes the screen once the current gateway has no blocking bus error left.
			var oldBsb = Database._.BusErrors.Where (AppState._.CurrentGatewayId)
							 .FirstOrDefault (x => x.IsBlocking);
			if (oldBsb == null)
				Finish ();
		}
	}
}
