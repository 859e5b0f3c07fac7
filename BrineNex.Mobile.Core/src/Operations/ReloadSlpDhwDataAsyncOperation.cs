/*
 * Reloads SLP hot water data items for the app state's current gateway as a queued async
 * operation. Requested ids are checked against a static set built from
 * DataItemHelper.SlpDataItems(false) and copied to an array. Running the operation hands them,
 * with the cache policy and cancellation token, to the injected data item service and reports only
 * whether that call succeeded. Create builds an operation for the whole SLP set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BrineNex.Mobile.Core.Services;
using BrineNex.Mobile.Entities;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using UtilsLite.Patterns;
using UtilsLite.Threading;
using eOperationId = BrineNex.Mobile.Core.eOperationId;
using BrineNex.Mobile.Core.Services.CachePolicies;

namespace BrineNex.Mobile.Core.Operations
{
    /// <summary>
    /// Reloads the SLP hot water items (temperatures, limits, modes and flags) from the current
    /// gateway. Requested ids must belong to the set below.
    /// </summary>
    public class ReloadSlpDhwDataAsyncOperation : AsyncOperationBase
    {
        #region Private members

        private readonly ICacheExpirationPolicy m_policy;
        private readonly bool m_explicitlyRequestedByUser;
        private readonly eDataItemId[] m_items;

        /// <summary>
        /// The same helper call feeds both this allow-list and Create, so an operation from Create
        /// asks for the whole SLP item set.
        /// </summary>
        private static readonly HashSet<eDataItemId> ms_allowedItems = Enumerable.ToHashSet(_DataItems());

        private static IEnumerable<eDataItemId> _DataItems()
        {
            // The SLP hot water items, as the SLP screen asks for them.
            return Entities.Infrastructure.DataItemHelper.SlpDataItems(false);
        }

        #endregion
        #region Constructor

        /// <summary>
        /// Unlike the plant settings reload, explicitlyRequestedByUser is the last parameter and
        /// defaults to true. items must be non-empty and lie wholly inside the SLP set, or the
        /// precondition check rejects it.
        /// </summary>
        public ReloadSlpDhwDataAsyncOperation(AppStateSnapshot appState, ICacheExpirationPolicy policy, IEnumerable<eDataItemId> items, bool explicitlyRequestedByUser = true)
            : base(eOperationId.LOAD_SLP_DHW_ITEMS, appState)
        {
            Check.That<PreCondition>()
                .WithId("191104130250").IsNotNullOrEmpty(items)
                .WithId("191104130345").IsTrue(items.All(x => ms_allowedItems.Contains(x)))
                .WithId("191104130330").IsNotNull(policy);
            m_policy = policy;
            m_explicitlyRequestedByUser = explicitlyRequestedByUser;
            // Materialised once so that later changes to the caller's sequence cannot change what
            // is fetched.
            m_items = items.ToArray();
        }

        #endregion
        #region AsyncOpration members

        public override bool ExplicitlyRequestedByUser
        {
            get { return m_explicitlyRequestedByUser; }
        }

        protected override async Task<IResultInfo<Null>> _DoRunAsync()
        {
            // No zone context is sent, because the zones callback returns an empty list whatever
            // it is given. The token ties the fetch to this operation's cancellation.
            var syncInfo = await DataItemService._.GetItems(m_appState.AuthToken, m_appState.CurrentGatewayId, m_items, zones => UtilsLite.Collections.EmptyList<Zone>.Instance, m_policy, false, this, m_cancellationTokenSource.Token);

            if (!syncInfo.Success)
            {
                // The failure carries the gateway id but not the service's result, so callers see
                // which gateway failed but not why.
                return ResultInfo.Failure(
                    StringEx.FormatMe(@"DataItemService.GetItems failed (GW_{0})", m_appState.CurrentGatewayId));
            }

            return ResultInfo.Success();
        }

        internal override void OnBeforeEnqueue()
        {
        }

        public override bool HasTargetZone
        {
            get { return false; }
        }

        #endregion
        #region Public static methods

        /// <summary>
        /// Calls _DataItems again to get a fresh sequence, which the constructor then enumerates
        /// for its checks and for its copy.
        /// </summary>
        public static ReloadSlpDhwDataAsyncOperation Create(AppStateSnapshot appState, PlantFeatures features,
            ICacheExpirationPolicy policy, bool explicitlyRequestedByUser = true)
        {
            return new ReloadSlpDhwDataAsyncOperation(appState, policy, _DataItems(), explicitlyRequestedByUser);
        }
        #endregion
        #region Injectable members

        /// <summary>
        /// Resolved through its _ member when the operation runs.
        /// </summary>
        public readonly Injectable<IDataItemService> DataItemService = new Injectable<IDataItemService>();
        public readonly Injectable<ITimeProgService> TimeProgService = new Injectable<ITimeProgService>();


        #endregion
    }
}
