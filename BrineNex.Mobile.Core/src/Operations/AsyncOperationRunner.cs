/*
 * Implements the runner by returning the operation's own RunAsync task, so callers see that run's
 * completion, cancellation or fault directly.
 */
namespace BrineNex.Mobile.Core.Operations
{
    using System.Threading.Tasks;
    using UtilsLite;
    using UtilsLite.Patterns;
    using UtilsLite.Extensions;
    using UtilsLite.Diagnostics;


    public class AsyncOperationRunner : IAsyncOperationRunner
    {
        public Task RunAsync(AsyncOperationBase operation)
        {
            return operation.RunAsync();
        }

    }
}
