/*
 * Describes a two-way message channel. Callers send with SendMessage and receive through
 * MessageReceived, and ChannelStateChanged reports changes with a bool payload.
 */
using System;
using System.Threading.Tasks;
using BrineNex.Common.Communications.Broker;
using UtilsLite;

namespace BrineNex.Mobile.Core.Broker
{
	public interface IBrokerChannel
	{
		bool Open { get; }

		event EventHandler<EventArgs<bool>> ChannelStateChanged;

		event EventHandler<EventArgs<BrokerMessage>> MessageReceived;

		Task SendMessage(BrokerMessage message);
	}
}
