/*
 * Shows a pushed message's subject and body together with the stored profile of the gateway named
 * in the launching intent, and reports receipt of the message once. OnCreate fills the views from
 * the intent extras and the injected database, removing a placeholder marker from the address
 * fields. OnStart copies the same extras into a new intent and queues it with
 * AckNotificationMessageIntentService, guarded by a flag so it happens only once for each activity
 * instance. The phone button opens a "tel:" URI as the profile screen does.
 */
using System;
using Android.App;
using Android.Content;
using Android.Net;
using Android.OS;
using Android.Widget;
using BrineNex.Mobile.CloudMessages;
using BrineNex.Mobile.Infrastructure;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using UtilsLite.Patterns;
using Android.Views;

namespace BrineNex.Mobile {
	[Activity(Theme = "@style/Theme.Default", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, NoHistory=true)]	
	public class CustomMessageActivity : FragmentActivityBase {
    #region fields
    /// <summary>
    /// Starts empty, so the call handler has a value even before OnCreate finds a profile.
    /// </summary>
    private string m_catPhone = String.Empty;
    /// <summary>
    /// Set on the first OnStart. Later restarts of the same instance then skip the acknowledgement;
    /// a new instance starts with it false again.
    /// </summary>
    private bool m_runOnce = false;

    /// <summary>
    /// Marker text removed from the city, province and address fields before they are shown.
    /// </summary>
    private const string k_undef = "__UNDEFINED__";
    #endregion fields
    #region properties
    [Inject]
    public BrineNex.Mobile.Entities.Repos.IDatabase Database { get; set; }
    #endregion properties
    #region FragmentActivityBase overrides
    protected override void OnCreate(Bundle bundle) {
			base.OnCreate(bundle);
			SetContentView (Resource.Layout.CustomMessageActivity);
			
			var title = Resources.GetString(Resource.String.ScreenTitle_Information);
			_SetToolbarAsActionBar(true);
			SupportActionBar.Title = title;
			
			// Missing extras become empty strings, so the text views and the profile lookup never
			// get null from these keys.
			string subject = Intent.Extras.GetString(IntentKeys.Subject) ?? String.Empty;
			string body = Intent.Extras.GetString(IntentKeys.Body) ?? String.Empty;
			string gatewayId = Intent.Extras.GetString(IntentKeys.GatewayId) ?? String.Empty;
			FindViewById<TextView>(Resource.Id.txtCmSubject).Text = subject;
			FindViewById<TextView>(Resource.Id.txtCmBody).Text = body;

			FindViewById<Button>(Resource.Id.txtCatPhone).Click += _Handle_btnCall_click;

			var cp = Database.CatProfiles.TryGet(gatewayId);

			if (cp != null) {
				m_catPhone = cp.Phone;

				// Example: a City of "__UNDEFINED__ " becomes "" after Replace and Trim, and a
				// province "__UNDEFINED__" becomes blank, so no parenthesised suffix is added.
				string city = (cp.City ?? String.Empty).Replace(k_undef, String.Empty).Trim();
				string adminStr = (cp.Admin2Name ?? String.Empty).Replace(k_undef, String.Empty).Trim();
				string address = (cp.Address ?? String.Empty).Replace(k_undef, String.Empty).Trim();
				if (!adminStr.IsNullOrBlank()) {
					city += " ({0})".FormatMe(adminStr);
				}
				_SetCatInfo(cp.Name, address, city, m_catPhone);
			} else {
				// With no profile the rights text is cleared, and both the phone button and the
				// info block are made invisible. Invisible views still take up layout space.
				FindViewById<TextView>(Resource.Id.txtCatRights).Text = String.Empty;
				FindViewById<TextView>(Resource.Id.txtCatPhone).Visibility = ViewStates.Invisible;
				FindViewById<LinearLayout>(Resource.Id.catInfo).Visibility = ViewStates.Invisible;
				m_catPhone = String.Empty;
				_SetCatInfo(String.Empty, String.Empty, String.Empty, String.Empty);
			}
			
			FontManager.SetTypefaceRecursive(FindViewById(Resource.Id.catProfilePanel));
		}

		protected override void OnStart() {
			base.OnStart();
			
			if (m_runOnce) {
				return;
			}
			
			m_runOnce = true;
			// A fresh intent carries only the four known extras into the queued work, not the
			// whole launching intent.
			Intent intent = new Intent();
			string gatewayId = Intent.Extras.GetString(IntentKeys.GatewayId) ?? String.Empty;
			string finalUser = Intent.Extras.GetString(IntentKeys.FinalUser) ?? String.Empty;
			string subject = Intent.Extras.GetString(IntentKeys.Subject) ?? String.Empty;
			string body = Intent.Extras.GetString(IntentKeys.Body) ?? String.Empty;
			
			intent.PutExtra(IntentKeys.GatewayId, gatewayId);
			intent.PutExtra(IntentKeys.FinalUser, finalUser);
			intent.PutExtra(IntentKeys.Subject, subject);
			intent.PutExtra(IntentKeys.Body, body);
			AckNotificationMessageIntentService.EnqueueWork(this, intent);
		}
		
		/// <summary>
		/// Always false; the property is declared here and does not override anything.
		/// </summary>
		protected bool _RequiresAuthentication { get { return false; } }
		#endregion FragmentActivityBase overrides
		#region private methods
		private void _SetCatInfo(string catName, string address, string city, string phone) {
			FindViewById<TextView>(Resource.Id.txtCatName).Text = catName;
			FindViewById<TextView>(Resource.Id.txtCatAddress).Text = address;
			FindViewById<TextView>(Resource.Id.txtCatCity).Text = city;
			FindViewById<TextView>(Resource.Id.txtCatPhone).Text = phone;
		}
		#endregion private methods
		#region event handlers
		private void _Handle_btnCall_click(object sender, EventArgs e) {
			try { 
				var number = Android.Net.Uri.Parse("tel:" + m_catPhone);
				var callIntent = new Intent(Intent.ActionView, number);
				StartActivity(callIntent);
			} catch (ActivityNotFoundException) {
				MessageBox.Value.ShowError(this, Resources.GetString(Resource.String.PhoneNumNotWorking));
			}
		}
		#endregion event handlers
		#region public types
		/// <summary>
		/// The key names shared by whoever starts this activity, this activity, and the
		/// acknowledgement intent it builds.
		/// </summary>
		public class IntentKeys {
			public const string Subject = "Subject";
			public const string Body = "Body";
			public const string GatewayId = "GatewayId";
			public const string FinalUser = "FinalUser";
		}
		#endregion public types
	}
}
