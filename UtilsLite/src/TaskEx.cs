// Stand-in for TaskEx of the async targeting pack (Microsoft.Bcl.Async), which is not served
// for net10.0: the same calls, answered by Task.
namespace System.Threading.Tasks
{
    /// <summary>
    /// Declared in System.Threading.Tasks, so code that imports that namespace reaches TaskEx with
    /// no further using. Every member passes its arguments unchanged to the matching Task method.
    /// </summary>
    public static class TaskEx
    {
        public static Task Delay(int millisecondsDelay)
        {
            return Task.Delay(millisecondsDelay);
        }

        public static Task Delay(int millisecondsDelay, CancellationToken cancellationToken)
        {
            // If the token is canceled before the delay ends, the task completes as canceled, and
            // awaiting it throws TaskCanceledException.
            return Task.Delay(millisecondsDelay, cancellationToken);
        }

        public static Task Delay(TimeSpan delay)
        {
            return Task.Delay(delay);
        }

        public static Task Delay(TimeSpan delay, CancellationToken cancellationToken)
        {
            return Task.Delay(delay, cancellationToken);
        }

        public static Task<TResult> FromResult<TResult>(TResult result)
        {
            return Task.FromResult(result);
        }

        public static Task Run(Action action)
        {
            return Task.Run(action);
        }

        public static Task Run(Action action, CancellationToken cancellationToken)
        {
            return Task.Run(action, cancellationToken);
        }

        public static Task<TResult> Run<TResult>(Func<Task<TResult>> function)
        {
            // This Task.Run overload unwraps the inner task, so the result completes when the task
            // the function returns completes, not when the function itself returns.
            return Task.Run(function);
        }
    }
}
