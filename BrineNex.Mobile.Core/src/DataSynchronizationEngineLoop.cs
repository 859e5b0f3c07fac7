/*
 * Runs the registered synchronization executors in a long-running background task. About once a
 * second it takes a zone-0 snapshot of the app state. When the user is authenticated and a gateway
 * is selected, it runs each executor in order of priority and then waits a further two seconds.
 * Disposing cancels the shared token that the delays and the executors receive.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using UtilsLite.Patterns;

namespace BrineNex.Mobile.Core
{
    public class DataSynchronizationEngineLoop : DisposableObject, IDataSynchronizationEngineLoop
    {
        private readonly CancellationTokenSource m_cancellationTokenSource = new CancellationTokenSource();
        private readonly CancellationToken m_cancellationToken;

        public readonly InjectableList<IDataSynchronizationExecutor> Executors =
            new InjectableList<IDataSynchronizationExecutor>();

        public readonly Injectable<ReadOnlyAppState> AppState = new Injectable<ReadOnlyAppState>();

        public DataSynchronizationEngineLoop()
        {
            m_cancellationToken = m_cancellationTokenSource.Token;
            // Executors and AppState are filled from the global resolver here, so they are ready
            // before Run.
            this.InjectProperties(InjectableBase.DependencyResolver.Value);
        }

        public void Run()
        {
            Check.That<PreCondition>().WithId("710201000644").IsTrue(!Disposed);

            Logger.WriteDebug("DataSynchronizationEngineLoop running");

            Task.Factory.StartNew(async () =>
                {
                    while (!m_cancellationToken.IsCancellationRequested)
                    {
                        await TaskEx.Delay(1000, m_cancellationToken);

                        var snapshot = AppState.Value.TakeSnapshot(0);
                        if (snapshot.AppOptions.DisableBackgroundDataSync)
                        {
                            // Leaves the loop for good: this task does not resume when the option
                            // is cleared, and only a new Run call starts another.
                            break;
                        }

                        if (snapshot.AuthToken.Authenticated && snapshot.HasCurrentGateway)
                        {
                            // Sorted by ascending priority value; executors with equal priority
                            // keep their list order.
                            var executors = Executors.Value.OrderBy(x => x.Priority);
                            foreach (var executor in executors)
                            {
                                try
                                {
                                    // A cancelled or failing executor does not stop the pass:
                                    // cancellations are ignored, other errors go to
                                    // ExceptionManager, and the next executor still runs.
                                    await executor.Execute(snapshot, m_cancellationToken);
                                }
                                catch (TaskCanceledException)
                                {
                                }
                                catch (Exception ex)
                                {
                                    ExceptionManager.Manage(ex);
                                }
                            }

                            await TaskEx.Delay(2000, m_cancellationToken);
                        }
                    }

                    Logger.WriteDebug("DataSynchronizationEngineLoop exited");
                }, m_cancellationToken, TaskCreationOptions.LongRunning, TaskScheduler.Default);
        }

        protected override void _DoDispose(bool disposing)
        {
            if (disposing && !Disposed)
            {
                m_cancellationTokenSource.Cancel();
            }
        }
    }
}
