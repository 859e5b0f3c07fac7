/*
 * Reloads a buffer time program together with four related data items, using the caller's cache
 * policy for both. The time program is awaited first. The data item read is requested next but
 * awaited only after the time program result has passed its check. Each failure therefore produces
 * its own message naming gateway and program.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UtilsLite;
using UtilsLite.Extensions;
using BrineNex.Mobile.Core.Services;
using BrineNex.Mobile.Core.Services.CachePolicies;
using BrineNex.Mobile.Entities;
using UtilsLite.Collections;

namespace BrineNex.Mobile.Core.Operations
{
    public class ReloadBufferTimeProgAsyncOperation : ReloadTimeProgAsyncOperation
    {
        /// <summary>
        /// Passes true as the base class's fourth argument, so callers cannot choose it.
        /// </summary>
        public ReloadBufferTimeProgAsyncOperation
            (
            AppStateSnapshot appState, 
            eProgId progId, 
            ICacheExpirationPolicy policy
            ) : base(appState, progId, policy, true)
        {
        }

        protected override async Task<IResultInfo<Null>> _DoRunAsync()
        {
            var token = m_cancellationTokenSource.Token;
            var tryGetData = await TimeProgService.@_.GetTimeProg(m_appState.AuthToken, m_appState.CurrentGatewayId, m_progId,
                m_policy, token);

            var dataTask = _GetDataItems(token, eDataItemId.TS_PDC_SanitEnabled_Rd, eDataItemId.TS_BackLogTempDelta_Rd,
                    eDataItemId.TS_PDC_SanitReqTemp_Rd, eDataItemId.TS_BackLogTempOffset_Rd);

            // If this check fails, the already requested data item task is not awaited before
            // returning.
            if (tryGetData.Success.IsFalse())
            {
                return ResultInfo.Failure(StringEx.FormatMe("TimeProgService.GetTimeProgs failed (GW_{0}/{1})",
                    m_appState.CurrentGatewayId, m_progId));
            }

            var tryReadDataItems = await dataTask;
            if (tryReadDataItems.Success.IsFalse())
            {
                return ResultInfo.Failure(StringEx.FormatMe("DataItemService.GetItems failed (GW_{0}/{1})",
                    m_appState.CurrentGatewayId, m_progId));
            }
            return ResultInfo.Success();
        }

        private Task<IResultInfo<Null>> _GetDataItems(System.Threading.CancellationToken token, params eDataItemId[] itemIds)
        {
            // Discards whatever zones it receives, so the item request covers no zones.
            IEnumerable<Zone> ZoneFilter(IEnumerable<Zone> zones)
            {
                return EmptyList<Zone>.Instance;
            }

            return DataItemService.@_.GetItems(m_appState.AuthToken, m_appState.CurrentGatewayId, itemIds, ZoneFilter, m_policy,
                false, this, token);
        }
    }
}
