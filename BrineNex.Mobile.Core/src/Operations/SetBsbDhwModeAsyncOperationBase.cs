/*
 * Switches the plant's DHW mode to On or Off as a queued operation that can be undone.
 * OnBeforeEnqueue snapshots the stored plant data and writes the new mode locally, so the app
 * shows the change at once. OnAfterEnqueue removes pending zone-mode and DHW-mode operations and
 * queues a plant data synchronization. When run, the operation sends the new and previous mode to
 * the plant data proxy, or skips the call if they are equal. Undo writes the snapshot back, and a
 * resync reloads home data without using the cache.
 */
using System;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Mobile.Communications.Proxies;
using BrineNex.Mobile.Core.Services;
using BrineNex.Mobile.Entities;
using SQLite.Repos;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Patterns;

namespace BrineNex.Mobile.Core.Operations
    {
    public abstract class SetBsbDhwModeAsyncOperationBase : AsyncOperationBase, IResyncableOperation
        {
        /// <summary>
        /// The base initializer calls _OperationId before the precondition runs, so a mode other
        /// than On or Off throws ArgumentOutOfRangeException there.
        /// </summary>
        protected SetBsbDhwModeAsyncOperationBase(AppStateSnapshot appState, eBsbDhwMode newDhwMode)
          : base(_OperationId(newDhwMode), appState)
            {
            Check.That<PreCondition>().WithId("161107095131").

                IsTrue(newDhwMode == eBsbDhwMode.On || newDhwMode == eBsbDhwMode.Off);

            m_newValue = newDhwMode;
            }

        /// <summary>
        /// Gives each direction its own operation id: Off maps to SetBsbDhwOffValue and On maps to
        /// SetBsbDhwOnValue.
        /// </summary>
        private static eOperationId _OperationId(eBsbDhwMode dhwMode)
            {
            switch (dhwMode)
                {
                case eBsbDhwMode.Off:
                    return eOperationId.SetBsbDhwOffValue;
                case eBsbDhwMode.On:
                    return eOperationId.SetBsbDhwOnValue;
                default:
                    throw new ArgumentOutOfRangeException("dhwMode");
                }
            }

        public override bool HasTargetZone    { get { return false; } } // DHW is plant-level.

        protected override async Task<IResultInfo<Null>> _DoRunAsync()
            {
            Check.That<Assertion>().WithId("161107120346").

                IsNotNull(m_prevPlantData);

            // This is the mode before this operation's local write, because the snapshot was
            // cloned before DhwMode was changed.
            eBsbDhwMode prevDhwMode = m_prevPlantData.DhwMode.Value;

            // If the mode is unchanged, no request is sent and the operation succeeds.
            if (prevDhwMode == m_newValue)
                return ResultInfo.Success();

            // The token comes from the operation's own source, so cancelling the operation also
            // cancels the proxy call.
            CancellationToken cancellationToken = m_cancellationTokenSource.Token;

            ProxyResult result = await PlantDataProxy.Value.SetDhwMode(m_appState.AuthToken, m_appState.CurrentGatewayId,
                   m_newValue, prevDhwMode, cancellationToken);

            if (!result.Success)
                return ResultInfo.Failure();

            return ResultInfo.Success();
            }

        internal override void OnBeforeEnqueue()
            {
            BsbPlantData plantData = Database.Value.BsbPlantData.Get(m_appState.CurrentGatewayId);

            // The clone must be taken before DhwMode is overwritten, because _DoRunAsync and Undo
            // depend on the prior state.
            m_prevPlantData = plantData.Clone();

            plantData.DhwMode.Value = m_newValue;

            Database.Value.BsbPlantData.AddOrUpdate(plantData);
            }

        internal override void OnAfterEnqueue()
            {
            RemoveFromQueue(eOperationId.SetBsbZoneMode);
            RemoveFromQueue(eOperationId.SetBsbDhwMode);

            OperationQueue.Value.Enqueue(new SynchronizeBsbPlantDataAsyncOperation(m_appState));
            }

        internal override void Undo()
            {
            // This needs OnBeforeEnqueue to have run first, because m_prevPlantData is null until
            // then.
            Database.Value.BsbPlantData.AddOrUpdate(m_prevPlantData);
            }

        public bool CanResync { get { return true; } }

        public Option<AsyncOperationBase> CreateResyncOperation()
            {
            // Uses the AlwaysExpired cache policy, so the reload fetches fresh home data for the
            // current gateway.
            return new DelegateAsyncOperation<IResultInfo<Null>>(m_appState, "ReloadDhw",
                x => PlantService.Value.GetHomeData(m_appState.AuthToken, m_appState.CurrentGatewayId, -1,
                Services.CachePolicies.CacheExpirationPolicy.AlwaysExpired, false, x, default(CancellationToken)),
                false, false, false, false);
            }

        private readonly eBsbDhwMode m_newValue;
        /// <summary>
        /// Set by OnBeforeEnqueue and asserted non-null by _DoRunAsync.
        /// </summary>
        private BsbPlantData m_prevPlantData;

        public readonly Injectable<IBsbPlantDataProxy> PlantDataProxy = new Injectable<IBsbPlantDataProxy>();
        public readonly Injectable<IPlantService> PlantService = new Injectable<IPlantService>();
        }
    }
