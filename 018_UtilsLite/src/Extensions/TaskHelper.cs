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
    }
}
