/*
 * Builds an async operation from a cancellation token and the caller's arguments.
 */
using BrineNex.Mobile.Core.Operations;
using System.Threading;

namespace BrineNex.Mobile.Presentation
{
    public interface IAsyncOperationFactory
    {
        AsyncOperationBase CreateAsyncOperation(CancellationToken cancellationToken, params object[] args);
    }
}
