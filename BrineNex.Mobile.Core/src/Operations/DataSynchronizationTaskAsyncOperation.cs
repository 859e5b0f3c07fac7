/*
 * Wraps a caller-supplied asynchronous delegate as a queued operation, so synchronization work
 * runs through the operation queue. The delegate receives the operation itself. Once the
 * delegate's task completes, the operation reports success, and any exception from that task
 * propagates out of _DoRunAsync.
 */
using UtilsLite.Diagnostics;
using UtilsLite.Patterns;
using BrineNex.Mobile.Communications.Proxies;
using System.Threading.Tasks;
using System;
using BrineNex.Mobile.Entities;
using UtilsLite;

namespace BrineNex.Mobile.Core.Operations
{
    public class DataSynchronizationTaskAsyncOperation : AsyncOperationBase
    {
        private readonly Func<AsyncOperationBase, Task> m_task;
        private readonly bool m_hasTargetZone;


        public DataSynchronizationTaskAsyncOperation(AppStateSnapshot appState, bool hasTargetZone,
                                                     Func<AsyncOperationBase, Task> task)
            : base(eOperationId.DataSynchronizationTask, appState)
        {
            // A null delegate fails the precondition.
            Check.That<PreCondition>()
                .WithId("160504214108").IsNotNull(task);

            m_task = task;
            m_hasTargetZone = hasTargetZone;
        }
        protected override async Task<IResultInfo<Null>> _DoRunAsync()
        {
            await m_task(this);
            return ResultInfo.Success();
        }
        /// <summary>
        /// The operation can be neither cancelled nor tracked.
        /// </summary>
        public override bool IsCancellable
        {
            get { return false; }
        }
        /// <summary>
        /// The caller decides whether the operation counts as zone-targeted; nothing derives it
        /// from the app state.
        /// </summary>
        public override bool HasTargetZone
        {
            get { return m_hasTargetZone; }
        }
        public override bool IsTrackable
        {
            get { return false; }
        }
    }
}
