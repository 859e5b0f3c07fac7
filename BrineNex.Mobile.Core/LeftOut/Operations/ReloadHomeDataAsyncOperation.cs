/*
 * Reloads plant data for the gateway and zone held in the app-state snapshot, as a queued
 * operation on the AsyncOperationBase pipeline. It first awaits the blocking-errors request and
 * then the plant-data request, both with the AlwaysExpired cache policy and this operation's
 * cancellation token. Success or failure comes from the plant-data call alone.
 */
using BrineNex.Mobile.Core.Infrastructure;
using BrineNex.Mobile.Core.Services;
using BrineNex.Mobile.Core.Services.CachePolicies;
using System;
using System.Threading.Tasks;
using UtilsLite;
using UtilsLite.Extensions;
using UtilsLite.Patterns;

namespace BrineNex.Mobile.Core.Operations
{
    public class ReloadHomeDataAsyncOperation
        :
        AsyncOperationBase
    {
        #region Ctor & dtor

        public ReloadHomeDataAsyncOperation(AppStateSnapshot appState)
            :
            base(eOperationId.ReloadHomeData, appState)
        {
        }

        #endregion

        #region Properties

        #region Injectables

        [Inject]        public  IPlantService PlantService    { get; set; }
        [Inject]        public  IAppEnvironment AppEnvironment    { get; set; }

        #endregion

        /// <summary>
        /// Fixed to true, so every instance of this operation reports itself as requested by the
        /// user.
        /// </summary>
        public override bool ExplicitlyRequestedByUser
        {
            get { return true;  }
        }

        #endregion

        #region AsyncOperationBase overriden members

        protected override async Task<IResultInfo<Null>> _DoRunAsync()
        {
            var cancellation    = m_cancellationTokenSource.Token;

            // The result of this call is never inspected, so a failed blocking-errors request does
            // not change the outcome. An exception from it would still end the run before GetData
            // is reached.
            await PlantService.GetBlockingErrors(m_appState.AuthToken,
                                                 m_appState.CurrentGatewayId,
                                                 AppEnvironment.SystemCulture,
                                                 CacheExpirationPolicy.AlwaysExpired,
                                                 cancellation);

            var plantDataResult = await PlantService.GetData(m_appState.AuthToken,
                                                             m_appState.CurrentGatewayId,
                                                             m_appState.CurrentZoneNumber,
                                                             CacheExpirationPolicy.AlwaysExpired,
                                                             false,
                                                             cancellation);

            // The failure message carries the gateway id and zone number, so the target whose
            // plant-data request failed can be identified.
            return plantDataResult.Success
                        ?   ResultInfo.Success()
                        :   ResultInfo.Failure("PlantService.GetData failed (GW_{0}/Zone_{1})".FormatMe(m_appState.CurrentGatewayId, m_appState.CurrentZoneNumber));
        }

        internal override void OnBeforeEnqueue()
        {
            //  Does nothing
        }

        #endregion
    }
}
