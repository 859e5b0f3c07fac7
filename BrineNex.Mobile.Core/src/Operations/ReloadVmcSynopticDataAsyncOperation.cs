/*
 * Reloads synoptic data for the current gateway when the user asks for it. The run step calls the
 * VMC service with an always-expired cache policy and the operation's cancellation token. An
 * unsuccessful result becomes a failure whose message carries the gateway id. No local data is
 * changed when the operation is queued.
 */
using System;
using System.Threading.Tasks;
using UtilsLite;
using UtilsLite.Extensions;
using UtilsLite.Diagnostics;
using UtilsLite.Patterns;

using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Communications.Proxies;

using BrineNex.Mobile.Core.Services;
using BrineNex.Mobile.Core.Services.CachePolicies;

namespace BrineNex.Mobile.Core.Operations
{    
    public class ReloadVmcSynopticDataAsyncOperation : AsyncOperationBase
    {
        #region DI

        public readonly Injectable<IVmcService> VmcService = new Injectable<IVmcService>();

        #endregion DI

        public ReloadVmcSynopticDataAsyncOperation(AppStateSnapshot appState) : base(eOperationId.ReloadVmcSynopticData, appState) { }

        /// <summary>
        /// Returns true for every instance, so each reload is reported as a user request.
        /// </summary>
        public override bool ExplicitlyRequestedByUser { get { return true; } }

        protected override async Task<IResultInfo<Null>> _DoRunAsync()
        {
            var token = m_cancellationTokenSource.Token;

            // download data
            var result = await VmcService._.GetSynopticData(m_appState.AuthToken, m_appState.CurrentGatewayId, CacheExpirationPolicy.AlwaysExpired, token);            
            // The call above passes CacheExpirationPolicy.AlwaysExpired rather than reusing cached
            // data, and any unsuccessful result ends the run here.
            if (!result.Success)
                return ResultInfo.Failure("VmcService.GetSynopticData failed (GW_{0})".FormatMe(m_appState.CurrentGatewayId, m_appState.CurrentZoneNumber));            

            // done
            return ResultInfo.Success();
        }

        /// <summary>
        /// Left empty because nothing local is prepared or changed before queuing, so there is no
        /// state to restore.
        /// </summary>
        internal override void OnBeforeEnqueue() { }
    }
}
