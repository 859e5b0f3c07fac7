/*
 * Profile screen that shows the user's name and email from the most recent stored login and offers
 * three tappable rows. In demo mode each row shows only an informational message. Otherwise the
 * two account rows open the manage-account page in WebViewActivity, and the preferences row opens
 * a RadioButtonActivity to choose between metric and US customary units. The chosen system is sent
 * to the server for the current plant while data synchronization is paused. The local plant record
 * is updated only when the server reports success.
 */
using InternetUnreachableException = BrineNex.Mobile.Communications.InternetUnreachableException;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.Views;
using Android.Widget;
using BrineNex.Common.Communications.Models;
using BrineNex.Mobile.Communications;
using BrineNex.Mobile.Communications.Proxies;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Infrastructure;
using UtilsLite;
using UtilsLite.Droid;
using ActivityHelper = UtilsLite.Droid.ActivityHelper;
using UtilsLite.Extensions;
using UtilsLite.Patterns;

namespace BrineNex.Mobile
{
	[Activity(Theme = "@style/AppTheme", ScreenOrientation = ScreenOrientation.Portrait)]
	public class ProfileActivity : ActivityWithDrawerBase
	{
		#region Services
        /// <summary>
        /// Server proxy used by _Handle_Save_Click to change the plant's measurement system.
        /// </summary>
        public readonly Injectable<IPlantProxy> PlantProxy = new Injectable<IPlantProxy>();
		#endregion

		#region Layouts
		public override string ScreenName { get { return ScreenClassName.Value.Profile; } }
		public TextView TxtUserName { get { return FindViewById<TextView>(Resource.Id.profileActivity_TxtUserName); } }
		public TextView TxtEmail { get { return FindViewById<TextView>(Resource.Id.profileActivity_TxtEmail); } }
        public ViewGroup LytAppLinked { get { return FindViewById<ViewGroup>(Resource.Id.profileActivity_LytAppLinked); } }
        public ViewGroup LytUserPreference { get { return FindViewById<ViewGroup>(Resource.Id.profileActivity_LytUserPreference); } }
        public ViewGroup LytChangeData { get { return FindViewById<ViewGroup>(Resource.Id.profileActivity_LytChangeData); } }

		#endregion

		protected override void OnCreate(Android.OS.Bundle bundle)
		{
			base.OnCreate(bundle);
			SetContentView(Resource.Layout.ProfileActivity);

			// The name and email are read once, when the screen is created.
			var login = Database.Value.Logins.TryGetMostRecent();
			TxtUserName.Text = login.UserDisplayName();
			TxtEmail.Text = login.UserName;

			_SetToolbarWithDrawer();
			_SetAndShowToolbarTitle(Resources.GetString(Resource.String.profileActivity_ToolbarTitle));
            LytUserPreference.Click += LytUserPreferenceOnClick;
            LytChangeData.Click += LytChangeDataOnClick;
            LytAppLinked.Click += LytAppLinkedOnClick;

		}

        /// <summary>
        /// Behaves the same as LytChangeDataOnClick: both rows open the same account URL.
        /// </summary>
        private void LytAppLinkedOnClick(object sender, EventArgs e)
        {
            if (AppState.Value.DemoMode)
            {
                this.MessageBox.Value.ShowInfo(this,Resources.GetText(Resource.String.common_infoDemoMode),Resources.GetText(Resource.String.profileActivity_ToolbarTitle), Resources.GetString(Resource.String.common_ok));
                return;
            }

            // The URL is built from AppSettings using the current AppOptions, so it is recomputed
            // on every click.
            var url = AppSettings.Value.ManageAccountUrl(AppState.Value.AppOptions);

            WebViewActivity.StartMe(this, url);
        }

        private void LytChangeDataOnClick(object sender, EventArgs e)
        {
            
            if (AppState.Value.DemoMode)
            {
                this.MessageBox.Value.ShowInfo(this,Resources.GetText(Resource.String.common_infoDemoMode),Resources.GetText(Resource.String.profileActivity_ToolbarTitle), Resources.GetString(Resource.String.common_ok));
                return;
            }

            var url = AppSettings.Value.ManageAccountUrl(AppState.Value.AppOptions);

            WebViewActivity.StartMe(this, url);

        }

