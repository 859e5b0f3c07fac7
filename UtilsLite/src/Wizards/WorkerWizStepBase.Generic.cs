/*
 * Starts _PerformWork on the thread pool each time the step starts. For a positive timeout it also
 * starts a second pool task that races the work against a delay. Both tasks use the step token
 * read at start, so a step cancelled in between also stops the delay.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using UtilsLite.Diagnostics;

namespace UtilsLite.Wizards
{
    /// <summary>
    /// A step that runs background work (_PerformWork) each time it starts. When the work is still
    /// running after the timeout (none when zero), the step's token is cancelled and _OnTimeout
    /// runs.
    /// </summary>
    public abstract class WorkerWizStepBase<TModel> : WizStepBase<TModel> where TModel : WizStepModel, new()
    {
        private readonly TimeSpan m_workerTimeout;

        protected WorkerWizStepBase(TimeSpan workerTimeout)
        {
            m_workerTimeout = workerTimeout;
        }

        /// <summary>
        /// The two parts add up: 500 ms and 2 s give a 2.5 s timeout, and both zero means no
        /// timeout.
        /// </summary>
        protected WorkerWizStepBase(int timeoutMiliSec = 0, int timeoutSeconds = 0)
            : this(TimeSpan.FromMilliseconds(timeoutMiliSec) + TimeSpan.FromSeconds(timeoutSeconds))
        {
        }

        public TimeSpan WorkerTimeout
        {
            get { return m_workerTimeout; }
        }

        protected abstract Task _PerformWork();

        protected abstract void _OnTimeout();

        protected override void _DoStart()
        {
            var token = CancellationToken;
            var worker = Task.Run(() => _RunWork(token));

            if (m_workerTimeout > TimeSpan.Zero)
            {
                Task.Run(async () =>
                {
                    var delay = Task.Delay(m_workerTimeout, token);
                    var first = await Task.WhenAny(worker, delay).ConfigureAwait(false);
                    // Cancelling the step ends the delay as cancelled, and WhenAny can return it
                    // first, so only a delay that ran out uncancelled counts as a timeout.
                    if (first == delay && !delay.IsCanceled && !token.IsCancellationRequested)
                    {
                        // Cancelling before calling _OnTimeout means the work's token is already
                        // signalled when the handler runs.
                        _Cancel();
                        _OnTimeout();
                    }
                });
            }
        }

        private async Task _RunWork(CancellationToken token)
        {
            try
            {
                await _PerformWork().ConfigureAwait(false);
            }
            catch (OperationCanceledException) when (token.IsCancellationRequested)
            {
                // The step stopped or timed out.
            }
            catch (Exception e)
            {
                // Other failures go to ExceptionManager first and are then rethrown, faulting the
                // worker task, unless the shared SuppressExceptions flag is set.
                ExceptionManager.Manage(e);
                if (!WorkerWizStepBase.SuppressExceptions)
                {
                    throw;
                }
            }
        }
    }
}
