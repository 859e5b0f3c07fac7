using System.Threading;

namespace UtilsLite.Extensions
{
    public static class CancellationTokenSourceEx
    {
        /// <summary>
        /// Cancels the source after the given milliseconds; returns it for chaining.
        /// </summary>
        public static CancellationTokenSource WithTimeout(this CancellationTokenSource self, int millisecs)
        {
            self.CancelAfter(millisecs);
            return self;
        }
    }
}
