/*
 * Android service that ties the async operation queue's lifetime to the service. The queue starts
 * in OnCreate and stops in OnDestroy. OnBind returns null, so clients cannot bind to the service;
 * they can only start it.
 */
using Android.App;
using Android.Runtime;
using BrineNex.Mobile.Core.Operations;
using UtilsLite.Diagnostics;
using UtilsLite.Patterns;
using UtilsLite;
using UtilsLite.Extensions;
using BrineNex.Mobile.Core;
using Android.Content;
using Android.OS;

namespace BrineNex.Mobile.Infrastructure
{
    /// <summary>
    /// async operation queue service class
    /// </summary>
    [Service(Exported = true)]
    public class AsyncOperationQueueService : Service
    {

        readonly Injectable<IAsyncOperationQueue> m_asyncOperationQueue = new Injectable<IAsyncOperationQueue>();

        public override IBinder OnBind(Intent intent)
        {
            return null;
        }

        public override void OnCreate()
        {
            base.OnCreate();
            // Runs after the base call, so the service is fully created before the queue starts.
            m_asyncOperationQueue.Value.Start();
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            m_asyncOperationQueue.Value.Stop();
        }

        public override StartCommandResult OnStartCommand(Intent intent, [GeneratedEnum] StartCommandFlags flags, int startId)
        {
            // NotSticky: if the system kills the service, it is not recreated unless it is started
            // again, so the queue stays stopped until then.
            return StartCommandResult.NotSticky;
        }

    }

}
