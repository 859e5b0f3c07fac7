/*
 * Replaces the weekly plan of one of the two buffer time programs, Extra1 or Extra2. The
 * constructor keeps a clone of the plan and the program id. OnBeforeEnqueue snapshots the stored
 * program and saves it with the new plan. _DoRunAsync packs the plan, maps it to a DTO and sends
 * it through the time-program proxy, and Undo restores the snapshot. After queuing, pending buffer
 * time-program reloads are dropped and a sync for this program is queued.
 */
using System;
using System.Threading.Tasks;
using BrineNex.Common.Communications.Models.Remote.TimeProg;
using BrineNex.Common.TimeProg;
using BrineNex.Mobile.Communications.Proxies;
using BrineNex.Mobile.Core.Infrastructure;
using BrineNex.Mobile.Core.Services.CachePolicies;
using BrineNex.Mobile.Entities;
using UtilsLite;
using UtilsLite.Extensions;
using UtilsLite.Patterns;
using UtilsLite.Diagnostics;
using BrineNex.Mobile.Entities.Repos;
using eProgId = BrineNex.Mobile.Entities.eProgId;
using static BrineNex.Mobile.Entities.eProgId;

namespace BrineNex.Mobile.Core.Operations
{
    public class SetBufferTimeProgAsyncOperation : AsyncOperationBase, IResyncableOperation, ITimeProgOperation
    {
        private readonly WeeklyPlan m_newWeeklyPlan;
        private TimeProg m_prevTimeProg;
        public readonly Injectable<ITimeProgProxy> TimeProgProxy = new Injectable<ITimeProgProxy>();
        public readonly Injectable<IPredictor> Predictor = new Injectable<IPredictor>();

        public SetBufferTimeProgAsyncOperation(AppStateSnapshot appState, TimeProg timeProg)
            : base(eOperationId.SetBufferTimeProg, appState)
        {
            // Only Extra1 and Extra2 are accepted, and any other program id fails the
            // precondition.
            Check.That<PreCondition>().WithId("210305111354").IsTrue(timeProg.ProgId == Extra2 || timeProg.ProgId == Extra1)
                                      .WithId("160415170631").IsNotNull(timeProg);

            m_newWeeklyPlan = timeProg.WeeklyPlan.Clone();

            ProgId = timeProg.ProgId;
        }

        internal override void OnBeforeEnqueue()
        {
            var timeProg = Database.Value.TimeProgs.GetOrDefault(m_appState.CurrentGatewayId, ProgId);
            // The snapshot is taken before the weekly plan is replaced, and Undo writes it back.
            m_prevTimeProg = timeProg.Clone();
            timeProg.WeeklyPlan = m_newWeeklyPlan.Clone();
            Database.Value.TimeProgs.AddOrUpdate(timeProg);
        }

        internal override void OnAfterEnqueue()
        {
            RemoveFromQueue(eOperationId.ReloadBufferTimeProg);
            OperationQueue.Value.Enqueue(new SynchronizeTimeProgAsyncOperation(m_appState, ProgId));
        }

        internal override void Undo()
        {
            Database.Value.TimeProgs.AddOrUpdate(m_prevTimeProg);
        }

        protected override async Task<IResultInfo<Null>> _DoRunAsync()
        {
            var token = m_cancellationTokenSource.Token;
            // The plan is first packed with PackedWeeklyPlan and then mapped onto a fresh
            // PackedWeeklyPlanDTO for the proxy call.
            var dtoWeeklyPlan = ObjMapper.Value.Map(PackedWeeklyPlan.FromWeeklyPlan(m_newWeeklyPlan), new PackedWeeklyPlanDTO());
            var result = await TimeProgProxy.Value.SetTimeProg(m_appState.AuthToken, m_appState.CurrentGatewayId, ProgId, dtoWeeklyPlan, token);
            return result.Success ?
                ResultInfo.Success() :
                ResultInfo.Failure();
        }

        /// <summary>
        /// The auto-property defaults to false, so resync is offered only after a caller sets it to
        /// true.
        /// </summary>
        public bool CanResync { get; set; }

        /// <summary>
        /// Resync reloads only this program, using the default cache policy.
        /// </summary>
        public Option<AsyncOperationBase> CreateResyncOperation() => 
            new ReloadBufferTimeProgAsyncOperation(m_appState, ProgId, CacheExpirationPolicy.Default);

        public eProgId ProgId { get; }
    }
}
