/*
 * Removes the current zone's active holiday, first locally and then on the remote side.
 * OnBeforeEnqueue snapshots the zone data and the active holiday, then marks the holiday
 * IsOutOfService and saves it. It then reruns the predictor on the zone data and saves that too.
 * OnAfterEnqueue drops queued holiday, program on/off and CH mode operations and queues holiday
 * and zone-data synchronisation. _DoRunAsync sends the new and previous holiday with the previous
 * zone data, and Undo writes both snapshots back. Both depend on OnBeforeEnqueue having filled the
 * fields.
 */
using System;
using System.Threading.Tasks;

using UtilsLite;
using UtilsLite.Extensions;
using UtilsLite.Diagnostics;
using UtilsLite.Patterns;

using BrineNex.Common.Communications.Models;
using BrineNex.Common.Communications.Models.Remote;

using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;

using BrineNex.Mobile.Communications.Proxies;
using BrineNex.Mobile.Core.Infrastructure;
using BrineNex.Mobile.Core.Services;

namespace BrineNex.Mobile.Core.Operations
{    
    public class RemoveBsbHolidayAsyncOperation : AsyncOperationBase
    {
        #region DI

        public readonly Injectable<IBsbHolidayService> HolidayService = new Injectable<IBsbHolidayService>();
        public readonly Injectable<IBsbHolidayProxy> HolidayProxy = new Injectable<IBsbHolidayProxy>();
        public readonly Injectable<IBsbPredictor> BsbPredictor = new Injectable<IBsbPredictor>();

        #endregion DI

        /// <summary>
        /// Copy of the active holiday taken before it was marked out of service. It is sent as the
        /// previous state and restored by Undo.
        /// </summary>
        private BsbHoliday m_prevHoliday = null;
        /// <summary>
        /// The same holiday object saved with IsOutOfService set; it is mapped into the "new" DTO
        /// at run time.
        /// </summary>
        private BsbHoliday m_newHoliday = null;
        /// <summary>
        /// Zone data cloned before prediction, so the remote call and Undo see the values from
        /// before this change.
        /// </summary>
        private BsbZoneData m_prevZoneData = null;

        public RemoveBsbHolidayAsyncOperation(AppStateSnapshot appState) : base(eOperationId.RemoveBsbHoliday, appState) { }
        
        protected override async Task<IResultInfo<Null>> _DoRunAsync()
        {
            var token = m_cancellationTokenSource.Token;

            // prepare
            Check.That<Assertion>().WithId("161103210542").IsNotNull(m_prevHoliday);
            // Both holidays are mapped into fresh DTOs so the remote request carries the new state
            // alongside the old one.
            var newHoliday = ObjMapper._.Map(m_newHoliday, new BsbHolidayDTO());
            var prevHoliday = ObjMapper._.Map(m_prevHoliday, new BsbHolidayDTO());
            
            // set on remote
            var result = await HolidayProxy._.SetHoliday(m_appState.AuthToken, m_appState.CurrentGatewayId, m_appState.CurrentZoneNumber, newHoliday, prevHoliday, m_prevZoneData, token);
            if (!result.Success)
                return ResultInfo.Failure();

            // done
            return ResultInfo.Success();
        }

        internal override void OnBeforeEnqueue()
        {
            // get current zone data (will be recalculated)
            var zoneData = Database._.BsbZoneData.Get(m_appState.CurrentGatewayId, m_appState.CurrentZoneNumber);
            // The clone must come before Predict mutates zoneData, otherwise the snapshot would
            // hold the predicted values.
            m_prevZoneData = zoneData.Clone();

            // remove
            var holiday = HolidayService._.GetActiveHoliday(m_appState.CurrentGatewayId, m_appState.CurrentZoneNumber);
            // Snapshot first, then modify the stored holiday in place; that modified object
            // becomes m_newHoliday.
            m_prevHoliday = holiday.Clone();
            holiday.IsOutOfService = true;
            Database._.BsbHolidays.AddOrUpdate(holiday);
            m_newHoliday = holiday;

            // recalculate desired state
            BsbPredictor._.Predict(zoneData);

            // add/update zone data
            Database._.BsbZoneData.AddOrUpdate(zoneData);
        }

        /// <summary>
        /// A queued SetBsbHoliday would reapply what this removal cancels, so it is dropped before
        /// the two sync operations are queued.
        /// </summary>
        internal override void OnAfterEnqueue()
        {
            // remove duplicate containing modification of holidays in total opposite way
            RemoveFromQueue(eOperationId.SetBsbHoliday);

            // for full sync
            RemoveFromQueue(eOperationId.SetBsbHolidaysProgOnOff);
            RemoveFromQueue(eOperationId.SetBsbChMode);

            // sync device
            OperationQueue._.Enqueue(new SynchronizeBsbHolidaysAsyncOperation(m_appState));
            OperationQueue._.Enqueue(new SynchronizeBsbZoneDataAsyncOperation(m_appState));
        }

        /// <summary>
        /// Restores both snapshots. Neither is set until OnBeforeEnqueue runs, so Undo relies on it
        /// having run.
        /// </summary>
        internal override void Undo()
        {
            // update
            Database._.BsbHolidays.AddOrUpdate(m_prevHoliday);

            // restore prev. data
            Database._.BsbZoneData.AddOrUpdate(m_prevZoneData);
        }
    }
}
