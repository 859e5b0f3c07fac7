/*
 * Carries a free-text message pushed to clients, adding gateway id, UTC time, subject and body to
 * the base CloudMessage; only the DataMember-marked properties travel in the serialized payload.
 */
using System;
using System.Runtime.Serialization;

namespace BrineNex.Common.Communications.CloudMessages
{
    /// <summary>
    /// The pushed free text message.
    /// </summary>
    [DataContract]
    public class CustomMessageNotification : CloudMessage, ICustomMessageNotification
    {
        [DataMember]
        public string GatewayId { get; set; }

        [DataMember]
        public DateTime UtcTimestamp { get; set; }

        [DataMember]
        public string Subject { get; set; }

        [DataMember]
        public string Body { get; set; }
    }
}
