/*
 * Shows a web page inside a WebView; the URL comes from an intent extra that one of the static
 * start methods sets. In GDPR mode the back button does nothing, and after each finished page the
 * client asks the server for the account. Once the account reports that the terms were accepted,
 * it records this on the most recent stored login and closes the screen. MyWebViewClient sends any
 * login URL to the native login screen and shows the progress bar while pages load. It reloads
 * when the finished URL differs from the last started one, ignoring scheme, port, fragment and
 * trailing slashes. File downloads go to the system DownloadManager.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Webkit;
using Android.Widget;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Repositories.RepoCache;
using Java.IO;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using UtilsLite.Patterns;
using BrineNex.Mobile.Communications.Proxies;
using BrineNex.Mobile.Core.Configuration;
using BrineNex.Mobile.Entities.Repos;
using BrineNex.Mobile.Infrastructure;
using BrineNex.Mobile.Presentation.Heating.Infrastructure;
using UtilsLite;
using Environment = Android.OS.Environment;
using Stream = System.IO.Stream;
using BrineNex.Mobile.Core;

namespace BrineNex.Mobile
{
	[Activity(Theme = "@style/AppTheme", ScreenOrientation = ScreenOrientation.Portrait)]
	public class WebViewActivity : FragmentActivityBase, IDownloadListener
	{
		/// <summary>
		/// These keys are shared by the start methods, which write the extras, and by OnCreate and
		/// _IsGpdr, which read them.
		/// </summary>
		public class IntentKeys
		{
			public static string Url = "Url";
			public static string Gpdr = "Gpdr";
		}

		private static readonly Injectable<IAppSettings> ms_appSettings = new Injectable<IAppSettings>();
		private static readonly Injectable<ReadOnlyAppState> ms_appState = new Injectable<ReadOnlyAppState>();

		public override string ScreenName { get { return ScreenClassName._.WebView; } }

		public static void StartMe(Context context, string url)
		{
			Check.That<PreCondition>().WithId("151203110027").IsNotNull(context);
			Check.That<PreCondition>().WithId("151203110121").IsNotNullOrEmpty(url);

			var intent = new Intent(context, typeof(WebViewActivity));
			intent.PutExtra(IntentKeys.Url, url);
			// With ClearTop and SingleTop, an existing instance in the task is brought back to the
			// top instead of a second one being stacked.
			intent.AddFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
			context.StartActivity(intent);
		}

		public static void StartMeWithGateway(Context context, string url, string gatewayId)
		{
			var intent = new Intent(context, typeof(WebViewActivity));
			intent.PutExtra(IntentKeys.Url, url);
			intent.AddFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
			context.StartActivity(intent);
		}

		public static void StartMeWithGatewayAsRoot(Context context, string url, string gatewayId, Intent homeIntent)
		{
			var intent = new Intent(context, typeof(WebViewActivity));
			intent.PutExtra(IntentKeys.Url, url);
			intent.AddFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);

			// Home is started first, so the web view sits above it in the back stack and pressing
			// back returns to home.
			context.StartActivities(new Intent[] { homeIntent, intent });
		}


		/// <summary>
		/// The URL comes from ManageAccountUrl for the current app options, and the Gpdr flag is
		/// set to true. No ClearTop or SingleTop flags are added here.
		/// </summary>
		public static void StartMeForGdpr(Context context)
		{
			Check.That<PreCondition>().WithId("151203110027").IsNotNull(context);

			var intent = new Intent(context, typeof(WebViewActivity));
			intent.PutExtra(IntentKeys.Url,ms_appSettings._.ManageAccountUrl(ms_appState._.AppOptions));
			intent.PutExtra(IntentKeys.Gpdr, true);
			context.StartActivity(intent);
		}


		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			SetContentView(Resource.Layout.WebView);

			FindViewById<ImageView>(Resource.Id.ivBack).Click += _Handle_Back_Click;

			var url = Intent.GetStringExtra(IntentKeys.Url);

			FindViewById<Button>(Resource.Id.btnBack).Click += (o, e) => OnBackPressed();
			var webView = FindViewById<WebView>(Resource.Id.webView);

			webView.Settings.JavaScriptEnabled = true;
			webView.Settings.DomStorageEnabled = true;
			// The page is laid out at the width its viewport asks for and then zoomed out to fit
			// the screen.
			webView.Settings.UseWideViewPort = true;
			webView.Settings.LoadWithOverviewMode = true;

			// The GDPR flag is copied into the client context once, when the activity is created.
			webView.SetWebViewClient(new MyWebViewClient(this, new MyWebViewClientContext { AcceptingGdprTermsAndsConds = _IsGpdr }));
			webView.SetDownloadListener(this);

			webView.LoadUrl(url);

			FindViewById<LinearLayout>(Resource.Id.llWebView).Visibility = Android.Views.ViewStates.Visible;
		}

		/// <summary>
		/// Read from the intent on every call, and false when the extra is absent.
		/// </summary>
		private bool _IsGpdr { get { return Intent.GetBooleanExtra(IntentKeys.Gpdr, false); } }

		public override void OnBackPressed()
		{
			// In GDPR mode back is swallowed, so the screen leaves only through the client: after
			// acceptance is confirmed, or through the login redirect.
			if (_IsGpdr)
				return;

			base.OnBackPressed();
		}

		/// <summary>
		/// Only the URL is used. The system downloads the file and shows a notification when the
		/// download completes.
		/// </summary>
		public void OnDownloadStart(string url, string userAgent, string contentDisposition, string mimetype, long contentLength)
		{
			DownloadManager.Request request = new DownloadManager.Request(Android.Net.Uri.Parse(url));
			request.AllowScanningByMediaScanner();
			request.SetNotificationVisibility(DownloadVisibility.VisibleNotifyCompleted);
			DownloadManager dm = (DownloadManager)GetSystemService(DownloadService);
			dm.Enqueue(request);
		}

		protected override bool _IgnoreOperationFailed
		{
			get
			{
				return true;
			}
		}

		protected override bool _CheckBlockingErrorsOnStart { get { return false; } }

		private void _Handle_Back_Click(object sender, EventArgs e)
		{
			OnBackPressed();
		}

		public class MyWebViewClientContext
		{
			public bool AcceptingGdprTermsAndsConds { get; set; }
		}

		public class MyWebViewClient : WebViewClient
		{
			private readonly MyWebViewClientContext m_ctx;
			private readonly Activity m_activity;
			/// <summary>
			/// Holds the URL from the last OnPageStarted, or the URL that a mismatch reload
			/// replaced it with. OnPageFinished compares against it.
			/// </summary>
			private string m_url;

			private readonly Injectable<IMessageBox> m_messageBox = new Injectable<IMessageBox>();
			private readonly Injectable<IAccountProxy> m_accountProxy = new Injectable<IAccountProxy>();
			private readonly Injectable<ReadOnlyAppState>  m_appState= new Injectable<ReadOnlyAppState>();
			private readonly Injectable<IDatabase>  m_database= new Injectable<IDatabase>();
			private static readonly LoggerProxy ms_logger = new LoggerProxy(typeof(MyWebViewClient));
			private static readonly ExceptionManagerProxy ms_exceptionManager = new ExceptionManagerProxy(typeof(MyWebViewClient));

			public MyWebViewClient(Activity activity, MyWebViewClientContext ctx)
			{
				Check.That<PreCondition>().WithId("180530183247").IsNotNull(ctx);

				m_ctx = ctx;
				m_activity = activity;
			}

#pragma warning disable 618
			/// <summary>
			/// A URL containing "account/login" in any letter case opens the native login and
			/// finishes this activity. Any other URL is loaded explicitly, and true is returned so
			/// the WebView does not also load it itself.
			/// </summary>
			public override bool ShouldOverrideUrlLoading(WebView webView, string url)
#pragma warning restore 618
			{
				if (url.ToLower().Contains("account/login"))
				{
					LoginActivity.StartMe(m_activity);
					m_activity.Finish();
					return false;
				}

				webView.LoadUrl(url);
				return true;
			}

			public override void OnPageStarted(WebView view, string url, Android.Graphics.Bitmap favicon)
			{
				base.OnPageStarted(view, url, favicon);

				ms_logger.WriteInfo("OnPageStarted: " + url);
				m_url = url;

				// This cast works only when the WebView was inflated with an Activity as its
				// context.
				var activity = (Activity)view.Context;
				var pbLoadPage = activity.FindViewById<ProgressBar>(Resource.Id.pbLoadPage);
				pbLoadPage.Visibility = Android.Views.ViewStates.Visible;
			}

			/// <summary>
			/// Matching is case-insensitive because both sides are upper-cased, so
			/// ".../geoname/countrylist4mobile?x=1" matches. For these pages OnPageFinished only
			/// hides the progress bar.
			/// </summary>
			private static bool _IsSyncfusionMobileTransferPage(string url)
			{
				var urlToCheck = url.ToUpper();

				{
					var data = "Geoname/CountryList4Mobile".ToUpper();

					if (urlToCheck.Contains(data))
						return true;
				}


				{
					var data = "Language/List4Mobile".ToUpper();

					if (urlToCheck.Contains(data))
						return true;
				}

				return false;
			}


#pragma warning disable 1998
			/// <summary>
			/// The method is async void, so the outer catch is what keeps a failure from escaping
			/// the callback.
			/// </summary>
			public async override void OnPageFinished(WebView view, string url)
#pragma warning restore 1998
			{
				ms_logger.WriteInfo("OnPageFinished: " + url);

				var activity = (Activity)view.Context;

				try
				{
					base.OnPageFinished(view, url);

					if (_IsSyncfusionMobileTransferPage(url))
					{
						var pbLoadPage = activity.FindViewById<ProgressBar>(Resource.Id.pbLoadPage);
						pbLoadPage.Visibility = Android.Views.ViewStates.Gone;
						return;
					}

					// Both URLs are forced to http on port 80, so an https and http pair that is
					// otherwise the same is not treated as a mismatch.
					var realUri = new UriBuilder(url) { Scheme = "http", Port = 80 };
					// Before any OnPageStarted, m_url is null and the loaded URL stands in for it,
					// so the later comparison matches.
					var expectedUri = new UriBuilder(m_url ?? url) { Scheme = "http", Port = 80 };

					if (m_ctx.AcceptingGdprTermsAndsConds)
					{
						try
						{
							// The account request is cancelled after 10 seconds. If the result
							// failed, or the terms are not yet accepted, the code falls through to
							// the URL comparison.
							var cts = new System.Threading.CancellationTokenSource().WithTimeout(millisecs: 10000);
							ProxyResult<Common.Communications.Models.AccountDTO> result = 
								await m_accountProxy._.GetMyAccount(authToken: m_appState._.AuthToken, cancellationToken: cts.Token);

							if(result.Success && result.Result.AcceptTermsAndCondsOfGdpr)
							{
								var login = m_database._.Logins.TryGetMostRecent();
								login.AcceptTermsAndCondsOfGdpr = true;
								m_database._.Logins.AddOrUpdate(login);
								activity.Finish();
								return;
							}
						}
						catch (Exception ex)
						{
							ms_exceptionManager.Manage(ex);
							// Returns after reporting the error, so the progress-bar handling
							// below is skipped.
							return;
						}
					}

					string actualUrl = realUri.ToString().Split(separator: "#", options: StringSplitOptions.None)[0].TrimEnd(trimChar: '/');

					string requestedUrl = expectedUri.ToString().Split(separator: "#", options: StringSplitOptions.None)[0];
					requestedUrl = requestedUrl.TrimEnd(trimChar: '/');

					// On a mismatch the finished URL becomes the expected one and is loaded again,
					// and the progress bar stays visible until a finish matches.
					if (actualUrl != requestedUrl)
					{
						ms_logger.WriteInfo(
							"Expected Url: \"{0}\"\nLoaded Url: \"{1}\"".FormatMe(m_url, url));

						m_url = url;

						view.LoadUrl(url);
						return;
					}

					activity.FindViewById<ProgressBar>(Resource.Id.pbLoadPage).Visibility = Android.Views.ViewStates.Gone;
				}

				catch(Exception ex)
				{
					ms_exceptionManager.Manage(ex);
					activity.FindViewById<ProgressBar>(Resource.Id.pbLoadPage).Visibility = Android.Views.ViewStates.Gone;
					m_messageBox._.ShowError(activity, activity.Resources.GetString(Resource.String.error_fatal_app_abords), onDismiss: null);
				}
			}

#pragma warning disable 618
			/// <summary>
			/// This is the older overload, so warning 618 is disabled around it. Every reported
			/// error shows the fatal-error message, and a failure while showing it is only passed
			/// to the exception manager.
			/// </summary>
			public override void OnReceivedError(WebView view, ClientError errorCode, string description, string failingUrl)
			{
				base.OnReceivedError(view, errorCode, description, failingUrl);

				try
				{
					var activity = (Activity)view.Context;
					m_messageBox._.ShowError(activity, activity.Resources.GetString(Resource.String.error_fatal_app_abords), onDismiss: null);
				}

				catch (Exception ex)
				{
					ms_exceptionManager.Manage(ex);
				}
			}
#pragma warning restore 618
		}
	}
}
