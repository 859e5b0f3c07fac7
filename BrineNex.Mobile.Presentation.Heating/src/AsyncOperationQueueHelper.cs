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

        /// <summary>
        /// Adds the operation: with forceRunAsyncOp it runs at once, outside the queue; otherwise
        /// it is queued. The task ends when the operation has ended.
        /// </summary>
        public static Task AddError(this IAsyncOperationQueue self, AsyncOperationBase operation, bool forceRunAsyncOp)
        {
            if (forceRunAsyncOp)
                return operation.RunAsync();

            self.Enqueue(operation);
            return operation.Task;
        }

        /// <summary>
        /// Throws the exception the operation ended with, if any.
        /// </summary>
        public static void ThrowIfError(this AsyncOperationBase operation)
        {
            if (operation.Exception != null)
                throw operation.Exception;
        }
    }
}
