/*
 * Shows the profile stored for the current gateway: name, address, city and phone, plus which of
 * two rights radio buttons is checked. OnCreate reads the profile from the injected database once
 * and fills the views, or blanks them and checks read-only when no profile exists. Tapping the
 * phone button opens a "tel:" URI, and a device that cannot handle it gets an error message. A
 * handler on the rights group sets both buttons again each time the selection changes.
 */
using System;

using Android.App;
using Android.Content;
using Android.Net;
using Android.OS;
using Android.Widget;
using BrineNex.Mobile.Core.Services;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;
using BrineNex.Mobile.Infrastructure;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using UtilsLite.Patterns;
using Android.Views;
using Android.Graphics;


namespace BrineNex.Mobile {
	[Activity (Theme = "@style/Theme.Default", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]	
	public class CatProfileActivity : FragmentActivityBase {
		#region fields
		/// <summary>
		/// Kept in a field so the call handler dials the number that was loaded in OnCreate.
		/// </summary>
		private string m_catPhone;
		private RadioGroup m_rgCatRights;
        private RadioButton m_rbReadAndWrite;
        private RadioButton m_rbReadOnly;
		#endregion fields
		#region properties
		[Inject]
		public IDatabase Database { get; set; }

		[Inject]
		public ICatService CatService { get; set; }
		#endregion properties
		#region protected methods
		protected override void OnCreate(Bundle bundle) {
			base.OnCreate(bundle);
			SetContentView(Resource.Layout.CatProfileActivity);
			
			_SetToolbarAsActionBar(true);
			SupportActionBar.SetTitle(Resource.String.ScreenTitle_CatProfile);
			
			m_rgCatRights = FindViewById<RadioGroup>(Resource.Id.rgCatRights);
			m_rbReadAndWrite = FindViewById<RadioButton>(Resource.Id.rbReadAndWrite);
			m_rbReadOnly = FindViewById<RadioButton>(Resource.Id.rbReadOnly);

			// The lookup key is the gateway currently held in the app state, so the profile shown
			// follows the active gateway.
			var cp = Database.CatProfiles.TryGet(AppState.Value.CurrentGatewayId);

			if (cp != null) {
				m_catPhone = cp.Phone;

				string city = cp.City;
				if (!cp.Admin2Name.IsNullOrBlank()) {
					// Example: City "Rome" with Admin2Name "RM" becomes "Rome (RM)"; a blank
					// Admin2Name leaves the city as it is.
					city += " ({0})".FormatMe(cp.Admin2Name);
				}
				_SetCatInfo(cp.Name, cp.Address, city, m_catPhone);
				m_rbReadOnly.Checked = cp.ReadOnly;
				m_rbReadAndWrite.Checked = !cp.ReadOnly;
			} else {
				m_catPhone = String.Empty;
				_SetCatInfo(String.Empty, String.Empty, String.Empty, String.Empty);
				m_rbReadOnly.Checked = true;
				m_rbReadAndWrite.Checked = false;
			}
			
			// The handler is attached after the initial Checked values are set, so filling the
			// form raises no change handling.
			m_rgCatRights.CheckedChange += _Handle_RgCatRights_Change;		
			FontManager.SetTypefaceRecursive(FindViewById(Resource.Id.catProfilePanel));
			FindViewById<Button>(Resource.Id.txtCatPhone).Click += _Handle_btnCall_click;

			_FixAndroidBugs();
		}
		#endregion protected methods
		#region private methods
		private void _SetCatInfo(string catName, string addressRow, string cityRow, string phone) {
			// The three rows go into a single TextView, split by newlines.
			FindViewById<TextView>(Resource.Id.txtCatInfo).Text = catName + "\n" + addressRow + "\n" + cityRow;
			FindViewById<TextView>(Resource.Id.txtCatPhone).Text = phone;
		}
		
		private void _FixAndroidBugs() {        
				var release = (int)Build.VERSION.SdkInt;
				// Honeycomb is API level 11, so the branch runs only on API 11 and below, where
				// both buttons get backgrounds looked up by name in the package's drawables.
				if (release <= (int)BuildVersionCodes.Honeycomb) { // API 3.0 or less
					FindViewById<RadioButton>(Resource.Id.rbReadOnly).SetBackgroundResource(Resources.GetIdentifier("rb_graph_left_bugfixed", "drawable", PackageName));
	                FindViewById<RadioButton>(Resource.Id.rbReadAndWrite).SetBackgroundResource(Resources.GetIdentifier("rb_graph_right_bugfixed", "drawable", PackageName));
				}
	    }
		#endregion private methods
		#region event handlers
		private void _Handle_RgCatRights_Change(object sender, RadioGroup.CheckedChangeEventArgs e) {
			// The read-only state is read before anything changes; each button is then set to the
			// opposite of the value read.
			bool readOnly = m_rbReadOnly.Checked;

			// The handler is detached while Checked is set in code, so those changes cannot raise
			// CheckedChange again and recurse into this method.
			m_rgCatRights.CheckedChange -= _Handle_RgCatRights_Change;
			m_rbReadOnly.Checked = !readOnly;
			m_rbReadAndWrite.Checked = readOnly;
			m_rgCatRights.CheckedChange += _Handle_RgCatRights_Change;
		}
		
		void _Handle_btnCall_click(object sender, EventArgs e) {
            try { 
                // With no profile the phone is empty, and the URI becomes a bare "tel:".
                Android.Net.Uri number = Android.Net.Uri.Parse("tel:" + m_catPhone);
			    Intent callIntent = new Intent(Intent.ActionView, number);
			    StartActivity(callIntent);
            } catch(ActivityNotFoundException) {
				// Thrown by StartActivity when no installed app handles a view intent for the tel
				// URI.
				MessageBox.Value.ShowError(this, Resources.GetText(Resource.String.PhoneNumNotWorking));
			}
		}
		#endregion event handlers
	}
}
