/*
 * Wraps another zone service so that, for gateways whose plant is flagged as BSB, zone data comes
 * from a dedicated BSB proxy and is cached in the local database, while every other request passes
 * to the wrapped service. GetData first checks the plant flag, then asks the cache policy whether
 * the stored zone row is expired, and only then calls the proxy and rewrites the zone row and its
 * holidays in one transaction. NameOptions also keeps the last returned name list in ZoneNames.
 */
using BrineNex.Common.Communications.Models.Remote;
using BrineNex.Mobile.Communications;
using BrineNex.Mobile.Communications.Proxies;
using BrineNex.Mobile.Core.Infrastructure;
using BrineNex.Mobile.Core.Operations;
using BrineNex.Mobile.Core.Services.CachePolicies;
using BrineNex.Mobile.Entities;
using SQLite.Repos;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using UtilsLite.Patterns;

namespace BrineNex.Mobile.Core.Services
{
	public class BsbZoneServiceDecorator : DiagnosableObject, IZoneService
	{
		private readonly IZoneService m_zoneService;
		/// <summary>
		/// Read through Value only on the BSB path of GetData, so non-BSB calls never touch the
		/// proxy.
		/// </summary>
		private readonly LazyInjectable<IBsbZoneProxy> m_bsbZoneProxyLazy = new LazyInjectable<IBsbZoneProxy>();

		public readonly Injectable<ICoreObjMapper> CoreObjMapper = new Injectable<ICoreObjMapper>();

		public readonly Injectable<Entities.Repos.IDatabase> Database = new Injectable<Entities.Repos.IDatabase>();

		public BsbZoneServiceDecorator(IZoneService zoneService)
		{
			Check.That<PreCondition>()
				.WithId("161103213937").IsNotNull(zoneService)
				;
			m_zoneService = zoneService;
		}

		internal ICoreObjMapper ObjMapper { get { return CoreObjMapper._; } }

		public async Task<IResultInfo<Null>> GetData(AuthToken authToken, string gatewayId, int zoneNumber, ICacheExpirationPolicy policy, CancellationToken cancellationToken,
			AsyncOperationBase requestingOperation)
		{
			// Zone numbers run from 1 to 6 inclusive, so 0 or 7 fails the precondition.
			Check.That<PreCondition>()
				.WithId("161103214405").IsNotNull(authToken)
				.WithId("161103214409").IsTrue(authToken.Authenticated)
				.WithId("161103214412").IsNotNullOrEmpty(gatewayId)
				.WithId("161103214415").IsTrue(zoneNumber >= 1 && zoneNumber <= 6)
				.WithId("161103214510").IsNotNull(policy)
				;
			// Non-BSB plants are delegated with the same arguments, including the cache policy.
			if (!Database._.Plants.Get(gatewayId).IsBsb)
				return await m_zoneService.GetData(authToken, gatewayId, zoneNumber, policy, cancellationToken, requestingOperation);
			BsbZoneData zoneData = Database._.BsbZoneData.TryGet(gatewayId, zoneNumber);
			// When the policy judges the stored row fresh, the call succeeds with no proxy
			// request.
			if (!policy.IsExpired(zoneData))
				return ResultInfo.Success();
			using (CodePerformanceLogger.Create("BsbZoneServiceDecorator.GetHomeData zoneNumber:{0}".FormatMe(zoneNumber)))
			{
				ProxyResult<BsbZoneDataDTO> zoneDataResult = await m_bsbZoneProxyLazy.Value.GetData(authToken, gatewayId, zoneNumber, cancellationToken);
				// A proxy failure returns before any transaction opens, so stored data is left as
				// it was.
				if (!zoneDataResult.Success)
					return ResultInfo.Failure(zoneDataResult.FailureReason());
				using (ITransaction transaction = Database._.BeginTransaction())
				{
					// A null result removes the cached zone and its holidays instead of storing an
					// empty row.
					if (zoneDataResult.Result != null)
					{
						zoneData = ObjMapper.Map(zoneDataResult.Result, new BsbZoneData());
						// The keys are set after mapping, so the row is stored under the requested
						// gateway and zone.
						zoneData.GatewayId = gatewayId;
						zoneData.ZoneNumber = zoneNumber;
						if (requestingOperation.CancelNotRequested())
						{
							Database._.BsbZoneData.AddOrUpdate(zoneData);
							// Old holidays for this zone are deleted before the new ones are
							// added, so holidays missing from the response do not remain.
							Database._.BsbHolidays.RemoveWhere(x => x.GatewayId == gatewayId && x.ZoneNumber == zoneData.ZoneNumber);
						}
						zoneDataResult.Result.Holidays.Select(x => ObjMapper.Map(x, new BsbHoliday())).ToArray().Each(holiday => //ToArray required, because Map is lazy, and db connection is closed when using block is exited
						{
							holiday.GatewayId = gatewayId;
							holiday.ZoneNumber = zoneData.ZoneNumber;
							// Cancellation is checked before each write, so a cancel partway
							// through stops further writes.
							if (requestingOperation.CancelNotRequested())
								Database._.BsbHolidays.AddOrUpdate(holiday);
						});
					}
					else
					{
						if (requestingOperation.CancelNotRequested())
						{
							Database._.BsbZoneData.Remove(gatewayId, zoneNumber);
							Database._.BsbHolidays.RemoveWhere(x => x.GatewayId == gatewayId && x.ZoneNumber == zoneNumber);
						}
					}
					// If cancellation was requested, Commit is skipped, yet the method still
					// returns success.
					if (requestingOperation.CancelNotRequested())
						transaction.Commit();
					return ResultInfo.Success();
				}
			}
		}

		public Task<IResultInfo<Null>> RenameZone(AuthToken authToken, string gatewayId, int zoneNumber, string zoneName, CancellationToken cancellationToken)
		{
			// This and the remaining members apart from NameOptions delegate unchanged to the
			// wrapped service.
			return m_zoneService.RenameZone(authToken, gatewayId, zoneNumber, zoneName, cancellationToken);
		}

		public Task<IResultInfo<Null>> EnableOrDisableGeofenceDeroga(AuthToken authToken, string gatewayId, int zoneNumber, bool enabled, CancellationToken cancellationToken)
		{
			return m_zoneService.EnableOrDisableGeofenceDeroga(authToken, gatewayId, zoneNumber, enabled, cancellationToken);
		}

		public async Task<IResultInfo<List<string>>> NameOptions(AuthToken authToken, string gatewayId, CultureInfo cultureInfo, CancellationToken cancellationToken)
		{
			IResultInfo<List<string>> result = await m_zoneService.NameOptions(authToken, gatewayId, cultureInfo, cancellationToken);
			// ZoneNames is overwritten with the result of every call, whether it succeeded or not.
			ZoneNames = result.Result;
			return result;
		}

		public List<string> ZoneNames { get; private set; }

		public Task<IResultInfo<Null>> GetIsHidden(AuthToken authToken, string gatewayId, CancellationToken cancellationToken)
		{
			return m_zoneService.GetIsHidden(authToken, gatewayId, cancellationToken);
		}

		public Task<IResultInfo<Null>> SetIsHidden(AuthToken authToken, string gatewayId, int zoneNumber, bool isHidden, CancellationToken cancellationToken)
		{
			return m_zoneService.SetIsHidden(authToken, gatewayId, zoneNumber, isHidden, cancellationToken);
		}
	}
}
