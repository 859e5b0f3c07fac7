using System;
using System.Threading.Tasks;

namespace UtilsLite.Threading
{
    /// <summary>
    /// A unit of work of a WorkerPool: its Task completes when the session ends, or faults with
    /// the exception it was given.
    /// </summary>
    public class WorkerSession : IWorkerSession
    {
        private readonly WorkerPool m_pool;
        private readonly TaskCompletionSource<bool> m_completion = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);

        public WorkerSession(WorkerPool pool, int id, bool threadAffinity)
        {
            m_pool = pool;
            Id = id;
            ThreadAffinity = threadAffinity;
        }

        public bool ThreadAffinity { get; }
        public int Id { get; }
        public Task Task => m_completion.Task;
        public IWorkerPool Pool => m_pool;
        public virtual bool HasResult => false;

        /// <summary>
        /// Runs the work on the pool; the session ends when it is done, or faults with its
        /// exception.
        /// </summary>
        public Task Run(Func<Task> work)
        {
            return m_pool._Run(async () =>
            {
                try
                {
                    await work();
                }
                catch (Exception exception)
                {
                    Fault(exception);
                }
                finally
                {
                    End();
                }
                return true;
            });
        }

        public void Fault(Exception exception)
        {
            if (m_completion.TrySetException(exception)) m_pool._SessionEnded();
        }

        public void End()
        {
            if (m_completion.TrySetResult(true)) m_pool._SessionEnded();
        }

        public bool WaitForCompletion(int timeout)
        {
            return WaitForCompletion(TimeSpan.FromMilliseconds(timeout));
        }

        /// <summary>
        /// Waits for the end (without a timeout when null); a faulted session counts as completed.
        /// </summary>
        public bool WaitForCompletion(TimeSpan? timeout = null)
        {
            try
            {
                return timeout.HasValue ? Task.Wait(timeout.Value) : _WaitForever();
            }
            catch (AggregateException)
            {
                return true;
            }
        }

        private bool _WaitForever()
        {
            Task.Wait();
            return true;
        }

        public void Dispose()
        {
            End();
        }
    }

    /// <summary>
    /// A session that gives a result.
    /// </summary>
    public class WorkerSession<TResult> : WorkerSession, IWorkerSession<TResult>
    {
        private bool m_hasResult;

        public WorkerSession(WorkerPool pool, int id, bool threadAffinity)
            : base(pool, id, threadAffinity)
        {
        }

        public TResult Result { get; private set; }

        public override bool HasResult => m_hasResult;

        public void TrySetResult(TResult result)
        {
            if (m_hasResult) return;
            Result = result;
            m_hasResult = true;
        }

        /// <summary>
        /// Runs the work on the pool; its value becomes the result. With endSession the session
        /// ends when the work is done (or faults with its exception).
        /// </summary>
        public Task RunFunc(Func<Task<TResult>> func, bool endSession = true)
        {
            return ((WorkerPool)Pool)._Run(async () =>
            {
                try
                {
                    TrySetResult(await func());
                }
                catch (Exception exception)
                {
                    Fault(exception);
                }
                finally
                {
                    if (endSession) End();
                }
                return true;
            });
        }
    }
}
