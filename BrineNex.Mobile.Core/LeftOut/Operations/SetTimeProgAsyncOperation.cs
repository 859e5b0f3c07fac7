/*
 * Changes a zone's time program and its comfort and economy temperatures in three stages. Before
 * queueing, OnBeforeEnqueue writes the new weekly plan and temperatures to the local database at
 * once and keeps clones of the earlier records. When run, _DoRunAsync sends the temperatures to
 * the zone proxy only if they differ from the earlier values, then sends the packed weekly plan to
 * the time-program proxy. After queueing, pending synchronizations for the same target are
 * replaced by fresh ones. Undo writes the saved clones back if the operation fails.
 */
using UtilsLite.Diagnostics;
using UtilsLite.Patterns;
using BrineNex.Mobile.Communications.Proxies;
using System.Threading.Tasks;
using BrineNex.Mobile.Entities;
using BrineNex.Common.TimeProg;
using System.Linq;
using BrineNex.Common.Communications.Models.Remote;
using BrineNex.Mobile.Entities.Defaults;
using BrineNex.Common.Communications.Models.Remote.TimeProg;
using UtilsLite;

namespace BrineNex.Mobile.Core.Operations
{
    public class SetTimeProgAsyncOperation : AsyncOperationBase
    {
        private readonly decimal m_newComfortTemp;
        private readonly decimal m_newEconomyTemp;
        private readonly WeeklyPlan m_newWeeklyPlan;
        private readonly eProgId m_progId;
        /// <summary>
        /// Snapshots taken in OnBeforeEnqueue before the local edit; _DoRunAsync compares against
        /// them and Undo writes them back.
        /// </summary>
        private ZoneData m_prevZoneData;
        private TimeProg m_prevTimeProg;

        [Inject]
        public ITimeProgProxy TimeProgProxy { get; set; }

        [Inject]
        public IZoneProxy ZoneProxy { get; set; }


