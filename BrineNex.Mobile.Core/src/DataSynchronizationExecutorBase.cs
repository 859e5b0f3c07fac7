/*
 * Base for synchronization executors. It fixes each executor's priority at construction and gives
 * it its own cancellation source plus injected access to the operation queue, app environment and
 * database. It also offers a check that makes a sync step give way to pending queued operations.
 */
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Mobile.Core.Infrastructure;
using BrineNex.Mobile.Core.Operations;
using BrineNex.Mobile.Entities.Repos;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using UtilsLite.Patterns;

namespace BrineNex.Mobile.Core
{
    public abstract class DataSynchronizationExecutorBase : InjectableBase
    {
        private readonly eExecutorPriority m_priority;

        protected readonly CancellationTokenSource m_cancellationTokenSource = new CancellationTokenSource();

        protected CancellationToken m_cancellationToken;

        public IAsyncOperationQueue OperationQueue
        {
            get { return m_operationQueue.Value; }
        }

        public IAppEnvironment AppEnvironment
        {
            get { return m_appEnvironment.Value; }
        }

        public IDatabase Database
        {
            get { return m_database.Value; }
        }

        private readonly LazyInjectable<IAsyncOperationQueue> m_operationQueue =
            new LazyInjectable<IAsyncOperationQueue>();

        private readonly LazyInjectable<IAppEnvironment> m_appEnvironment = new LazyInjectable<IAppEnvironment>();

        private readonly LazyInjectable<IDatabase> m_database = new LazyInjectable<IDatabase>();

        protected DataSynchronizationExecutorBase(eExecutorPriority priority)
        {
            m_priority = priority;
            m_cancellationToken = m_cancellationTokenSource.Token;
        }

        public eExecutorPriority Priority
        {
            get { return m_priority; }
        }

        /// <summary>
        /// Throws if this executor's own token is cancelled, then after a 100 ms pause throws
        /// TaskCanceledException if any queued operation is pending; when this escapes Execute, the
        /// engine loop ignores it and moves to the next executor.
        /// </summary>
        protected async Task _ThrowTaskCanceledExceptionIfNeeded()
        {
            m_cancellationToken.ThrowIfCancellationRequested();

            await TaskEx.Delay(100, m_cancellationToken);
            if (OperationQueue.AnyPendingOperations())
            {
                throw new TaskCanceledException();
            }
        }
    }
}
