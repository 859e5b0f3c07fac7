/*
 * Keeps one SignalR client connection to the broker, created on the first connect with gateway and
 * auth-token headers and started over long polling, and removed again on disconnect. Outgoing
 * messages are wrapped in an envelope, turned into JSON and sent only while the connection is
 * connected. Incoming text is parsed into a BrokerMessage and raised through MessageReceived.
 * State changes other than connecting and reconnecting reach ConnectionStateChanged as a connected
 * flag. Creating and destroying the connection both lock m_locker around m_connection, while Send
 * and Connected read a local copy of the field without locking.
 */
using System;
using System.Threading.Tasks;
using BrineNex.Common.Communications.Broker;
using BrineNex.Mobile.Communications;
using BrineNex.Mobile.Communications.Broker;
using JetBrains.Annotations;
using Microsoft.AspNet.SignalR.Client;
using Microsoft.AspNet.SignalR.Client.Http;
using Microsoft.AspNet.SignalR.Client.Transports;
using Newtonsoft.Json;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using UtilsLite.Messaging;
using UtilsLite.Patterns;

namespace BrineNex.Mobile.Bridge.Communications
{
  public class BrokerConnection
    : DiagnosableObject, IBrokerConnection
  {        
    public readonly Injectable<IBrokerConnectionSettings> Settings =
      new Injectable<IBrokerConnectionSettings>();

    public readonly Injectable<IMessageParser> MessageParser = 
      new Injectable<IMessageParser>();

    public event EventHandler<EventArgs<bool>> ConnectionStateChanged;

    public event EventHandler<EventArgs<BrokerMessage>> MessageReceived;
        
    public async Task Send<TMessage>([NotNull] TMessage message)
      where TMessage : BrokerMessage
    {
      // Check arguments.
      Check.That<PreCondition>().WithId("710201001240").IsNotNull(message);

      // Create message envelope.
      var _envelope = MessageEnvelope.Create(message);

      // Serialize message envelope.
      var _serializer = JsonGen.JsonSerializerRegistry.Serializer;
      // The generated serializer is used when it supports the envelope's runtime type; otherwise
      // Json.NET writes it without indentation.
      var _json =
        _serializer.CanSerialize(_envelope.GetType()) ?
          _serializer.Serialize(_envelope, false) :
            JsonConvert.SerializeObject(_envelope, Formatting.None);

      // Send message.
      var _connection = m_connection;
      // When there is no connection or it is not connected, the message is dropped and the
      // returned task still completes normally.
      if (_connection != null && _connection.State == ConnectionState.Connected)
      {
        try
        {
          await _connection.Send(_json);  
        }
        catch (Exception _exception)
        {
          // Send failures are handled here, so awaiting Send does not fault when the transport
          // fails.
          ExceptionManager.Manage(_exception);
        }
      }
    }
    
    /// <summary>
    /// authToken and gatewayId are only used when no connection exists yet; later calls reuse the
    /// existing connection and its original headers. When already connected, an already completed
    /// task is returned; otherwise the task from Start is returned. The lock covers creating and
    /// starting the connection but not waiting for that task.
    /// </summary>
    public Task ConnectAsync([NotNull] AuthToken authToken, [NotNull] string gatewayId)
    {
      // Check arguments.
      Check.That<PreCondition>().WithId("710201001238").IsNotNull(authToken);
      Check.That<PreCondition>().WithId("710201001239").IsNotNullOrEmpty(gatewayId);        
            
      lock (m_locker)
      {
        // Create connection, if it does not exist.
          if (m_connection == null)
            m_connection = _CreateConnection(authToken, gatewayId);

        // Check connection.
        if (m_connection.State == ConnectionState.Connected)
          return Task.FromResult(0);

        // Connect.
        return m_connection.Start(new LongPollingTransport());
      }
    }

    /// <summary>
    /// The null check here is only a shortcut, because _ThreadSafeDestroyConnection checks again
    /// under the lock. Stop may block for up to m_disconnectTimeout, so it runs on a long-running
    /// task rather than on the caller's thread.
    /// </summary>
    public async Task DisconnectAsync()
    {
        // Connection is already cleared.
        if (m_connection == null)
            return;
       
        // Disconnect.
        await Task.Factory.StartNew(_ThreadSafeDestroyConnection, TaskCreationOptions.LongRunning);
    }

    public bool Connected
    { 
        get
        {
            var _connection = m_connection;
            return _connection != null && _connection.State == ConnectionState.Connected; 
        } 
    }

    private Connection _CreateConnection(
      AuthToken authToken, string gatewayId)
    {
        // Check arguments.
        Check.That<PreCondition>().WithId("150211085908").IsNotNullOrEmpty(gatewayId);
        Check.That<PreCondition>().WithId("150211085920").IsNotNull(authToken);
        // Creation fails the precondition unless the token is authenticated, so ConnectAsync with
        // an unauthenticated token throws before any connection is stored.
        Check.That<PreCondition>().WithId("150211085931").IsTrue(authToken.Authenticated);

        // Create anew connection.
        var _connection =
            new Connection(Settings.Value.BrokerUrl)
            {
                Headers =
            {
              { "ar.role", "sub" },
              { "ar.app", "true" },
              { "ar.gateway", gatewayId },
              { "ar.authToken", (string)authToken }
            },
                TransportConnectTimeout = TimeSpan.FromSeconds(20)
            };

        // Register handlers.
        _connection.Received += _Handle_Connection_Received;
        _connection.StateChanged += _Handle_Connection_StateChanged;

        // Return.
        return _connection;
    }

    /// <summary>
    /// Handlers are removed before Stop, so state changes raised while stopping are not forwarded
    /// as ConnectionStateChanged.
    /// </summary>
    private void _ThreadSafeDestroyConnection()
    {
        // Eventually disconnect.
        lock (m_locker)
        {
            // Get connection.
            var _connection = m_connection;
            if (_connection == null)
                return;

            // Unregister from old connection.
            _connection.Received -= _Handle_Connection_Received;
            _connection.StateChanged -= _Handle_Connection_StateChanged;

            // Try to stop connection.
            try { _connection.Stop(m_disconnectTimeout); }
            catch (Exception _exception)
            {
                // Even when Stop throws, m_connection is cleared below, so the next ConnectAsync
                // builds a new connection.
                ExceptionManager.Manage(_exception);
            }

            // Clear connection.
            m_connection = null;
        }
    }

    /// <summary>
    /// Passed to the message parser as its deserialization callback; it prefers the generated
    /// parser for types it supports and falls back to Json.NET otherwise.
    /// </summary>
    public object _DeserializeObject(string value, Type type)
    {
        // Get parser.
        var _parser = JsonGen.JsonParserRegistry.Parser;
        if (_parser.CanParse(type))
            return _parser.Parse(value, type);

        // Standard.
        return JsonConvert.DeserializeObject(value, type);
    }
    
    private void _Handle_Connection_Received([NotNull] string data)
    {
      // Parse message.
        var _message = MessageParser.Value.TryParse(data, _DeserializeObject);
        // Data is dropped with a debug log when the parser returns null or when the result is not
        // a BrokerMessage.
        if (_message == null)
        {
            Logger.WriteDebug("Invalid data received: {0}", data);
            return;
        }

      // Cast to broker message.
      var _brokerMessage = _message as BrokerMessage;
      if (_brokerMessage == null)
      {
        Logger.WriteDebug("Invalid data received: {0}", data);
        return;
      }

      // Log.
      Logger.WriteInfo("Broker message \"{0}\" received", _message.GetType().GetSimpleName());

      // Raise event.
      var _messageReceived = MessageReceived;
      if (_messageReceived != null)
        _messageReceived(this, _brokerMessage);
    }

    /// <summary>
    /// Only final states get through: Connected is reported as true, any other such state, such as
    /// Disconnected, as false.
    /// </summary>
    private void _Handle_Connection_StateChanged([NotNull] StateChange obj)
    {
      // Transition connection or reset states are handled by the connection itself. Skip them.
      if (obj.NewState == ConnectionState.Reconnecting
          || obj.NewState == ConnectionState.Connecting )
        return;      

      // Propagate state change.
      var _handler = ConnectionStateChanged;
      if (_handler != null)
        _handler(this, new EventArgs<bool>(obj.NewState == ConnectionState.Connected));
    }

    /// <summary>
    /// Null before the first ConnectAsync and again after a disconnect.
    /// </summary>
    private Connection m_connection;

    private readonly object m_locker = new object();

    /// <summary>
    /// Time given to Stop when the connection is destroyed.
    /// </summary>
    private readonly TimeSpan
      m_disconnectTimeout = TimeSpan.FromSeconds(2);
  }
}
