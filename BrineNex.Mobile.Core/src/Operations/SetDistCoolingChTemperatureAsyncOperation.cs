/*
 * Sets the district cooling comfort temperature, and optionally the economy temperature, for the
 * current gateway and zone. OnBeforeEnqueue snapshots the stored data items and writes the new
 * values locally. _DoRunAsync compares the new values with those snapshots and sends only the
 * values that differ. OnAfterEnqueue folds any queued data synchronizations into one that also
 * covers the changed items. Undo writes the snapshots back; because the snapshots are filled only
 * in OnBeforeEnqueue, it must run before _DoRunAsync or Undo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UtilsLite;
using UtilsLite.Extensions;
using UtilsLite.Diagnostics;
using UtilsLite.Patterns;
using SQLite.Repos;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Core.Services;

namespace BrineNex.Mobile.Core.Operations
{
    public class SetDistCoolingChTemperatureAsyncOperation : AsyncOperationBase, IResyncableOperation
    {
        public readonly Injectable<IDataItemService> DataItemService = new Injectable<IDataItemService>();
        readonly decimal m_newComfortTemp;
        DataItem m_prevComfortTemp;

        /// <summary>
        /// Null means the economy temperature is left untouched: it is not stored, sent,
        /// synchronized or restored.
        /// </summary>
        decimal? m_newEconomyTemp;
        DataItem m_prevEconomyTemp;

        /// <summary>
        /// Optional; when it is null, CanResync is false and CreateResyncOperation returns None.
        /// </summary>
        readonly Func<AppStateSnapshot, AsyncOperationBase> m_resyncOperationFactory;

        public SetDistCoolingChTemperatureAsyncOperation(
            AppStateSnapshot appState, decimal newComfortTemp, decimal? newEconomyTemp,
            Func<AppStateSnapshot, AsyncOperationBase> resyncOperationFactory = null)
            : base(eOperationId.SetDistCoolingChTemperature, appState)
        {
            m_newComfortTemp = newComfortTemp;
            m_newEconomyTemp = newEconomyTemp;
            m_resyncOperationFactory = resyncOperationFactory;
        }

        protected async override Task<IResultInfo<Null>> _DoRunAsync()
        {
            var items = new List<SetDataItem>();
            // The comparison uses the value saved before enqueueing. For example, with a previous
            // value of 22, a new value of 22 adds nothing, while 21 adds one item.
            if (m_newComfortTemp != m_prevComfortTemp.Value)
                items.Add(SetDataItem.New(m_prevComfortTemp, m_newComfortTemp));
            // The economy value is compared only when one was given, because m_prevEconomyTemp is
            // set only in that case.
            if (m_newEconomyTemp.HasValue && m_newEconomyTemp != m_prevEconomyTemp.Value)
                items.Add(SetDataItem.New(m_prevEconomyTemp, m_newEconomyTemp.Value));

            // When nothing changed, no request is made and the operation still reports success.
            if (items.IsEmpty())
                return ResultInfo.Success();

            var cancellationToken = m_cancellationTokenSource.Token;

            var result = await DataItemService.@_.SetItems(m_appState.AuthToken, m_appState.CurrentGatewayId, items, cancellationToken);
            if (!result.Success)
                return ResultInfo.Failure();
            return ResultInfo.Success();
        }

        internal override void OnBeforeEnqueue()
        {
            base.OnBeforeEnqueue();

            var dataItem = Database.@_.DataItems.TryGet(m_appState.CurrentGatewayId, m_appState.CurrentZoneNumber, eDataItemId.DistCoolingChComfortTemp);
            m_prevComfortTemp = dataItem.CloneMe();
            dataItem.Value = m_newComfortTemp;
            Database.@_.DataItems.AddOrUpdate(dataItem);

            if (m_newEconomyTemp.HasValue)
            {
                var dataItem2 = Database.@_.DataItems.TryGet(m_appState.CurrentGatewayId, m_appState.CurrentZoneNumber, eDataItemId.DistCoolingChEconomyTemp);
                m_prevEconomyTemp = dataItem2.CloneMe();
                dataItem2.Value = m_newEconomyTemp.Value;
                Database.@_.DataItems.AddOrUpdate(dataItem2);
            }
        }

        /// <summary>
        /// These ids match the items written in OnBeforeEnqueue, including the economy temperature
        /// only when it was supplied.
        /// </summary>
        IEnumerable<eDataItemId> _Items
        {
            get
            {
                yield return eDataItemId.DistCoolingChComfortTemp;

                if (m_newEconomyTemp.HasValue)
                    yield return eDataItemId.DistCoolingChEconomyTemp;
            }
        }

        internal override void OnAfterEnqueue()
        {
            base.OnAfterEnqueue();

            // A queued plant mode resync is discarded before the new synchronization is built.
            base.RemoveFromQueue(eOperationId.ResyncPlantMode);

            // The removed synchronizations are merged into the new one, so their item ids are
            // still synchronized by a single queued operation.
            var enqueuedOperations = base.RemoveFromQueue(eOperationId.SynchronizeData);
            var op = new SynchronizeDataAsyncOperation(m_appState, _Items);
            foreach (var syncOp in enqueuedOperations.OfType<SynchronizeDataAsyncOperation>())
            {
                op = op.Merge(syncOp);
            }

            // This runs before the synchronization is enqueued, and the queue decides which
            // operation counts as the same as this one.
            OperationQueue.@_.TryRemoveLastOperationSameAs(this);
            OperationQueue.@_.Enqueue(op);
        }

        internal override void Undo()
        {
            Database.@_.DataItems.AddOrUpdate(m_prevComfortTemp);

            // This follows the same condition as OnBeforeEnqueue; without an economy value there
            // is no snapshot to restore.
            if (m_newEconomyTemp.HasValue)
                Database.@_.DataItems.AddOrUpdate(m_prevEconomyTemp);
        }

        Option<AsyncOperationBase> IResyncableOperation.CreateResyncOperation()
        {
            if (m_resyncOperationFactory == null)
                return Option.None<AsyncOperationBase>();
            // The factory receives this operation's app state snapshot.
            return m_resyncOperationFactory.Invoke(m_appState);
        }

        public override bool HasTargetZone
        {
            get { return true; }
        }

        public bool CanResync
        {
            get { return m_resyncOperationFactory != null; }
        }

        public override string DebugInfo
        {
            get
            {
                // Debug output labels the economy temperature as reduced.
                if (m_newEconomyTemp == null)
                    return string.Format("comfort: {0}", m_newComfortTemp);
                else
                    return string.Format("comfort: {0} - reduced: {1}",
                                         m_newComfortTemp, m_newEconomyTemp);
            }
        }
    }
}
