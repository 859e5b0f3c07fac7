/*
 * Keeps a local per-gateway, per-zone copy of zone state in step with a remote zone proxy. GetData
 * returns the stored record unless the caller's expiration policy rejects it. When it does,
 * GetData fetches the zone remotely, maps the result into a ZoneData, and then either stores that
 * record or deletes the stored one. The setters send the proxy both the new value and the value
 * currently stored locally, and write the new value to the database only after the proxy reports
 * success. A failed call leaves the stored record untouched. Every public method accepts only zone
 * numbers 1 through 6.
 */
#region

using System;
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Common.Communications.Models.Remote;
using BrineNex.Mobile.Communications;
using BrineNex.Mobile.Communications.Proxies;
using BrineNex.Mobile.Core.Configuration;
using BrineNex.Mobile.Core.Infrastructure;
using BrineNex.Mobile.Core.Services.CachePolicies;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;

#endregion

namespace BrineNex.Mobile.Core.Services
{
    /// <summary>
    /// Every method requires an authenticated token and a non-empty gateway id, and checks them
    /// with the same precondition pattern before doing any I/O.
    /// </summary>
    public class ZoneService : DiagnosableObject, IZoneService
    {
        /// <summary>
        /// All five dependencies are required. The mapper is created here rather than injected.
        /// </summary>
        public ZoneService(IZoneProxy zoneProxy, IDatabase database, IAppSettings appSettings, IClock clock, ReadOnlyAppState appState)
        {
            Check.That<PreCondition>().WithId("710201000856").IsNotNull(zoneProxy);
            Check.That<PreCondition>().WithId("710201000857").IsNotNull(database);
            Check.That<PreCondition>().WithId("710201000858").IsNotNull(appSettings);
            Check.That<PreCondition>().WithId("710201000859").IsNotNull(clock);
            Check.That<PreCondition>().WithId("710201000900").IsNotNull(appState);

            m_zoneProxy = zoneProxy;
            m_database = database;
            m_appSettings = appSettings;
            m_clock = clock;
            m_appState = appState;
            ObjMapper = new ObjMapper();
        }

        /// <summary>
        /// The setter is internal, so code in the same assembly can replace the default mapper
        /// after construction.
        /// </summary>
        internal IObjMapper ObjMapper { get; set; }

        private  readonly IZoneProxy m_zoneProxy;
        private readonly IDatabase m_database;
        private readonly IAppSettings m_appSettings;
        private readonly IClock m_clock;
        private readonly ReadOnlyAppState m_appState;

        public async Task<IResultInfo<ZoneData>> GetData(AuthToken authToken, String gatewayId, Int32 zoneNumber, ICacheExpirationPolicy policy, CancellationToken cancellationToken)
        {
            Check.That<PreCondition>().WithId("710201000901").IsNotNull(authToken)
                .WithId("710201000902").IsTrue(authToken.Authenticated)
                .WithId("710201000903").IsNotNullOrEmpty(gatewayId)
                .WithId("710201000904").IsTrue(zoneNumber >= 1 && zoneNumber <= 6)
                .WithId("160415102446").IsNotNull(policy);

            // TryGet may yield no record. Whatever it returns goes to the policy, and a record the
            // policy accepts is returned without any remote call.
            var zoneData = m_database.ZoneData.TryGet(gatewayId, zoneNumber);
            if (!policy.IsExpired(zoneData))
            {
                return ResultInfo.Success(zoneData);
            }

            // The timing log wraps only the remote path, so cache hits are not measured.
            using (CodePerformanceLogger.Create("ZoneService.GetData zoneNumber:{0}".FormatMe(zoneNumber)))
            {
                var result = await m_zoneProxy.GetData(authToken, gatewayId, zoneNumber, cancellationToken);

                if (!result.Success)
                {
                    // The proxy's status code is translated into a failure reason. Nothing in the
                    // database changes on this path.
                    return ResultInfo.Failure<ZoneData>(result.StatusCode.ToFailureReason());
                }
                
                // This stays null when the remote call succeeds but returns no data, so a
                // successful result can carry null.
                ZoneData zoneDataDto = null;

                if (result.Result != null)
                {
                    zoneDataDto = ObjMapper.Map(result.Result, new ZoneData());
                    // The key fields are set after mapping, from the call arguments, so the stored
                    // record is filed under the gateway and zone that were asked for.
                    zoneDataDto.GatewayId = gatewayId;
                    zoneDataDto.ZoneNumber = zoneNumber;
                    m_database.ZoneData.AddOrUpdate(zoneDataDto);
                }
                else
                {
                    // The remote side reported no data for this zone, so the local copy is
                    // dropped. Otherwise a later call could return a stale record.
                    m_database.ZoneData.Remove(gatewayId, zoneNumber);
                }

                return ResultInfo.Success(zoneDataDto);
            }
        }

