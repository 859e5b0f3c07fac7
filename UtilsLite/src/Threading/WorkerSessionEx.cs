using System;
using System.Threading;
using System.Threading.Tasks;

namespace UtilsLite.Threading
{
    public static class WorkerSessionEx
    {
        /// <summary>
        /// Runs the work in the session: its value becomes the session's result, an exception
        /// faults the session, and the session ends either way.
        /// </summary>
        public static async Task RunFunc<TResult>(this IWorkerSession<TResult> self, Func<Task<TResult>> func, CancellationToken cancellationToken)
        {
            try
            {
                cancellationToken.ThrowIfCancellationRequested();
                self.TrySetResult(await func());
            }
            catch (Exception exception)
            {
                self.Fault(exception);
            }
            finally
            {
                self.End();
            }
        }
    }
}