        private void LytUserPreferenceOnClick(object sender, EventArgs e)
        {
            if (AppState.Value.DemoMode)
            {
                this.MessageBox.Value.ShowInfo(this,Resources.GetText(Resource.String.common_infoDemoMode),Resources.GetText(Resource.String.profileActivity_ToolbarTitle), Resources.GetString(Resource.String.common_ok));
                return;
            }

            // Each item's id is the int value of its eMeasurementSystem member, and that id is
            // what comes back in the result extra.
            var lst = new List <RadioButtonActivity.Item>{
                new RadioButtonActivity.Item((int)eMeasurementSystem.Metric, $"°C-bar-kW", ""),
                new RadioButtonActivity.Item((int)eMeasurementSystem.UsCustomary, $"°F-psi-kBTU/h", "")
            };
            // The current plant's stored system is passed as the preselected id, so the picker
            // opens on the active choice.
            Plant plant=this.Database.Value.Plants.TryGet(this.AppState.Value.CurrentGatewayId);
            var intent = RadioButtonActivity.BuildIntent(this, this.Resources.GetString(Resource.String.plantMenuActivity_ItemSelectMeasuringSystem),
                this.Resources.GetString(Resource.String.plantMenuActivity_TypeClick_SelectMeasuringSystem),
                lst, (int)plant.MeasurementSystem, true);

            ActivityHelper.MyStartActivityForResult(this, intent, async (result, intentRes, argRes) =>
            {
                // A cancelled or otherwise non-OK result leaves the plant unchanged.
                if (result != Result.Ok)
                    return;

                var res = intentRes.GetIntExtra(RadioButtonActivity.ResultIntentKey.Result, -1);
                // The returned int is narrowed to byte before the enum cast, so an item's id maps
                // straight back to the member it was built from.
                var en = (eMeasurementSystem)(byte)res;

                await _Handle_Save_Click(en);
            });
             
        } 
        async Task _Handle_Save_Click(eMeasurementSystem measurementSystem)
        {
            var plant=this.Database.Value.Plants.TryGet(this.AppState.Value.CurrentGatewayId);
            var plantSystem = plant.MeasurementSystem;
            // Choosing the system that is already stored returns here, so no wait dialog is shown
            // and no server call is made.
            if (measurementSystem == plantSystem)
                return;
            
            // el comando es asíncrono y si te vas de la pantalla hay que cancelar
            var cancelSource = new CancellationTokenSource();

            // The wait dialog covers the whole try block, including the error messages, and is
            // disposed when the using block ends.
            using (this.MessageBox.Value.ShowWait(this, cancelSource))
            {
                try
                {
                    // The UI enum is converted to the transport DTO enum before sending.
                    var measurementSystemDTO = EnumMapper.Map<eMeasurementSystem>(measurementSystem).To<eMeasurementSystemDTO>();
                    // The pause is scoped to the server call and the local save, and it ends when
                    // the using block disposes it.
                    using (this.DataSynchronizationEngine.Value.Pause())
                    {
                        var result = await this.PlantProxy.Value.SetMeasurementSystem(AppState.Value.AuthToken,plant.GatewayId, measurementSystemDTO, new CancellationTokenSource().Token);
                        if (result.Success)
                        {
                            // The local record changes only after the server confirms, so the
                            // stored value matches what the server accepted.
                            plant.MeasurementSystem = measurementSystem;
                            this.Database.Value.Plants.AddOrUpdate(plant);
                        }
                        else
                        {
                            this.MessageBox.Value.ShowError(this, Resources.GetString(Resource.String.global_OperationFailed), null);
                        }
                    }
                }
                catch (TaskCanceledException)
                {
                    // A TaskCanceledException from the call is shown as a cancellation message
                    // rather than as an error.
                    this.MessageBox.Value.ShowInfo(this, this.Resources.GetString(Resource.String.global_OperationCanceled), null);
                }
                catch (InternetUnreachableException)
                {
                    this.MessageBox.Value.ShowInfo(this, this.Resources.GetString(Resource.String.global_NetworkUnreachable), null);
                }
                catch(Exception ex)
                {
                    // Unexpected exceptions are passed to ExceptionManager before the generic
                    // failure message is shown; the two cases above are not passed to it.
                    ExceptionManager.Manage(ex);
                    this.MessageBox.Value.ShowError(this, Resources.GetString(Resource.String.global_OperationFailed), null);
                }

            }

        }


		protected override bool _IgnoreOperationFailed { get { return true; } }
		protected override bool _CheckBlockingErrorsOnStart { get { return false; } }

	}
}
