/*
 * Changes the domestic hot water mode of the current gateway through steps that share the
 * m_prevPlantData snapshot. Before enqueueing, it writes the new mode into the local PlantData and
 * keeps a clone of the old record. The run sends the change through the plant data proxy unless
 * the old mode already matched, and Undo writes the clone back. After enqueueing, it replaces
 * queued data synchronizations with one that also covers DhwMode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BrineNex.Mobile.Communications.Proxies;
using BrineNex.Mobile.Core.Services.CachePolicies;
using BrineNex.Mobile.Entities;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Patterns;

namespace BrineNex.Mobile.Core.Operations
{
    public abstract class SetDhwModeAsyncOperationBase : AsyncOperationBase, IResyncableOperation
    {
        public readonly Injectable<IPlantDataProxy> PlantDataProxy = new Injectable<IPlantDataProxy>();

        #region Constructors

        /// <summary>
        /// _OperationId runs in the base call before the precondition, so any mode other than
        /// AlwaysActive, TimeBased or Green throws ArgumentOutOfRangeException before the check is
        /// reached.
        /// </summary>
        protected SetDhwModeAsyncOperationBase(AppStateSnapshot appState, eDhwMode newMode)
            : base(_OperationId(newMode), appState)
        {
            Check.That<PreCondition>().WithId("180507104010").IsTrue(
                newMode == eDhwMode.AlwaysActive || newMode == eDhwMode.TimeBased || newMode == eDhwMode.Green);

            m_newMode = newMode;
        }

        private static eOperationId _OperationId(eDhwMode dhwMode) => dhwMode switch
        {
            eDhwMode.TimeBased => eOperationId.SetDhwModeBoost,
            eDhwMode.AlwaysActive => eOperationId.SetDhwModeComfort,
            eDhwMode.Green => eOperationId.SetDhwModeEconomy,
            _ => throw new ArgumentOutOfRangeException(nameof(dhwMode)),
        };

        #endregion

        #region Operation execution

        /// <summary>
        /// Needs OnBeforeEnqueue to have filled m_prevPlantData. The comparison uses that
        /// pre-change snapshot because the database copy already holds m_newMode. Example: old
        /// Green and new Green succeed with no proxy call, while old TimeBased and new Green send
        /// Green with oldMode TimeBased.
        /// </summary>
        protected override async Task<IResultInfo<Null>> _DoRunAsync()
        {
            // check assumptions:
            Check.That<Assertion>().WithId("160415111613").IsNotNull(m_prevPlantData);

            // If mode didn't really change, then don't do anything and return success.
            if (m_newMode == m_prevPlantData!.DhwMode.Value)
                return ResultInfo.Success();

            // The proxy gets the old mode alongside the new one, and the call observes this
            // operation's cancellation token.
            ProxyResult result = await PlantDataProxy.@_.SetDhwMode(
                    m_appState.AuthToken, m_appState.CurrentGatewayId,
                    m_newMode, 
                    oldMode: m_prevPlantData.DhwMode.Value, 
                    m_cancellationTokenSource.Token);

            return result.Success ? ResultInfo.Success() : ResultInfo.Failure();
        }

        private readonly eDhwMode m_newMode;

        #endregion

        #region OnBeforeEnqueue

        internal override void OnBeforeEnqueue()
        {
            var plantData = Database.@_.PlantData.Get(m_appState.CurrentGatewayId);

            // The clone is taken before the mutation so m_prevPlantData keeps the old mode for the
            // no-change check and for Undo.
            m_prevPlantData = plantData.Clone();

            plantData.DhwMode.Value = m_newMode;

            Database.@_.PlantData.AddOrUpdate(plantData);
        }

        private PlantData m_prevPlantData;

        #endregion

        #region OnAfterEnqueue

        internal override void OnAfterEnqueue()
        {
            // Every queued SynchronizeData item is removed, and each SynchronizeDataAsyncOperation
            // among them is merged into one new sync, so the queue gets a single combined sync in
            // their place.
            var replacedItems = RemoveFromQueue(eOperationId.SynchronizeData);

            var syncOperation = new SynchronizeDataAsyncOperation(m_appState, _ItemsToSync);

            foreach (var rmOp in replacedItems.OfType<SynchronizeDataAsyncOperation>())
            {
                syncOperation = syncOperation.Merge(rmOp);
            }

            OperationQueue.@_.Enqueue(syncOperation);
        }

        private static IEnumerable<eDataItemId> _ItemsToSync
        {
            get
            {
                yield return eDataItemId.DhwMode;
            }
        }

        #endregion

        #region Undo

        internal override void Undo()
        {
            // Writes back the whole clone taken in OnBeforeEnqueue, not only the DhwMode field.
            Database.@_.PlantData.AddOrUpdate(m_prevPlantData);
        }

        #endregion

        #region HasTargetZone

        public override bool HasTargetZone => false;

        #endregion

        #region IResyncableOperation

        /// <summary>
        /// This is an explicit interface implementation, so it is reachable only through
        /// IResyncableOperation. It builds a hot water data reload for the gateway's features with
        /// an always-expired cache policy, flagged as requested by the user.
        /// </summary>
        Option<AsyncOperationBase> IResyncableOperation.CreateResyncOperation()
        {
            var plantFeatures = Database.@_.PlantFeatures.Get(m_appState.CurrentGatewayId);

            var op = ReloadDhwDataAsyncOperation.Create(
                m_appState, plantFeatures, 
                CacheExpirationPolicy.AlwaysExpired, explicitlyRequestedByUser: true);

            return op;
        }

        public bool CanResync => true;

        #endregion
    }
}
