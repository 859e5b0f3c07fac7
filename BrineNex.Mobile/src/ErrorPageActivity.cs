/*
 * Shows a portrait error page for one gateway. The toolbar title names the plant, or shows the raw
 * gateway ID when no plant record exists, and two text blocks show the fault code and description
 * taken from the starting intent. Contact details of the matching CAT profile fill the service
 * block, and its phone number becomes the label of a button that opens the dialer. NoHistory keeps
 * the page off the back stack.
 */
using System;

using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using UtilsLite;
using UtilsLite.Extensions;
using UtilsLite.Patterns;

using BrineNex.Mobile.Core;
using BrineNex.Mobile.Entities.Repos;
using BrineNex.Mobile.Infrastructure;

namespace BrineNex.Mobile
{
	[Activity(
		Theme = "@style/Theme.Default",
		ScreenOrientation = ScreenOrientation.Portrait,
		NoHistory = true
	)]
	public class ErrorPageActivity : FragmentActivityBase
	{
		#region properties
		[Inject]
		public IDatabase Database
		{ get; set; }
		#endregion

		#region intent keys
		public class IntentKeys
		{
			public const string GatewayId = "GatewayId";
			public const string Description = "Description";
			public const string FaultCode = "FaultCode";
		}
        #endregion

        #region data members
        /// <summary>
        /// Phone number used by the call button handler; set in OnCreate and left empty when no CAT
        /// profile exists.
        /// </summary>
        private string m_catPhone = string.Empty;
		/// <summary>
		/// Marker removed from the profile's city, province and address before they are displayed.
		/// </summary>
		private const string k_undef = "__UNDEFINED__";
		#endregion
		
		#region activity overrides
		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			SetContentView(Resource.Layout.ErrorPageActivity);

			string gatewayId = Intent.GetStringExtra(IntentKeys.GatewayId);
			// TryGet may return null, in which case the title falls back to the gateway ID itself.
			var plant = Database.Plants.TryGet(gatewayId);

			string placeholderValue = gatewayId;
			if (plant != null)
				placeholderValue = plant.NameOrDefault();

			var msg = this.Resources.GetString(Resource.String.ErrorPageActivity_Title).FormatMe(placeholderValue);
			_SetToolbarAsActionBar(true);
			SupportActionBar.Title = msg;
			FindViewById<Button>(Resource.Id.ErrorPage_Button1).Click += _Handle_btnCall_click;

			if(Intent != null && Intent.Extras != null)
			{
				string errCode = Intent.Extras.GetString(IntentKeys.FaultCode) ?? string.Empty;
				string descr = Intent.Extras.GetString(IntentKeys.Description) ?? string.Empty;
				_SetInfoBlocco(errCode, descr);
			}


			var cat = Database.CatProfiles.TryGet(gatewayId);
			if (cat != null)
			{
				m_catPhone = cat.Phone;

				// Each field is null-coalesced, stripped of the marker and trimmed, so a field
				// holding only the marker shows as empty.
				string cityRow = (cat.City ?? string.Empty).Replace(k_undef, string.Empty).Trim();
				var prov = (cat.Admin2Name ?? string.Empty).Replace(k_undef, string.Empty).Trim();
				var addressRow = (cat.Address ?? string.Empty).Replace(k_undef, string.Empty).Trim();

				// A non-blank province is appended in parentheses, e.g. city "Alpha" and province
				// "XY" give "Alpha (XY)".
				if (!prov.IsNullOrBlank())
					cityRow += " ({0})".FormatMe(prov);

				_SetCatInfo(cat.Name, addressRow, cityRow, m_catPhone);
			}
			else
			{
				// Without a profile the call button and CAT settings block are hidden, with
				// Invisible keeping their space, and all CAT text fields are cleared.
				FindViewById<TextView>(Resource.Id.tvService).Text = string.Empty;
				FindViewById<TextView>(Resource.Id.ErrorPage_Button1).Visibility = ViewStates.Invisible;
				FindViewById<LinearLayout>(Resource.Id.ErrorPage_txtCatSettings).Visibility = ViewStates.Invisible;

				m_catPhone = string.Empty;
				_SetCatInfo(string.Empty, string.Empty, string.Empty, string.Empty);
			}

			FontManager.SetTypefaceRecursive(FindViewById<View>(Resource.Id.content_area));
		}
		#endregion

		#region private
		private void _SetInfoBlocco(string codErrore, string descrErrore)
		{
			// Each value is shown with one leading space, so empty extras show just that space.
			FindViewById<TextView>(Resource.Id.ErrorPage_txtCodErroreMessage).Text = " " + codErrore;
			FindViewById<TextView>(Resource.Id.ErrorPage_txtDescrErroreMessage).Text = " " + descrErrore;
		}

		private void _SetCatInfo(string catName, string address, string city, string phone)
		{
			FindViewById<TextView>(Resource.Id.ErrorPage_txtServizio).Text = catName;
			FindViewById<TextView>(Resource.Id.ErrorPage_txtAddress).Text = address;
			FindViewById<TextView>(Resource.Id.ErrorPage_txtCity).Text = city;

			FindViewById<TextView>(Resource.Id.ErrorPage_Button1).Text = phone;
		}

		private void _Handle_btnCall_click(object sender, EventArgs e)
		{
			try
			{
				// Builds a tel: URI from the stored number and opens it with ActionView; if no
				// installed app can handle it, the not-available warning is shown instead.
				var callUri = Android.Net.Uri.Parse("tel:" + m_catPhone);
				var callIntent = new Android.Content.Intent(Android.Content.Intent.ActionView, callUri);

				StartActivity(callIntent);
			}
			catch (Android.Content.ActivityNotFoundException)
			{
				MessageBox.Value.ShowError(this, this.Resources.GetString(Resource.String.General_WarningNotAvailable));
			}
		}
        #endregion

        #region overrides
        protected bool _RequiresAuthentication
        {
            get
            {
                return false;
            }
        }
        #endregion
        
    }
}
