/*
 * Sends a new domestic hot water weekly plan to the current gateway and applies it to the local
 * database before the request runs. OnBeforeEnqueue snapshots the stored time program and saves
 * the new plan locally. OnAfterEnqueue drops any queued time-program resync and queues a
 * synchronization instead. _DoRunAsync packs the plan into a DTO and passes it to the time-program
 * proxy. Undo writes the snapshot back, so it depends on OnBeforeEnqueue having run, and
 * CreateResyncOperation offers a reload of the same program.
 */
using System;
using System.Threading.Tasks;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Patterns;
using SQLite.Repos;
using BrineNex.Common.TimeProg;
using BrineNex.Common.Communications.Models.Remote.TimeProg;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Communications.Proxies;
using BrineNex.Mobile.Core.Infrastructure;
using BrineNex.Mobile.Core.Services.CachePolicies;

namespace BrineNex.Mobile.Core.Operations
{
    public class SetDhwTimeProgAsyncOperation : AsyncOperationBase, IResyncableOperation
    {
        public readonly Injectable<ITimeProgProxy> TimeProgProxy = new Injectable<ITimeProgProxy>();

        private const eProgId k_progId = eProgId.Dhw;
        /// <summary>
        /// Cloned in the constructor, so later edits to the caller's plan change neither the
        /// locally stored plan nor the one that is sent.
        /// </summary>
        private readonly WeeklyPlan m_newWeeklyPlan;

        /// <summary>
        /// Snapshot taken in OnBeforeEnqueue; it stays null until then, and Undo restores exactly
        /// this value.
        /// </summary>
        private TimeProg m_prevTimeProg;
        private eProgId m_timeProgId;

        public SetDhwTimeProgAsyncOperation(AppStateSnapshot appState, TimeProg timeProg)
            : base(eOperationId.SetTimeProg, appState)
        {
            // Only DHW programs are accepted, so the constant k_progId can be used for the proxy
            // call and the database lookup.
            Check.That<PreCondition>()
                .WithId("160415170631").IsNotNull(timeProg)
                .WithId("191022121647").IsTrue(timeProg.ProgId == k_progId);

            m_timeProgId = timeProg.ProgId;
            m_newWeeklyPlan = timeProg.WeeklyPlan.Clone();
        }

        protected async override Task<IResultInfo<Null>> _DoRunAsync()
        {
            var cancellationToken = m_cancellationTokenSource.Token;

            // The plan is first converted to its packed form and then mapped onto a fresh DTO for
            // transport.
            var packedWeeklyPlanDTO = ObjMapper.@_.Map(PackedWeeklyPlan.FromWeeklyPlan(m_newWeeklyPlan), new PackedWeeklyPlanDTO());

            var proxyResult = await TimeProgProxy.@_.SetTimeProg(m_appState.AuthToken, m_appState.CurrentGatewayId, k_progId,
                packedWeeklyPlanDTO, cancellationToken);

            // Any failure detail from the proxy is dropped; callers only see a plain failure.
            if (!proxyResult.Success)
                return ResultInfo.Failure();
            return ResultInfo.Success();
        }

        internal override void OnBeforeEnqueue()
        {
            TimeProg timeProg = Database.@_.TimeProgs.GetOrDefault(m_appState.CurrentGatewayId, k_progId);

            // The snapshot must be cloned because this same instance is modified and saved next.
            m_prevTimeProg = timeProg.Clone();

            // A second clone keeps m_newWeeklyPlan separate from the entity handed to the
            // database.
            timeProg.WeeklyPlan = m_newWeeklyPlan.Clone();
            Database.@_.TimeProgs.AddOrUpdate(timeProg);
        }

        internal override void OnAfterEnqueue()
        {
            // A pending resync would reload the old program over the local change, so it is
            // removed before the synchronization is queued.
            base.RemoveFromQueue(eOperationId.ResyncTimeProg);

            OperationQueue.@_.Enqueue(new SynchronizeTimeProgAsyncOperation(m_appState, k_progId));
        }

        internal override void Undo()
        {
            Database.@_.TimeProgs.AddOrUpdate(m_prevTimeProg);
        }

        public override bool HasTargetZone
        {
            get { return false; }
        }

        public Option<AsyncOperationBase> CreateResyncOperation()
        {
            // The caller's program id is used here; the constructor check makes it equal to
            // k_progId.
            return new ReloadTimeProgAsyncOperation(m_appState, m_timeProgId, CacheExpirationPolicy.Default, true);
        }

        public bool CanResync
        {
            get { return true; }
        }
    }
}
