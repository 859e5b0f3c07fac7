/*
 * Entry screen with a login link, a demo button, a new-account button and the assembly version
 * label. Each OnStart resets the shared AppState. The demo button signs in with fixed demo
 * credentials behind a wait dialog, with controls disabled, then opens the home screen for the
 * returned gateway and closes this screen. The new-account button opens WebViewActivity on the
 * registration URL, using the user name of the most recent stored login when one exists.
 * StartAsRoot starts this screen as the only activity of a new task.
 */
using System;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Repositories.RepoCache;
using UtilsLite.Diagnostics;
using UtilsLite.Patterns;
using BrineNex.Mobile.Communications.Proxies;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Core.Configuration;
using BrineNex.Mobile.Entities.Repos;
using BrineNex.Mobile.Infrastructure;
using BrineNex.Mobile.Presentation.Heating.Infrastructure;
using UtilsLite;
using System.Threading.Tasks;
using System.Threading;

namespace BrineNex.Mobile
{
	[Activity(Theme = "@style/AppTheme", ScreenOrientation = ScreenOrientation.Portrait)]
	public class WelcomeActivity : FragmentActivityBase
	{
		public readonly Injectable<ILoginWorkflow> LoginWorkflow = new Injectable<ILoginWorkflow>();
		public readonly Injectable<AppState> AppState = new Injectable<AppState>();

		public override string ScreenName { get { return ScreenClassName._.Welcome; } }

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			SetContentView(Resource.Layout.WelcomeActivity);
			FindViewById<TextView>(Resource.Id.tvLogin).Click += (sender, args) =>
			{
				LoginActivity.StartMe(this);
			};

			FindViewById<Button>(Resource.Id.btnDemo).Click += _Handle_BtnDemo_Click;
			FindViewById<Button>(Resource.Id.btnNewAccount).Click += _Handle_BtnNewAccount_Click;
			// Shows the full Version of the assembly that contains this class.
			FindViewById<TextView>(Resource.Id.versionLabel).Text = typeof(WelcomeActivity).Assembly.GetName().Version.ToString();
		}

		protected override void OnStart()
		{
			base.OnStart();

			// Runs every time the screen becomes visible, including on return from the login or
			// web view screens.
			AppState._.Reset();
		}

		private void _Handle_BtnNewAccount_Click(object sender, EventArgs e)
		{
			var login = Database._.Logins.TryGetMostRecent();
			// AppOptions.None is kept when no login is stored. Otherwise the options are built
			// from that login's user name.
			IAppOptions options = AppOptions.None;

			if(login != null)
			{
				options = AppOptions.FromUser(login.UserName);
			}

			WebViewActivity.StartMe(
				this, 
				AppSettings._.UserRegistrationUrl(options));
		}

		private void _Handle_BtnDemo_Click(object sender, EventArgs e)
		{
			// The demo login is built as an action so that it can run either at once or from the
			// Zentalio notice's continue button.
			var action =new Action(async ()=>
			{
				// The same token source goes to the wait dialog and to Login, which ties the two
				// together.
				var cts = new CancellationTokenSource();

				using (var waitHide = MessageBox._.ShowWait(this, cts))
				{
					// Controls are disabled when this scope opens and re-enabled when it is
					// disposed, even if Login throws, and that happens before the wait dialog is
					// disposed.
					using (DisposableAction.Create(
						onCreate: () =>
						{
							_EnableControls(false);
						},
						onDispose: () =>
						{
							_EnableControls(true);
						}))
					{
						try
						{
							var currentAppVersion = typeof(WelcomeActivity).Assembly.GetName().Version;

							var loginResult = await LoginWorkflow._.Login(
								userName:"demo",
								password:"demo",
								appVersion: currentAppVersion,
								userAgent:"com.calvidex.syvononet",
								cancellationToken: cts.Token);

							// On success the home screen opens for the gateway returned by the
							// login, and this screen is finished.
							HomeActivity.StartMe(this, loginResult.GatewayId);
							Finish();
						}

						catch (TaskCanceledException ex)
						{
							MessageBox._.ShowInfo(
								this,
								this.Resources.GetText(Resource.String.exception_task_cancelled),
								null);
						}
					}
				}
			});

			// For the Zentalio brand, a notice is shown first, and the demo starts only if the user
			// continues.
			if(AppSettings._.Brand == eBrand.Zentalio)
			{
				MessageBox._.ShowInfo(
					this,
					this.Resources.GetText(Resource.String.demo_disable_zentalio),
					GetText(Resource.String.imperial_gal),
					GetText(Resource.String.continue_label),
					action);
				return;
			}

			action();
		}
		/// <summary>
		/// Only the login link and the demo button are toggled. The new-account button stays
		/// enabled.
		/// </summary>
		private void _EnableControls(bool enabled)
		{
			FindViewById<TextView>(Resource.Id.tvLogin).Enabled = enabled;
			FindViewById<Button>(Resource.Id.btnDemo).Enabled = enabled;
		}

		public static void StartAsRoot(Activity context)
		{
			Check.That<PreCondition>().WithId("191011130256").IsNotNull(context);

			var intent = new Intent(context, typeof(WelcomeActivity));

			// ClearTask together with NewTask drops the existing back stack, so this screen
			// becomes the root of the task.
			intent.AddFlags(
				ActivityFlags.ClearTask |
				ActivityFlags.NewTask);

			context.StartActivity(intent);
		}

		protected override bool _DataSynchronizationEnabled { get { return false; } }
		protected override bool _CheckBlockingErrorsOnStart { get { return false; } }
		protected override bool _IgnoreOperationFailed
		{
			get
			{
				return true;
			}
		}
	}
}
