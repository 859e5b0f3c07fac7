/*
 * Runs delegates on the thread pool through Task.Run and keeps Interlocked counts of running work
 * and of open sessions. BeginSession raises the session count and hands out a new id, and
 * _SessionEnded lowers the count, so each session must report its end exactly once to keep the
 * count right. Run and RunFunc wrap their delegate as a task-returning function for _Run, which
 * keeps the busy count raised for as long as that function runs.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace UtilsLite.Threading
{
    /// <summary>
    /// Runs work off the calling thread, on the thread pool, grouped in sessions that callers can
    /// wait for. Default is the process-wide pool.
    /// </summary>
    public class WorkerPool : IWorkerPool
    {
        public static WorkerPool Default { get; } = new WorkerPool("Default", isDefault: true);

        private int m_lastSessionId;
        private int m_sessionCount;
        private int m_busyWorkerCount;

        public WorkerPool(string name, bool isDefault = false)
        {
            Name = name;
            IsDefault = isDefault;
        }

        public string Name { get; }
        /// <summary>
        /// Floored at zero because busy work can exceed the processor count: 8 processors with 10
        /// busy items give 0.
        /// </summary>
        public int FreeWorkerCount => Math.Max(0, Environment.ProcessorCount - m_busyWorkerCount);
        public int BusyWorkerCount => m_busyWorkerCount;
        public int SessionCount => m_sessionCount;
        public bool IsDefault { get; }

        public WorkerSession BeginSession(bool threadAffinity = false)
        {
            return new WorkerSession(this, _NextSessionId(), threadAffinity);
        }

        public WorkerSession<TResult> BeginSession<TResult>(bool threadAffinity = false)
        {
            return new WorkerSession<TResult>(this, _NextSessionId(), threadAffinity);
        }

        IWorkerSession IWorkerPool.BeginSession(bool threadAffinity) => BeginSession(threadAffinity);

        IWorkerSession<TResult> IWorkerPool.BeginSession<TResult>(bool threadAffinity) => BeginSession<TResult>(threadAffinity);

        public Task<TResult> RunFunc<TResult>(IWorkerSession session, Func<TResult> func, CancellationToken? cancellationToken = null)
        {
            return _Run(() => Task.FromResult(func()), cancellationToken);
        }

        public Task Run(IWorkerSession session, Action action, CancellationToken? cancellationToken = null)
        {
            return _Run(() => { action(); return Task.FromResult(true); }, cancellationToken);
        }

        /// <summary>
        /// Runs asynchronous work; the task completes when the work does.
        /// </summary>
        public Task Run(IWorkerSession session, Func<Task> work, CancellationToken? cancellationToken = null)
        {
            return _Run(async () => { await work(); return true; }, cancellationToken);
        }

        internal Task<TResult> _Run<TResult>(Func<Task<TResult>> work, CancellationToken? cancellationToken = null)
        {
            // The token only keeps the work from starting. If it is cancelled before the pool
            // picks the work up, the task ends cancelled and the busy count is never raised; work
            // already running never sees the token.
            return Task.Run(async () =>
            {
                Interlocked.Increment(ref m_busyWorkerCount);
                try
                {
                    // For asynchronous work the count stays raised across awaits until the inner
                    // task completes.
                    return await work();
                }
                finally
                {
                    Interlocked.Decrement(ref m_busyWorkerCount);
                }
            }, cancellationToken ?? CancellationToken.None);
        }

        internal void _SessionEnded() => Interlocked.Decrement(ref m_sessionCount);

        private int _NextSessionId()
        {
            Interlocked.Increment(ref m_sessionCount);
            // Ids start at 1 and are never reused; only the open count goes back down.
            return Interlocked.Increment(ref m_lastSessionId);
        }

        public void Dispose()
        {
        }
    }
}
