using System;
using System.Threading;
using System.Threading.Tasks;
using UtilsLite.Diagnostics;

namespace UtilsLite.Extensions
{
    /// <summary>
    /// Lets a task run on without being awaited; its failure is handed to the exception manager.
    /// </summary>
    public static class TaskHelper
    {
        public static void FireAndForget(this Task self)
        {
            self.ContinueWith(t => ExceptionManager.Manage(t.Exception), TaskContinuationOptions.OnlyOnFaulted);
        }

        /// <summary>
        /// The task's result, or a cancelled task once the source is cancelled, even when the
        /// task itself ran to its end.
        /// </summary>
        public static Task<T> HonorCancellation<T>(this Task<T> self, CancellationTokenSource cancellationTokenSource)
        {
            var token = cancellationTokenSource.Token;
            return self.ContinueWith(t =>
            {
                token.ThrowIfCancellationRequested();
                return t.GetAwaiter().GetResult();
            }, token);
        }

        /// <summary>
        /// Runs the action with the task's result when the task runs to its end; not when it
        /// fails or is cancelled.
        /// </summary>
        public static Task AsyncExecuteAtMostOnce<T>(this Task<T> self, Action<T> action)
        {
            return self.ContinueWith(t => action(t.Result), TaskContinuationOptions.OnlyOnRanToCompletion);
        }
    }
}
