using System.Threading.Tasks;
using UtilsLite.Diagnostics;

namespace BrineNex.Common.Communications.Broker
{
    /// <summary>
    /// Response message to <see cref="PingRequest"/> push message.
    /// </summary>
    public class PingReply : BrokerMessage
    {
        #region IBrokerMessage Members

        /// <summary>
        /// Accepts the specified broker message visitor.
        /// </summary>
        /// <param name="visitor">The broker message visitor.</param>
        /// <returns>The visitors task.</returns>
        public override Task Accept(IBrokerMessageVisitor visitor)
        {
            // This overload resolves at compile time to the visitor's PingReply handler, which is
            // how double dispatch picks the handler without a type test.
            return visitor.Visit(this);
        }

        #endregion
    }

    /// <summary>
    /// Push message used for testing connectivity between client and broker.
    /// </summary>
    public class PingRequest : BrokerMessage
    {
        #region IBrokerMessage Members

        /// <summary>
        /// Accepts the specified broker message visitor.
        /// </summary>
        /// <param name="visitor">The broker message visitor.</param>
        /// <returns>The visitors task.</returns>
        public override Task Accept(IBrokerMessageVisitor visitor)
        {
            return visitor.Visit(this);
        }

        #endregion
    }

    /// <summary>
    /// Represents a topic supported by the broker.
    /// Used both for subscription and for publishing.
    /// </summary>
    public class Topic
    {
        #region Fields

        /// <summary>
        /// PUSH notification used to tell to the Client (UI) that it's online
        /// </summary>
        public static readonly Topic Online = new Topic("Online");

        /// <summary>
        /// PUSH notification used to tell to the Client (UI) that device has errors
        /// </summary>
        public static readonly Topic DeviceErrors = new Topic("DeviceErrors");

        /// <summary>
        /// PUSH notification used to tell to the Client (UI) the result of the Self Test
        /// </summary>
        public static readonly Topic SelfTestOutput = new Topic("SelfTestOutput");

        /// <summary>
        /// Value of the topic.
        /// </summary>
        private readonly string m_value;

        #endregion

        #region Constructors and Destructor

        /// <summary>
        /// Initializes a new instance of the <see cref="Topic"/> class.
        /// </summary>
        /// <param name="value">The value of the topic.</param>
        public Topic(string value)
        {
            // Null or empty values are rejected here, so every topic carries a non-empty value
            // that equality, hashing and ToString can rely on.
            Check.That<PreCondition>()
                .WithId("710201000002")
                .IsNotNullOrEmpty(value);

            m_value = value;
        }

        #endregion

        #region Overrides of Object

        /// <summary>
        /// Determines whether the specified <see cref="System.Object"/> is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="System.Object"/> to compare with this instance.</param>
        /// <returns>
        ///   <c>true</c> if the specified <see cref="System.Object"/> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            var topic = obj as Topic;
            if (topic == null)
            {
                return false;
            }

            // Equality compares the topic strings by ordinal value, case-sensitive, so a topic
            // built from "Online" equals Topic.Online while "online" does not.
            return string.Equals(m_value, topic.m_value);
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table. 
        /// </returns>
        public override int GetHashCode()
        {
            // The null branch is only a fallback, because the constructor check keeps m_value from
            // being null; hashing the same string as Equals keeps equal topics in the same
            // dictionary bucket.
            return m_value == null ? 0 : m_value.GetHashCode();
        }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            return m_value;
        }

        #endregion

        #region Operators

        /// <summary>
        /// Compares two topic instances, and returns <see langword="true" /> if they are equal.
        /// </summary>
        /// <param name="first">The first topic to compare.</param>
        /// <param name="second">The second topic to compare.</param>
        /// <returns>
        /// True if the objects are equal, otherwise false.
        /// </returns>
        public static bool operator ==(Topic first, Topic second)
        {
            // Returning early on the same reference also makes two null operands compare equal,
            // and it skips the Equals call.
            if (ReferenceEquals(first, second))
            {
                return true;
            }

            // These null checks must use ReferenceEquals, because writing first == null would call
            // this operator again and recurse without end.
            if (ReferenceEquals(first, null))
            {
                return false;
            }

            if (ReferenceEquals(second, null))
            {
                return false;
            }

            // Equals also returns false for an argument that is not a Topic, but here both
            // operands are already known to be non-null topics.
            return first.Equals(second);
        }

        /// <summary>
        /// Compares two <see cref="Topic"/> instances, and returns <see langword="true" /> if they are not equal.
        /// </summary>
        /// <param name="first">The first topic to compare.</param>
        /// <param name="second">The second topic to compare.</param>
        /// <returns>
        /// True if the objects are not equal, otherwise false.
        /// </returns>
        public static bool operator !=(Topic first, Topic second)
        {
            // Defining inequality through == keeps the two operators from ever disagreeing.
            return !(first == second);
        }

        #endregion
    }
}
