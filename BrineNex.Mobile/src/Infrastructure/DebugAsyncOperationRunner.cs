/*
 * Runs an asynchronous operation on the UI thread of the activity that the ActivityManager reports
 * as current, and hands it to the wrapped runner when there is no current activity. On the
 * UI-thread path, a TaskCompletionSource turns the posted callback back into an awaitable task.
 * Callers get one Task either way, and it carries the operation's exception if the operation
 * fails.
 */
using System.Threading.Tasks;
using BrineNex.Mobile.Core.Operations;
using UtilsLite.Diagnostics;

namespace BrineNex.Mobile.Infrastructure
{
    //! Runs operations on the UI thread of the current activity if there is one, else delegates to the wrapped runner
    public class DebugAsyncOperationRunner : IAsyncOperationRunner
    {
        private readonly ActivityManager m_activityManager;
        private readonly IAsyncOperationRunner m_operationRunner;

        //--------------------------------------------------------------------
        public DebugAsyncOperationRunner(ActivityManager activityManager,
                                         IAsyncOperationRunner operationRunner)
        {
            Check.That<PreCondition>()
                .WithId("160429124946").IsNotNull(activityManager)
                .WithId("160429124959").IsNotNull(operationRunner);

            m_activityManager = activityManager;
            m_operationRunner = operationRunner;
        }

        //--------------------------------------------------------------------
        public Task RunAsync(AsyncOperationBase operation)
        {
            var activity = m_activityManager.CurrentActivity;
            if (activity == null)
            {
                return m_operationRunner.RunAsync(operation);
            }
            // RunOnUiThread takes a plain Action, so the async lambda below cannot be awaited by
            // the caller. This source completes the returned Task when the operation ends, and its
            // int result is never read.
            var tcs = new TaskCompletionSource<int>();
            activity.RunOnUiThread(async () =>
            {
                try
                {
                    await operation.RunAsync();
                    tcs.TrySetResult(0);
                }
                catch (System.Exception ex)
                {
                    tcs.TrySetException(ex);
                }
            });
            return tcs.Task;
        }
    };
}
