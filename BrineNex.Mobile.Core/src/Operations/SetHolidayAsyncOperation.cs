/*
 * Sets the holiday end date for the current gateway and applies it to the local plant data first.
 * OnBeforeEnqueue snapshots the stored plant data and saves the new HolidayUntil. _DoRunAsync
 * sends both the new date and the previous one through the plant data proxy. OnAfterEnqueue drops
 * a queued plant mode resync and merges queued data synchronizations into one covering the mode
 * and both holiday deltas. Undo restores the snapshot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Patterns;
using SQLite.Repos;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Communications.Proxies;

namespace BrineNex.Mobile.Core.Operations
{
    public class SetHolidayAsyncOperation : AsyncOperationBase
    {
        public readonly Injectable<IPlantDataProxy> TimeProgProxy = new Injectable<IPlantDataProxy>();
        readonly DateTime m_newValue;
        PlantData m_prevPlantData;

        public SetHolidayAsyncOperation(AppStateSnapshot appState, DateTime expiresOn) : base(eOperationId.SetHoliday, appState)
        {
            m_newValue = expiresOn;
        }

        public override bool HasTargetZone
        {
            get { return false; }
        }

        protected async override Task<IResultInfo<Null>> _DoRunAsync()
        {
            // The snapshot from OnBeforeEnqueue is required here because the previous holiday date
            // is part of the request.
            Check.That<Assertion>()
                .WithId("160414102822").IsNotNull(m_prevPlantData);

            var cancellationToken = m_cancellationTokenSource.Token;

            var proxyResult = await TimeProgProxy.@_.SetHoliday(m_appState.AuthToken,
                m_appState.CurrentGatewayId, m_newValue, m_prevPlantData.HolidayUntil, cancellationToken);

            if (!proxyResult.Success)
                return ResultInfo.Failure();
            return ResultInfo.Success();
        }

        internal override void OnBeforeEnqueue()
        {
            var plantData = Database.@_.PlantData.Get(m_appState.CurrentGatewayId);

            // Cloned before the stored entity is changed, so Undo can bring back the old date.
            m_prevPlantData = plantData.Clone();

            plantData.HolidayUntil = m_newValue;
            Database.@_.PlantData.AddOrUpdate(plantData);
        }

        internal override void OnAfterEnqueue()
        {
            base.RemoveFromQueue(eOperationId.ResyncPlantMode);

            // Merging keeps the item ids of the removed synchronizations in the single new
            // operation.
            var enqueuedOperations = base.RemoveFromQueue(eOperationId.SynchronizeData);
            var op = new SynchronizeDataAsyncOperation(m_appState, _ItemsToSync);
            foreach (var syncOp in enqueuedOperations.OfType<SynchronizeDataAsyncOperation>())
            {
                op = op.Merge(syncOp);
            }
            OperationQueue.@_.Enqueue(op);
        }

        /// <summary>
        /// A fixed set of three items that is synchronized after every holiday change.
        /// </summary>
        static IEnumerable<eDataItemId> _ItemsToSync
        {
            get
            {
                yield return eDataItemId.Mode;

                yield return eDataItemId.HolidayDeltaDHW;

                yield return eDataItemId.HolidayDeltaCH;
            }
        }

        internal override void Undo()
        {
            Database.@_.PlantData.AddOrUpdate(m_prevPlantData);
        }
    }
}
