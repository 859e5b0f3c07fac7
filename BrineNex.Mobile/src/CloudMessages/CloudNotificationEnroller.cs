/*
 * Registers the device's Firebase token with the backend so the app can receive push
 * notifications. Enroll first checks Google Play Services. It returns success without further work
 * when the stored app version equals the running one and the latest login holds a token registered
 * less than three days ago. Otherwise it reads the token on a background task and passes it to
 * _HandleRegistration, which sends a MobileAppRegistrationDTO through the mobile app proxy. On
 * success it stores the token, the time and the current app version, which RenewalToken later
 * compares, so an app update forces registration again.
 */
using System;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using BrineNex.Common.Communications.Models;
using BrineNex.Mobile.Communications.Proxies;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Core.CloudMessages;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;
using BrineNex.Mobile.Infrastructure;
using Firebase.Iid;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using UtilsLite.Patterns;
using Settings = Android.Provider.Settings;

namespace BrineNex.Mobile.CloudMessages
{
	//////////////////////////////////////////////////////////////
	/// <summary>
	/// DroidMarket Cloud Notification enroller.
	/// </summary>
	public class CloudNotificationEnroller : InjectableBase, ICloudNotificationEnroller
	{
		//////////////////////////////////////////////////////////////
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="context">Android context</param>
		public CloudNotificationEnroller(Context context)
		{
			Check.That<PreCondition>().WithId("710201001350").IsNotNull(context);
			m_context = context;
		}

		/// <summary>
		/// Enroller injectable.
		/// </summary>
		public readonly Injectable<IDatabase> Database = new Injectable<IDatabase>();

		public readonly Injectable<IClock> Clock = new Injectable<IClock>();
		public readonly Injectable<GooglePlayServicesHelper> GooglePlayServicesHelper = new Injectable<GooglePlayServicesHelper>();
		public readonly Injectable<AppState> AppState = new Injectable<AppState>();
		public readonly Injectable<IMobileAppProxy> MobileAppProxy = new Injectable<IMobileAppProxy>();

		#region ICloudNotificationEnroller implementation

		private string m_appVersion { get { return Assembly.GetExecutingAssembly().GetName().Version.ToString(); } }
		/// <summary>
		/// Performs Cloud notification enrollment.
		/// </summary>

		public Task<IResultInfo<Null>> Enroll()
		{
			var tcs = new TaskCompletionSource<IResultInfo<Null>>();

			if (!GooglePlayServicesHelper.Value.IsGooglePlayServicesAvailable())
			{
				tcs.TrySetResult(ResultInfo.Failure("Google Play Services is unavailable"));
				return tcs.Task;
			}

			var login = Database.Value.Logins.TryGetMostRecent();
			if (RenewalToken() == false)
			{
				if (login != null && !login.PushNotificationsToken.IsNullOrBlank())
				{
					// Example: a registration 2 days ago gives 2 < 3, so Enroll returns success
					// without contacting Firebase; one 4 days ago falls through and registers
					// again.
					if (Clock.Value.UtcNow.Subtract(login.RegisteredForPushNotificationsOn.ValueOrDefault()) < TimeSpan.FromDays(3))
					{
						// Registered recently, so we'll skip registration
						tcs.TrySetResult(ResultInfo.Success());
						return tcs.Task;
					}
				}
			}

			// The returned task succeeds once the token has been handed on, not when the server
			// registration finishes, since _HandleRegistration starts that on its own task and
			// catches its own errors.
			Task.Run(
				() =>
				{
					try
					{
						var token = FirebaseInstanceId.Instance.Token;
						_HandleRegistration(token);

						tcs.TrySetResult(ResultInfo.Success());
					}
					catch (Exception e)
					{
						ExceptionManager.Manage(e);
						tcs.TrySetResult(ResultInfo.Failure());
					}
				}
			);

			return tcs.Task;
		}

		[Obsolete("Use GooglePlayServicesHelper.IsGooglePlayServicesAvailable instead")]
		public bool IsGoogleApiPresent { get { return GooglePlayServicesHelper.Value.IsGooglePlayServicesAvailable(); } }

		#endregion

		#region Utilts

		void _HandleRegistration(string registrationId)
		{
			try
			{
				System.Console.WriteLine("TOKEN " + (registrationId != null ? "received" : "missing"));
				if (registrationId != null)
				{
					// Tokens stored below keep this prefix as well, because the same prefixed
					// value is saved to PushNotificationsToken.
					registrationId = "__fcm__" + registrationId;
					var android_id = Settings.Secure.GetString(m_context.ContentResolver, Settings.Secure.AndroidId);
					var registrationDTO = new MobileAppRegistrationDTO
					{
						AppId = "com.calvidex.syvononet",
						AppVersion = m_appVersion,
						CloudRegistrationId = registrationId,
						OperatingSystem = eMobileOperatingSystemDTO.Android,
						DeviceUniqueId = android_id,
						SystemLanguage = SystemCulture.Current.Name
					};

					// In demo mode or without authentication nothing is sent or stored, so the
					// next Enroll call tries again.
					if (!AppState.Value.DemoMode && AppState.Value.AuthToken.Authenticated)
					{
						Task.Run(
							async () =>
							{
								var proxyResult = await MobileAppProxy.Value.Register(AppState.Value.AuthToken, registrationDTO, cancellationToken: CancellationToken.None);

								if (proxyResult.Success)
								{
									var login = Database.Value.Logins.TryGetMostRecent();

									if (login != null)
									{
										login.PushNotificationsToken = registrationId;
										login.RegisteredForPushNotificationsOn = Clock.Value.UtcNow;
										Database.Value.Logins.AddOrUpdate(login);
									}
									// Saving the version here is what makes RenewalToken return
									// false until the app version changes.
									var pref = Database.Value.Preferences.GetDefault();

									pref.AppVersion = m_appVersion;

									Database.Value.Preferences.AddOrUpdate(pref);
								}
							}
						);
					}
				}
			}
			catch (Exception e)
			{
				ExceptionManager.Manage(e);
			}
		}
		/// <summary>
		/// True when the saved preference version differs from the running assembly version,
		/// including when no version has been saved yet.
		/// </summary>
		public bool RenewalToken()
		{
			return Database.Value.Preferences.GetDefault().AppVersion != m_appVersion;
		}

		#endregion
		#region Fields

		private readonly Context m_context;
		#endregion
	}
}