        public async Task<IResultInfo<Null>> SetMode(AuthToken authToken, String gatewayId,
            Int32 zoneNumber, eZoneMode mode,
            CancellationToken cancellationToken)
        {
            Check.That<PreCondition>().WithId("710201000905").IsNotNull(authToken)
                .WithId("710201000906").IsTrue(authToken.Authenticated)
                .WithId("710201000907").IsNotNullOrEmpty(gatewayId)
                .WithId("710201000908").IsTrue(zoneNumber >= 1 && zoneNumber <= 6)
                .WithId("710201000909").IsTrue(EnumHelper<eZoneMode>.Contains(mode));

            // Get is used and the result is dereferenced straight away, so a stored record must
            // already exist, for example from an earlier GetData.
            var zoneData = m_database.ZoneData.Get(gatewayId, zoneNumber);

            // The proxy receives the stored mode alongside the requested one, so it is sent the
            // value being replaced.
            var result = await m_zoneProxy.SetMode(authToken, gatewayId, zoneNumber, mode, zoneData.Mode.Value, cancellationToken);

            if (!result.Success)
            {
                return ResultInfo.Failure(result.StatusCode.ToFailureReason());
            }

            // The local mode changes only after the remote call succeeds, which keeps the stored
            // value matching what was last confirmed.
            zoneData.Mode.Value = mode;
            m_database.ZoneData.AddOrUpdate(zoneData);
            
            return ResultInfo.Success();
        }

        public async Task<IResultInfo<Null>> SetTemperatures(AuthToken authToken, string gatewayId, int zoneNumber, decimal comfortTemp, decimal economyTemp, CancellationToken cancellationToken)
        {
            Check.That<PreCondition>().WithId("710201000910").IsNotNull(authToken);
            Check.That<PreCondition>().WithId("710201000911").IsTrue(authToken.Authenticated);
            Check.That<PreCondition>().WithId("710201000912").IsNotNullOrEmpty(gatewayId);
            Check.That<PreCondition>().WithId("710201000913").IsTrue(zoneNumber >= 1 && zoneNumber <= 6);

            var zoneData = m_database.ZoneData.Get(gatewayId, zoneNumber);
            
            var newTemperaturesDTO = new TemperaturesDTO()
                .WithComfort((Decimal) comfortTemp)
                .WithEconomy((Decimal)economyTemp);

            // The stored temperatures are doubles, while the proxy takes decimals. They are
            // converted here and converted back after success.
            var oldTemperaturesDTO = new TemperaturesDTO()
                .WithComfort((decimal)zoneData.ComfortTemp.Value)
                .WithEconomy((decimal)zoneData.EconomyTemp.Value);
            
            var result = await m_zoneProxy.SetTemperatures(authToken, gatewayId, zoneNumber, newTemperaturesDTO, oldTemperaturesDTO, cancellationToken);

            if (!result.Success)
            {
                return ResultInfo.Failure(result.StatusCode.ToFailureReason());
            }

            // The decimal arguments are stored as doubles. For example, 21.5m becomes 21.5.
            zoneData.ComfortTemp.Value = (double)comfortTemp;
            zoneData.EconomyTemp.Value = (double)economyTemp;
            m_database.ZoneData.AddOrUpdate(zoneData);

            return ResultInfo.Success();
        }

        public async Task<IResultInfo<Null>> SetDeroga(AuthToken authToken, String gatewayId, Int32 zoneNumber, Deroga deroga, CancellationToken cancellationToken)
        {
            Check.That<PreCondition>().WithId("710201000914").IsNotNull(authToken);
            Check.That<PreCondition>().WithId("710201000915").IsTrue(authToken.Authenticated);
            Check.That<PreCondition>().WithId("710201000916").IsNotNullOrEmpty(gatewayId);
            Check.That<PreCondition>().WithId("710201000917").IsTrue(zoneNumber >= 1 && zoneNumber <= 6);
            Check.That<PreCondition>().WithId("710201000918").IsNotNull(deroga);

            var zoneData = m_database.ZoneData.Get(gatewayId, zoneNumber);

            // Both the requested and the stored deroga are mapped into separate new DTOs, so the
            // proxy gets the new and old values in the same shape.
            var newDerogaDto = ObjMapper.Map(deroga, new DerogaDTO());

            var oldDerogaDto = ObjMapper.Map(zoneData.Deroga, new DerogaDTO());

            var result = await m_zoneProxy.SetDeroga(authToken, gatewayId, zoneNumber, newDerogaDto, oldDerogaDto, cancellationToken);

            if (!result.Success)
            {
                return ResultInfo.Failure(result.StatusCode.ToFailureReason());
            }

            // The caller's Deroga object is stored as given, not the mapped DTO, so later changes
            // the caller makes to it are reflected in this record.
            zoneData.Deroga = deroga;
            m_database.ZoneData.AddOrUpdate(zoneData);

            return ResultInfo.Success();
        }

        public async Task<IResultInfo<Null>> RenameZone(AuthToken authToken, string gatewayId, int zoneNumber, string zoneName, CancellationToken cancellationToken)
        {
            Check.That<PreCondition>().WithId("710201000919").IsNotNull(authToken);
            Check.That<PreCondition>().WithId("710201000920").IsTrue(authToken.Authenticated);
            Check.That<PreCondition>().WithId("710201000921").IsNotNullOrEmpty(gatewayId);
            Check.That<PreCondition>().WithId("710201000922").IsTrue(zoneNumber >= 1 && zoneNumber <= 6);

            // The name is forwarded without any check of its own. Only the token, the gateway id
            // and the zone number are validated above.
            var result = await m_zoneProxy.RenameZone(authToken, gatewayId, zoneNumber, zoneName, cancellationToken);

            if (!result.Success)
            {
                return ResultInfo.Failure(result.StatusCode.ToFailureReason());
            }

            // Renaming updates the Zones store rather than ZoneData. As with the setters, it
            // writes only after the proxy succeeds.
            var zone = m_database.Zones.Get(gatewayId, zoneNumber);
            zone.Name = zoneName;
            m_database.Zones.AddOrUpdate(zone);

            return ResultInfo.Success();
        }
    }
}
