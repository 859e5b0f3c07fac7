/*
 * Replaces a time program's weekly plan, locally first and remotely afterwards. OnBeforeEnqueue
 * stores clones of the target program and, for heating or cooling, of its counterpart program. It
 * writes the new plan into both and snapshots the zone or plant data, running the predictor on
 * zone data. _DoRunAsync sends the packed old and new plans to the time program proxy.
 * OnAfterEnqueue queues fresh synchronizations, and Undo restores every snapshot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BrineNex.Common.Communications.Models.Remote.TimeProg;
using BrineNex.Common.TimeProg;
using BrineNex.Mobile.Communications.Proxies;
using BrineNex.Mobile.Entities;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using UtilsLite.Patterns;

namespace BrineNex.Mobile.Core.Operations
{
    public class SetBsbTimeProgAsyncOperation : AsyncOperationBase
    {
        private readonly WeeklyPlan m_newWeeklyPlan;
        private readonly eProgId m_progId;
        private readonly eTimeProgKind m_progKind;

        private BsbZoneData m_prevZoneData;
        private BsbPlantData m_prevPlantData;
        /// <summary>
        /// The target program is always the first element because it is added first. A heating or
        /// cooling counterpart follows it.
        /// </summary>
        private readonly List<TimeProg> m_prevTimeProgs = new List<TimeProg>();

        public readonly Injectable<IBsbPredictor> Predictor = new Injectable<IBsbPredictor>();
        public readonly Injectable<IBsbTimeProgProxy> TimeProgProxy = new Injectable<IBsbTimeProgProxy>();

        public SetBsbTimeProgAsyncOperation(AppStateSnapshot appState, TimeProg timeProg)
            : base(eOperationId.SetBsbTimeProg, appState)
        {
            // A null timeProg fails this check before WeeklyPlan is read.
            Check.That<PreCondition>().WithId("161115100934").IsNotNull(timeProg);

            m_newWeeklyPlan = timeProg.WeeklyPlan.Clone();
            m_progId = timeProg.ProgId;
            m_progKind = ProgIdHelper.ToKind(m_progId);
        }
        protected override async Task<IResultInfo<Null>> _DoRunAsync()
        {
            var token = m_cancellationTokenSource.Token;

            // First() is the target program's previous plan. Both plans are packed and then mapped
            // onto new DTO instances.
            var oldWeeklyPlan = ObjMapper.Instance
                .Map(PackedWeeklyPlan.FromWeeklyPlan(m_prevTimeProgs.First().WeeklyPlan), new PackedWeeklyPlanDTO());

            var newWeeklyPlan = ObjMapper.Instance.Map(PackedWeeklyPlan.FromWeeklyPlan(m_newWeeklyPlan),
                new PackedWeeklyPlanDTO());

            // An unsuccessful proxy result becomes a Failure result.
            if (!(await
                TimeProgProxy.Instance.SetTimeProg(m_appState.AuthToken, m_appState.CurrentGatewayId, m_progId, newWeeklyPlan,
                    oldWeeklyPlan, token)).Success)
                return ResultInfo.Failure();

            return ResultInfo.Success();
        }

        /// <summary>
        /// _DoRunAsync needs the snapshots filled here, since First() throws on an empty list.
        /// </summary>
        internal override void OnBeforeEnqueue()
        {
            // Cerco e memorizzo i programmi da modificare.

            var tpList = new List<TimeProg>
            {
                Database.Instance.TimeProgs.GetOrDefault(m_appState.CurrentGatewayId, m_progId)
            };

            switch (m_progKind)
            {
                case eTimeProgKind.Cool:
                case eTimeProgKind.Ch:
                    {
                        // Anche il corrispondente programma di heat/cool va modificato.
                        var progId = ProgIdHelper.IsCoolingProg(m_progId)
                            ? ProgIdHelper.ToHeatingProg(m_progId)
                            : ProgIdHelper.ToCoolingProg(m_progId);

                        tpList.Add(Database.Instance.TimeProgs.GetOrDefault(m_appState.CurrentGatewayId, progId));
                        break;
                    }
            }

            // Clones are taken before the loop below overwrites the plans of the objects in
            // tpList.
            m_prevTimeProgs.AddRange(
                tpList.Select(x => x.Clone())
                );

            // Effettiva modifica dei programmi temporali, però in memoria.

            foreach (var tp in tpList)
            {
                // Each program gets its own Clone of the plan instead of sharing m_newWeeklyPlan.
                tp.WeeklyPlan = m_newWeeklyPlan.Clone();
                Database.Instance.TimeProgs.AddOrUpdate(tp);
            }

            // Conseguenze della modifica dei programmi temporali (solo per simulazione).

            switch (m_progKind)
            {
                case eTimeProgKind.Ch:
                case eTimeProgKind.Cool:
                    {
                        var data = Database.Instance.BsbZoneData.Get(m_appState.CurrentGatewayId, m_appState.CurrentZoneNumber);
                        // The snapshot is taken before Predict changes the data, so Undo restores
                        // values from before the prediction.
                        m_prevZoneData = data.Clone();

                        Predictor.Instance.Predict(data);

                        Database.Instance.BsbZoneData.AddOrUpdate(data);

                        break;
                    }

                case eTimeProgKind.Dhw:
                    {
                        // Plant data is only snapshotted and saved again, with no prediction.
                        var data = Database.Instance.BsbPlantData.Get(m_appState.CurrentGatewayId);
                        m_prevPlantData = data.Clone();

                        Database.Instance.BsbPlantData.AddOrUpdate(data);

                        break;
                    }

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        internal override void OnAfterEnqueue()
        {
            // The time program synchronization is queued for every kind, and the plant or zone
            // synchronization depends on the kind. Each earlier queued one is removed first.
            RemoveFromQueue(eOperationId.SynchronizeTimeProg);
            OperationQueue.Instance.Enqueue(new SynchronizeTimeProgAsyncOperation(m_appState, m_progId));

            if (m_progKind == eTimeProgKind.Dhw)
            {
                RemoveFromQueue(eOperationId.SynchronizePlantData);
                OperationQueue.Instance.Enqueue(new SynchronizeBsbPlantDataAsyncOperation(m_appState));
            }
            else
            {
                RemoveFromQueue(eOperationId.SynchronizeZoneData);
                OperationQueue.Instance.Enqueue(new SynchronizeBsbZoneDataAsyncOperation(m_appState));
            }
        }

        internal override void Undo()
        {
            // Restores one or two programs, then the data snapshot for the same kind.
            m_prevTimeProgs.Each(x => Database.Instance.TimeProgs.AddOrUpdate(x));

            if (m_progKind == eTimeProgKind.Dhw)
            {
                Database.Instance.BsbPlantData.AddOrUpdate(m_prevPlantData);
            }
            else
            {
                Database.Instance.BsbZoneData.AddOrUpdate(m_prevZoneData);
            }
        }

        public override bool HasTargetZone
        {
            // Every program except Dhw counts as targeting a zone.
            get { return m_progId != eProgId.Dhw; }
        }

        public override string AnalitycsEventName
        {
            get
            {
                // Appends an underscore and the program's suffix, so each program id reports a
                // separate event name.
                return base.AnalitycsEventName + "_" + ProgIdHelper.AnalitycsEventSuffix(m_progId);
            }
        }
    }

}
