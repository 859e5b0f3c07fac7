/*
 * Shows the assistance contact for the current gateway, or a fallback message when there is none.
 * OnCreate picks one of two layouts from the launch intent and renders the profile already stored
 * in the local database. The database events registered in OnStart call _Refresh again for any
 * added or changed profile of the current gateway. Phone and e-mail taps hand the displayed text
 * to the dialer or to a mail app. The reseller button opens a plant-management URL in a web view.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using BrineNex.Mobile.Core.Infrastructure;
using BrineNex.Mobile.Core.Services;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Dtos;
using BrineNex.Mobile.Infrastructure;
using BrineNex.Mobile.Presentation.Heating.Infrastructure;
using SQLite.Repos;
using UtilsLite;
using UtilsLite.Droid;
using UtilsLite.Extensions;
using UtilsLite.Patterns;
using Android.Net;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Core.Configuration;
using BrineNex.Mobile.Entities.Repos;

namespace BrineNex.Mobile
{
	[Activity(Theme = "@style/AppTheme",
		  ScreenOrientation = ScreenOrientation.Portrait)]
	public class AssistanceActivity : ActivityWithDrawerBase
	{
		public static class IntentKeys
		{
			public const string WithDrawer = "WithDrawer";
		}

		public readonly Injectable<ICatService> CatService = new Injectable<ICatService> ();


		public Button btnResellersNearToYou => FindViewById<Button> (Resource.Id.button_resellersNearToYou);
		public TextView txtNoAssistanceTitleDescription => FindViewById<TextView> (Resource.Id.txt_no_assistance_title_description);
		public TextView txtNoAssistanceTitle => FindViewById<TextView> (Resource.Id.txt_no_assistance_title);

		public ViewGroup lytNoAssistance => FindViewById<ViewGroup> (Resource.Id.lyt_no_assistance);
		public ViewGroup lytCatAssistance => FindViewById<ViewGroup> (Resource.Id.lyt_cat_assistance);

		public TextView txtPhone => FindViewById<TextView> (Resource.Id.txt_phone);
		public ViewGroup lytPhone => FindViewById<ViewGroup> (Resource.Id.lyt_phone);

		public TextView txtEMail => FindViewById<TextView> (Resource.Id.txt_email);
		public ViewGroup lytEmail => FindViewById<ViewGroup> (Resource.Id.lyt_email);

		/// <summary>
		/// With withDrawer true, ClearTop and ClearTask make this screen the root of a fresh task.
		/// The same flag is stored as an extra, and OnCreate reads it to choose the layout.
		/// </summary>
		public static void StartMe (Activity context, bool withDrawer)
		{
			var intent = new Intent (context, typeof (AssistanceActivity));
			if (withDrawer) {
				intent.AddFlags (ActivityFlags.ClearTop);
				intent.AddFlags (ActivityFlags.ClearTask);
			}

			intent.PutExtra (IntentKeys.WithDrawer, withDrawer);
			context.StartActivity (intent);
		}
		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);
			// A missing extra reads as false, so the layout without the drawer is used, with an
			// action bar title.
			if (Intent.GetBooleanExtra (IntentKeys.WithDrawer, false)) {
				SetContentView (Resource.Layout.activity_assistance);
				this._SetToolbarWithDrawer ();
				_SetAndShowToolbarTitle (this.Resources.GetString (Resource.String.more_assistance_title));
			} else {
				SetContentView (Resource.Layout.activity_assistance_without_drawer);
				_SetToolbarAsActionBar (true);
				_SetActionBarTitle (this.Resources.GetString (Resource.String.more_assistance_title));
			}

			// TryGet serves the cached profile so the screen fills at once. The service call on
			// the next line discards its result; any newer profile reaches the screen only through
			// the database event handlers.
			var catProfile = Database._.CatProfiles.TryGet (AppState._.CurrentGatewayId);
			CatService._.GetProfile (AppState._.AuthToken, AppState._.CurrentGatewayId, System.Threading.CancellationToken.None);

			// Removing each handler before adding it keeps the handler to one subscription per
			// view.
			lytPhone.Click -= _Handle_Phone_Click;
			lytPhone.Click += _Handle_Phone_Click;

			lytEmail.Click -= _Handle_Mail_Click;
			lytEmail.Click += _Handle_Mail_Click;

			btnResellersNearToYou.Click -= _Handle_BtnResellerNearToYou_Click;
			btnResellersNearToYou.Click += _Handle_BtnResellerNearToYou_Click;

			this._Refresh (catProfile);
		}

		public override string ScreenName => ScreenClassName._.Assistance;

		private void _Handle_BtnResellerNearToYou_Click (object sender, EventArgs e)
		{
			// The URL is built from the app options and the current gateway id, then opened in the
			// in-app WebViewActivity.
			var url = AppSettings.Value.ManagePlantUrl (AppState.Value.AppOptions, AppState._.CurrentGatewayId);

			WebViewActivity.StartMe (context: this, url: url);
		}

		private void _Handle_Mail_Click (object sender, EventArgs e)
		{
			// Does nothing when the address is blank, so an empty field opens no chooser.
			if (!txtEMail.Text.IsNullOrBlank (true)) {
				// ActionSend with ExtraEmail as a one-element array pre-fills the recipient. The
				// chooser with an empty title lets the user pick the mail app.
				var intent = new Intent (Intent.ActionSend);
				intent.SetType ("text/html");
				intent.PutExtra (Intent.ExtraEmail, new[] { txtEMail.Text });

				StartActivity (Intent.CreateChooser (intent, ""));
			}
		}

		private void _Handle_Phone_Click (object sender, EventArgs e)
		{
			if (!txtPhone.Text.IsNullOrBlank (true)) {
				// ActionDial only opens the dialer with the number filled in; the user must still
				// place the call.
				var intent = new Intent (Intent.ActionDial);
				intent.SetData (Android.Net.Uri.Parse ("tel:" + txtPhone.Text));

				StartActivity (intent);
			}
		}

		private void _Handle_EntityChanged (object sender, EventArgs<IEntity> e)
		{
			// Database events fire for every entity type. Only a CatProfile belonging to the
			// gateway now selected triggers a redraw.
			if (e.Value is CatProfile catCatProfile && catCatProfile.GatewayId == AppState._.CurrentGatewayId)
				this._Refresh (catCatProfile);
		}

		private void _Refresh (CatProfile catProfile)
		{
			// A stored profile whose Name is "__NULL__" counts the same as no profile. Exactly one
			// of the two layouts is visible afterwards.
			var hasCat = catProfile != null && catProfile.Name != "__NULL__";
			lytNoAssistance.VisibleOrGone (!hasCat);
			lytCatAssistance.VisibleOrGone (hasCat);

			if (hasCat) {
				// A null phone becomes empty text, which the click handler treats as blank. E-mail
				// is assigned as is.
				var phone = catProfile.Phone ?? string.Empty;
				txtPhone.Text = phone;

				var mail = catProfile.Email;
				txtEMail.Text = mail;
			} else {
				var tempShow = false;
				// "XX" is used when no gateway is selected, so for Syvono the non-IT texts are
				// shown.
				var countryCode = "XX";
				var gatewayId = AppState._.CurrentGatewayId;
				if (!gatewayId.IsNullOrBlank ())
					countryCode = Database._.Plants.TryGet (gatewayId).Location.CountryCode;

				switch (AppSettings._.Brand) {
				// For Syvono, only Italy gets the ItaGame texts; other brands always fall
				// through with tempShow false.
				case eBrand.Syvono:
					// Trace: country "DE" or the default "XX" gives tempShow true and the TempShow
					// texts. Country "IT", or any other brand, gives the ItaGame texts.
					tempShow = countryCode != "IT";
					break;
				}

				if (tempShow) {
					txtNoAssistanceTitle.Text = this.Resources.GetText (Resource.String.noCAT_TempShow_title);
					txtNoAssistanceTitleDescription.Text = this.Resources.GetText (Resource.String.noCAT_TempShow_description);
					btnResellersNearToYou.Text = this.Resources.GetText (Resource.String.noCAT_TempShow_buttonTitle);
				} else {
					txtNoAssistanceTitle.Text = this.Resources.GetText (Resource.String.noCAT_ItaGame_title);
					txtNoAssistanceTitleDescription.Text = this.Resources.GetText (Resource.String.noCAT_ItaGame_description);
					btnResellersNearToYou.Text = this.Resources.GetText (Resource.String.noCAT_ItaGame_buttonTitle);
				}
			}
		}

		protected override bool _IgnoreOperationFailed => true;

		protected override void OnStart ()
		{
			base.OnStart ();

			// Subscribed in OnStart and removed in OnStop, so refreshes happen only while the
			// screen is visible.
			Database._.EntityChanged += _Handle_EntityChanged;
			Database._.EntityAdded += _Handle_EntityChanged;
		}

		protected override void OnStop ()
		{
			base.OnStop ();
			Database._.EntityChanged -= _Handle_EntityChanged;
			Database._.EntityAdded -= _Handle_EntityChanged;
		}

		protected override bool _CheckBlockingErrorsOnStart => false;
	}

}
