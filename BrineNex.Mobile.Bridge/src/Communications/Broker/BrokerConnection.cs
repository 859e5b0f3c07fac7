/*
 * Keeps one SignalR client connection to a message broker and turns its traffic into typed events.
 * ConnectAsync builds the connection on first use, tagging it with headers for role, gateway and
 * auth token, and starts it over long polling. DisconnectAsync detaches the handlers and stops the
 * connection. Incoming text is parsed into broker messages, pings are answered, and each valid
 * message goes out through MessageReceived, while ConnectionStateChanged reports only settled
 * states. m_locker guards creating and destroying m_connection, but Connected and Send read it
 * without the lock.
 */
#region Using Directives

using System;
using System.Threading.Tasks;
using BrineNex.Common.Communications.Broker;
using BrineNex.Mobile.Communications;
using BrineNex.Mobile.Communications.Broker;
using Microsoft.AspNet.SignalR.Client;
using Microsoft.AspNet.SignalR.Client.Transports;
using Newtonsoft.Json;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using UtilsLite.Messaging;

#endregion

namespace BrineNex.Mobile.Bridge.Communications.Broker
{
    public class BrokerConnection : DiagnosableObject, IBrokerConnection
    {
        #region Fields

        private readonly IBrokerConnectionSettings m_settings;
        /// <summary>
        /// Bounds how long Stop may block when the connection is destroyed.
        /// </summary>
        private readonly TimeSpan m_disconnectTimeout = TimeSpan.FromSeconds(2);
        private readonly IMessageParser m_messageParser;
        private readonly object m_locker = new object();

        // Mutable:
        private Connection m_connection;

        #endregion


        #region Construction

        public BrokerConnection(IBrokerConnectionSettings settings, IMessageParser messageParser)
        {
            Check.That<PreCondition>().WithId("710201001235").IsNotNull(settings);
            Check.That<PreCondition>().WithId("710201001236").IsNotNull(messageParser);

            m_settings = settings;
            m_messageParser = messageParser;
        }

        #endregion


        #region Methods

        private Connection _CreateConnection(AuthToken authToken, string gatewayId)
        {
            // The gateway id and token are fixed into headers here. Later ConnectAsync calls with
            // other values keep using them until the connection is destroyed.
            Check.That<PreCondition>()
                .WithId("150211085908")
                .IsNotNullOrEmpty(gatewayId)
                .WithId("150211085920")
                .IsNotNull(authToken)
                .WithId("150211085931")
                .IsTrue(authToken.Authenticated);

            string url = m_settings.BrokerUrl;
            var connection = new Connection(url);
            connection.Headers.Add("ar.role", "sub"); // Endpoint is "sub"
            connection.Headers.Add("ar.app", "true"); // Client is app
            connection.Headers.Add("ar.gateway", gatewayId); // Represents gateway this mobile device is connecting to
            connection.Headers.Add("ar.authToken", (string)authToken); // AuthToken which identifies user
            connection.TransportConnectTimeout = TimeSpan.FromSeconds(20);
            connection.Received += _Handle_Connection_Received; // Message received
            connection.StateChanged += _Handle_Connection_StateChanged; // State changed

            return connection;
        }

        private void _ThreadSafeDestroyConnection()
        {
            lock (m_locker)
            {
                if (m_connection == null)
                    return;

                // Handlers are detached before Stop, so the closing state change and any late data
                // raise no events from this instance.
                m_connection.Received -= _Handle_Connection_Received;
                m_connection.StateChanged -= _Handle_Connection_StateChanged;
                m_connection.Stop(m_disconnectTimeout); // "Disconnect" does not exist for clients anymore
                m_connection = null;
            }
        }

