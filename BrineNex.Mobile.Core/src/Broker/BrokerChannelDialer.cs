/*
 * Keeps the broker connection open for the current gateway by retrying from a timer. ConnectAsync
 * only starts the timer. On each Elapsed event, _ConnectImpl does nothing if demo mode or Pause is
 * set, or if the connection is already up for the same gateway with an authenticated token.
 * Otherwise it drops the old connection and connects again. A flag set under a monitor on the
 * timer stops ticks from overlapping. DisconnectAsync stops the timer and waits for that flag to
 * clear before it disconnects.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Mobile.Communications;
using BrineNex.Mobile.Communications.Broker;
using BrineNex.Mobile.Core.Configuration;
using UtilsLite;
using UtilsLite.Extensions;
using UtilsLite.Diagnostics;
using UtilsLite.Threading;

namespace BrineNex.Mobile.Core.Broker
{
    public class BrokerChannelDialer : DiagnosableObject,
        IBrokerChannelDialer
    {
        private readonly IBrokerConnection m_connection;
        private readonly ReadOnlyAppState m_appState;        
        private readonly UtilsLite.Threading.ITimer m_reconnectTimer;

        private bool m_handlingTimeElapsedEvent;

        /// <summary>
        /// Gateway id of the last successful connect; _ConnectImpl compares it with the current one
        /// to detect a gateway change.
        /// </summary>
        private string m_gatewayId;

        public BrokerChannelDialer(IBrokerConnection connection, ReadOnlyAppState appState, IAppSettings appSettings)
        {            
            Check.That<PreCondition>().WithId("710201000705").IsNotNull(connection);
            Check.That<PreCondition>().WithId("710201000706").IsNotNull(appState);
            Check.That<PreCondition>().WithId("710201000707").IsNotNull(appSettings);
            m_connection = connection;            
            m_appState = appState;            

            // The interval comes from AppSettings.AutoReconnectDelay, which is 200 ms in the
            // AppSettings class.
            m_reconnectTimer = new TimerImpl((int)appSettings.AutoReconnectDelay.TotalMilliseconds);
            m_reconnectTimer.Elapsed += _Handle_ReconnectTimer_Elapsed;
        }

        private async Task _ConnectImpl()
        {            
            if (m_appState.DemoMode || Pause) return;

            var gatewayId = m_appState.CurrentGatewayId;

            if (m_connection.Connected && gatewayId == m_gatewayId && m_appState.AuthToken.Authenticated)
                return;

            try
            {
                // Any old connection is dropped first. Failures go to ExceptionManager so that a
                // new connect is still tried.
                await m_connection.DisconnectAsync();
            }
            catch (Exception ex)
            {
                ExceptionManager.Manage(ex);
            }
            
            if (!m_appState.AuthToken.Authenticated) return;

            if (gatewayId.IsNullOrBlank()) return;

            Logger.WriteInfo("Connecting to Broker...");
            try
            {
                await m_connection.ConnectAsync(m_appState.AuthToken, gatewayId);
                if (m_connection.Connected)
                {
                    // Recorded only on success, so after a failed attempt the next tick sees a
                    // mismatch and tries again.
                    m_gatewayId = gatewayId;
                    Logger.WriteInfo("Connected with Broker");
                }
                else
                {
                    Logger.WriteWarning("Disconnected from Broker");    
                }                
            }
            catch (Exception ex)
            {
                ExceptionManager.Manage(ex);
                Logger.WriteWarning("Disconnected from Broker");
            }
        }

        private async void _Handle_ReconnectTimer_Elapsed(object sender, EventArgs e)
        {
            bool mustReleaseLock = false;
            try
            {
                // The lock covers only the test and set of the flag, and it is released before the
                // await, because Monitor must be exited on the thread that entered it. A tick that
                // arrives while one is running returns at once.
                Monitor.Enter(m_reconnectTimer, ref mustReleaseLock);
                if (m_handlingTimeElapsedEvent) return;
                m_handlingTimeElapsedEvent = true;
            }
            finally
            {
                if (mustReleaseLock)
                    Monitor.Exit(m_reconnectTimer);
            }

            try
            {
                await _ConnectImpl();
            }
            finally
            {
                // Cleared in finally so an exception in _ConnectImpl neither blocks later ticks
                // nor leaves DisconnectAsync waiting forever.
                m_handlingTimeElapsedEvent = false;
            }            
        }

        public bool Pause { get; set; }

        Task IBrokerChannelDialer.ConnectAsync()
        {
            m_reconnectTimer.Start();
            // Returns an already completed task; the actual connect happens on later timer ticks.
            return TaskEx.FromResult(0);
        }

        async Task IBrokerChannelDialer.DisconnectAsync()
        {
            m_reconnectTimer.Stop();
            // Polls every 100 ms until an in-flight tick finishes, so its connect cannot race the
            // disconnect below.
            while (m_handlingTimeElapsedEvent)
            {
                await TaskEx.Delay(100);
            }
            try
            {
                await m_connection.DisconnectAsync();
            }
            catch (Exception ex)
            {
                ExceptionManager.Manage(ex);
            }            
        }        
    }
}
