// Stand-in host API (no Android counterpart): the one UI thread that RunOnUiThread, Handler.Post
// and the main looper run on. The host pumps it.
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace Android.StandIn
{
    public static class UiThread
    {
        static readonly BlockingCollection<Action> ms_queue = new BlockingCollection<Action>();
        static int ms_threadId = -1;

        /// <summary>The calling thread becomes the UI thread (awaits resume on it).</summary>
        public static void Attach()
        {
            ms_threadId = Environment.CurrentManagedThreadId;
            SynchronizationContext.SetSynchronizationContext(Context);
        }

        public static readonly SynchronizationContext Context = new UiSynchronizationContext();

        public static bool IsUiThread => ms_threadId == Environment.CurrentManagedThreadId;

        public static void Post(Action action) => ms_queue.Add(action);

        /// <summary>Runs the action now when called on the UI thread, else queues it.</summary>
        public static void Run(Action action)
        {
            if (IsUiThread) action();
            else Post(action);
        }

        /// <summary>Runs the queued work, waiting up to timeout for more; false when nothing came.</summary>
        public static bool Pump(TimeSpan timeout)
        {
            if (ms_threadId < 0) Attach();
            if (!ms_queue.TryTake(out var action, timeout)) return false;
            action();
            return true;
        }

        /// <summary>Runs queued work until the queue stays empty for quietTime.</summary>
        public static void RunUntilIdle(TimeSpan quietTime)
        {
            while (Pump(quietTime)) { }
        }

        public static void RunUntilIdle() => RunUntilIdle(TimeSpan.FromMilliseconds(200));

        sealed class UiSynchronizationContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => UiThread.Post(() => d(state));
            public override void Send(SendOrPostCallback d, object state) => UiThread.Run(() => d(state));
            public override SynchronizationContext CreateCopy() => this;
        }
    }
}
