/*
 * Cancels the plant-wide holiday for the current gateway. OnBeforeEnqueue clones the plant data
 * and clears HolidayUntil in the local database. OnAfterEnqueue drops queued SetBsbHoliday
 * operations and takes queued SynchronizeData operations out. It folds them into one new sync over
 * plant data, zone data and holidays. _DoRunAsync sends the reset using the holiday end date saved
 * in the snapshot. Undo writes the snapshot back, and resyncing uses a full home-data reload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UtilsLite;
using UtilsLite.Extensions;
using UtilsLite.Diagnostics;
using UtilsLite.Patterns;

using BrineNex.Mobile.Entities;

using BrineNex.Mobile.Communications.Proxies;

namespace BrineNex.Mobile.Core.Operations
{    
    public class ResetHolidayAsyncOperation : AsyncOperationBase, IResyncableOperation
    {
        #region DI

        public readonly Injectable<IPlantDataProxy> PlantDataProxy = new Injectable<IPlantDataProxy>();

        #endregion DI

        private PlantData m_prevPlantData = null;

        /// <summary>
        /// Uses the first AppStateSnapshot found in args; if there is none, FirstOrDefault passes
        /// null to the base.
        /// </summary>
        public ResetHolidayAsyncOperation(IEnumerable<object> args): base(eOperationId.ResetHoliday, args.OfType<AppStateSnapshot>().FirstOrDefault()) { }
        
        /// <summary>
        /// Returns false because the request is keyed only by gateway id, with no zone number.
        /// </summary>
        public override bool HasTargetZone { get { return false; } }

        protected override async Task<IResultInfo<Null>> _DoRunAsync()
        {
            var token = m_cancellationTokenSource.Token;

            // prepare
            Check.That<Assertion>().WithId("160414102822").IsNotNull(m_prevPlantData);
            // The date must come from the snapshot, because the database copy already had
            // HolidayUntil cleared in OnBeforeEnqueue.
            var holidayUntil = m_prevPlantData.HolidayUntil;
            // HolidayUntil is nullable, and .Value below needs the previous plant data to have
            // held a holiday end date.
            Check.That<Assertion>().WithId("160414103307").IsNotNull(holidayUntil);

            // set on remote
            var result = await PlantDataProxy._.ResetHoliday(m_appState.AuthToken, m_appState.CurrentGatewayId, holidayUntil.Value, token);
            if (!result.Success)
                return ResultInfo.Failure();

            // done
            return ResultInfo.Success();
        }

        internal override void OnBeforeEnqueue()
        {
            // remove
            var plantData = Database._.PlantData.Get(m_appState.CurrentGatewayId);
            // Cloned before HolidayUntil is cleared, so the snapshot keeps the date needed by the
            // run and by Undo.
            m_prevPlantData = plantData.Clone();
            plantData.HolidayUntil = null;
            Database._.PlantData.AddOrUpdate(plantData);
        }

        // items to synchronize to server
        private static System.Collections.Generic.IEnumerable<eDataItemId> _ItemsToSync
        {
            // Yields the three data items, in this order, each time it is enumerated.
            get
            {
                yield return eDataItemId.BsbPlantData;
                yield return eDataItemId.BsbZoneData;
                yield return eDataItemId.BsbHolidays;
            }
        }

        internal override void OnAfterEnqueue()
        {
            // remove duplicate containing holiday modifications
            RemoveFromQueue(eOperationId.SetBsbHoliday);

            // sync device
            var syncOpsToMerge = RemoveFromQueue(eOperationId.SynchronizeData);
            // Each removed SynchronizeData operation is merged into this one, and Merge's return
            // value replaces syncOp. Only one sync operation ends up queued.
            var syncOp = new SynchronizeDataAsyncOperation(m_appState, _ItemsToSync);
            foreach (var item in syncOpsToMerge.OfType<SynchronizeDataAsyncOperation>())
                syncOp = syncOp.Merge(item);
            OperationQueue._.Enqueue(syncOp);
        }

        internal override void Undo()
        {
            // restore prev. data
            Database._.PlantData.AddOrUpdate(m_prevPlantData);
        }

        #region IResyncableOperation

        /// <summary>
        /// Always true, so CreateResyncOperation is offered for every instance.
        /// </summary>
        public bool CanResync { get { return true; } }

        UtilsLite.Option<AsyncOperationBase> IResyncableOperation.CreateResyncOperation()
        {
            return new ReloadHomeDataAsyncOperation(m_appState, true); // load full data
        }
        #endregion IResyncableOperation
    }
}
