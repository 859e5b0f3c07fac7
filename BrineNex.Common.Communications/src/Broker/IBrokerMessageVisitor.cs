using System.Threading.Tasks;

namespace BrineNex.Common.Communications.Broker
{
    /// <summary>
    /// Handles each kind of broker message (double dispatch through <see cref="BrokerMessage.Accept"/>).
    /// </summary>
    public interface IBrokerMessageVisitor
    {
        Task Visit(PingRequest message);

        Task Visit(PingReply message);

        Task Visit(WriteAccessNotification message);
    }
}
