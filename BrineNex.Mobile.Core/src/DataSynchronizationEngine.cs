/*
 * Runs a background data sync loop while the app is in the foreground and no pause is outstanding.
 * Foreground and background events call Start and Stop. Pause hands out a disposable token, and
 * while any token is outstanding the loop stays stopped. Disposing the last token restarts the
 * loop, but only if Start is still in effect. Every change to the loop, the started flag and the
 * pause set happens under m_locker, so these calls may come from any thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BrineNex.Mobile.Core.Infrastructure;
using BrineNex.Mobile.Core.Operations;
using BrineNex.Mobile.Core.Services;
using BrineNex.Mobile.Entities.Repos;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;

#pragma warning disable LockThisRule // Lock this

namespace BrineNex.Mobile.Core
{
    public class DataSynchronizationEngine : DiagnosableObject,
        IDataSynchronizationEngine
    {
        private readonly ReadOnlyAppState m_appState;
        private readonly IPlantService m_plantService;
        private readonly IZoneService m_zoneService;
        private readonly ITimeProgService m_timeProgService;
        private readonly IReportService m_reportService;
        private readonly IDatabase m_database;
        private readonly IAppEnvironment m_appEnvironment;

        /// <summary>
        /// The running loop; null while stopped or paused.
        /// </summary>
        private IDataSynchronizationEngineLoop m_impl;

        private readonly object m_locker = new object();
        /// <summary>
        /// Each Pause adds its own new object, so tokens are told apart and removing the same one
        /// twice has no further effect.
        /// </summary>
        private readonly HashSet<object> m_pauseRequests = new HashSet<object>();
        /// <summary>
        /// Records that Start was asked for, even while paused, so the last resume knows whether to
        /// restart.
        /// </summary>
        private bool m_started;
        private readonly IAsyncOperationQueue m_operationQueue;

        public DataSynchronizationEngine(ReadOnlyAppState appState, IPlantService plantService, IZoneService zoneService, ITimeProgService timeProgService, IReportService reportService, IDatabase database, IAppForegroundStateManager appForegroundStateManager, IAppEnvironment appEnvironment, IAsyncOperationQueue operationQueue)
        {
            Check.That<PreCondition>().WithId("710201000627").IsNotNull(appState).
                                       WithId("710201000628").IsNotNull(plantService).
                                       WithId("710201000629").IsNotNull(zoneService).
                                       WithId("710201000630").IsNotNull(timeProgService).
                                       WithId("710201000631").IsNotNull(reportService).
                                       WithId("710201000632").IsNotNull(database).
                                       WithId("710201000633").IsNotNull(appForegroundStateManager).
                                       WithId("710201000634").IsNotNull(appEnvironment).
                                       WithId("160504182654").IsNotNull(operationQueue);
            m_appState = appState;            
            m_plantService = plantService;
            m_zoneService = zoneService;
            m_timeProgService = timeProgService;
            m_reportService = reportService;
            m_database = database;
            m_appEnvironment = appEnvironment;
            m_operationQueue = operationQueue;
            appForegroundStateManager.SentToBackground += _Handle_AppForegroundStateManager_SentToBackground;
            appForegroundStateManager.SentToForeground += _Handle_AppForegroundStateManager_SentToForeground;
        }

        private void _Handle_AppForegroundStateManager_SentToForeground(object sender, EventArgs e)
        {
            Start();
        }

        private void _Handle_AppForegroundStateManager_SentToBackground(object sender, EventArgs e)
        {
            Stop();
        }

        /// <summary>
        /// Any existing loop is disposed before a new one is made, so at most one runs at a time;
        /// callers already hold m_locker.
        /// </summary>
        private void _Start()
        {
            if (m_impl != null)
            {
                m_impl.Dispose();
            }
            m_impl = new DataSynchronizationEngineLoop();
            m_impl.Run();
        }

        private void _Stop()
        {
            if (m_impl != null)
            {
                m_impl.Dispose();
                m_impl = null;                
            }            
        }


        public void Start()
        {
            lock (m_locker)
            {
                m_started = true;
                // Start during a pause only sets m_started; the loop starts later, when the last
                // pause token is disposed.
                if (m_pauseRequests.Any())
                {
                    return;
                }
                _Start();
            }
        }

        public void Stop()
        {
            lock (m_locker)
            {
                m_started = false;
                // Clearing the set means tokens handed out earlier find nothing to remove when
                // disposed, so none of them can restart the loop after Stop.
                m_pauseRequests.Clear();
                _Stop();
            }
        }

        public IDisposable Pause()
        {
            lock (m_locker)
            {
                var pauseRequest = new object();
                m_pauseRequests.Add(pauseRequest);
                // The loop stops at once, whether or not Start was ever called.
                _Stop();
                return DisposableAction.Create(() =>
                {

                },
                () =>
                {
                    // This delegate takes m_locker on its own before it reads the shared state.
                    bool resume;
                    lock (m_locker)
                    {
                        resume = m_pauseRequests.Remove(pauseRequest);
                        if(m_started)
                        {
                            // Example: with the engine started and pauses A and B taken, disposing
                            // A leaves B, so nothing starts; disposing B empties the set and
                            // starts the loop; disposing B again removes nothing, so nothing
                            // restarts.
                            if (resume && m_pauseRequests.IsEmpty())
                            {
                                Logger.WriteDebug("Resuming DataSynchronizationEngine");
                                _Start();
                            }
                        }                        
                    }                    
                });
            }
        }
    }
}
