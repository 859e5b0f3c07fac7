/*
 * Keeps per-gateway zone state in the local database in step with a remote zone proxy. Each public
 * method calls the proxy and writes to the local ZoneData or Zones tables only after the call
 * succeeds. When the proxy fails, its failure reason is passed back as ResultInfo.Failure and
 * nothing local is written. GetData first asks a cache expiration policy whether the stored row is
 * still usable, and returns without a remote call if it is. EnableOrDisableGeofenceDeroga also
 * unsubscribes the gateway from geofencing once none of its zones keeps the flag, and NameOptions
 * keeps its last successful list in ZoneNames.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BrineNex.Common.Communications.Models.Remote;
using BrineNex.Mobile.Communications;
using BrineNex.Mobile.Communications.Proxies;
using BrineNex.Mobile.Core.Configuration;
using BrineNex.Mobile.Core.Infrastructure;
using BrineNex.Mobile.Core.Services.CachePolicies;
using BrineNex.Mobile.Entities;
using System.Threading; 
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using UtilsLite.Patterns;
using BrineNex.Mobile.Core.Operations;
using System.Globalization;
using SQLite.Repos;

namespace BrineNex.Mobile.Core.Services
{
	public class ZoneService : ServiceBase, IZoneService
	{

		#region Fields

		/// <summary>
		/// Each use goes through the `_` accessor, which yields the proxy behind every remote zone
		/// call here.
		/// </summary>
		public Injectable<IZoneProxy> ZoneProxy = new Injectable<IZoneProxy>();

		/// <summary>
		/// Only EnableOrDisableGeofenceDeroga uses this, to unsubscribe a gateway.
		/// </summary>
		public Injectable<IGeofencingService> GeofencingService = new Injectable<IGeofencingService>();

		#endregion

		#region Constructors

		public ZoneService()
		{
            // Only for the Talnodor brand, the proxy's Brand is initialized with the brand's name
            // string when the service is constructed.
            if (AppSettings._.Brand == eBrand.Talnodor) { ZoneProxy._.Brand.TryInitialize(AppSettings._.Brand.ToString()); }

        }
		#endregion

		#region Properties
		/// <summary>
		/// Used by GetData to copy a remote result onto a fresh ZoneData entity.
		/// </summary>
		internal ICoreObjMapper ObjMapper
		{
			get { return CoreObjMapper._; }
		}

		#endregion

		#region Methods

		public async Task<IResultInfo<Null>> GetData(AuthToken authToken, string gatewayId, int zoneNumber,
			ICacheExpirationPolicy policy, CancellationToken cancellationToken, AsyncOperationBase requestingOperation)   
		{
			// Zone numbers must lie from 1 to 6. For example, a zoneNumber of 7 fails here before
			// any database or network access.
			Check.That<PreCondition>()
				.WithId("710201000901").IsNotNull(authToken)
				.WithId("710201000902").IsTrue(authToken.Authenticated)
				.WithId("710201000903").IsNotNullOrEmpty(gatewayId, true)
				.WithId("710201000904").IsTrue(zoneNumber >= 1 && zoneNumber <= 6)
				.WithId("160415102446").IsNotNull(policy);
			// The row may be absent, and the policy decides whether that value counts as expired.
			var zoneData = Database._.ZoneData.TryGet(gatewayId, zoneNumber);

			if (!policy.IsExpired(zoneData)) return ResultInfo.Success();

			// The remote call and the database write both run inside this using scope, labelled
			// with the zone number.
			using (CodePerformanceLogger.Create(
				"ZoneService.GetHomeData zoneNumber:{0}".FormatMe(zoneNumber)))
			{
				var result = await ZoneProxy._.GetData(authToken, gatewayId, zoneNumber, cancellationToken);

				if (!result.Success) return ResultInfo.Failure(result.FailureReason());

				// A non-null result replaces the cached row and a null result removes it. In both
				// cases the write happens only while the requesting operation has not been
				// cancelled, but Success is returned either way.
				if (result.Result != null)
				{
					// Gateway and zone keys are set after mapping, so the row is stored under the
					// requested key.
					var newZoneData = ObjMapper.Map(result.Result, new ZoneData());
					newZoneData.GatewayId = gatewayId;
					newZoneData.ZoneNumber = zoneNumber; 

					if(AsyncOperationHelper.CancelNotRequested(requestingOperation))
						Database._.ZoneData.AddOrUpdate(newZoneData);
				}
				else if (AsyncOperationHelper.CancelNotRequested(requestingOperation))
                    Database._.ZoneData.Remove(gatewayId, zoneNumber);

				return ResultInfo.Success();
			}
		}

		public async Task<IResultInfo<Null>> RenameZone(AuthToken authToken, string gatewayId, int zoneNumber, string zoneName,
			CancellationToken cancellationToken)
		{
			Check.That<PreCondition>()
				.WithId("710201000919").IsNotNull(authToken)
				.WithId("710201000920").IsTrue(authToken.Authenticated)
				.WithId("710201000921").IsNotNullOrEmpty(gatewayId, true)
				.WithId("710201000922").IsTrue(zoneNumber >= 1 && zoneNumber <= 6);

			// The rename runs remotely first, so a failed call leaves the local name unchanged.
			var result = await ZoneProxy._.RenameZone(authToken, gatewayId, zoneNumber, zoneName, cancellationToken);

			if (!result.Success) return ResultInfo.Failure(result.FailureReason());

			var zoneData = Database._.Zones.Get(gatewayId, zoneNumber);
			zoneData.Name = zoneName;
			Database._.Zones.AddOrUpdate(zoneData);
			return ResultInfo.Success();
		}

		public async Task<IResultInfo<Null>> EnableOrDisableGeofenceDeroga(AuthToken authToken, string gatewayId, int zoneNumber, bool enabled, CancellationToken cancellationToken)
		{
			Check.That<PreCondition>()
				.WithId("181012152721").IsNotNull(authToken)
				.WithId("181012152724").IsTrue(authToken.Authenticated)
				.WithId("181012152727").IsNotNullOrEmpty(gatewayId, true)
				.WithId("181012152730").IsTrue(zoneNumber >= 1 && zoneNumber <= 6)
				;

			var result = await ZoneProxy._.EnableOrDisableGeofenceDeroga(authToken, gatewayId, zoneNumber, enabled, cancellationToken);

			if (!result.Success) return ResultInfo.Failure(result.FailureReason());

			// The local row is read, changed and written back only after the remote call succeeds.
			var zone = Database._.Zones.Get(gatewayId, zoneNumber);
			zone.GeofenceDerogaEnabled = enabled;
			Database._.Zones.AddOrUpdate(zone);

			// This counts flagged zones after the update. Disabling a gateway's only flagged zone
			// gives 0 and triggers Unsubscribe, while enabling a zone leaves at least 1.
			var numOfEnabledGeofenceDerogaZones = Database._.Zones.Where(gatewayId).Where(
				x => x.GeofenceDerogaEnabled).Count();

			if (numOfEnabledGeofenceDerogaZones == 0)
				GeofencingService._.Unsubscribe(gatewayId);
			
			return ResultInfo.Success();
		}

		public async Task<IResultInfo<List<string>>> NameOptions(AuthToken authToken, string gatewayId, CultureInfo cultureInfo, CancellationToken cancellationToken)
		{
			// Any exception becomes a failure with an empty list, so callers always receive a
			// non-null list.
			try
			{
				var result = await ZoneProxy._.NameOptions(authToken, gatewayId, cultureInfo, cancellationToken);
				if (result.Success)
				{
					// The raw result is stored here and may be null, although the returned list
					// replaces null with an empty list.
					ZoneNames = result.Result;
					return new ResultInfo<List<string>>(true, result.Result ?? new List<string>());
				}

				return new ResultInfo<List<string>>(false, new List<string>());
			}
			catch (Exception)
			{
				return new ResultInfo<List<string>>(false, new List<string>());
			}
		}

		public async Task<IResultInfo<Null>> GetIsHidden(AuthToken authToken, string gatewayId,CancellationToken cancellationToken)
		{
			// Visibility is fetched only when plant features report virtual zones; otherwise the
			// method succeeds without a remote call.
			var plantFeatures = Database._.PlantFeatures.Get(gatewayId);

			if (!plantFeatures.HasVirtualZones) return ResultInfo.Success();

			var result = await
				new Injectable<IVirtualZonesVisibilityProxy>()._.GetVisibilityStatus(authToken,
					gatewayId, cancellationToken);

			if (!result.Success) return ResultInfo.Failure(result.FailureReason());

			// Each key is used as a zone number and each value as visibility, so IsHidden gets the
			// negation. For example, the pair (3, false) marks zone 3 hidden.
			foreach (var item in result.Result)
			{
				var zoneData = Database._.Zones.Get(gatewayId, item.Key);
				zoneData.IsHidden = !item.Value;
				Database._.Zones.AddOrUpdate(zoneData);
			}

			return ResultInfo.Success();

		}

		public async Task<IResultInfo<Null>> SetIsHidden(AuthToken authToken, string gatewayId, int zoneNumber, bool isHidden, CancellationToken cancellationToken)
		{
			var virtualZonesVisibilityDTO = new VirtualZonesVisibilityDTO();
			// The DTO carries visibility rather than hiddenness, so hiding zone 2 sends the pair
			// (2, false).
			virtualZonesVisibilityDTO.Add(zoneNumber,!isHidden);

			var result = await new Injectable<IVirtualZonesVisibilityProxy>()._.SetVisibilityStatus(authToken,
						gatewayId, virtualZonesVisibilityDTO, cancellationToken);
			 
			if (!result.Success) return ResultInfo.Failure(result.FailureReason());

			// The local row is updated only after the remote change succeeds.
			var zoneData = Database._.Zones.Get(gatewayId,zoneNumber); 
			zoneData.IsHidden = isHidden;
			Database._.Zones.AddOrUpdate(zoneData);
			return ResultInfo.Success();
		}

		#endregion

		/// <summary>
		/// Holds the list from the last successful NameOptions call and stays null until then.
		/// </summary>
		public List<string> ZoneNames { get; private set; }
	}
}
