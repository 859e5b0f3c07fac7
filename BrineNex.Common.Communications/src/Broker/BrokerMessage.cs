using System.Runtime.Serialization;
using System.Threading.Tasks;
using UtilsLite.Messaging;

namespace BrineNex.Common.Communications.Broker
{
    /// <summary>
    /// Base class of every message exchanged with the broker.
    /// </summary>
    [DataContract]
    public abstract class BrokerMessage : MessageBase
    {
        /// <summary>
        /// Accepts the specified broker message visitor.
        /// </summary>
        /// <param name="visitor">The broker message visitor.</param>
        /// <returns>The visitors task.</returns>
        public abstract Task Accept(IBrokerMessageVisitor visitor);
    }
}
