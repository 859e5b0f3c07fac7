/*
 * Reloads the home data of the current gateway and zone, forcing a fresh read instead of a cached
 * one. Bus errors are requested first and awaited. Home data is then fetched with this operation
 * passed as the requester. Both calls use one cancellation token from the inherited token source.
 * Only the home data outcome decides the result: a failed fetch yields a failure naming gateway
 * and zone, otherwise the operation succeeds.
 */
using System.Threading.Tasks;
using UtilsLite;
using UtilsLite.Extensions;
using UtilsLite.Patterns;
using BrineNex.Mobile.Core.Services;
using BrineNex.Mobile.Core.Services.CachePolicies;
using BrineNex.Mobile.Entities;

namespace BrineNex.Mobile.Core.Operations
{
    public class BsbReloadHomeDataAsyncOperation : AsyncOperationBase
    {
        private readonly bool m_explicitlyRequestedByUser;
        public Injectable<IPlantService> PlantService = new Injectable<IPlantService>();
        public Injectable<Infrastructure.IAppEnvironment> AppEnvironment = new Injectable<Infrastructure.IAppEnvironment>();
        public readonly Injectable<IBusErrorService> BusErrorService = new Injectable<IBusErrorService>();

        /// <summary>
        /// Callers that omit the flag get a user-requested reload; background callers pass false to
        /// mark it otherwise.
        /// </summary>
        public BsbReloadHomeDataAsyncOperation(AppStateSnapshot appState, bool explicitlyRequestedByUser = true) : base(eOperationId.RelHomeData, appState)
        {
            m_explicitlyRequestedByUser = explicitlyRequestedByUser;
        }

        public override bool ExplicitlyRequestedByUser
        {
            get { return m_explicitlyRequestedByUser; }
        }

        protected override async Task<IResultInfo<Null>> _DoRunAsync()
        {
            // Read once so both service calls observe the same cancellation.
            var token = m_cancellationTokenSource.Token;

            var tryRead = await BusErrorService.@_.GetBusErrors(m_appState.AuthToken, m_appState.CurrentGatewayId, AppEnvironment.@_.SystemCulture, 
                CacheExpirationPolicy.AlwaysExpired, token);

            var tryGetData = await PlantService.@_.GetHomeData(m_appState.AuthToken, m_appState.CurrentGatewayId, m_appState.CurrentZoneNumber,
                CacheExpirationPolicy.AlwaysExpired, // Forcing always reload since is a reload command
                isFirstRoundTrip: false, // Since this is a reload of the field data (operation from PullToRefresh action), request data is not true
                requestingOperation: this, 
                cancellationToken: token);
            if (tryGetData.Success.IsFalse())
            {
                return ResultInfo.Failure(StringEx.FormatMe("PlantService.GetData failed (GW_{0}/Zone_{1})", m_appState.CurrentGatewayId, 
                    m_appState.CurrentZoneNumber));
            }

            return ResultInfo.Success();
        }

        internal override void OnBeforeEnqueue()
        {
        }

        /// <summary>
        /// Always true, since the home data request targets CurrentZoneNumber.
        /// </summary>
        public override bool HasTargetZone
        {
            get { return true; }
        }
    }
}
