using System;
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Mobile.Core.Operations;

namespace BrineNex.Mobile.Presentation.Heating
{
    /// <summary>
    /// Queues an operation and calls back once it has ended, on the caller's synchronization
    /// context (the main thread of a screen) when there is one.
    /// </summary>
    public static class AsyncOperationQueueHelper
    {
        public static void Enqueue(this IAsyncOperationQueue self, AsyncOperationBase operation, Action<AsyncOperationBase> onCompleted)
        {
            var scheduler = SynchronizationContext.Current != null
                ? TaskScheduler.FromCurrentSynchronizationContext()
                : TaskScheduler.Default;

            self.Enqueue(operation);
            operation.Task.ContinueWith(_ => onCompleted(operation), scheduler);
        }
    }
}
