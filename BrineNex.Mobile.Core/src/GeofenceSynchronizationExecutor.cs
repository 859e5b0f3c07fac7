/*
 * Sends the geofence events stored on the device to the server and then clears them locally. A
 * push runs through the background `Execute` entry point or the public `PushGeofences`, and both
 * use one private routine guarded by a flag under a lock. That routine gets an authenticated token
 * if it needs one, maps each stored geofence to a transfer object with device details, and sends
 * them in one call. Stored geofences are deleted only after the server accepts the push.
 */
namespace BrineNex.Mobile.Core
{
	#region Using Directives

	using System;
	using System.Threading;
	using System.Threading.Tasks;
	using UtilsLite;
	using UtilsLite.Diagnostics;
	using UtilsLite.Extensions;
	using UtilsLite.Patterns;
	using BrineNex.Mobile.Communications;
	using BrineNex.Mobile.Communications.Proxies;
	using BrineNex.Mobile.Core.Infrastructure;
	using BrineNex.Mobile.Core.Operations;
	using BrineNex.Mobile.Core.Services;
	using BrineNex.Common.Communications.Models;
	using BrineNex.Mobile.Entities;

	#endregion Using Directives

	public class GeofenceSynchronizationExecutor : DataSynchronizationExecutorBase, IDataSynchronizationExecutor
	{
		/// <summary>
		/// Set while a push is in progress; read and written only under `m_pushLocker`.
		/// </summary>
		private bool m_pushing = false;
		private readonly object m_pushLocker = new object();
		
		public readonly Injectable<IGeofenceSyncronizationExecutorSettings> GeofenceSyncronizationExecutorSettings = new Injectable<IGeofenceSyncronizationExecutorSettings>();

		public readonly Injectable<IGeofenceProxy> GeofenceProxy = new Injectable<IGeofenceProxy>();
		public readonly Injectable<IAuthService> AuthService = new Injectable<IAuthService>();
		public readonly Injectable<IAuthTokenRenewalService> RenewalService = new Injectable<IAuthTokenRenewalService>();

		public readonly Injectable<IGeofencingService> GeofencingService = new Injectable<IGeofencingService>();

		public readonly Injectable<IMobileDeviceInfo> MobileDeviceInfo = new Injectable<IMobileDeviceInfo>();



		#region Constructor(s)

		public GeofenceSynchronizationExecutor(eExecutorPriority priority)
			: base(priority)
		{ }

		#endregion




		/// <summary>
		/// Cancellation is checked once, before the push starts; the push itself is not given the
		/// token. Exceptions from the push are not caught here and reach the caller.
		/// </summary>
		public async Task Execute(AppStateSnapshot appState, CancellationToken cancellationToken)
		{
			// check...
			m_cancellationToken = cancellationToken;
			await _ThrowTaskCanceledExceptionIfNeeded();

			// push...
			_PushGeofences(appState.AuthToken);
		}

		/// <summary>
		/// Unlike `Execute`, any exception is handed to `ExceptionManager` and turned into a
		/// failure result carrying the exception message.
		/// </summary>
		public IResultInfo<Null> PushGeofences(AuthToken authToken)
		{
			try
			{
				Logger.WriteDebug("PushGeofences called");
				return _PushGeofences(authToken);
			}
			catch (Exception ex)
			{
				ExceptionManager.Manage(ex);
				return ResultInfo.Failure(ex.Message);
			}
		}

		private IResultInfo<Null> _PushGeofences(AuthToken authToken)
		{
			// A second concurrent caller gets a failure straight away instead of waiting. This
			// keeps two pushes from sending and deleting the same rows.
			lock (m_pushLocker)
			{
				if (m_pushing)
				{
					Logger.WriteInfo($"Another thread is already pushing geofences");
					return ResultInfo.Failure($"Another thread is already pushing geofences");
				}

				m_pushing = true;
			}

			// The `finally` clears the flag on every exit, including the early returns and
			// exceptions below. Without it, later pushes would be refused.
			try
			{
				// An unauthenticated token is replaced by one built from the most recent stored
				// login. If that token is also unauthenticated, one renewal is tried before giving
				// up.
				if (!authToken.Authenticated)
				{
					Logger.WriteInfo($"Executing Database.Logins.TryGetMostRecent");
					var login = Database.Logins.TryGetMostRecent();

					Logger.WriteInfo($"Executing Database.Logins.AuthService.CreateAuthToken");
					var tempResultValue = AuthService.@_.CreateAuthToken(login);
					if (!tempResultValue.IsDefined)
					{
						Logger.WriteWarning($"Cannot obtain an AuthToken");
						return ResultInfo.Failure($"Cannot obtain an AuthToken");
					}

					authToken = tempResultValue.Value;

					if (!authToken.Authenticated)
					{
						Logger.WriteInfo($"Executing AuthToken.TryRenewAsync");
						authToken.TryRenew(RenewalService.@_);
						if (!authToken.Authenticated)
						{
							Logger.WriteWarning($"Renewing AuthToken failed");
							return ResultInfo.Failure($"Renewing AuthToken failed");
						}
					}
				}

				var geofences = Database.Geofences.All();
				// With nothing stored, the push succeeds without any network call.
				if (geofences.IsEmpty())
				{
					return ResultInfo.Success();
				}

				var geofencesToSend = new System.Collections.Generic.List<GeofenceDTO_V2>(geofences.Count);
				foreach (var geofence in geofences)
				{
					geofencesToSend.Add(new GeofenceDTO_V2()
					{
						MobileDeviceId = GeofenceSyncronizationExecutorSettings.@_.UniqueDeviceId,
						GatewayId = geofence.GatewayId,
						Timestamp = DateTimeConverter.Default.ToInt64(geofence.Timestamp),
						Event = EnumMapper.Map<eGeofenceEvent>(geofence.Event).To<eGeofenceEventDTO>(false),
						MobileDeviceInfo = new MobileDeviceInfoDTO()
						{
							Manufacturer = MobileDeviceInfo.@_.Manufacturer,
							Model = MobileDeviceInfo.@_.Model,
							OperatingSystemVersion = MobileDeviceInfo.@_.OperatingSystemVersion,
						},
					});
				}

				Logger.WriteInfo($"Executing GeofenceProxy.Push");
				var result = GeofenceProxy.@_.PushSync(authToken: authToken, geofences: geofencesToSend);
				// On failure nothing is removed, so the same geofences are sent again on the next
				// push.
				if (!result.Success)
				{
					var failureReason = result.FailureReason();
					Logger.WriteWarning("GeofenceProxy.Push failed ({0})".FormatMe(failureReason));
					return ResultInfo.Failure(failureReason);
				}

				// The response may name geofences to stop monitoring. A null list is skipped.
				result.Result.UnsubscribeList?.Each(GeofencingService.Value.Unsubscribe);

				// Only the geofences read before the push are removed.
				foreach (var geofence in geofences)
				{
					Database.Geofences.Remove(geofence);
				}

				return ResultInfo.Success();
			}
			finally
			{
				lock (m_pushLocker)
				{
					m_pushing = false;
				}
			}
		}
	}
}
