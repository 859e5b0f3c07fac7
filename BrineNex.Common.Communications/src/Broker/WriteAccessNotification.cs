using System.Runtime.Serialization;
using System.Threading.Tasks;

namespace BrineNex.Common.Communications.Broker
{
    /// <summary>
    /// Used to notify other clients with write access for the same topic about the presence of at least another write access.
    /// </summary>
    [DataContract]
    public class WriteAccessNotification : BrokerMessage
    {
        #region IBrokerMessage Members

        /// <summary>
        /// Accepts the specified broker message visitor.
        /// </summary>
        /// <param name="visitor">The broker message visitor.</param>
        /// <returns>The visitors task.</returns>
        public override Task Accept(IBrokerMessageVisitor visitor)
        {
            // Calling Visit with this typed instance selects the visitor's WriteAccessNotification
            // overload; a subclass that does not override Accept keeps using this same handler.
            return visitor.Visit(this);
        }

        #endregion
    }
}
