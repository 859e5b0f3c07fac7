/*
 * Fetches the app rating state from the server once per logged-in user name and hands it to the
 * review manager. The request carries the brand, app version, operating system and device details,
 * and the current gateway.
 */
namespace BrineNex.Mobile.Core
{
	#region Using Directives

	using System;
	using System.Threading;
	using System.Threading.Tasks;
	using BrineNex.Common.Communications.Models;
	using BrineNex.Mobile.Communications.Proxies;
	using BrineNex.Mobile.Core.Infrastructure;
	using BrineNex.Mobile.Entities;
	using UtilsLite;
	using UtilsLite.Extensions;
	using UtilsLite.Patterns;

	#endregion Using Directives

	public class MobileAppRatingTask
	{
		private readonly eMobileOperatingSystemDTO m_operatingSystem;
		/// <summary>
		/// Starts empty, so the first run with a non-empty user name always queries the server.
		/// </summary>
		private string m_loggedUser = String.Empty;

		public readonly Injectable<IMobileAppReviewManager> MobileAppReviewManager = new Injectable<IMobileAppReviewManager>();
		public readonly Injectable<IMobileDeviceInfo> MobileDeviceInfo = new Injectable<IMobileDeviceInfo>();
		public readonly Injectable<IMobileAppProxy> MobileAppProxy = new Injectable<IMobileAppProxy>();
		public readonly Injectable<IAppInfo> AppInfo = new Injectable<IAppInfo>();
		public readonly Injectable<Configuration.IAppSettings> AppSettings = new Injectable<Configuration.IAppSettings>();

		#region Constructor(s)

		public MobileAppRatingTask(eMobileOperatingSystemDTO operatingSystem)
		{
			m_operatingSystem = operatingSystem;
		}

		#endregion Constructor(s)

		public async Task Execute(AppStateSnapshot appState, CancellationToken cancellationToken)
		{
			// The server is asked again only when the user name changes. This stops every run from
			// repeating the request for the same user.
			if (m_loggedUser != appState.AuthToken.UserName)
			{
				var brand = EnumMapper.Map<eBrand>(AppSettings.@_.Brand).To<eBrandDTO>(false);
				var deviceInfo = MobileDeviceInfo.Value;
				var appInfo = AppInfo.Value;

				// The call uses `CancellationToken.None`, so the token passed to `Execute` does
				// not cancel it.
				var result = await MobileAppProxy.@_.AppRatingState(appState.AuthToken, appInfo.Version, brand, m_operatingSystem, deviceInfo.OperatingSystemVersion, deviceInfo.Manufacturer, deviceInfo.Model, appState.CurrentGatewayId, CancellationToken.None);
				if (result.Success)
				{
					// The manager is initialized before its request type and correlation id are
					// set.
					MobileAppReviewManager.@_.EnsureInitialized();
					MobileAppReviewManager.@_.RequestType = EnumHelper<eAppRatingType>.Parse<eAppRatingTypeDTO>(result.Result.AppRatingType);
					MobileAppReviewManager.@_.CorrelationId = result.Result.CorrelationId;

					// Recorded only on success, so a failed request is retried on the next run.
					m_loggedUser = appState.AuthToken.UserName;
				}
			}
		}
	}
}
