/*
 * Background job that reports a received custom-message notification back to the server.
 * EnqueueWork schedules the job under a shared job id, and OnHandleWork later runs it.
 * OnHandleWork first restores AppOptions from the most recent stored login when the app state has
 * none. It then rebuilds a CustomMessageNotificationDTO from the four string extras named in
 * IntentKeys and sends it through the push notification proxy.
 */
using Android.App;
using Android.Content;
using BrineNex.Common.Communications.Models;
using BrineNex.Mobile.Communications.Proxies;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Entities.Repos;
using BrineNex.Mobile.Infrastructure;
using AndroidX.Core.App;
using UtilsLite.Extensions;
using UtilsLite.Patterns;

namespace BrineNex.Mobile.CloudMessages
{
	//////////////////////////////////////////////////////////////
	/// <summary>
	/// Intent service that acknowledges custom message cloud notifications
	/// </summary>
	[Service(
		Permission = "android.permission.BIND_JOB_SERVICE",
		Enabled = true,
		Exported = true
	)]
	public class AckNotificationMessageIntentService : JobIntentServiceBase
	{
		#region Initialization

		public static void EnqueueWork(Context context, Intent intent)
		{

			// The intent given here must carry the IntentKeys extras; any extra it lacks reaches
			// the DTO as a null field, because GetStringExtra returns null for a missing key.
			JobIntentService.EnqueueWork(context, Java.Lang.Class.FromType(typeof(AckNotificationMessageIntentService)), AckNotificationMessageIntentServiceId, intent);
		}

		#endregion

		#region Injections

		public readonly Injectable<IPushNotificationProxy> PushNotificationProxy = new Injectable<IPushNotificationProxy>();
		public readonly Injectable<IDatabase> Database = new Injectable<IDatabase>();
		public readonly Injectable<AppState> WritableAppState = new Injectable<AppState>();

		#endregion

		#region Methods

		protected override void OnHandleWork(Intent intent)
		{
			// If no AppOptions, means we weren't authenticated, and were invoked from a notification. Let's extract
			// AppOptions from the DB instead
			if (AppState.Value.AppOptions == Core.AppOptions.None)
			{
				// If no login is stored, AppOptions stays None and the acknowledgement is still
				// sent.
				var login = Database.Value.Logins.TryGetMostRecent();

				if (login != null)
				{
					WritableAppState.Value.AppOptions = Core.AppOptions.FromUser(login.UserName);
				}
			}

			var gatewayId = intent.GetStringExtra(IntentKeys.GatewayId);
			var finalUser = intent.GetStringExtra(IntentKeys.FinalUser);
			var subject = intent.GetStringExtra(IntentKeys.Subject);
			var body = intent.GetStringExtra(IntentKeys.Body);

			var dto = new CustomMessageNotificationDTO { Subject = subject, Body = body, FinalUser = finalUser, GatewayId = gatewayId };

			try
			{
				// Blocks the job thread on the async call through Result, so a thrown error
				// arrives wrapped and is handed to ExceptionManager below instead of failing the
				// job; an unsuccessful response is only logged with its HTTP status and is not
				// retried.
				var result = PushNotificationProxy.Value.AckCustomMessage(dto, System.Threading.CancellationToken.None).Result;

				if (!result.Success)
				{
					Logger.WriteWarning("AckCustomMessage failed (HTTP {0})".FormatMe(result.StatusCodeAsInt32));
				}
			}
			catch (System.Exception e)
			{
				ExceptionManager.Manage(e);
			}
		}

		#endregion

		#region Nested types

		/// <summary>
		/// Extra names that OnHandleWork reads; whoever enqueues the job must use the same keys.
		/// </summary>
		public class IntentKeys
		{
			public const string GatewayId = "GatewayId";
			public const string FinalUser = "FinalUser";
			public const string Body = "Body";
			public const string Subject = "Subject";
		}

		#endregion
	}

}