        public SetTimeProgAsyncOperation(AppStateSnapshot appState, TimeProg timeProg, decimal newComfortTemp, decimal newEconomyTemp)
            : base(eOperationId.SetChTimeProg, appState)
        {
            // Both temperatures must be strictly positive, so zero or negative values fail the
            // precondition.
            Check.That<PreCondition>()
                .WithId("160415170631").IsNotNull(timeProg)
                .WithId("160415170709").IsTrue(newComfortTemp > 0)
                .WithId("160415170726").IsTrue(newEconomyTemp > 0);

            m_newComfortTemp = newComfortTemp;
            m_newEconomyTemp = newEconomyTemp;
            // Keeps a clone of the plan rather than the caller's reference, and OnBeforeEnqueue
            // clones it again when writing it to the database.
            m_newWeeklyPlan = timeProg.WeeklyPlan.Clone();
            m_progId = timeProg.ProgId;
        }
        protected override async Task<IResultInfo<Null>> _DoRunAsync()
        {
            // OnBeforeEnqueue must have run first, because that is where the previous zone data is
            // captured.
            Check.That<Assertion>()
                .WithId("160415170831").IsNotNull(m_prevZoneData);

            var cancellationToken = m_cancellationTokenSource.Token;

            // These are the values stored locally before this operation overwrote them with the
            // new temperatures.
            var prevComfortTemp = (decimal)m_prevZoneData.ComfortTemp.Value;
            var prevEconomyTemp = (decimal)m_prevZoneData.EconomyTemp.Value;

            // Example: stored 21.0/16.0 and new 21.0/16.0 skip the temperature call, so only the
            // weekly plan is sent. Changing either value to 21.5 sends both the new and the
            // previous pair.
            if (prevComfortTemp != m_newComfortTemp ||
                prevEconomyTemp != m_newEconomyTemp)
            {
                var temperatures = new TemperaturesDTO()
                                   .WithComfort(prevComfortTemp)
                                   .WithEconomy(prevEconomyTemp);

                var newTemperatures = new TemperaturesDTO()
                                      .WithComfort(m_newComfortTemp)
                                      .WithEconomy(m_newEconomyTemp);


                var proxyResult = await ZoneProxy.SetTemperatures(m_appState.AuthToken, m_appState.CurrentGatewayId,
                                                                  m_appState.CurrentZoneNumber, newTemperatures,
                                                                  temperatures,
                                                                  cancellationToken);

                // A failed temperature update returns before the time program is sent, so the
                // weekly plan call is not made.
                if (!proxyResult.Success)
                {
                    return ResultInfo.Failure();
                }
            }

            // The weekly plan is packed, then mapped into the transfer object that the
            // time-program proxy takes.
            var newPayload = ObjMapper.Map(PackedWeeklyPlan.FromWeeklyPlan(m_newWeeklyPlan), new PackedWeeklyPlanDTO());

            var result = await TimeProgProxy.SetTimeProg(m_appState.AuthToken,
                                                         m_appState.CurrentGatewayId,
                                                         m_progId,
                                                         newPayload,
                                                         cancellationToken);

            if (!result.Success)
            {
                return ResultInfo.Failure();
            }
            return ResultInfo.Success();
        }
        /// <summary>
        /// Applies the change locally before the operation runs. It captures clones of the current
        /// time program and zone data for Undo, then stores the new plan and temperatures.
        /// </summary>
        internal override void OnBeforeEnqueue()
        {
            var timeProg = Database.TimeProgs.GetOrDefault(m_appState.CurrentGatewayId, m_progId, (WeeklyPlan)null);

            var zoneData = Database.ZoneData.Get(m_appState.CurrentGatewayId, m_appState.CurrentZoneNumber);

            m_prevTimeProg = timeProg.Clone();
            m_prevZoneData = zoneData.Clone();

            timeProg.WeeklyPlan = m_newWeeklyPlan.Clone();

            Database.TimeProgs.AddOrUpdate(timeProg);

            // ZoneData holds temperatures as double, so the decimal inputs are converted here and
            // cast back to decimal in _DoRunAsync.
            zoneData.ComfortTemp.Value = decimal.ToDouble(m_newComfortTemp);
            zoneData.EconomyTemp.Value = decimal.ToDouble(m_newEconomyTemp);

            // The predictor runs after the new temperatures are set and before saving, so its
            // output is based on the edited values.
            Predictor.Predict(zoneData);

            Database.ZoneData.AddOrUpdate(zoneData);
        }
        internal override void OnAfterEnqueue()
        {
            // Drops pending zone-data syncs for the same gateway and zone. If any dropped sync had
            // SkipComfortTemperatureCheck set, the replacement queued below keeps that flag.
            var superceded = OperationQueue.RemoveWhere(x => x.Id == eOperationId.SynchronizeZoneData &&
                                                             x.TargetGateway == this.TargetGateway &&
                                                             x.TargetZone == this.TargetZone);
            var skipComfortTempCheck = superceded.OfType<SynchronizeZoneDataAsyncOperation>().Any(x => x.SkipComfortTemperatureCheck);


            // Pending time-program syncs for the same target are removed in the same way before a
            // new one is queued.
            superceded = OperationQueue.RemoveWhere(x => x.Id == eOperationId.SynchronizeTimeProg &&
                                                         x.TargetGateway == this.TargetGateway &&
                                                         x.TargetZone == this.TargetZone);

            // Fresh syncs for the time program, the zone data and the plant data are queued after
            // this operation.
            OperationQueue.Enqueue(new SynchronizeTimeProgAsyncOperation(m_appState));
            OperationQueue.Enqueue(new SynchronizeZoneDataAsyncOperation(m_appState, skipComfortTempCheck));
            OperationQueue.Enqueue(new SynchronizePlantDataAsyncOperation(m_appState));
        }
        /// <summary>
        /// Reverts the local write by storing the snapshots taken in OnBeforeEnqueue.
        /// </summary>
        internal override void Undo()
        {
            Database.ZoneData.AddOrUpdate(m_prevZoneData);
            Database.TimeProgs.AddOrUpdate(m_prevTimeProg);
        }
    }
}
