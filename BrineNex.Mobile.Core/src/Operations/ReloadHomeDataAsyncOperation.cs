/*
 * Reloads home screen data for the snapshot's current gateway and zone. A run first requests bus
 * errors, then the home data items filtered to the current zone, both with
 * CacheExpirationPolicy.AlwaysExpired rather than a policy supplied by the caller. Only the
 * home-item result decides whether the operation succeeds or fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BrineNex.Mobile.Core.Services.CachePolicies;
using BrineNex.Mobile.Core.Services;
using System.Threading.Tasks;
using UtilsLite;
using UtilsLite.Net;
using UtilsLite.Diagnostics;
using UtilsLite.Collections;
using UtilsLite.Extensions;
using UtilsLite.Patterns;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Core.Infrastructure;

namespace BrineNex.Mobile.Core.Operations
{
    public class ReloadHomeDataAsyncOperation : AsyncOperationBase
    {
        private readonly bool m_explicitlyRequestedByUser;

        public readonly Injectable<IDataItemService> DataItemService = new Injectable<IDataItemService>();
        public readonly Injectable<IAppEnvironment> AppEnvironment = new Injectable<IAppEnvironment>();
        public readonly Injectable<IBusErrorService> BusErrorService = new Injectable<IBusErrorService>();

        /// <summary>
        /// Zone numbers for this operation, seeded by the constructor with the snapshot's current
        /// zone.
        /// </summary>
        private readonly HashSet<int> m_zones = new HashSet<int>();

        public ReloadHomeDataAsyncOperation(AppStateSnapshot appState, bool fromUser = true)
            : base(eOperationId.ReloadHomeData, appState)
        {
            m_explicitlyRequestedByUser = fromUser;

            m_zones.Add(appState.CurrentZoneNumber);
        }

        public override bool ExplicitlyRequestedByUser
        {
            get
            {
                return m_explicitlyRequestedByUser;
            }
        }

        protected override async Task<IResultInfo<Null>> _DoRunAsync()
        {
            var token = m_cancellationTokenSource.Token;
            
            // The bus-error result is not checked, so its failure does not fail the operation. It
            // is awaited before the home items, so the two requests run one after the other.
            await BusErrorService.Instance.GetBusErrors(m_appState.AuthToken, m_appState.CurrentGatewayId, AppEnvironment.Instance.SystemCulture, CacheExpirationPolicy.AlwaysExpired, token);

            // The selector keeps only zones whose ZoneNumber equals CurrentZoneNumber; for example
            // zones 1, 2 and 3 with current zone 2 leave only zone 2.
            if (!(await DataItemService.Instance.GetHomeItems(m_appState.AuthToken, m_appState.CurrentGatewayId, zones => from x in zones where x.ZoneNumber == m_appState.CurrentZoneNumber select x, CacheExpirationPolicy.AlwaysExpired, false, this, token)).Success)
            {
                return ResultInfo.Failure("DataItemService.GetHomeItems failed (GW_{0}/Zone_{1})".FormatMe(m_appState.CurrentGatewayId, m_appState.CurrentZoneNumber));
            }

            return ResultInfo.Success();
        }

        internal override void OnBeforeEnqueue()
        {
        }

        public override bool HasTargetZone
        {
            get
            {
                // True because the home-item request is narrowed to the current zone.
                return true;
            }
        }
    }
}
