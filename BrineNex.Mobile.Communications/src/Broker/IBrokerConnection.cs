/*
 * Contract for a broker link: connect with an auth token for one gateway, observe state through
 * Connected and ConnectionStateChanged, receive through MessageReceived, and send BrokerMessage
 * subtypes.
 */
using System;
using System.Threading.Tasks;
using BrineNex.Common.Communications.Broker;
using UtilsLite;

namespace BrineNex.Mobile.Communications.Broker
{
    public interface IBrokerConnection
    {
        Task ConnectAsync(AuthToken authToken, string gatewayId);
        Task DisconnectAsync();
        bool Connected { get; }

        event EventHandler<EventArgs<bool>> ConnectionStateChanged;
        event EventHandler<EventArgs<BrokerMessage>> MessageReceived;

        Task Send<TMessage>(TMessage message) where TMessage : BrokerMessage;
    }
}
