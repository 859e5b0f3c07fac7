/*
 * Wraps a broker connection as the app's channel and ties its events to AppState's write access. A
 * WriteAccessNotification grants write access and a dropped connection revokes it, each before the
 * event is passed on to the channel's own subscribers. Sending goes straight to the connection.
 */
using System;
using System.Threading.Tasks;
using BrineNex.Common.Communications.Broker;
using BrineNex.Mobile.Communications.Broker;
using BrineNex.Mobile.Core.Configuration;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using UtilsLite.Messaging;

namespace BrineNex.Mobile.Core.Broker
{
	public class BrokerChannel : DiagnosableObject, IBrokerChannel
	{
		public BrokerChannel (
			IBrokerConnection connection, AppState appState, IAppSettings appSettings )
		{
			Check.That<PreCondition> ( ).WithId ( "710201000702" ).IsNotNull ( connection );
			Check.That<PreCondition>().WithId("710201000703").IsNotNull(appState);
			Check.That<PreCondition> ( ).WithId ( "710201000704" ).IsNotNull ( appSettings );
			m_connection = connection;
			m_appState = appState;
			// These handlers are not detached anywhere in this class, so the connection keeps the
			// channel reachable while it lives.
			m_connection.ConnectionStateChanged += _Handle_Connection_ConnectionStateChanged;
			m_connection.MessageReceived += _Handle_Connection_MessageReceived;
		}

		public Boolean Open
		{
			get { return m_connection.Connected; }
		} 
		
		public event EventHandler<EventArgs<Boolean>> ChannelStateChanged;

		private void _Handle_Connection_MessageReceived (
			object sender, EventArgs<BrokerMessage> e )
		{
			// AppState is updated before forwarding, so subscribers already see WriteAccess true;
			// every message is forwarded whatever its type.
			if ( e.Value.Is<WriteAccessNotification> ( ) ) {
				m_appState.WriteAccess = true;
			}
			MessageReceived.InvokeIfNotNull ( this, e.Value );
		}
		
		public event EventHandler<EventArgs<BrokerMessage>> MessageReceived;

		public Task SendMessage ( BrokerMessage message )
		{
			return m_connection.Send ( message );
		}

		private void _Handle_Connection_ConnectionStateChanged (
			object sender, EventArgs<Boolean> e ) {
			// Only a loss of connection touches write access; reconnecting leaves it false until a
			// new notification arrives.
			if ( !e.Value ) {
				m_appState.WriteAccess = false;
			}
			ChannelStateChanged.InvokeIfNotNull ( this, e.Value );
		}

		private readonly IBrokerConnection m_connection;
		private readonly AppState m_appState;
	}

	public class BrokerChannelDialerFake : IBrokerChannelDialer
	{
		public Task ConnectAsync() {
			// Both methods return already completed tasks, so awaiting them never waits.
			return TaskEx.FromResult(0);
		}

		public Task DisconnectAsync() {
			return TaskEx.FromResult(0);
		}

		public bool Pause { get; set; }
	}
}