        /// <summary>
        /// Data that fails to parse, or parses to something other than a BrokerMessage, is only
        /// logged and dropped.
        /// </summary>
        private async void _Handle_Connection_Received(string data)
        {
            // Parse:
            MessageBase message = m_messageParser.TryParse(data, JsonConvert.DeserializeObject);
            if (message == null)
            {
                Logger.WriteDebug("Invalid data received: {0}".FormatMe(data));
                return;
            }

            var baseMessage = message as BrokerMessage;
            if (baseMessage == null)
            {
                Logger.WriteDebug("Invalid data received: {0}".FormatMe(data));
                return;
            }

            Logger.WriteInfo("Broker message \"{0}\" received".FormatMe(message.GetType().GetSimpleName()));

            // A PingRequest is answered after the delay and is then still raised through
            // MessageReceived like any other message.
            if (message is PingRequest)
            {
                await Task.Delay(300); // Helps to avoid packet drops
                await Send(new PingReply());
            }

            // Fire event for BrokerMessage:
            EventHandler<EventArgs<BrokerMessage>> evt = MessageReceived;
            if (evt != null)
                evt(this, (EventArgs<BrokerMessage>)baseMessage);
        }

        private void _Handle_Connection_StateChanged(StateChange obj)
        {
            // Transitional states are filtered out, so listeners get true on Connected and false
            // on any other settled state, such as Disconnected.
            if (obj.NewState == ConnectionState.Connecting || obj.NewState == ConnectionState.Reconnecting)
                return;

            EventHandler<EventArgs<bool>> evt = ConnectionStateChanged;
            if (evt != null)
                evt(this, new EventArgs<bool>(obj.NewState == ConnectionState.Connected));
        }

        #endregion


        #region IBrokerConnection Members

        public Task ConnectAsync(AuthToken authToken, string gatewayId)
        {
            Check.That<PreCondition>().WithId("710201001238").IsNotNull(authToken);
            Check.That<PreCondition>().WithId("710201001239").IsNotNullOrEmpty(gatewayId);

            lock (m_locker)
            {
                // An existing connection is reused whatever token and gateway are passed now. A
                // new one is built only after DisconnectAsync has cleared the field.
                if (m_connection == null)
                    m_connection = _CreateConnection(authToken, gatewayId);

                // When already connected this returns a completed task, so repeated calls do not
                // restart the connection.
                if (m_connection.State == ConnectionState.Connected)
                    return Task.FromResult<int>(0);

                // Connect via long polling, because some networks are having troubles with websockets
                Task task = m_connection.Start(new LongPollingTransport());
                return task;
            }
        }

        /// <summary>
        /// Does nothing once the connection is cleared, so a connection that dropped or is still
        /// connecting is destroyed here too.
        /// </summary>
        public async Task DisconnectAsync()
        {
            if (m_connection == null)
                return;

            Action action = _ThreadSafeDestroyConnection;
            // Stop blocks for up to m_disconnectTimeout, so it runs on its own long-running thread
            // while the caller awaits.
            await Task.Factory.StartNew(action, TaskCreationOptions.LongRunning);
        }

        public bool Connected
        {
            get
            {
                // The field is read once into a local, so a concurrent destroy that sets it to
                // null cannot cause a null dereference between the check and the state read.
                Connection connection = m_connection;

                if (connection == null)
                    return false;

                bool result = connection.State == ConnectionState.Connected;

                return result;
            }
        }

        public event EventHandler<EventArgs<bool>> ConnectionStateChanged;
        public event EventHandler<EventArgs<BrokerMessage>> MessageReceived;

        public Task Send<TMessage>(TMessage message) where TMessage : BrokerMessage
        {
            Check.That<PreCondition>().WithId("710201001240").IsNotNull(message);

            // While not connected the message is dropped and a completed task is returned, so
            // callers cannot tell it was not sent.
            if (Connected == false)
            {
                return Task.FromResult<int>(0);
            }

            var envelope = MessageEnvelope.Create(message); // Will wrap our chat message into envelope
            string serialized = JsonConvert.SerializeObject(envelope, Formatting.None); // Will convert to string
            return m_connection.Send(serialized);
        }

        #endregion
    }
}
