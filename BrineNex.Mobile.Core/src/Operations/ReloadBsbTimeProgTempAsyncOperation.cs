/*
 * Reloads the temperature data behind one time program and chooses the source by program. The
 * domestic hot water program refreshes the plant's home data, and every other program refreshes
 * the data of the zone it belongs to. The caller's cache policy is passed through unchanged, so it
 * decides whether a cached copy may be reused. Either failure becomes a failure result naming the
 * gateway and, for zones, the zone number.
 */
using System;
using System.Threading.Tasks;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using UtilsLite.Patterns;
using BrineNex.Mobile.Core.Services;
using BrineNex.Mobile.Core.Services.CachePolicies;
using BrineNex.Mobile.Entities;

namespace BrineNex.Mobile.Core.Operations
{
    public class ReloadBsbTimeProgTempAsyncOperation : AsyncOperationBase
    {
        private readonly ICacheExpirationPolicy m_policy;
        private readonly eProgId m_progId;
        private readonly bool m_explicitlyRequestedByUser;
        private readonly bool m_hasTargetZone;

        public readonly Injectable<IPlantService> PlantService = new Injectable<IPlantService>();
        public readonly Injectable<IZoneService> ZoneService = new Injectable<IZoneService>();

        public ReloadBsbTimeProgTempAsyncOperation(AppStateSnapshot appState, ICacheExpirationPolicy policy, eProgId progId, 
            bool explicitlyRequestedByUser = true) : base(eOperationId.ReloadBsbTimeProgTemperature, appState)
        {
            // Policy is required because both fetch paths forward it to the service unchanged.
            Check.That<PreCondition>().WithId("191231142145").IsNotNull(policy);

            m_policy = policy;
            m_progId = progId;
            m_explicitlyRequestedByUser = explicitlyRequestedByUser;

            // Only the hot water program lacks a zone; every other program id is treated as
            // zone-bound.
            var hasProgIdZones = m_progId != eProgId.Dhw;
            m_hasTargetZone = hasProgIdZones;
        }

        public override bool ExplicitlyRequestedByUser
        {
            get { return m_explicitlyRequestedByUser; }
        }

        protected override async Task<IResultInfo<Null>> _DoRunAsync()
        {
            var token = m_cancellationTokenSource.Token;
            if (m_progId == eProgId.Dhw)
            {
                // For the hot water program the home data is fetched with zone -1 instead of the
                // app state's current zone.
                var tryGetData = await PlantService.@_.GetHomeData(m_appState.AuthToken, m_appState.CurrentGatewayId, -1, 
                    m_policy,
                    isFirstRoundTrip: false, // Since this is a reload of the a zone data, request data is not true
                    requestingOperation: this, 
                    cancellationToken: token);
                if (tryGetData.Success.IsFalse())
                {
                    return ResultInfo.Failure(StringEx.FormatMe("PlantService.GetHomeData failed (GW_{0})", m_appState.CurrentGatewayId));
                }
            }
            else
            {
                // The zone is derived from the program id, not from the app state's current zone.
                var zoneNumberNullable = m_progId.Zone();
                // A program id with no zone falls back to the default value here instead of
                // failing.
                var zoneNumber = zoneNumberNullable.ValueOrDefault();

                var tryGetData = await ZoneService.@_.GetData(m_appState.AuthToken, m_appState.CurrentGatewayId, zoneNumber, 
                    m_policy, token, this);
                if (tryGetData.Success.IsFalse())
                {
                    return ResultInfo.Failure(StringEx.FormatMe("ZoneService.GetData failed (GW_{0}/Zone{1})",
                        m_appState.CurrentGatewayId, zoneNumber));
                }
            }
            return ResultInfo.Success();
        }

        internal override void OnBeforeEnqueue()
        {
        }

        public override bool HasTargetZone
        {
            get { return m_hasTargetZone; }
        }
    }
}
