/*
 * Puts the current zone into VacationMode with a holiday that starts on the plant's local today
 * and ends on a date the user chooses. Before enqueue it picks the holiday record to edit and
 * snapshots both that record and the zone data. It then stores the new holiday period and the
 * vacation zone data, and reruns the predictor on the zone. After enqueue it removes pending
 * zone-mode, holiday-period and reduced-temp operations and queues holiday and zone
 * synchronizations. When run, it sends the new and previous holiday, mapped to DTOs, together with
 * the previous zone data, to the holiday proxy. Undo restores both snapshots.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Common.Communications.Models.Remote;
using BrineNex.Mobile.Communications.Proxies;
using BrineNex.Mobile.Core.Infrastructure;
using BrineNex.Mobile.Core.Services;
using BrineNex.Mobile.Entities;
using SQLite.Repos;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Patterns;

namespace BrineNex.Mobile.Core.Operations
    {
    public class SetBsbHolidayAsyncOperation : AsyncOperationBase
        {
        /// <summary>
        /// The holiday value is only the end of the period; the start is set to today in
        /// OnBeforeEnqueue.
        /// </summary>
        public SetBsbHolidayAsyncOperation(AppStateSnapshot appState, DateTime holiday)
          : base(eOperationId.SetBsbHoliday, appState)
            {
            m_holidayEnd = holiday;
            }

        /// <summary>
        /// Unlike the DHW operation, this method has no check for an unchanged value, so the proxy
        /// call is made every time.
        /// </summary>
        protected override async Task<IResultInfo<Null>> _DoRunAsync()
            {
            Check.That<Assertion>().WithId("161103210542").

                IsNotNull(m_prevHoliday);

            CancellationToken cancellationToken = m_cancellationTokenSource.Token;

            // Both holidays are mapped into new DTOs, and m_newHoliday is the same object that
            // OnBeforeEnqueue stored.
            BsbHolidayDTO newHoliday = ObjMapper.Value.Map(m_newHoliday, new BsbHolidayDTO());
            BsbHolidayDTO prevHoliday = ObjMapper.Value.Map(m_prevHoliday, new BsbHolidayDTO());

            ProxyResult result = await HolidayProxy.Value.SetHoliday(m_appState.AuthToken, m_appState.CurrentGatewayId,
                m_appState.CurrentZoneNumber, newHoliday, prevHoliday, m_prevZoneData, cancellationToken);

            if (!result.Success)
                return ResultInfo.Failure();

            return ResultInfo.Success();
            }

        internal override void OnBeforeEnqueue()
            {
            BsbZoneData zoneData = Database.Value.BsbZoneData.Get(m_appState.CurrentGatewayId, m_appState.CurrentZoneNumber);

            // The zone data is cloned before Mode is set to VacationMode, so the proxy and Undo
            // receive the earlier zone state.
            m_prevZoneData = zoneData.Clone();

            // Get active holiday, else the first stored one, or create a new one if this is the first holiday
            BsbHoliday holiday = HolidayService.Value.TryGetActiveHoliday(m_appState.CurrentGatewayId, m_appState.CurrentZoneNumber)
                ?? Database.Value.BsbHolidays.Where(m_appState.CurrentGatewayId, m_appState.CurrentZoneNumber).FirstOrDefault() ??
                new BsbHoliday
                    {
                    GatewayId = m_appState.CurrentGatewayId, ZoneNumber = m_appState.CurrentZoneNumber, Index = 0
                    };

            // For a newly created holiday, this snapshot is the blank record with Index 0.
            m_prevHoliday = holiday.Clone();

            // Only the date part is kept: a plant local time of 14:20 on some day gives a start of
            // 00:00 on that day.
            DateTime today = Database.Value.Plants.Get(m_appState.CurrentGatewayId).LocalTime(Clock.Value).Date;

            // Start date is fixed to today, end date is set by user
            holiday.IsOutOfService = false;
            holiday.Period = new Range<DateTime>(today, m_holidayEnd);
            
            // Send new holiday to DB
            Database.Value.BsbHolidays.AddOrUpdate(holiday);

            m_newHoliday = holiday;

            // The mode is set before Predict and AddOrUpdate, so both the prediction and the
            // stored record reflect vacation mode.
            zoneData.Mode.Value = eBsbZoneMode.VacationMode;

            // Update optimum start-stop engine
            Predictor.Value.Predict(zoneData);

            // Update
            Database.Value.BsbZoneData.AddOrUpdate(zoneData);
            }

        internal override void OnAfterEnqueue()
            {
            RemoveFromQueue(eOperationId.SetBsbZoneMode);
            RemoveFromQueue(eOperationId.SetBsbHolidayPeriod);
            RemoveFromQueue(eOperationId.SetBsbReducedTempValue);

            // The holiday synchronization is queued before the zone data synchronization.
            OperationQueue.Value.Enqueue(new SynchronizeBsbHolidaysAsyncOperation(m_appState));
            OperationQueue.Value.Enqueue(new SynchronizeBsbZoneDataAsyncOperation(m_appState));
            }

        internal override void Undo()
            {
            Database.Value.BsbHolidays.AddOrUpdate(m_prevHoliday);
            // A holiday that was newly created is written back as its blank snapshot rather than
            // removed.
            Database.Value.BsbZoneData.AddOrUpdate(m_prevZoneData);
            }

        public readonly Injectable<IBsbHolidayService> HolidayService = new Injectable<IBsbHolidayService>();
        public readonly Injectable<IBsbHolidayProxy> HolidayProxy = new Injectable<IBsbHolidayProxy>();
        public readonly Injectable<IBsbPredictor> Predictor = new Injectable<IBsbPredictor>();

        // Operation.HasTargetZone
        public override bool HasTargetZone    { get { return true; } }

        private readonly DateTime m_holidayEnd;
        /// <summary>
        /// Both fields are set only in OnBeforeEnqueue.
        /// </summary>
        private BsbHoliday m_prevHoliday, m_newHoliday;
        private BsbZoneData m_prevZoneData;
        }
    }
