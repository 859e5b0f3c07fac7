/*
 * Awaits the operation and, while mustRetry holds for the result, tries remain and no cancellation
 * is requested, logs the failure, waits and tries again. The last result is always returned, never
 * thrown, even when cancellation cuts a wait short.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;

namespace UtilsLite
{
    /// <summary>
    /// Runs an operation until it succeeds, up to retryCount more times, waiting between tries a
    /// growing delay (100 ms, doubled each time) that never exceeds maxRetryDelayMs.
    /// </summary>
    public static class RetryHelper
    {
        public static async Task<TResult> RunAndRetry<TResult>(
            Func<Task<TResult>> operation,
            CancellationToken cancellationToken,
            int retryCount,
            int maxRetryDelayMs,
            Func<TResult, bool> mustRetry = null,
            string loggingSeed = null)
            where TResult : IResult
        {
            Check.That<PreCondition>().WithId("170601101010").IsNotNull(operation);

            // By default a null result, or one whose Success is false, is retried.
            mustRetry = mustRetry ?? (x => x == null || !x.Success);
            // The first wait is 100 ms, or the cap if that is lower; a cap of 500 gives waits of
            // 100, 200, 400 and 500.
            var delayMs = Math.Min(100, maxRetryDelayMs);
            var attempt = 0;
            while (true)
            {
                attempt++;
                var result = await operation().ConfigureAwait(false);
                // Testing attempt > retryCount allows retryCount + 1 calls in all; with a
                // retryCount of 0, the first result is returned at once.
                if (!mustRetry(result) || attempt > retryCount || cancellationToken.IsCancellationRequested)
                {
                    return result;
                }
                Logger.WriteInfo("{0}: attempt #{1} failed, retrying".FormatMe(loggingSeed ?? "RunAndRetry", attempt));
                try
                {
                    await Task.Delay(delayMs, cancellationToken).ConfigureAwait(false);
                }
                catch (OperationCanceledException)
                {
                    return result;
                }
                delayMs = Math.Min(delayMs * 2, maxRetryDelayMs);
            }
        }
    }
}
